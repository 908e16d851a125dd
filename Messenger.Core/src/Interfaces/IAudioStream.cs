/*
 * Contract for an audio source started at a chosen sample rate. It reports its format and
 * supported rates, raises OnBroadcast, and can stop or skip ahead by seconds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Messenger.Core.Interfaces
{
    public interface IAudioStream
    {
        event EventHandler<EventArgs> OnBroadcast;

        int SampleRate { get; }

        int ChannelCount { get; }

        int BitsPerSample { get; }

        IEnumerable<int> SupportedSampleRates { get; }

        Task<bool> Start(int sampleRate);

        Task Stop();

        Task SkipForward(int seconds);
    }
}
