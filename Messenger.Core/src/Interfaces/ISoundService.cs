using System;
using System.Threading.Tasks;
using Messenger.Models;

namespace Messenger.Core.Interfaces
{
    /// <summary>
    /// Platform audio player. SoundFileUpdated is raised once a file has loaded (a null file asks
    /// the player to reload); SoundFileFinished when a file has played to its end.
    /// </summary>
    public interface ISoundService
    {
        SoundFile CurrentFile { get; }
        double CurrentTime { get; }
        bool IsPlaying { get; }
        void Play();
        void Pause();
        Task GoToAsync(double seconds);
        Task Skip(int seconds);
        Task SetMediaAsync(string source, AudioTypeEnum type, string sourceId, string title, bool isLocal);
        Task PlayAsync(string source, AudioTypeEnum type, string sourceId, string artist, string title, bool isLocal);
        event EventHandler<SoundFile> SoundFileUpdated;
        event EventHandler<SoundFinishedEventArgs> SoundFileFinished;
    }
}
