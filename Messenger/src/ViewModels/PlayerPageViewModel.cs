/*
 * Drives a media player page: it chooses which message, Bible entry or radio stream to load, hands
 * it to the injected ISoundService, and mirrors the service's current file and position into
 * bindable properties. Loading goes through LoadDataAsync, which restores the last played item and
 * position from SettingsManager. Track commands and the SoundFileFinished handler pick neighbours
 * with the GetNext/GetPrevious helpers and then call SetMediaAsync or PlayMediaAsync. Playback
 * after a load is started by one-shot SoundFileUpdated handlers that subscribe before the media is
 * set and remove themselves once they run. A one-second timer copies the player's time into
 * CurrentLocationSeconds, and the static _IsUpdatingTime flag keeps those copies from seeking back
 * into the player.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using Xamarin.Forms;
using Messenger.Core;
using System.Threading.Tasks;
using Messenger.Core.Repositories;
using Messenger.Core.Exceptions;
using Messenger.Models;
using System.Resources;
using System.Linq;
using System.Threading;
using System.Globalization;
using Lamp.Plugin;
using Lamp.Plugin.Abstractions;
using Messenger.Core.Interfaces;
using Messenger.Localization;
using System.Collections.ObjectModel;

namespace Messenger.ViewModels
{
    /// <summary>
    /// IsBusy, NotifyPropertyChanged, Navigate and ProcessException are used here without being
    /// declared in this class, so they come from MessengerViewModel.
    /// </summary>
    public class PlayerPageViewModel : MessengerViewModel
    {
        /// <summary>
        /// Player obtained from DependencyService in the constructor. Most properties read its
        /// CurrentFile, and the null checks throughout treat a missing service or file as nothing
        /// loaded.
        /// </summary>
        private readonly ISoundService _SoundService;

        /// <summary>
        /// Each command is bound to its Execute method in the constructor; the private setters keep
        /// those bindings fixed after construction.
        /// </summary>
        public ICommand FlashLightCommand { get; private set; }
        public ICommand RadioCommand { get; private set; }
        public ICommand LanguageCommand { get; private set; }
        public ICommand PreviousTrackCommand { get; private set; }
        public ICommand MessageCommand { get; private set; }
        public ICommand NextTrackCommand { get; private set; }
        public ICommand RewindCommand { get; private set; }
        public ICommand BibleCommand { get; private set; }
        public ICommand FastForwardCommand { get; private set; }
        public ICommand SkipBackCommand { get; private set; }
        public ICommand PlayPauseCommand { get; private set; }
        public ICommand SkipForwardCommand { get; private set; }
        public ICommand NextOpenListCommand { get; private set; }
        public ICommand PrevOpenListCommand { get; private set; }
        public ICommand OnDownloadMessageCommand { get; private set; }
        public ICommand ShowMenuCommand { get; private set; }

        /// <summary>
        /// Language id the current _AudioFileList was loaded for, copied from
        /// SettingsManager.LanguageId in LoadDataAsync.
        /// </summary>
        private string _SelectedLanguageId;
        /// <summary>
        /// Full list for the selected language and audio type, replaced on each LoadDataAsync; the
        /// next, previous and book helpers search it for the current file.
        /// </summary>
        private List<AudioFileModel> _AudioFileList;

        /// <summary>
        /// Created once by StartTimer, guarded by a null check, and fires every second on a
        /// thread-pool thread.
        /// </summary>
        private System.Threading.Timer TimeUpdateTimer;
        /// <summary>
        /// Static, so every instance shares it. While true, the CurrentLocationSeconds setter
        /// records the value without seeking; it is raised around updates that come from the player
        /// itself.
        /// </summary>
        private static Boolean _IsUpdatingTime;
        private INetworkConnection _NetworkService;
        /// <summary>
        /// Cache of downloaded messages for the current language. The DownloadedFiles getter
        /// refills it on every read, and setting it to null only clears the field.
        /// </summary>
        private List<AudioFileModel> _DownloadedFiles;

        /// <summary>
        /// Null until a type is chosen; LoadDataAsync then falls back to the last played type.
        /// </summary>
        private AudioTypeEnum? _SelectedAudioType;

        /// <summary>
        /// Button caption, "Play" or "Pause". Play and Pause also read it when deciding whether to
        /// act.
        /// </summary>
        private string _PlayPauseText;
        /// <summary>
        /// Slider position in whole seconds; radio mode pins it to 1.
        /// </summary>
        private int _CurrentLocationSeconds;
        /// <summary>
        /// Raised by ToggleMenu so the page can animate the side menu open or shut.
        /// </summary>
        public event EventHandler AnimateMenu;

        private MenuItem _SelectedMenuItem;
        private ObservableCollection<MenuItem> _MenuItems;

        #region Constructors

        /// <summary>
        /// Wires the service events, starts the position timer and creates every command. The
        /// SynchronizationContext is captured here, on the constructing thread, because the timer
        /// callback posts its updates back through it.
        /// </summary>
        public PlayerPageViewModel()
        {
            try
            {
                IsBusy = true;
                MenuItems = CreateMenuItems();
                PlayPauseText = "Play";
                _context = SynchronizationContext.Current;
                _SoundService = DependencyService.Get<ISoundService>();
                _NetworkService = DependencyService.Get<INetworkConnection>();
                // A non-null file means the player loaded new media, so all display properties are
                // announced again with _IsUpdatingTime set. Reading DurationSeconds can assign
                // CurrentLocationSeconds, and that assignment must not seek. A null file triggers
                // a full reload through LoadData.
                _SoundService.SoundFileUpdated += (s, e) =>
                {
                    if (e != null)
                    {
                        _IsUpdatingTime = true;

                        NotifyPropertyChanged("FileName");
                        NotifyPropertyChanged("Artist");
                        NotifyPropertyChanged("Title");
                        NotifyPropertyChanged("IsDownloadVisible");
                        NotifyPropertyChanged("IsRadioMode");
                        NotifyPropertyChanged("DurationSeconds");
                        NotifyPropertyChanged("Duration");
                        NotifyPropertyChanged("IsDisplayVisible");
                        _IsUpdatingTime = false;
                    }
                    else
                    {
                        LoadData();
                    }
                };
                // Auto-advance: when a track ends, the next one from GetNextTrack is loaded and
                // started. A missing track, or one without a URL, only clears IsBusy and leaves
                // the player paused.
                _SoundService.SoundFileFinished += (s, e) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // IsBusy stays set until the next track starts playing, or until no next
                        // track is found.
                        IsBusy = true;

                        Pause();
                        var nextTrack = GetNextTrack();
                        if (nextTrack == null || String.IsNullOrEmpty(nextTrack.TrackUrl))
                        {
                            IsBusy = false;
                            return;
                        }

                        // Resets the slider before the new media loads. Because _IsUpdatingTime is
                        // false here, a jump of more than two seconds also asks the player to seek
                        // to 0.
                        CurrentLocationSeconds = 0;

                        // One-shot handler. It is declared as null first so the lambda can refer
                        // to itself and unsubscribe after its first run. It is attached before
                        // SetMediaAsync so the update raised by the load is not missed. When it
                        // runs, it starts playback and clears IsBusy.
                        EventHandler<SoundFile> handler = null;
                        handler = (se, en) =>
                        {
                            Play();
                            _SoundService.SoundFileUpdated -= handler;
                            IsBusy = false;
                        };
                        _SoundService.SoundFileUpdated += handler;

                        await SetMediaAsync(nextTrack);
                    });
                };

                StartTimer();

                FlashLightCommand = new Command(ExecuteFlashlightCommand);
                RadioCommand = new Command(ExecuteRadioCommand);
                LanguageCommand = new Command(ExecuteLanguageCommand);
                PreviousTrackCommand = new Command(ExecutePreviousTrackCommand);
                MessageCommand = new Command(ExecuteMessageCommand);
                NextTrackCommand = new Command(ExecuteNextTrackCommand);
                RewindCommand = new Command(ExecuteRewindCommand);
                BibleCommand = new Command(ExecuteBibleCommand);
                FastForwardCommand = new Command(ExecuteFastForwardCommand);
                SkipBackCommand = new Command(ExecuteSkipBackCommand);
                PlayPauseCommand = new Command(ExecutePlayPauseCommand);
                SkipForwardCommand = new Command(ExecuteSkipForwardCommand);
                NextOpenListCommand = new Command(ExecuteNextOpenListCommand);
                PrevOpenListCommand = new Command(ExecutePrevOpenListCommand);
                ShowMenuCommand = new Command(ExecuteShowMenuCommand);
                OnDownloadMessageCommand = new Command(ExecuteDownloadMessage);
                // Download events keep DownloadedFiles and the download button in step with
                // DownloadManager.
                DownloadManager.Instance.FileDownloaded += Instance_FileDownloaded;
                DownloadManager.Instance.FileDeleted += Instance_FileDeleted;
            }
            catch (Exception exp)
            {
                ProcessException(new Exception("Initialization player page problem occurred", exp));
            }
        }

        /// <summary>
        /// Fire-and-forget entry point for reloading. It drops the download cache and sends a
        /// first-time user to the Intro page instead of loading. After LoadDataAsync it announces
        /// IsDownloadVisible again, since the current file may have changed.
        /// </summary>
        public async void LoadData()
        {
            _DownloadedFiles = null;
            if (SettingsManager.CompletedFirstRun == false)
            {
                await App.NavigateTo("Intro");
                return;
            }
            await LoadDataAsync();
            NotifyPropertyChanged("IsDownloadVisible");
        }

        #endregion

        #region DownLoad Properties

        /// <summary>
        /// Each read queries AudioDataRepository for local messages in the current language, so
        /// every read of this property is a new query; the setter only replaces the field.
        /// </summary>
        public List<AudioFileModel> DownloadedFiles
        {
            get
            {
                LoadLocalData();
                return _DownloadedFiles;
            }
            set
            {
                _DownloadedFiles = value;
            }
        }

        #endregion

        #region Filter Properties

        /// <summary>
        /// Setting the type announces the three Is...Active flags that depend on it and stores the
        /// type under "SelectedAudioType" through SettingsRepository. A null value is stored as an
        /// empty string, because Nullable ToString returns one. Failures go to ProcessException
        /// instead of being thrown to the binding.
        /// </summary>
        public AudioTypeEnum? SelectedAudioType
        {
            get
            {
                return _SelectedAudioType;
            }
            set
            {
                try
                {
                    _SelectedAudioType = value;
                    NotifyPropertyChanged("SelectedAudioType");
                    NotifyPropertyChanged("IsMessagesActive");
                    NotifyPropertyChanged("IsBibleActive");
                    NotifyPropertyChanged("IsRadioActive");
                    SettingsRepository.SetSettingValue("SelectedAudioType", value.ToString());
                }
                catch (Exception exp)
                {
                    ProcessException(new Exception("Selection Audio type problem occurred", exp));
                }
            }
        }

        /// <summary>
        /// True only for the message type; all three flags are false while the type is null.
        /// </summary>
        public bool IsMessagesActive
        {
            get
            {
                return SelectedAudioType == AudioTypeEnum.Message;
            }
        }

        public bool IsBibleActive
        {
            get
            {
                return SelectedAudioType == AudioTypeEnum.Bible;
            }
        }

        public bool IsRadioActive
        {
            get
            {
                return SelectedAudioType == AudioTypeEnum.Radio;
            }
        }

        #endregion

        #region Player Properties

        public string PlayPauseText
        {
            get
            {
                return _PlayPauseText;
            }
            set
            {
                _PlayPauseText = value;
                NotifyPropertyChanged("PlayPauseText");
            }
        }

        /// <summary>
        /// True only when the current file reports a positive duration. NaN, zero or no loaded file
        /// hide the display.
        /// </summary>
        public bool IsDisplayVisible
        {
            get
            {
                if (_SoundService != null && _SoundService.CurrentFile != null)
                {
                    if (!Double.IsNaN(_SoundService.CurrentFile.Duration.TotalSeconds) && _SoundService.CurrentFile.Duration.TotalSeconds > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Formats the current file's duration. With hours it uses h:mm:ss, e.g. 1 h 5 min 9 s
        /// gives 1:05:09; otherwise mm:ss, e.g. 247 s gives 04:07. NaN, zero or no file give
        /// "0:00".
        /// </summary>
        public string Duration
        {
            get
            {
                if (_SoundService != null && _SoundService.CurrentFile != null)
                {
                    if (!Double.IsNaN(_SoundService.CurrentFile.Duration.TotalSeconds))
                    {
                        if (_SoundService.CurrentFile.Duration.TotalSeconds > 0)
                        {
                            if (_SoundService.CurrentFile.Duration.Hours > 0)
                            {
                                return _SoundService.CurrentFile.Duration.ToString(@"h\:mm\:ss");
                            }
                            else
                            {
                                return _SoundService.CurrentFile.Duration.ToString(@"mm\:ss");
                            }
                        }
                    }
                }
                return "0:00";
            }
        }

        /// <summary>
        /// Slider maximum in whole seconds. Radio, an unknown or zero duration, and any failure
        /// return 2, and apart from radio they also set the position to 1, the midpoint. The getter
        /// therefore has a side effect, and that assignment goes through the CurrentLocationSeconds
        /// setter.
        /// </summary>
        public int DurationSeconds
        {
            get
            {
                try
                {
                    if (IsRadioMode)
                        return 2;

                    if (_SoundService != null && _SoundService.CurrentFile != null)
                    {
                        if (!Double.IsNaN(_SoundService.CurrentFile.Duration.TotalSeconds))
                        {
                            if (_SoundService.CurrentFile.Duration.TotalSeconds > 0)
                            {
                                // Truncates instead of rounding by cutting the invariant-culture
                                // text at the decimal point: 125.7 becomes "125.7", then "125",
                                // then 125. Invariant culture keeps the separator a dot on every
                                // device.
                                var seconds = _SoundService.CurrentFile.Duration.TotalSeconds.ToString(CultureInfo.InvariantCulture);
                                if (seconds.Contains("."))
                                    seconds = seconds.Substring(0, seconds.IndexOf("."));

                                return Int32.Parse(seconds, CultureInfo.InvariantCulture);
                            }
                        }
                    }

                    CurrentLocationSeconds = 1;
                    return 2;
                }
                catch (Exception exp)
                {
                    ProcessException(exp);
                    CurrentLocationSeconds = 1;
                    return 2;
                }
            }
        }


        /// <summary>
        /// The getters for the loaded file's fields return an empty string when nothing is loaded
        /// or reading fails.
        /// </summary>
        public string FileName
        {
            get
            {
                try
                {
                    if (_SoundService == null || _SoundService.CurrentFile == null)
                        return string.Empty;

                    return _SoundService.CurrentFile.Filename;
                }
                catch (Exception exp)
                {
                    ProcessException(exp);
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Radio streams show the localized Radio label in place of the stream's own title.
        /// </summary>
        public string Title
        {
            get
            {
                try
                {
                    if (IsRadioMode)
                        return AppResources.Radio;

                    if (_SoundService == null || _SoundService.CurrentFile == null)
                        return string.Empty;

                    return _SoundService.CurrentFile.Title;
                }
                catch (Exception exp)
                {
                    ProcessException(exp);
                    return string.Empty;
                }
            }
        }

        public string Artist
        {
            get
            {
                try
                {
                    if (_SoundService == null || _SoundService.CurrentFile == null)
                        return string.Empty;

                    return _SoundService.CurrentFile.Artist;
                }
                catch (Exception exp)
                {
                    ProcessException(exp);
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Decided by the loaded file's type, not by SelectedAudioType, so it stays false until a
        /// radio stream is actually set on the player.
        /// </summary>
        public bool IsRadioMode
        {
            get
            {
                if (_SoundService == null || _SoundService.CurrentFile == null)
                    return false;

                return _SoundService.CurrentFile.AudioType == AudioTypeEnum.Radio;
            }
        }

        /// <summary>
        /// The download button shows only for a streamed message that is neither stored locally nor
        /// already downloading.
        /// </summary>
        public bool IsDownloadVisible
        {
            get
            {
                if (_SoundService == null || _SoundService.CurrentFile == null)
                    return false;

                return _SoundService.CurrentFile.AudioType == AudioTypeEnum.Message && !_SoundService.CurrentFile.IsLocal
                    && !DownloadManager.Instance.IsFileInProgress(_SoundService.CurrentFile.SourceId) ;
            }
        }

        /// <summary>
        /// In radio mode any incoming value becomes 1. A change of more than two seconds made while
        /// _IsUpdatingTime is false is sent to the player as a seek. Going from 100 to 95 gives a
        /// change of 5 and seeks; going from 100 to 101 gives -1 and only updates the field. Timer
        /// ticks set the flag, so their steps never seek.
        /// </summary>
        public int CurrentLocationSeconds
        {
            get
            {
                return _CurrentLocationSeconds;
            }
            set
            {
                if (IsRadioMode)
                    value = 1;

                if (_IsUpdatingTime == false)
                {
                    var change = _CurrentLocationSeconds - value;
                    if (change < -2 || change > 2)
                    {
                        _SoundService.GoToAsync(value);
                    }
                }
                _CurrentLocationSeconds = value;
                NotifyPropertyChanged("CurrentLocationSeconds");
            }
        }

        /// <summary>
        /// Seeks to a position in seconds without touching CurrentLocationSeconds; the next timer
        /// tick moves the slider to the new time.
        /// </summary>
        public async void GoToLocation(double location)
        {
            await _SoundService.GoToAsync(location);
        }

        /// <summary>
        /// Formats the slider position: 3725 s gives 1:02:05 and 75 s gives 01:15. The timer
        /// announces it again every second.
        /// </summary>
        public string CurrentLocationString
        {
            get
            {
                var timespan = new TimeSpan(0, 0, CurrentLocationSeconds);
                if (timespan.Hours > 0)
                {
                    return timespan.ToString(@"h\:mm\:ss");
                }
                else
                {
                    return timespan.ToString(@"mm\:ss");
                }
            }
        }

        #region Menu

        /// <summary>
        /// Selecting an item navigates to its page, clears the selection and closes the menu. The
        /// inner assignment of null enters this setter again, but the null check stops it from
        /// navigating or toggling a second time, and the list is left with nothing selected.
        /// </summary>
        public MenuItem SelectedMenuItem
        {
            get
            {
                return _SelectedMenuItem;
            }
            set
            {
                _SelectedMenuItem = value;
                NotifyPropertyChanged("SelectedMenuItem");

                if (value != null)
                {
                    Navigate(value.PageName);
                    this.SelectedMenuItem = null;
                    ToggleMenu();
                }
            }
        }

        public ObservableCollection<MenuItem> MenuItems
        {
            get
            {
                return _MenuItems;
            }
            set
            {
                _MenuItems = value;
                NotifyPropertyChanged("MenuItems");
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Context captured in the constructor. StartTimer posts its work here, so the bound
        /// position properties change on that thread.
        /// </summary>
        SynchronizationContext _context { get; set; }
        /// <summary>
        /// Refreshes _DownloadedFiles from the repository for the stored language id.
        /// </summary>
        public void LoadLocalData()
        {
            _DownloadedFiles = AudioDataRepository.ListLocalMessages(SettingsManager.LanguageId);
        }

        /// <summary>
        /// Chooses what the player should hold and loads it inside Task.Run, so repository and
        /// network calls stay off the calling thread. In order, it exits if the first run is
        /// incomplete, requires a language (otherwise it opens the Language page) and defaults the
        /// type to the last played one. It then fetches the list, picks the saved item or a
        /// fallback, and skips reloading if the player already holds it. Finally it sets the media
        /// and restores the saved position through a one-shot handler. Any exception becomes a
        /// connection warning.
        /// </summary>
        public async Task LoadDataAsync()
        {
            await Task.Run(async () =>
            {
                try
                {
                    IsBusy = true;
                    if (SettingsManager.CompletedFirstRun == false)
                    {
                        IsBusy = false;
                        return;
                    }
                    var languageId = SettingsManager.LanguageId;
                    if (!String.IsNullOrEmpty(languageId))
                    {
                        _SelectedLanguageId = languageId;
                    }
                    else
                    {
                        await App.NavigateTo("Language");
                        IsBusy = false;
                        return;
                    }
                    // The type is restored from the last played one only when none has been chosen
                    // in this instance; an explicit choice takes precedence.
                    if (SelectedAudioType == null)
                    {
                        SelectedAudioType = SettingsManager.LastPlayedAudioType;
                    }
                    _AudioFileList = await AudioDataRepository.ListAudioFilesAsync(_SelectedLanguageId, (AudioTypeEnum)SelectedAudioType);

                    if (_AudioFileList == null || _AudioFileList.Count == 0)
                    {
                        ExceptionManager.ProcessWarning("No Files returned from the server", App.NavPage);
                        IsBusy = false;
                        return;
                    }

                    // Only messages and Bible entries keep a saved id and position. Radio leaves
                    // audioId null, so it always goes to the fallback below.
                    String audioId = null;
                    double audioLocation = 0;
                    if (SelectedAudioType == AudioTypeEnum.Message)
                    {
                        audioId = SettingsManager.LastPlayedMessageId;
                        audioLocation = SettingsManager.LastPlayedMessageLocation;
                    }
                    else if (SelectedAudioType == AudioTypeEnum.Bible)
                    {
                        audioId = SettingsManager.LastPlayedBibleId;
                        audioLocation = SettingsManager.LastPlayedBibleLocation;
                    }

                    //Get song to play
                    AudioFileModel audioFileModel = null;

                    //Look for saved song
                    if (audioId != null && _AudioFileList.Exists(af => af.Id == audioId))
                    {
                        audioFileModel = _AudioFileList.FirstOrDefault(af => af.Id == audioId);
                    }

                    //Song Selection Cascade
                    if (audioFileModel == null)
                    {
                        // Fallback when the saved item is absent from the list. Offline with
                        // downloads, it takes the first downloaded message; otherwise it takes the
                        // first list entry. The saved position no longer applies, so it is reset
                        // to 0.
                        _NetworkService.CheckNetworkConnection();
                        if (_NetworkService.IsConnected == false && DownloadedFiles.Count > 0)
                        {
                            audioFileModel = DownloadedFiles.First();
                        }
                        else
                        {
                            audioFileModel = _AudioFileList.First();
                        }

                        audioLocation = 0;
                    }

                    //Check if Audio is already playing and do not interrupt
                    if (_SoundService != null && _SoundService.CurrentFile != null
                        && !String.IsNullOrEmpty(_SoundService.CurrentFile.SourceId)
                        && _SoundService.CurrentFile.SourceId == audioFileModel.Id)
                    {
                        // The player already holds this item, so it is not reloaded. It is only
                        // resumed when stopped and the saved state says playback was in progress.
                        if(_SoundService.IsPlaying == false && SettingsManager.LastPlayedAudioInProgress == true)
                        {
                            Play();
                        }

                        IsBusy = false;
                        return;
                    }

                    // One-shot handler that runs when the new media reports loaded. It seeks to
                    // the saved position (NaN becomes 0), resumes if playback was in progress, and
                    // unsubscribes. _IsUpdatingTime is held true meanwhile, so position changes
                    // during the seek are not taken as user moves.
                    EventHandler<Messenger.Models.SoundFile> handler = null;
                    handler = async (s, e) =>
                    {
                        _IsUpdatingTime = true;

                        if (Double.IsNaN(audioLocation))
                        {
                            audioLocation = 0;
                        }

                        await _SoundService.GoToAsync(audioLocation);
                        if (SettingsManager.LastPlayedAudioInProgress == true)
                        {
                            Play();
                        }

                        _IsUpdatingTime = false;
                        _SoundService.SoundFileUpdated -= handler;
                    };

                    // Reset before subscribing and loading, so the slider sits at zero until the
                    // saved position is restored.
                    CurrentLocationSeconds = 0;
                    _SoundService.SoundFileUpdated += handler;
                    await SetMediaAsync(audioFileModel);

                    IsBusy = false;
                }
                catch (Exception exp)
                {
                    ExceptionManager.ProcessWarning("We could not play that message. Do you have an internet connection?", this);
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Picks the track after the current one. With a connection and offline mode off it uses
        /// the full _AudioFileList; otherwise it uses the downloaded list, and with no downloads it
        /// warns and returns null. The current file is matched by URL or id. The entry after it is
        /// returned; the last entry, or an unmatched file, wraps to the first. With five entries,
        /// index 2 gives index 3 and index 4 gives index 0.
        /// </summary>
        AudioFileModel GetNextTrack()
        {
            try
            {
                _NetworkService.CheckNetworkConnection();
                List<AudioFileModel> mediaFiles = null;
                if (_NetworkService.IsConnected == true && !SettingsManager.PlayOfflineMessages)
                {
                    mediaFiles = _AudioFileList;
                }
                else if (!SettingsManager.PlayOfflineMessages && DownloadedFiles != null && DownloadedFiles.Count > 0)
                {
                    mediaFiles = DownloadedFiles;
                }
                else if (SettingsManager.PlayOfflineMessages && DownloadedFiles != null && DownloadedFiles.Count > 0)
                {
                    mediaFiles = DownloadedFiles;
                }
                else if(DownloadedFiles == null || DownloadedFiles.Count == 0)
                {
                    ExceptionManager.ProcessWarning("No data connection available. Please check your internet connection and try again", this);
                    return null;
                }

                // Catches the online list being null or empty.
                if (mediaFiles == null || mediaFiles.Count == 0)
                {
                    App.NavPage.DisplayAlert("No Audio", AppResources.NoAudioError, "OK");
                    return null;
                }

                // Both the URL and the id of the current file must be non-empty before it is
                // looked up; otherwise the first entry is returned.
                if (_SoundService != null && _SoundService.CurrentFile != null 
                    && !String.IsNullOrEmpty(_SoundService.CurrentFile.TrackUrl) 
                    && !String.IsNullOrEmpty(_SoundService.CurrentFile.SourceId) 
                    && mediaFiles.Any(af => af.TrackUrl == _SoundService.CurrentFile.TrackUrl || af.Id == _SoundService.CurrentFile.SourceId))
                {
                    var index = mediaFiles.FindIndex((a) => a.TrackUrl == _SoundService.CurrentFile.TrackUrl || a.Id == _SoundService.CurrentFile.SourceId);
                    if (index < mediaFiles.Count - 1)
                    {
                        ShowWarningIfNessesary(mediaFiles[index + 1].LocalStorageLocation, _NetworkService.IsConnected);
                        return mediaFiles[index + 1];
                    }
                }

                ShowWarningIfNessesary(mediaFiles.First().LocalStorageLocation, _NetworkService.IsConnected);

                return mediaFiles.First();
            }
            catch (Exception exp)
            {
                ProcessException(exp);
                return null;
            }
        }

        /// <summary>
        /// Warns only when offline, the chosen track has no local path and downloads exist. In
        /// offline mode it shows an information note; otherwise it warns that the next downloaded
        /// message will be played.
        /// </summary>
        void ShowWarningIfNessesary(string LocalURI, Boolean isConnected)
        {
            if (isConnected == false && LocalURI == null && DownloadedFiles != null && DownloadedFiles.Count > 0)
            {
                if (SettingsManager.PlayOfflineMessages == true)
                {
                    ExceptionManager.ProcessInformation("Playing offline messages. To listen online select a message from the full list of messages.", this);
                }
                else
                {
                    ExceptionManager.ProcessWarning("No Internet connection available. The next Downloaded message will be played", this);
                }
            }
        }

        /// <summary>
        /// Works only in Bible mode and only online. It finds the current entry by id or URL, then
        /// the first entry whose BookNumber is one higher; past the last book it wraps to the first
        /// entry with BookNumber 0. For example, BookNumber 4 gives the first entry with BookNumber
        /// 5. Offline it warns and returns null; in any other mode, or when the current file is not
        /// in the list, it returns null.
        /// </summary>
        AudioFileModel GetNextBook()
        {
            if (IsBibleActive)
            {
                _NetworkService.CheckNetworkConnection();
                if (_NetworkService.IsConnected == true)
                {
                    if (_SoundService != null && _SoundService.CurrentFile != null
                        && !String.IsNullOrEmpty(_SoundService.CurrentFile.TrackUrl) && !String.IsNullOrEmpty(_SoundService.CurrentFile.SourceId)
                        && _AudioFileList.Any(af => af.Id == _SoundService.CurrentFile.SourceId || af.TrackUrl == _SoundService.CurrentFile.TrackUrl))
                    {
                        var currentTrack = _AudioFileList.FirstOrDefault(a => a.Id == _SoundService.CurrentFile.SourceId || a.TrackUrl == _SoundService.CurrentFile.TrackUrl);

                        var nextTrack = _AudioFileList.FirstOrDefault(af => af.BookNumber == (currentTrack.BookNumber + 1));
                        if (nextTrack == null)
                        {
                            nextTrack = _AudioFileList.FirstOrDefault(a => a.BookNumber == 0);
                        }

                        return nextTrack;
                    }
                }
                else
                {
                    ExceptionManager.ProcessWarning("Please check your internet connection and try again", this);
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Mirror of GetNextTrack that steps one entry back. Offline with offline mode off, the
        /// downloaded list is used as it is, and if that list is null or empty the alert below
        /// fires. At index 0, or when the current file is not found, it returns the first entry
        /// instead of wrapping to the last: index 3 gives 2, index 0 gives 0.
        /// </summary>
        AudioFileModel GetPreviousTrack()
        {
            try
            {
                _NetworkService.CheckNetworkConnection();
                List<AudioFileModel> mediaFiles = null;
                if (_NetworkService.IsConnected == true && !SettingsManager.PlayOfflineMessages)
                {
                    mediaFiles = _AudioFileList;
                }
                else if (!SettingsManager.PlayOfflineMessages)
                {
                    mediaFiles = DownloadedFiles;
                }
                else if (SettingsManager.PlayOfflineMessages && DownloadedFiles != null && DownloadedFiles.Count > 0)
                {
                    mediaFiles = DownloadedFiles;
                }
                else if (DownloadedFiles == null || DownloadedFiles.Count == 0)
                {
                    ExceptionManager.ProcessWarning("No Internet connection available. Please check your internet connection and try again", this);
                    return null;
                }

                if (mediaFiles == null || mediaFiles.Count == 0)
                {
                    App.NavPage.DisplayAlert("No Audio", AppResources.NoAudioError, "OK");
                    return null;
                }

                // Unlike GetNextTrack, only the URL must be non-empty here; matching still accepts
                // either URL or id.
                if (_SoundService != null && _SoundService.CurrentFile != null && !String.IsNullOrEmpty(_SoundService.CurrentFile.TrackUrl) 
                    && mediaFiles.Any(af => af.TrackUrl == _SoundService.CurrentFile.TrackUrl || af.Id == _SoundService.CurrentFile.SourceId))
                {
                    var index = mediaFiles.FindIndex((a) => a.TrackUrl == _SoundService.CurrentFile.TrackUrl || a.Id == _SoundService.CurrentFile.SourceId);
                    if (index > 0)
                    {
                        ShowWarningIfNessesary(mediaFiles[index - 1].LocalStorageLocation, _NetworkService.IsConnected);
                        return mediaFiles[index - 1];
                    }
                }

                ShowWarningIfNessesary(mediaFiles.First().LocalStorageLocation, _NetworkService.IsConnected);

                return mediaFiles.First();
            }
            catch (Exception exp)
            {
                ProcessException(exp);
                return null;
            }
        }

        /// <summary>
        /// Steps to the first entry whose BookNumber is one lower, falling back to the entry with
        /// BookNumber 0. Unlike GetNextBook it does not check IsBibleActive;
        /// ExecutePreviousTrackCommand calls it only in Bible mode. Offline it warns and returns
        /// null.
        /// </summary>
        AudioFileModel GetPreviousBook()
        {
            try
            {
                _NetworkService.CheckNetworkConnection();
                if (_NetworkService.IsConnected == false)
                {
                    ExceptionManager.ProcessWarning("Please check your internet connection and try again", this);
                    return null;
                }

                if (_SoundService != null && _SoundService.CurrentFile != null 
                    && !String.IsNullOrEmpty(_SoundService.CurrentFile.TrackUrl) && !String.IsNullOrEmpty(_SoundService.CurrentFile.SourceId) 
                    && _AudioFileList.Any(af => af.Id == _SoundService.CurrentFile.SourceId || af.TrackUrl == _SoundService.CurrentFile.TrackUrl))
                {
                    var currentTrack = _AudioFileList.FirstOrDefault(a => a.Id == _SoundService.CurrentFile.SourceId || a.TrackUrl == _SoundService.CurrentFile.TrackUrl);
                    if (currentTrack == null)
                        return null;

                    var previousTrack = _AudioFileList.FirstOrDefault(af => af.BookNumber == (currentTrack.BookNumber - 1));
                    if (previousTrack == null)
                    {
                        previousTrack = _AudioFileList.FirstOrDefault(a => a.BookNumber == 0);
                    }

                    return previousTrack;
                }

                return null;
            }
            catch (Exception exp)
            {
                ProcessException(exp);
                return null;
            }
        }

        /// <summary>
        /// Creates the position timer once, with the first tick after one second and then one every
        /// second. The callback runs on a thread-pool thread and posts to _context, so the position
        /// and its text change on the captured thread. Setting _IsUpdatingTime around the copy
        /// keeps the setter from seeking. Convert.ToInt32 rounds the double, e.g. 12.6 becomes 13.
        /// </summary>
        private void StartTimer()
        {
            if (TimeUpdateTimer == null)
            {
                TimeUpdateTimer = new System.Threading.Timer((o) =>
                {
                    try
                    {
                        _context.Post(x =>
                        {
                            if (_SoundService != null && !Double.IsNaN(_SoundService.CurrentTime))
                            {
                                _IsUpdatingTime = true;
                                CurrentLocationSeconds = Convert.ToInt32(_SoundService.CurrentTime);
                                _IsUpdatingTime = false;
                            }

                            NotifyPropertyChanged("CurrentLocationString");
                        }, null);
                    }
                    catch (Exception exp)
                    {
                        ProcessException(new Exception("Player page problem occurred", exp));
                    }
                }, null, 1000, 1000);
            }
        }

        private void StopTimer()
        {
        }

        /// <summary>
        /// Queued to the main thread, so it runs after the caller has moved on. It acts when the
        /// player reports playing or the caption still says Pause, which also corrects a caption
        /// out of step with the player.
        /// </summary>
        public void Pause()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (_SoundService.IsPlaying || PlayPauseText == "Pause")
                    {
                        StopTimer();
                        _SoundService.Pause();
                        PlayPauseText = "Play";
                    }
                }
                catch (Exception exp)
                {
                    ProcessException(exp);
                }
            });
        }

        /// <summary>
        /// Queued to the main thread. It acts when the player is not playing or the caption still
        /// says Play. It then calls StartTimer, which does nothing once the timer exists, and shows
        /// Pause.
        /// </summary>
        public void Play()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (!_SoundService.IsPlaying || PlayPauseText == "Play")
                    {
                        _SoundService.Play();
                        StartTimer();
                        PlayPauseText = "Pause";
                    }
                });
            }
            catch (Exception exp)
            {
                ProcessException(exp);
            }
        }

        /// <summary>
        /// Shows the no-audio alert and awaits its dismissal.
        /// </summary>
        async void DisplayNoAudioError()
        {
            await App.NavPage.DisplayAlert("No Audio", AppResources.NoAudioError, "OK");
        }

        /// <summary>
        /// Loads a model into the player without starting it; playback begins only when a caller or
        /// a SoundFileUpdated handler calls Play. A local path takes precedence over the stream URL
        /// as the source. For messages, both ids are written only when MessageId differs, so
        /// reloading the same message leaves them as they are. The last argument tells the player
        /// whether a local path exists.
        /// </summary>
        private async Task SetMediaAsync(AudioFileModel model)
        {
            var Comment = String.Empty;
            var Source = String.IsNullOrEmpty(model.LocalStorageLocation) ? model.TrackUrl : model.LocalStorageLocation;

            if (model.AudioType == AudioTypeEnum.Bible)
            {
                Comment = String.Format("{0} {1}", model.BookName, model.ChapterId);
                // For Bible tracks the BookId is stored as the current book and the chapter's id as
                // the last played Bible id.
                SettingsManager.LastPlayedBibleId = model.Id;
                if (SettingsManager.BookId != model.BookId)
                {
                    SettingsManager.BookId = model.BookId;
                }
            }
            else if (model.AudioType == AudioTypeEnum.Message)
            {
                Comment = model.TrackName;
                if (SettingsManager.MessageId != model.Id)
                {
                    SettingsManager.LastPlayedMessageId = model.Id;
                    SettingsManager.MessageId = model.Id;
                }
            }

            await _SoundService.SetMediaAsync(Source, model.AudioType, model.Id, Comment, model.LocalStorageLocation != null);
        }

        /// <summary>
        /// This starts the track at once and, like SetMediaAsync, records it as the last played
        /// item, so coming back to the player keeps it.
        /// </summary>
        private async Task PlayMediaAsync(AudioFileModel model)
        {
            var Comment = String.Empty;
            var Source = String.IsNullOrEmpty(model.LocalStorageLocation) ? model.TrackUrl : model.LocalStorageLocation;

            if (model.AudioType == AudioTypeEnum.Bible)
            {
                Comment = String.Format("{0} {1}", model.BookName, model.ChapterId);
                SettingsManager.LastPlayedBibleId = model.Id;
                if (SettingsManager.BookId != model.BookId)
                {
                    SettingsManager.BookId = model.BookId;
                }
            }
            else if (model.AudioType == AudioTypeEnum.Message)
            {
                Comment = model.TrackName;
                // Unlike SetMediaAsync, LastPlayedMessageId is written on every call, even when
                // the same message is played again.
                SettingsManager.LastPlayedMessageId = model.Id;
                if (SettingsManager.MessageId != model.Id)
                {
                    SettingsManager.MessageId = model.Id;
                }
            }

            // Starts playback through the player's PlayAsync, where SetMediaAsync only sets the
            // media.
            await _SoundService.PlayAsync(Source, model.AudioType, model.Id, null, Comment, model.LocalStorageLocation != null);
            // The callers' Pause, queued to the main thread, ran while the track loaded and set
            // the button to "Play"; this sets it back for the track that now plays.
            Play();
        }

        #region Menu Items
        /// <summary>
        /// Builds the four side-menu entries; each PageName is what SelectedMenuItem passes to
        /// Navigate. A failure is reported and yields an empty menu rather than null.
        /// </summary>
        public ObservableCollection<MenuItem> CreateMenuItems()
        {
            try
            {
                var menus = new ObservableCollection<MenuItem>();

                var imageURL = "";
                menus.Add(new MenuItem { Name1 = AppResources.My, Name2 = AppResources.Audio, ImageUrl = imageURL + "headphonesPad.png", PageName = "MyAudio" });
                menus.Add(new MenuItem { Name2 = AppResources.Instructions, ImageUrl = imageURL + "manualPad.png", PageName = "Instructions" });
                menus.Add(new MenuItem { Name1 = AppResources.QUALEFEN, Name2 = AppResources.Application, ImageUrl = imageURL + "applicationPad.png", PageName = "QUALEFENApp" });
                menus.Add(new MenuItem { Name2 = AppResources.Signup, ImageUrl = imageURL + "signPad.png", PageName = "Signup" });

                return menus;
            }
            catch (Exception exp)
            {
                ProcessException(new Exception("Initialization menu items problem occurred", exp));
                return new ObservableCollection<MenuItem>();
            }
        }
        #endregion

        /// <summary>
        /// Raises AnimateMenu when a handler is attached; with none it does nothing.
        /// </summary>
        void ToggleMenu()
        {
            if (AnimateMenu != null)
                AnimateMenu(this, new EventArgs());
        }

        #endregion

        #region Commands

        /// <summary>
        /// Queues the current message for download. It looks up the repository model by the
        /// player's SourceId, wraps it in a ProgressModel marked in progress, hands that to
        /// DownloadManager and opens the MyAudio page. With no file loaded, the null access lands
        /// in the catch.
        /// </summary>
        void ExecuteDownloadMessage(object obj)
        {
            try
            {
                var model = AudioDataRepository.GetModelById(_SoundService.CurrentFile.SourceId);
                var progressModel = new ProgressModel()
                {
                    Id = model.Id,
                    IsLocal = false,
                    Name = model.TrackName,
                    URL = model.TrackUrl,
                    IsSelected = false,
                    InProgress = true
                };
                DownloadManager.Instance.DownloadFile(progressModel);
                Navigate("MyAudio");
            }
            catch(Exception exp)
            {
                ProcessException(exp);
            }
        }
        /// <summary>
        /// Both list commands open the same list: the book selection for Bible and the message
        /// selection otherwise. Radio ignores them.
        /// </summary>
        private void ExecuteNextOpenListCommand(object obj)
        {
            if (!IsRadioMode)
            {
                if (SelectedAudioType == AudioTypeEnum.Bible)
                    Navigate("BookSelection");
                else
                    Navigate("MessageSelection");
            }
        }
        private void ExecutePrevOpenListCommand(object obj)
        {
            if (!IsRadioMode)
            {
                if (SelectedAudioType == AudioTypeEnum.Bible)
                    Navigate("BookSelection");
                else
                    Navigate("MessageSelection");
            }
        }

        /// <summary>
        /// Jumps 20 seconds ahead; ExecuteSkipBackCommand jumps 20 seconds back.
        /// </summary>
        private async void ExecuteSkipForwardCommand(object obj)
        {
            try
            {
                if (_SoundService == null)
                    return;
                await _SoundService.Skip(20);
            }
            catch (Exception exp)
            {
                ProcessException(exp);
            }
        }

        /// <summary>
        /// With nothing loaded, play runs the full load, which starts playback only if the saved
        /// state says it was in progress. Otherwise the command toggles between Play and Pause.
        /// </summary>
        private async void ExecutePlayPauseCommand(object obj)
        {
            try
            {
                if (!_SoundService.IsPlaying)
                {
                    if (_SoundService.CurrentFile == null)
                    {
                        await LoadDataAsync();
                        return;
                    }

                    Play();
                }
                else
                {
                    Pause();
                }
            }
            catch (Exception exp)
            {
                ProcessException(new Exception("Player play/pause problem occurred", exp));
            }
        }
        private void ExecuteSkipBackCommand(object obj)
        {
            try
            {
                _SoundService.Skip(-20);
            }
            catch (Exception exp)
            {
                ProcessException(exp);
            }
        }
        /// <summary>
        /// In Bible mode this moves to the next list entry through GetNextTrack, not by book as
        /// ExecuteNextTrackCommand does. In other modes it skips 600 seconds, ten minutes. A
        /// playing track is paused and the new one played; a paused track is only replaced. On
        /// Windows Phone, Play is called once more after PlayMediaAsync.
        /// </summary>
        private async void ExecuteFastForwardCommand(object obj)
        {
            try
            {
                if (IsBibleActive)
                {
                    var nextTrack = GetNextTrack();
                    if (nextTrack == null || String.IsNullOrEmpty(nextTrack.TrackUrl))
                        return;

                    if (_SoundService.IsPlaying)
                    {
                        Pause();
                        await PlayMediaAsync(nextTrack);
                        if (Device.OS == TargetPlatform.WinPhone)
                            Play();
                    }
                    else
                    {
                        await SetMediaAsync(nextTrack);
                    }
                    IsBusy = false;

                }
                else
                {
                    await _SoundService.Skip(600);
                }
            }
            catch (Exception exp)
            {
                ProcessException(exp);
            }
        }
        /// <summary>
        /// Saves the last used audio through App, switches to Bible and pauses. It sets
        /// LastPlayedAudioInProgress so the handler in LoadDataAsync starts the loaded entry.
        /// </summary>
        private async void ExecuteBibleCommand(object obj)
        {
            try
            {
                App.StoreLastUsedAudio();
                SelectedAudioType = AudioTypeEnum.Bible;
                IsBusy = true;
                Pause();
                SettingsManager.LastPlayedAudioInProgress = true;
                await LoadDataAsync();
            }
            catch (Exception exp)
            {
                ProcessException(exp);
            }
        }
        /// <summary>
        /// In Bible mode it steps back one list entry through GetPreviousTrack, which stays on the
        /// first entry at the start. Other modes skip back 600 seconds. Unlike fast forward, there
        /// is no extra Play for Windows Phone.
        /// </summary>
        private async void ExecuteRewindCommand(object obj)
        {
            try
            {
                if (IsBibleActive)
                {
                    IsBusy = true;
                    var prevTrack = GetPreviousTrack();
                    if (prevTrack == null)
                    {
                        IsBusy = false;
                        return;
                    }

                    if (_SoundService.IsPlaying)
                    {
                        Pause();
                        await PlayMediaAsync(prevTrack);
                    }
                    else
                    {
                        await SetMediaAsync(prevTrack);
                    }
                    IsBusy = false;
                }
                else
                {
                    await _SoundService.Skip(-600);
                }
            }
            catch (Exception exp)
            {
                ProcessException(exp);
            }
        }

        /// <summary>
        /// Radio ignores it. Bible mode moves by book through GetNextBook and other modes by list
        /// entry through GetNextTrack. The result is then played or only loaded, as in
        /// ExecuteFastForwardCommand.
        /// </summary>
        private async void ExecuteNextTrackCommand(object obj)
        {
            try
            {
                if (!IsRadioMode)
                {
                    IsBusy = true;
                    AudioFileModel nextTrack;
                    if (IsBibleActive)
                    {
                        nextTrack = GetNextBook();
                    }
                    else
                    {
                        nextTrack = GetNextTrack();
                    }

                    // A track without a URL is treated as no track.
                    if (nextTrack == null || String.IsNullOrEmpty(nextTrack.TrackUrl))
                    {
                        IsBusy = false;
                        return;
                    }

                    if (_SoundService.IsPlaying)
                    {
                        Pause();
                        await PlayMediaAsync(nextTrack);
                        if (Device.OS == TargetPlatform.WinPhone)
                            Play();
                    }
                    else
                    {
                        await SetMediaAsync(nextTrack);
                    }
                    IsBusy = false;
                }
            }
            catch (Exception exp)
            {
                ProcessException(exp);
            }
        }

        /// <summary>
        /// Same steps as ExecuteBibleCommand, for messages.
        /// </summary>
        private async void ExecuteMessageCommand(object obj)
        {
            try
            {
                App.StoreLastUsedAudio();
                SelectedAudioType = AudioTypeEnum.Message;
                IsBusy = true;
                Pause();
                SettingsManager.LastPlayedAudioInProgress = true;
                await LoadDataAsync();
            }
            catch (Exception exp)
            {
                ProcessException(exp);
            }
        }

        /// <summary>
        /// Mirror of ExecuteNextTrackCommand using GetPreviousBook and GetPreviousTrack, without
        /// the extra Play for Windows Phone.
        /// </summary>
        private async void ExecutePreviousTrackCommand(object obj)
        {
            try
            {
                if (!IsRadioMode)
                {
                    IsBusy = true;
                    AudioFileModel prevTrack;
                    if (IsBibleActive)
                    {
                        prevTrack = GetPreviousBook();
                    }
                    else
                    {
                        prevTrack = GetPreviousTrack();
                    }

                    if (prevTrack == null || String.IsNullOrEmpty(prevTrack.TrackUrl))
                    {
                        IsBusy = false;
                        return;
                    }

                    if (_SoundService.IsPlaying)
                    {
                        Pause();
                        await PlayMediaAsync(prevTrack);
                    }
                    else
                    {
                        await SetMediaAsync(prevTrack);
                    }
                    IsBusy = false;
                }
            }
            catch (Exception exp)
            {
                ProcessException(exp);
            }
        }

        private void ExecuteLanguageCommand(object obj)
        {
            Navigate("LanguageSelection");
        }

        /// <summary>
        /// Switching into radio saves the last used audio, pauses and sets the type. It reads the
        /// stream URL from the playlist through FileRepository, then attaches a one-shot handler
        /// that plays once the stream reports loaded. Only after that does it call PlayAsync, with
        /// an empty id and comment. Already in radio mode, it only resumes a stopped stream.
        /// </summary>
        private async void ExecuteRadioCommand(object obj)
        {
            try
            {
                if (IsRadioMode == false)
                {
                    App.StoreLastUsedAudio();
                    if (_SoundService.IsPlaying)
                        Pause();
                    SelectedAudioType = AudioTypeEnum.Radio;
                    var url = await FileRepository.ReadRadioURL("http://playerservices.streamtheworld.com/pls/STATION.pls");
                    EventHandler<SoundFile> handler = null;
                    handler = (s, e) =>
                    {
                        Play();
                        _SoundService.SoundFileUpdated -= handler;
                    };
                    _SoundService.SoundFileUpdated += handler;

                    await _SoundService.PlayAsync(url, AudioTypeEnum.Radio, String.Empty, null, string.Empty, false);
                }
                else
                {
                    if (!_SoundService.IsPlaying)
                        Play();
                }
            }
            catch (Exception exp)
            {
                ProcessException(exp);
            }
        }
        /// <summary>
        /// Exposes App.StoreLastUsedAudio to callers that hold only the view model.
        /// </summary>
        public void StoreLastUsedAudio()
        {
            App.StoreLastUsedAudio();
        }

        /// <summary>
        /// Reads the static flag on App, so every view model sees the same lamp state.
        /// </summary>
        public Boolean IsFlashLightOn
        {
            get
            {
                return App._IsFlashlightOn;
            }
        }

        /// <summary>
        /// Toggles the lamp according to the shared flag and announces the change. Any failure,
        /// such as a device without a flash, shows a five-second error toast on the main thread; if
        /// the lamp call throws, the flag keeps its old value.
        /// </summary>
        private void ExecuteFlashlightCommand(object obj)
        {
            try
            {
                ILamp lamp = CrossLamp.Current;
                if (App._IsFlashlightOn)
                {
                    lamp.TurnOff();
                    App._IsFlashlightOn = false;
                }
                else
                {
                    lamp.TurnOn();
                    App._IsFlashlightOn = true;
                }
                NotifyPropertyChanged("IsFlashLightOn");
            }
            catch (Exception exp)
            {
                var title = "No Flash Found";
                var message = "No flash detected on this device.";
                Device.BeginInvokeOnMainThread(() =>
                {
                    DependencyService.Get<IToastNotificator>().Notify(ToastNotificationType.Error, title, message, TimeSpan.FromSeconds(5), null, true);
                });
            }
        }

        private void ExecuteShowMenuCommand(object obj)
        {
            ToggleMenu();
        }
        #endregion

        private void Instance_FileDownloaded(object sender, DownloadEventArgs e)
        {
            // Every download event clears the cached list; only events for the loaded file go on
            // to change IsLocal.
            DownloadedFiles = null;
            if (_SoundService.CurrentFile == null || _SoundService.CurrentFile.SourceId != e.Id)
                return;
            // Only a finished download (100 percent) of the current file marks it as local. Any
            // other report of it marks it as not local.
            if (e.Percent == 100)
            {
                _SoundService.CurrentFile.IsLocal = true;
                NotifyPropertyChanged("IsDownloadVisible");
            }
            else
            {
                _SoundService.CurrentFile.IsLocal = false;
                NotifyPropertyChanged("IsDownloadVisible");
            }
        }

        private void Instance_FileDeleted(object sender, DownloadEventArgs e)
        {
            // After a delete of the current file it streams again, so the download button can
            // show; after any delete the downloaded list must be reloaded.
            if (_SoundService.CurrentFile != null && _SoundService.CurrentFile.SourceId == e.Id)
                _SoundService.CurrentFile.IsLocal = false;
            DownloadedFiles = null;
            NotifyPropertyChanged("IsDownloadVisible");
        }
    }
}
