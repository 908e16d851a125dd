/*
 * Builds the menu page's list of four fixed, localized entries and turns a selection into
 * navigation. The constructor fills ListItems from GetMenuItems. Setting SelectedMenuItem to an
 * item navigates to that item's PageName and then clears the selection. Each property setter
 * raises NotifyPropertyChanged with its own name.
 */
using Messenger.Localization;
using System;
using System.Collections.ObjectModel;

namespace Messenger.ViewModels
{
    public class MenuPageViewModel : MessengerViewModel
    {
        public MenuPageViewModel()
        {
            this.MainText = "Menu";
            // GetMenuItems never returns null, since its catch block returns an empty collection,
            // so ListItems is always set here.
            this.ListItems = GetMenuItems();
        }

        private string mainText;
        public string MainText
        {
            get { return mainText; }
            set
            {
                mainText = value;
                NotifyPropertyChanged("MainText");
            }
        }

        private MenuItem _SelectedMenuItem;
        public MenuItem SelectedMenuItem
        {
            get { return _SelectedMenuItem; }
            // After navigating, the setter calls itself with null. That inner call raises the
            // notification again but skips navigation because of the null check, so the recursion
            // stops after one level.
            set
            {
                _SelectedMenuItem = value;
                NotifyPropertyChanged("SelectedMenuItem");
                if (value != null)
                {
                    Navigate(value.PageName);
                    SelectedMenuItem = null;
                }
            }
        }

        private ObservableCollection<MenuItem> _ListItems;
        public ObservableCollection<MenuItem> ListItems
        {
            get { return _ListItems; }
            set
            {
                _ListItems = value;
                NotifyPropertyChanged("ListItems");
            }
        }

        public ObservableCollection<MenuItem> GetMenuItems()
        {
            try
            {
                ObservableCollection<MenuItem> Items = new ObservableCollection<MenuItem>();
                var path = "";
                Items.Add(new MenuItem()
                {
                    Name1 = AppResources.My,
                    Name2 = AppResources.Audio,
                    ImageUrl = path + "headphonesPad.png",
                    PageName = "MyAudio"
                });
                // This item and Signup set only Name2, so their Name1 stays null.
                Items.Add(new MenuItem()
                {
                    Name2 = AppResources.Instructions,
                    ImageUrl = path + "manualPad.png",
                    PageName = "Instructions"
                });
                Items.Add(new MenuItem()
                {
                    Name1 = AppResources.QUALEFEN,
                    Name2 = AppResources.Application,
                    ImageUrl = path + "applicationPad.png",
                    PageName = "QUALEFENApp"
                });
                Items.Add(new MenuItem()
                {
                    Name2 = AppResources.Signup,
                    ImageUrl = path + "signPad.png",
                    PageName = "Signup"
                });
                return Items;
            }
            catch (Exception ex)
            {
                // The failure is wrapped with a description and passed to ProcessException instead
                // of being rethrown.
                ProcessException(new Exception("Initialization menu items problem occurred", ex));
                return new ObservableCollection<MenuItem>();
            }
        }
    }

    /// <summary>
    /// Plain data for one menu entry. The view model passes PageName to Navigate when the entry is
    /// selected.
    /// </summary>
    public class MenuItem
    {
        public string ImageUrl { get; set; }
        public string Name1 { get; set; }
        public string Name2 { get; set; }
        public string PageName { get; set; }
    }
}
