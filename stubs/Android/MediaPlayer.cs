// Stand-in for Android's MediaPlayer: it reads the WAV header of its source (a file or an http
// URL) for the duration, then runs its position with the clock while playing. Prepared,
// Completion and Error are raised on the main looper, as Android raises them.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;

namespace Android.Media
{
    public class MediaPlayer
    {
        static readonly HttpClient _Http = new HttpClient();
        string _Source;
        bool _Prepared, _Released;
        int _Duration = -1, _BasePosition;
        readonly Stopwatch _Clock = new Stopwatch();
        Timer _EndTimer;

        public event EventHandler Prepared;
        public event EventHandler Completion;
        public event EventHandler<ErrorEventArgs> Error;

        /// <summary>
        /// Errors here carry the exception, whereas the Xamarin.Android MediaPlayer.ErrorEventArgs
        /// gives the player and What and Extra codes.
        /// </summary>
        public class ErrorEventArgs : EventArgs
        {
            public Exception Exception { get; set; }
        }

        /// <summary>
        /// Milliseconds; -1 for a stream whose header gives no length.
        /// </summary>
        public int Duration
        {
            get { return _Duration; }
        }

        public bool IsPlaying
        {
            get { return _Clock.IsRunning; }
        }

        public int CurrentPosition
        {
            get
            {
                var position = _BasePosition + (int)_Clock.ElapsedMilliseconds;
                return _Duration >= 0 ? Math.Min(position, _Duration) : position;
            }
        }

        public void SetDataSource(string path)
        {
            _Source = path;
        }

        public void PrepareAsync()
        {
            var source = _Source;
            Task.Run(async () =>
            {
                try
                {
                    // A real MediaPlayer decodes and plays the audio; this one reads only the
                    // first 44 bytes for the rate and data length and makes no sound.
                    var header = new byte[44];
                    using (var stream = source.StartsWith("http://") || source.StartsWith("https://")
                        ? await (await _Http.GetAsync(source, HttpCompletionOption.ResponseHeadersRead)).EnsureSuccessStatusCode().Content.ReadAsStreamAsync()
                        : File.OpenRead(source))
                    {
                        var read = 0;
                        while (read < header.Length)
                        {
                            var count = await stream.ReadAsync(header, read, header.Length - read);
                            if (count == 0)
                                throw new IOException("Not a WAV file: " + source);
                            read += count;
                        }
                    }
                    var byteRate = BitConverter.ToInt32(header, 28);
                    var dataLength = BitConverter.ToUInt32(header, 40);
                    Looper.MainLooper.Post(() =>
                    {
                        _Duration = dataLength == uint.MaxValue || byteRate <= 0 ? -1 : (int)(dataLength * 1000L / byteRate);
                        _Prepared = true;
                        if (!_Released && Prepared != null)
                            Prepared(this, EventArgs.Empty);
                    });
                }
                catch (Exception ex)
                {
                    Looper.MainLooper.Post(() =>
                    {
                        if (!_Released && Error != null)
                            Error(this, new ErrorEventArgs { Exception = ex });
                    });
                }
            });
        }

        public void Start()
        {
            if (!_Prepared || _Released || IsPlaying)
                return;
            _Clock.Start();
            ScheduleEnd();
        }

        public void Pause()
        {
            if (!IsPlaying)
                return;
            _BasePosition = CurrentPosition;
            _Clock.Reset();
            ScheduleEnd();
        }

        public void SeekTo(int milliseconds)
        {
            _BasePosition = Math.Max(0, _Duration >= 0 ? Math.Min(milliseconds, _Duration) : milliseconds);
            if (IsPlaying)
                _Clock.Restart();
            ScheduleEnd();
        }

        public void Release()
        {
            _Released = true;
            _Clock.Reset();
            ScheduleEnd();
        }

        /// <summary>
        /// While playing a file of known length, Completion comes when the position reaches it.
        /// </summary>
        void ScheduleEnd()
        {
            _EndTimer?.Dispose();
            _EndTimer = null;
            if (!IsPlaying || _Duration < 0)
                return;
            var left = Math.Max(0, _Duration - CurrentPosition);
            _EndTimer = new Timer(_ => Looper.MainLooper.Post(() =>
            {
                if (!IsPlaying)
                    return;
                if (CurrentPosition < _Duration)
                {
                    ScheduleEnd();
                    return;
                }
                _BasePosition = _Duration;
                _Clock.Reset();
                if (Completion != null)
                    Completion(this, EventArgs.Empty);
            }), null, left, Timeout.Infinite);
        }
    }
}
