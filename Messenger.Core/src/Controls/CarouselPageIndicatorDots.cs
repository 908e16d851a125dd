/*
 * Builds one dot button per item whenever ItemsSource changes. Each button carries its item in
 * CommandParameter. Tapping a dot writes that item to SelectedItem, and the SelectedItem callback
 * redraws every dot's glyph by comparing it with that item. DotColor and DotSize are read only
 * while the buttons are being built, so later changes to them reach the screen only after
 * ItemsSource is set again.
 */
using System.Collections;
using Xamarin.Forms;

namespace Messenger.Core.Controls
{
    /// <summary>
    /// One dot a page of ItemsSource, the selected page's dot filled; a tap on a dot selects its
    /// page.
    /// </summary>
    public class CarouselPageIndicatorDots : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IList), typeof(CarouselPageIndicatorDots), null,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselPageIndicatorDots)bindable).CreateDots());

        /// <summary>
        /// The binding is two-way, so a tap on a dot flows out to whatever SelectedItem is bound
        /// to.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(CarouselPageIndicatorDots), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselPageIndicatorDots)bindable).MarkSelected());

        /// <summary>
        /// The default color is white, and DotSize defaults to 10, which gives 20-unit-wide
        /// buttons.
        /// </summary>
        public static readonly BindableProperty DotColorProperty = BindableProperty.Create("DotColor", typeof(Color), typeof(CarouselPageIndicatorDots), Color.White);

        public static readonly BindableProperty DotSizeProperty = BindableProperty.Create("DotSize", typeof(double), typeof(CarouselPageIndicatorDots), 10.0);

        public CarouselPageIndicatorDots()
        {
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.Center;
        }

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public Color DotColor
        {
            get { return (Color)GetValue(DotColorProperty); }
            set { SetValue(DotColorProperty, value); }
        }

        public double DotSize
        {
            get { return (double)GetValue(DotSizeProperty); }
            set { SetValue(DotSizeProperty, value); }
        }

        void CreateDots()
        {
            // The old dots are cleared first, so a new list replaces them instead of adding to
            // them; a null list leaves the control empty.
            Children.Clear();
            if (ItemsSource == null)
                return;
            foreach (var page in ItemsSource)
            {
                var dot = new Button
                {
                    TextColor = DotColor,
                    BackgroundColor = Color.Transparent,
                    FontSize = DotSize,
                    WidthRequest = DotSize * 2,
                    CommandParameter = page
                };
                // CommandParameter is only used to hold the dot's item; there is no command to
                // run.
                dot.Clicked += (s, e) => SelectedItem = ((Button)s).CommandParameter;
                Children.Add(dot);
            }
            // SelectedItem may be set before the dots exist, so the fresh dots have to be marked
            // here.
            MarkSelected();
        }

        void MarkSelected()
        {
            // Every child must be a Button, because the foreach casts each one.
            foreach (Button dot in Children)
                dot.Text = Equals(dot.CommandParameter, SelectedItem) ? "●" : "○";
        }
    }
}
