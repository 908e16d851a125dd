/*
 * MiniPlayer creates its own MiniPlayerViewModel as binding context and listens to the app's
 * navigation pops. It disposes that view model once the page holding the player has left the
 * stack.
 */
namespace Messenger.Controls
{
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Core;
    public partial class MiniPlayer : Grid
    {
        public MiniPlayer()
        {
            InitializeComponent();
            BindingContext = new MiniPlayerViewModel(); 
            App.NavPage.Popped += OnPagesPopped;
            App.NavPage.PoppedToRoot += OnPagesPopped;
        }

        /// <summary>
        /// Once the page holding this player has left the navigation stack, its view model's
        /// timer is released.
        /// </summary>
        void OnPagesPopped(object sender, NavigationEventArgs e)
        {
            // Walks up the parents to the nearest Page. If the player sits in no page, page ends
            // as null and the view model is disposed on the first pop.
            Element page = this;
            while (page != null && !(page is Page))
                page = page.Parent;
            if (page == null || !App.NavPage.Navigation.NavigationStack.Contains(page))
            {
                // Unsubscribing both events here keeps the handler from running again and
                // disposing the view model a second time.
                App.NavPage.Popped -= OnPagesPopped;
                App.NavPage.PoppedToRoot -= OnPagesPopped;
                ((MiniPlayerViewModel)BindingContext).Dispose();
            }
        }
    }
}
