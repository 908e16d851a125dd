/*
 * Rebind builds Messages from the stored message files of the current language. The
 * DownloadManager handlers, subscribed once in the constructor, find rows by Id and update their
 * progress and local state. DownloadOrCancelMessage starts or stops a download for one row.
 * SelectedMessage stores the chosen message in settings and pops back, leaving playback to the
 * player page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Messenger.Core;
using Messenger.Core.Interfaces;
using Messenger.Core.Repositories;
using Messenger.Models;
using Xamarin.Forms;

namespace Messenger.ViewModels
{
    /// <summary>
    /// The messages of the current language with their download state; a row's button downloads
    /// or cancels, choosing a row plays it.
    /// </summary>
    public class MessageSelectionPageViewModel : MessengerViewModel
    {
        readonly ISoundService _SoundService;
        ObservableCollection<ProgressModel> _Messages;

        public ICommand OnBackCommand { get; private set; }

        public MessageSelectionPageViewModel()
        {
            _SoundService = DependencyService.Get<ISoundService>();
            OnBackCommand = new Command(async () => await App.NavPage.PopAsync());
            // Subscribed once for the life of this instance; Update ignores ids that are not in
            // the current list.
            DownloadManager.Instance.ProgressChanged += (s, e) => Update(e.Id, m =>
            {
                m.InProgress = true;
                // The percent is shown with a sign; 37 gives "37%".
                m.Percentage = string.Format("{0}%", e.Percent);
            });
            DownloadManager.Instance.FileDownloaded += (s, e) => Update(e.Id, m =>
            {
                m.InProgress = false;
                // A reported percent of 0 leaves the row not local; any other value marks it as
                // downloaded.
                m.IsLocal = e.Percent != 0;
            });
        }

        public ObservableCollection<ProgressModel> Messages
        {
            get { return _Messages; }
            set
            {
                _Messages = value;
                NotifyPropertyChanged("Messages");
            }
        }

        /// <summary>
        /// Plays the message the way My Audio does: the player restores it when it appears.
        /// </summary>
        public ProgressModel SelectedMessage
        {
            // Always null, so picking the same row again still runs the setter.
            get { return null; }
            set
            {
                if (value == null)
                    return;
                // Playback is paused only when a different message is playing; the same message
                // keeps playing.
                if (_SoundService.IsPlaying && _SoundService.CurrentFile != null && _SoundService.CurrentFile.SourceId != value.Id)
                    _SoundService.Pause();
                SettingsManager.MessageId = value.Id;
                SettingsManager.LastPlayedAudioInProgress = true;
                App.Locator.PlayerPageViewModel.SelectedAudioType = AudioTypeEnum.Message;
                // The saved position is kept when the same message is picked again and reset to 0
                // for a new one.
                if (SettingsManager.LastPlayedMessageId != value.Id)
                {
                    SettingsManager.LastPlayedMessageId = value.Id;
                    SettingsManager.LastPlayedMessageLocation = 0;
                }
                // The pop is not awaited, so the setter returns before navigation finishes.
                App.NavPage.PopAsync();
            }
        }

        public void DownloadOrCancelMessage(string id)
        {
            var message = Messages.FirstOrDefault(m => m.Id == id);
            // Nothing happens for an unknown id or for a row that is already local and idle.
            if (message == null || message.IsLocal && !message.InProgress)
                return;
            if (message.InProgress)
            {
                // The row is cleared straight away instead of waiting for an event from the
                // manager.
                DownloadManager.Instance.CancelDownload(id);
                message.InProgress = false;
            }
            else
            {
                message.Percentage = "0%";
                message.InProgress = true;
                // The manager gets a separate copy of the row, so the visible row changes only
                // through this method and the event handlers.
                DownloadManager.Instance.DownloadFile(new ProgressModel { Id = message.Id, Name = message.Name, URL = message.URL, LanguageId = message.LanguageId, InProgress = true });
            }
        }

        /// <summary>
        /// This is async void, so callers cannot await it: Messages is replaced later, and all
        /// errors are caught here.
        /// </summary>
        public override async void Rebind()
        {
            try
            {
                IsBusy = true;
                var languageId = SettingsManager.LanguageId;
                var files = await AudioDataRepository.ListAudioFilesAsync(languageId, AudioTypeEnum.Message);
                // A null result gives an empty list instead of a null collection.
                Messages = new ObservableCollection<ProgressModel>((files ?? new List<AudioFileModel>()).Select(f => new ProgressModel
                {
                    Id = f.Id,
                    Name = f.TrackName,
                    URL = f.TrackUrl,
                    LanguageId = f.LanguageId,
                    IsLocal = f.LocalStorageLocation != null,
                    InProgress = DownloadManager.Instance.IsFileInProgress(f.Id),
                    IsInCurrentLanguage = true,
                    IsSelected = f.Id == SettingsManager.MessageId
                }));
            }
            catch (Exception ex)
            {
                ProcessException(new Exception("Messages list problem occurred", ex));
            }
            finally
            {
                IsBusy = false;
            }
        }

        void Update(string id, Action<ProgressModel> change)
        {
            // Messages is null until the first Rebind finishes, and events arriving before then
            // are dropped.
            var message = Messages == null ? null : Messages.FirstOrDefault(m => m.Id == id);
            if (message != null)
                change(message);
        }
    }
}
