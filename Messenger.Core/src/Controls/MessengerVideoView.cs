/*
 * A video view whose bindable FileSource, IsPlaying and IsPaused hold playback state. The public
 * StartAction and StopAction delegates are callbacks that Start and Stop invoke when set, after
 * which each updates IsPlaying. Error only marks playback stopped. Setting IsPlaying through the
 * property sets IsPaused to its opposite, so a new view starts playing and not paused.
 */
using System;
using Xamarin.Forms;

namespace Messenger.Core.Controls
{
    public class MessengerVideoView : View
    {
        public static readonly BindableProperty FileSourceProperty = BindableProperty.Create<MessengerVideoView, string>(
            p => p.FileSource, string.Empty);

        public static readonly BindableProperty IsPlayingProperty = BindableProperty.Create<MessengerVideoView, bool>(
            p => p.IsPlaying, false);

        public static readonly BindableProperty IsPausedProperty = BindableProperty.Create<MessengerVideoView, bool>(
            p => p.IsPaused, false);

        private int _ScreenWidth;
        private int _ScreenHeight;

        public string FileSource
        {
            get { return (string)GetValue(FileSourceProperty); }
            set { SetValue(FileSourceProperty, value); }
        }

        public bool IsPlaying
        {
            get { return (bool)GetValue(IsPlayingProperty); }
            set
            {
                SetValue(IsPlayingProperty, value);
                // Only this CLR setter keeps IsPaused in step. A binding writes IsPlayingProperty
                // through SetValue and skips this line.
                IsPaused = !IsPlaying;
            }
        }

        public bool IsPaused
        {
            get { return (bool)GetValue(IsPausedProperty); }
            set { SetValue(IsPausedProperty, value); }
        }

        /// <summary>
        /// Plain fields, not bindable, so changes raise no property notifications.
        /// </summary>
        public int ScreenWidth { get { return _ScreenWidth; } set { _ScreenWidth = value; } }

        public int ScreenHeight { get { return _ScreenHeight; } set { _ScreenHeight = value; } }

        public System.Action StopAction;
        public System.Action HideAction;
        public System.Action StartAction;
        public System.Action PauseAction;

        public MessengerVideoView()
        {
            IsPlaying = true;
        }

        public void Start()
        {
            if (StartAction != null)
            {
                StartAction();
            }
            IsPlaying = true;
        }

        public void Stop()
        {
            if (StopAction != null)
            {
                StopAction();
            }
            IsPlaying = false;
        }

        public void Error(string details)
        {
            IsPlaying = false;
        }
    }
}
