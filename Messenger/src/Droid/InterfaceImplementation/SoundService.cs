/*
 * Wraps one MediaPlayer at a time. Every SetMediaAsync or PlayAsync releases the current player
 * and prepares a new one. CurrentFile and the SoundFileUpdated event change only once that new
 * player is prepared. Play, Pause and seeking do nothing until a file has been loaded. Public
 * positions are in seconds, while the player works in milliseconds.
 */
using System;
using System.Threading.Tasks;
using Android.Media;
using Messenger.Core;
using Messenger.Core.Interfaces;
using Messenger.Models;

namespace Messenger.Droid.InterfaceImplementation
{
    /// <summary>
    /// ISoundService on Android's MediaPlayer: one player a loaded file.
    /// </summary>
    public class SoundService : ISoundService
    {
        MediaPlayer _Player;

        public event EventHandler<SoundFile> SoundFileUpdated;
        public event EventHandler<SoundFinishedEventArgs> SoundFileFinished;

        public SoundFile CurrentFile { get; private set; }

        public double CurrentTime
        {
            // CurrentPosition is in milliseconds, so 12,500 gives 12.5 seconds.
            get { return _Player == null ? 0 : _Player.CurrentPosition / 1000.0; }
        }

        public bool IsPlaying
        {
            get { return _Player != null && _Player.IsPlaying; }
        }

        public void Play()
        {
            _Player?.Start();
        }

        public void Pause()
        {
            _Player?.Pause();
        }

        public Task GoToAsync(double seconds)
        {
            // Seconds become whole milliseconds; 12.5 gives 12,500.
            _Player?.SeekTo((int)(seconds * 1000));
            return Task.CompletedTask;
        }

        public Task Skip(int seconds)
        {
            // A negative value skips backward; this method does no clamping of its own.
            return GoToAsync(CurrentTime + seconds);
        }

        public Task SetMediaAsync(string source, AudioTypeEnum type, string sourceId, string title, bool isLocal)
        {
            // Loads the file without starting it and with no artist.
            return LoadAsync(source, type, sourceId, null, title, isLocal, false);
        }

        public Task PlayAsync(string source, AudioTypeEnum type, string sourceId, string artist, string title, bool isLocal)
        {
            return LoadAsync(source, type, sourceId, artist, title, isLocal, true);
        }

        /// <summary>
        /// Replaces the player, waits until the new one is prepared, and announces the file.
        /// </summary>
        async Task LoadAsync(string source, AudioTypeEnum type, string sourceId, string artist, string title, bool isLocal, bool start)
        {
            // The old player is released before the new one is made, so only one player holds
            // media at a time.
            _Player?.Release();
            var player = new MediaPlayer();
            _Player = player;
            var prepared = new TaskCompletionSource<bool>();
            player.Prepared += (s, e) => prepared.TrySetResult(true);
            // An error before preparation faults the awaited task, so the caller sees the
            // exception; once the task is finished, TrySet ignores later calls.
            player.Error += (s, e) => prepared.TrySetException(e.Exception);
            // The finish event reports whatever CurrentFile is when playback ends.
            player.Completion += (s, e) =>
            {
                if (SoundFileFinished != null)
                    SoundFileFinished(this, new SoundFinishedEventArgs(CurrentFile));
            };
            player.SetDataSource(source);
            player.PrepareAsync();
            await prepared.Task;
            // If another load replaced _Player while this one waited, this call stops here, so a
            // stale load cannot overwrite CurrentFile or start playing.
            if (player != _Player)
                return;

            CurrentFile = new SoundFile
            {
                SourceId = sourceId,
                AudioType = type,
                Title = title,
                Artist = artist,
                Filename = source,
                TrackUrl = source,
                Duration = TimeSpan.FromMilliseconds(Math.Max(0, player.Duration)),
                IsLocal = isLocal
            };
            if (start)
                player.Start();
            if (SoundFileUpdated != null)
                SoundFileUpdated(this, CurrentFile);
        }
    }
}
