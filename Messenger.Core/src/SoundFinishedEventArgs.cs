/*
 * Carries the SoundFile whose playback finished to event handlers.
 */
using System;
using Messenger.Models;

namespace Messenger.Core
{

    public class SoundFinishedEventArgs : EventArgs
    {
        public SoundFinishedEventArgs(SoundFile f)
        {
            File = f;
        }

        public SoundFile File
        {
            get;
            set;
        }
    }
}
