/*
 * Plain record of a loaded sound. The Android sound service builds it after preparation and passes
 * it with its update and finish events.
 */
using System;

namespace Messenger.Models
{
    /// <summary>
    /// The file the sound service has loaded.
    /// </summary>
    public class SoundFile
    {
        public string SourceId { get; set; }
        public AudioTypeEnum AudioType { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public string Filename { get; set; }
        /// <summary>
        /// The Android service fills both Filename and TrackUrl with the same source string.
        /// </summary>
        public string TrackUrl { get; set; }
        public TimeSpan Duration { get; set; }
        public bool IsLocal { get; set; }
    }
}
