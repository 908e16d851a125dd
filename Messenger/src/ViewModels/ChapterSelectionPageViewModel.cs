using System;
using Messenger.Core;
using Messenger.Models;
using Xamarin.Forms;

namespace Messenger.ViewModels
{
    /// <summary>
    /// Fills the page's grid with a button a chapter of the selected book; a tap plays that
    /// chapter.
    /// </summary>
    public class ChapterSelectionPageViewModel : MessengerViewModel
    {
        const int ChaptersPerRow = 5;

        public Grid ChaptersGrid { get; set; }

        public override void Rebind()
        {
            try
            {
                ChaptersGrid.Children.Clear();
                var chapters = ApiRepository.Client.GetChaptersList(SettingsManager.LanguageId, SettingsManager.BookId);
                for (int i = 0; i < chapters.Count; i++)
                {
                    var button = new Button { Text = chapters[i].Name, CommandParameter = chapters[i].Id };
                    button.Clicked += (s, e) => PlayChapter((string)((Button)s).CommandParameter);
                    ChaptersGrid.Children.Add(button, i % ChaptersPerRow, i / ChaptersPerRow);
                }
            }
            catch (Exception ex)
            {
                ProcessException(new Exception("Chapters list problem occurred", ex));
            }
        }

        /// <summary>
        /// The player, on appearing, starts the chapter stored as the last played Bible audio.
        /// </summary>
        void PlayChapter(string audioFileId)
        {
            SettingsManager.LastPlayedBibleId = audioFileId;
            SettingsManager.LastPlayedBibleLocation = 0;
            SettingsManager.LastPlayedAudioInProgress = true;
            App.Locator.PlayerPageViewModel.SelectedAudioType = AudioTypeEnum.Bible;
            App.NavPage.PopToRootAsync();
        }
    }
}
