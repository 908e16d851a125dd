/*
 * Rebind loads the books of the stored language synchronously and hands any failure to
 * ProcessException wrapped with a message. SelectedBook works as a write-only trigger. Its getter
 * is always null, so the list keeps no selection and the same book can be picked again. Setting it
 * stores the book and moves on to chapter selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Messenger.Core;
using Messenger.Models;
using Xamarin.Forms;

namespace Messenger.ViewModels
{
    /// <summary>
    /// The Bible books of the current language; choosing one opens its chapters.
    /// </summary>
    public class BookSelectionPageViewModel : MessengerViewModel
    {
        List<LookupModel> _Books;

        public ICommand OnBackCommand { get; private set; }

        public BookSelectionPageViewModel()
        {
            OnBackCommand = new Command(async () => await App.NavPage.PopAsync());
        }

        public List<LookupModel> Books
        {
            get { return _Books; }
            set
            {
                _Books = value;
                NotifyPropertyChanged("Books");
            }
        }

        public LookupModel SelectedBook
        {
            // Always null, so the view never shows a book as selected.
            get { return null; }
            set
            {
                // A null value is ignored.
                if (value == null)
                    return;
                // The book id is saved to settings and its name to App before navigating to
                // ChapterSelection.
                SettingsManager.BookId = value.Id;
                App.SelectedBookName = value.Name;
                Navigate("ChapterSelection");
            }
        }

        public override void Rebind()
        {
            try
            {
                // This call blocks the calling thread until the list comes back.
                Books = ApiRepository.Client.GetBooksList(SettingsManager.LanguageId);
            }
            catch (Exception ex)
            {
                ProcessException(new Exception("Books list problem occurred", ex));
            }
        }
    }
}
