/*
 * Runs a side menu that slides in and out on a player page whose data the view model loads on each
 * appearance. The first measured layout bounds are recorded and the menu is then hidden. Later
 * toggles from the view model's AnimateMenu event move each child off-screen to the left or
 * animate it back into those bounds.
 */
using System;

using Xamarin.Forms;

using Messenger.ViewModels;
using Messenger.Localization;
namespace Messenger.Views
{
    public partial class PlayerPage : ContentPage
    { 

        /// <summary>
        /// Starts true, so the first toggle after bounds are captured hides the menu.
        /// </summary>
        bool _MenuIsVisible = true;
        public PlayerPage()
		{
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = App.Locator.PlayerPageViewModel;

            SetupMenu();
        }

        void SetupMenu()
        {
            (BindingContext as PlayerPageViewModel).AnimateMenu += (s, e) => 
            {
                ToggleMenu(null, null);
            };

            EventHandler sizeHandler = null;
            sizeHandler = (s, e) =>
            {
                // A width of -1 means the layout is not measured yet, so this records bounds once
                // and unsubscribes.
                if (_OriginalBounds.Width == 0 && _layout.Bounds.Width != -1)
                {
                    _OriginalBounds = _layout.Bounds;
                    _layout.SizeChanged -= sizeHandler;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ToggleMenu(null, null);
                    });
                }
            };

           _layout.SizeChanged += sizeHandler;
        }

        Rectangle _OriginalBounds { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((PlayerPageViewModel)BindingContext).LoadData();
        }

        async public void ToggleMenu(object sender, EventArgs e)
        {
            // Until bounds are known there is nothing to slide back to, so this only tries to
            // record them.
            if (_OriginalBounds.Width == 0)
            {
                if (_layout.Bounds.Width != -1)
                {
                    _OriginalBounds = _layout.Bounds;
                }
                return;
            }

            _MenuIsVisible = !_MenuIsVisible;

            if (_MenuIsVisible)
                MenuGrid.IsVisible = _MenuIsVisible;

            foreach (Xamarin.Forms.View child in _layout.Children)
            {
                // One full width to the left, e.g. a 300-wide menu lands at x = -300.
                var newBounds = new Rectangle(new Xamarin.Forms.Point(-_OriginalBounds.Width, 0), _OriginalBounds.Size);
                if (_MenuIsVisible)
                    await child.LayoutTo(_OriginalBounds, 400, Easing.CubicIn);
                else
                {
                    child.Layout(newBounds);
                }
            }

            // Layout and animations are funky. Hide completely as they should be after hidden.
            // Same for shading.
            MenuGrid.IsVisible = _MenuIsVisible;
            shading.IsVisible = _MenuIsVisible;

            if (Device.OS == TargetPlatform.Android)
            {
                // Binding away and back to MenuItems makes the list load its items again.
                MenuList.SetBinding(ListView.ItemsSourceProperty, new Binding("null"));
                MenuList.SetBinding(ListView.ItemsSourceProperty, new Binding("MenuItems"));
            }
        }
	}
}
