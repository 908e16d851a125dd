/*
 * Shows whichever item of ItemsSource is selected and lets swipes change that selection. Move and
 * both property callbacks all end in ShowSelected, which sets Content. Move only writes
 * SelectedItem, and the SelectedItem callback then redraws. When the selection is missing from the
 * list, ShowSelected picks the first item; that assignment runs ShowSelected again, and this time
 * it reaches the Content line. An item that is not a View leaves Content empty.
 */
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Messenger.Core.Controls
{
    /// <summary>
    /// Shows one view of ItemsSource at a time: the SelectedItem. A swipe moves to the next or
    /// previous view.
    /// </summary>
    public class CarouselLayout : ContentView
    {
        public enum IndicatorStyleEnum
        {
            None,
            Dots
        }

        /// <summary>
        /// A new list runs ShowSelected again, which either clears Content or brings the selection
        /// back into the new list.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IList), typeof(CarouselLayout), null,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselLayout)bindable).ShowSelected());

        /// <summary>
        /// The binding is two-way, so a selection made by a swipe or by the first-item fallback is
        /// written back to the bound source.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(CarouselLayout), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselLayout)bindable).ShowSelected());

        public CarouselLayout()
        {
            // A left swipe moves forward (+1) and a right swipe moves back (-1).
            var swipeLeft = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
            swipeLeft.Swiped += (s, e) => Move(1);
            var swipeRight = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            swipeRight.Swiped += (s, e) => Move(-1);
            GestureRecognizers.Add(swipeLeft);
            GestureRecognizers.Add(swipeRight);
        }

        public IndicatorStyleEnum IndicatorStyle { get; set; }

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

        /// <summary>
        /// Moves by step pages, staying within the first and the last.
        /// </summary>
        public void Move(int step)
        {
            if (ItemsSource == null || ItemsSource.Count == 0)
                return;
            // IndexOf gives -1 for a selection that is not in the list, so a forward step from a
            // null selection lands on index 0.
            var index = ItemsSource.IndexOf(SelectedItem) + step;
            // Steps that go past either end are dropped, so the carousel stops at the first and
            // last items instead of wrapping.
            if (index >= 0 && index < ItemsSource.Count)
                SelectedItem = ItemsSource[index];
        }

        void ShowSelected()
        {
            if (ItemsSource == null || ItemsSource.Count == 0)
            {
                Content = null;
                return;
            }
            if (SelectedItem == null || !ItemsSource.Contains(SelectedItem))
            {
                SelectedItem = ItemsSource.Cast<object>().First();
                return;
            }
            // The `as` cast gives null for an item that is not a View, so nothing is shown for it.
            Content = SelectedItem as View;
        }
    }
}
