/*
 * Drives the list of downloaded and downloading audio messages. Rebind starts RetrieveData, which
 * merges stored messages with those queued or running in DownloadManager, adds language names when
 * needed, sorts by name and publishes the result as Messages. DownloadManager's ProgressChanged
 * and FileDownloaded events then update matching items in place until Dispose detaches them.
 * Choosing an item in the current language records it in SettingsManager and pops back to the
 * previous page; RemoveOrCancel either cancels a download or, after confirmation, deletes a stored
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Messenger.Core;
using Messenger.Models;
using Messenger.Core.Repositories;
using Messenger.Core.Interfaces;

namespace Messenger.ViewModels
{
    public class MyAudioPageViewModel : MessengerViewModel
    {
        #region Data members

        /// <summary>
        /// Set by RemoveOrCancel and cleared in the SelectedMessage setter.
        /// </summary>
        private bool _buttonSelected;
        readonly ISoundService _SoundService;

        ObservableCollection<ProgressModel> _Messages;
        private ProgressModel _SelectedMessage = null;
        /// <summary>
        /// Static, so the reload guard is shared by every instance of this view model rather than
        /// held per instance.
        /// </summary>
        public static bool _IsLoadingData;

        #endregion Data members

        #region Constructors

        public MyAudioPageViewModel()
        {
            // The selection setter checks this service for null before using it.
            _SoundService = DependencyService.Get<ISoundService>();

            OnBackCommand = new Command<string>(ExecuteBack);
        }

        #endregion Constructors

        #region Binding Members

        public ObservableCollection<ProgressModel> Messages
        {
            get
            {
                return _Messages;
            }

            set
            {
                // HasMessages and EmptyMessage have no setters and are computed from this
                // collection, so replacing it must raise their notifications too.
                _Messages = value;

                NotifyPropertyChanged("Messages");
                NotifyPropertyChanged("HasMessages");
                NotifyPropertyChanged("EmptyMessage");
            }
        }

        public ProgressModel SelectedMessage
        {
            get
            {
                
                return _SelectedMessage;
            }

            set
            {
                try
                {
                    // Null and items whose IsInCurrentLanguage is false are ignored, leaving the
                    // previous selection, settings and page unchanged.
                    if (value == null || !value.IsInCurrentLanguage)
                    {
                        return;
                    }
                    // The previous item's IsSelected is cleared before the new one is marked, so
                    // at most one item shows as selected.
                    if (value != null && _SelectedMessage != null && _SelectedMessage.IsSelected)
                        _SelectedMessage.IsSelected = false;
                    _buttonSelected = false;

                    if (value != null)
                    {
                        _SelectedMessage = value;

                        NotifyPropertyChanged("SelectedMessage");

                        if (_SelectedMessage != null)
                            _SelectedMessage.IsSelected = true;

                        if (!_buttonSelected)
                        {
                            // Playback is paused only when a file is playing whose SourceId
                            // differs, ignoring case, from the chosen Id; choosing the message
                            // already playing leaves it running.
                            if (_SoundService != null && _SoundService.IsPlaying
                                && _SoundService.CurrentFile != null &&
                                string.Compare(_SoundService.CurrentFile.SourceId, value.Id, StringComparison.InvariantCultureIgnoreCase) != 0)
                            {
                                _SoundService.Pause();
                            }
                            
                            // These settings tell the player which message to use; the stored
                            // position is reset to 0 only when the chosen Id differs from the last
                            // played one, so choosing the same message again keeps its saved
                            // location.
                            SettingsManager.MessageId = value.Id;
                            SettingsManager.LastPlayedAudioInProgress = true;
                            var playerPageViewModel = App.Locator.PlayerPageViewModel;
                            if(playerPageViewModel != null)
                                playerPageViewModel.SelectedAudioType = AudioTypeEnum.Message;

                            if(SettingsManager.LastPlayedMessageId != value.Id)
                            {
                                SettingsManager.LastPlayedMessageId = value.Id;
                                SettingsManager.LastPlayedMessageLocation = 0;
                            }
                                
                            
                            // The returned task is not awaited, so the setter returns before the
                            // pop completes.
                            App.NavPage.PopAsync();
                        }
                        else
                            _buttonSelected = false;

                    }
                }
                catch (Exception ex)
                {
                    ProcessException(new Exception("Selected message problem occurred", ex));
                }
            }
        }
        public bool HasMessages
        {
            get
            {
                // True while Messages is null, so a list not loaded yet counts as non-empty;
                // EmptyMessage is likewise false until a loaded list has zero items.
                return Messages == null || Messages.Count > 0;
            }
        }
        public bool EmptyMessage
        {
            get
            {
                if (Messages == null)
                    return false;

                return Messages.Count == 0;
            }
        }
        public ICommand OnBackCommand
        {
            get;
            private set;
        }

        #endregion Binding Members

        #region Private Methods

        async void ExecuteBack(string obj)
        {
            App.StoreLastUsedAudio();

            await App.NavPage.Navigation.PopAsync();
        }
        
        void Instance_ProgressChanged(object sender, DownloadEventArgs e)
        {
            try
            {
                if (Messages == null)
                    return;
                // Download events are matched to list items by Id; events for ids not in the list
                // are ignored.
                var message = Messages.Where(m => m.Id == e.Id).FirstOrDefault();

                if (message != null)
                {
                    message.InProgress = true;
                    // For example, e.Percent 42 becomes the text "42%".
                    message.Percentage = string.Format("{0}%", e.Percent);
                }
            }
            catch (Exception ex)
            {
                ProcessException(new Exception("Downloading message problem occurred", ex));
            }
        }

        void Instance_FileDownloaded(object sender, DownloadEventArgs e)
        {
            try
            {
                if (Messages == null)
                    return;
                var message = Messages.Where(m => m.Id == e.Id).FirstOrDefault();

                if (message != null)
                {
                    // A nonzero Percent is treated as a finished download and the item switches to
                    // the saved file path; zero drops the item from the list.
                    if (e.Percent != 0)
                    {
                        message.InProgress = false;
                        message.IsLocal = true;
                        
                        message.URL = e.FilePath;
                    }
                    else
                    {
                        message.InProgress = false;
                        message.IsLocal = false;
                        Messages.Remove(message);
                        
                        // Remove already raises a collection change; these refresh the computed
                        // HasMessages and EmptyMessage bindings and the Messages binding.
                        NotifyPropertyChanged("Messages");
                        NotifyPropertyChanged("HasMessages");
                        NotifyPropertyChanged("EmptyMessage");
                    }
                }
            }
            catch (Exception ex)
            {
                ProcessException(new Exception("Cannot save file. File System problem occurred", ex));
            }
        }

        async void RetrieveData()
        {
            try
            {
                // A call made while a reload is running returns at once instead of starting a
                // second one.
                if (_IsLoadingData)
                    return;

                _IsLoadingData = true;

                // Handlers are detached during the reload and attached again after Messages is
                // replaced, or after a failed load. Events in that window are not applied.
                DownloadManager.Instance.FileDownloaded -= Instance_FileDownloaded;
                DownloadManager.Instance.ProgressChanged -= Instance_ProgressChanged;

                IsBusy = true;

                // Languages are loaded first so their names can be looked up when suffixing
                // message names below.
                var languages = await AudioDataRepository.ListLanguagesAsync(false);

                string languageId = SettingsManager.LanguageId;

                var localRefs = await AudioDataRepository.ListLocalMessages();
                // Each stored message becomes a local, unselected entry pointing at its storage
                // location; IsInCurrentLanguage later decides whether it can be selected.
                var messages = localRefs.Select(m => {
                    ProgressModel message = new ProgressModel()
                    {
                        Id = m.Id,
                        IsSelected = false,
                        IsLocal = true,
                        LanguageId = m.LanguageId,
                        Name = m.TrackName,
                        URL = m.LocalStorageLocation,
                        IsInCurrentLanguage = m.LanguageId == languageId
                    };
                    return message;
                }
                ).ToList();

                //download manager
                var messageIds = DownloadManager.Instance.Downloads.Select(d => d.Id).ToList();
                // The running download is tracked apart from the queue, so its Id is added to the
                // queued ones.
                if (DownloadManager.Instance.Current != null)
                    messageIds.Add(DownloadManager.Instance.Current.Id);

                if (messageIds.Count > 0)
                {
                    var downloadManagerItems = AudioDataRepository.GetModelsByIds(messageIds);

                    foreach (var messageRef in downloadManagerItems)
                    {
                        // Only entries not yet stored and of type Message become in-progress
                        // items, so an id that already has a local copy is not listed twice.
                        if (messageRef.LocalStorageLocation == null && messageRef.AudioType == AudioTypeEnum.Message)
                        {
                            ProgressModel message = new ProgressModel()
                            {
                                Id = messageRef.Id,
                                IsLocal = false,
                                Name = messageRef.TrackName,
                                LanguageId = messageRef.LanguageId,
                                URL = messageRef.TrackUrl,
                                IsSelected = false,
                                InProgress = true,
                                IsInCurrentLanguage = messageRef.LanguageId == languageId
                            };

                            messages.Add(message);
                        }
                    }
                }
                var languageIds = messages.Select(s => s.LanguageId).Distinct().ToList();
                if (languageIds != null)
                {
                    // With two languages in the list, or a single one that differs from the
                    // setting, every name gets a suffix such as "Track (X)", where X is the
                    // language's Name, or the raw LanguageId when the lookup lacks it; a list
                    // wholly in the current language keeps plain names.
                    if (languageIds.Count > 1 || (languageIds.Count == 1 && languageIds[0] != SettingsManager.LanguageId))
                    {
                        // Duplicate language Ids would make ToDictionary throw, which lands in the
                        // catch block below.
                        var languageLookup = languages.ToDictionary(k => k.Id);

                        messages.ForEach(m =>
                        {
                            m.Name = string.Format("{0} ({1})", m.Name,
                                (m.LanguageId != null && languageLookup.ContainsKey(m.LanguageId) ?
                                languageLookup[m.LanguageId].Name 
                                : m.LanguageId));

                            m.IsInCurrentLanguage = m.LanguageId == languageId;
                        });
                    }
                }
                // Sorting happens after suffixing, so names are compared including their language
                // suffix.
                messages = messages.OrderBy(c => c.Name).ToList();

                // The selection is restored from SettingsManager.MessageId through the field,
                // bypassing the setter so no navigation or settings change is triggered.
                _SelectedMessage = messages.FirstOrDefault(b => b.Id == SettingsManager.MessageId);
                if (_SelectedMessage != null)
                    _SelectedMessage.IsSelected = true;

                // Assigning through the property raises the Messages, HasMessages and EmptyMessage
                // notifications.
                Messages = new ObservableCollection<ProgressModel>(messages);

                DownloadManager.Instance.FileDownloaded += Instance_FileDownloaded;
                DownloadManager.Instance.ProgressChanged += Instance_ProgressChanged;

                IsBusy = false;
            }
            catch (Exception ex)
            {
                ProcessException(new Exception("Initialization page problem occurred", ex));
                DownloadManager.Instance.FileDownloaded += Instance_FileDownloaded;
                DownloadManager.Instance.ProgressChanged += Instance_ProgressChanged;
            }
            finally
            {
                IsBusy = false;
                // Clearing the guard in finally lets a later Rebind reload again even after a
                // failed load.
                _IsLoadingData = false;
            }
        }

        async void PlayMessage(string url, string id, string messageTitle)
        {
            try
            {
                await _SoundService.PlayAsync(url, AudioTypeEnum.Message, id, null, messageTitle, true);
            }
            catch (Exception ex)
            {
                ProcessException(new Exception("Play selected message problem occurred", ex));
            }
        }

        public async void RemoveOrCancel(string commandParameter)
        {
            // Assumes Messages has been loaded; commandParameter is compared with item Ids.
            var message = Messages.Where(m => m.Id == commandParameter).FirstOrDefault();

            if (message != null)
            {
                if (message.InProgress)
                {
                    _buttonSelected = true;

                    // A running or queued download is cancelled without confirmation; on Windows
                    // Phone the item stays in the list, on other platforms it is removed.
                    DownloadManager.Instance.CancelDownload(message.Id);

                    message.InProgress = false;

                    if(Device.OS != TargetPlatform.WinPhone)
                        Messages.Remove(message);
                    NotifyPropertyChanged("HasMessages");
                    NotifyPropertyChanged("EmptyMessage");

                }
                else
                {
                    _buttonSelected = true;
                    // Local data, the list entry and the downloaded file are removed only when the
                    // user answers Yes; No leaves everything in place.
                    bool answer = await App.NavPage.DisplayAlert("Delete message", "Would you like to remove a message ", "Yes", "No");
                    if (answer)
                    {
                        AudioDataRepository.RemoveItemLocalData(commandParameter);
                        Messages.Remove(message);
                        DownloadManager.Instance.FileDelete(message.Id);
                    }
                    NotifyPropertyChanged("HasMessages");
                    NotifyPropertyChanged("EmptyMessage");

                }
                // Once no messages remain, offline message playback is switched off in the
                // settings.
                if (Messages == null || Messages.Count == 0)
                    SettingsManager.PlayOfflineMessages = false;
            }
        }
        #endregion Private Methods


        #region Public Methods

        public override void Rebind()
        {
            base.Rebind();

            // RetrieveData is async void, so this only starts it, on the page's thread, which the
            // bound list and its loading guard belong to. Its exceptions are handled inside.
            RetrieveData();
        }

        public override void Dispose()
        {
            base.Dispose();

            // Without detaching, DownloadManager.Instance would keep holding and calling this view
            // model after it is disposed.
            DownloadManager.Instance.FileDownloaded -= Instance_FileDownloaded;
            DownloadManager.Instance.ProgressChanged -= Instance_ProgressChanged;

            // Setting null raises the three notifications, after which HasMessages reports true
            // and EmptyMessage false.
            Messages = null;
        }

        #endregion
    }
}
