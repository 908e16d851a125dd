/*
 * Backs the instructions screen: the constructor fills Pages with six instruction views in a fixed
 * order and wires BackCommand, which pops the top page off App.NavPage. CurrentPage holds
 * whichever view the bound screen shows, and both properties raise change notifications by name so
 * bindings refresh.
 */
using Messenger.Views;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace Messenger.ViewModels
{
    public class InstructionViewModel : MessengerViewModel
    {
        #region Data members
        ObservableCollection<View> _Pages;
        public View _CurrentPage;

        #endregion Data members

        #region Constructors

        public InstructionViewModel()
        {
            try
            {
                BackCommand = new Command(ExecuteBackCommand);

                // The collection is assigned before the pages are added, so its setter's
                // notification fires once on an empty list and the adds are reported by the
                // ObservableCollection itself.
                Pages = new ObservableCollection<View>();
                Pages.Add(new InstructionsPage1());
                Pages.Add(new InstructionsPage2());
                Pages.Add(new InstructionsPage3());
                Pages.Add(new InstructionsPage2Bible());
                Pages.Add(new InstructionsPage3Bible());
                Pages.Add(new InstructionsPage4());
            }
            catch (Exception ex)
            {
                // A failure while building any page is wrapped and handed to ProcessException
                // instead of escaping the constructor, so Pages then holds only the pages added
                // before the failure.
                ProcessException(new Exception("Instruction page initialization problem occurred", ex));
            }
        }

        async void ExecuteBackCommand(object obj)
        {
            await App.NavPage.PopAsync();
        }

        #endregion Constructors

        #region Binding Members
        public ICommand BackCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the instruction pages
        /// </summary>
        public ObservableCollection<View> Pages
        {
            get
            {
                return _Pages;
            }
            set
            {
                _Pages = value;

                // The string must match the property name exactly or bound views will not refresh.
                NotifyPropertyChanged("Pages");
            }
        }

        public View CurrentPage
        {
            get
            {
                return _CurrentPage;
            }

            set
            {
                _CurrentPage = value;

                NotifyPropertyChanged("CurrentPage");
            }
        }

        #endregion Binding Members
    }
}
