/*
 * Backs a mini player control by polling the sound service, which it gets from the dependency
 * service, once a second. The constructor captures the creating thread's synchronization context,
 * wires the play/pause command, copies the current track title and starts the timer. Each tick
 * posts back to that context and refreshes IsPlaying, message-text visibility and the playback
 * position ratio. Dispose stops the timer. A failure during construction goes to the exception
 * manager instead of being thrown.
 */
using System;
using System.Threading;
using Xamarin.Forms;
using Messenger.Core;
using Messenger.Models;
using Messenger.Core.Interfaces;
using GalaSoft.MvvmLight.Views;
using Messenger.Core.Exceptions;

namespace Messenger.Controls
{
    public class MiniPlayerViewModel : Core.BaseViewModel
    {

        readonly ISoundService _SoundService;
        Timer _TimeUpdateTimer;

        public Command PlayPauseCommand { get; private set; }

        /// <summary>
        /// Captured so that timer callbacks, which run on thread-pool threads, can update bound
        /// properties on the thread that created the view model.
        /// </summary>
        private SynchronizationContext _context { get; set; }

        public MiniPlayerViewModel()
        {
            try
			{
                _context = SynchronizationContext.Current;

				_SoundService = DependencyService.Get<ISoundService>();

                PlayPauseCommand = new Command(ExecutePlayPauseCommand);

                // The service may not be registered, or may have no file loaded; in either case
                // TrackName stays null.
                if (_SoundService != null && _SoundService.CurrentFile != null)
                    TrackName = _SoundService.CurrentFile.Title;

                // Called after the context and service fields are set, since every tick reads
                // both.
                StartTimer();
			}
			catch (Exception ex)
			{
                ExceptionManager.ProcessException(new Exception("Cannot create a mini player control", ex));
            }
        }


        /// <summary>
        /// Toggles based on the service's current state: while playing it pauses, otherwise it
        /// plays. It does nothing when no service was resolved.
        /// </summary>
        void ExecutePlayPauseCommand(object obj)
        {
            try
            {
                if (_SoundService != null)
                {
                    if (_SoundService.IsPlaying)
                        _SoundService.Pause();
                    else
                        _SoundService.Play();
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(new Exception("Player pause problem occurred", ex));
            }
        }

        void StartTimer()
        {
            // The null check keeps a repeated call from creating a second timer.
            if (_TimeUpdateTimer == null)
            {
                // Due time and period are both 1000 ms, so the first refresh comes one second
                // after construction and then repeats every second.
                _TimeUpdateTimer = new Timer(o =>
                {
                    try
                    {
                        
                        // Posting moves the update onto the captured context, so property-change
                        // notifications reach bindings on that thread.
                        _context.Post(x =>
                        {
                            
                            if (_SoundService == null || _SoundService.CurrentFile == null)
                                return;

                            IsPlaying = _SoundService.IsPlaying;
                            // Only message-type audio shows the message text; any other audio type
                            // hides it.
                            IsMessagesTextVisible = _SoundService.CurrentFile.AudioType == AudioTypeEnum.Message;
                            var duration = _SoundService.CurrentFile.Duration.TotalSeconds;

                            var time = _SoundService.CurrentTime;

                           
                          

                            // Zero duration: web streams show a fixed 0.7, other files show 0,
                            // avoiding a division by zero.
                            if (duration == 0)
                            {
                                if(_SoundService.CurrentFile.AudioType == AudioTypeEnum.WebStreaming)
                                {
                                    CurrentLocationPercentage = 0.7;
                                    duration = 100;
                                }
                                else
                                {
                                    CurrentLocationPercentage = 0;
                                }
                            }
                            else
                            {
                                // The result is a ratio, not a percent: with a CurrentTime of 30
                                // and a 120-second duration it is 0.25.
                                CurrentLocationPercentage = time / duration;
                            }


                        
                        }, null);
                    }
                    catch (Exception ex)
                    {
                        ExceptionManager.ProcessException(new Exception("Player problem occurred", ex));
                    }


                }, null, 1000, 1000);
            }
        }




        /// <summary>
        /// The null-conditional covers the case where the constructor failed before StartTimer
        /// created the timer.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _TimeUpdateTimer?.Dispose();
        }

        string _TrackName;

        public string TrackName
        {
            get { return _TrackName; }
            set
            {
                _TrackName = value;
                NotifyPropertyChanged("TrackName");
            }
        }

        double _DurationSeconds;

        public double DurationSeconds
        {
            get { return _DurationSeconds; }
            set
            {
                _DurationSeconds = value;
                NotifyPropertyChanged("DurationSeconds");
            }
        }

        double _CurrentLocationPercentage;

        /// <summary>
        /// The setter does not compare old and new values, so every tick raises a change
        /// notification even when the position has not moved.
        /// </summary>
        public double CurrentLocationPercentage
        {
            get { return _CurrentLocationPercentage; }
            set
            {
                _CurrentLocationPercentage = value;
                NotifyPropertyChanged("CurrentLocationPercentage");
            }
        }

        bool _IsPlaying;

        public bool IsPlaying
        {
            get { return _IsPlaying; }
            set
            {
                _IsPlaying = value;
                NotifyPropertyChanged("IsPlaying");
            }
        }

        bool _IsMessagesTextVisible;

        public bool IsMessagesTextVisible
        {
            get { return _IsMessagesTextVisible; }
            set
            {
                _IsMessagesTextVisible = value;
                NotifyPropertyChanged("IsMessagesTextVisible");
            }
        }
     }
}
