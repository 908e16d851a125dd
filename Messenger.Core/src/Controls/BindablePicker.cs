/*
 * Extends Picker so it can bind to a collection and a selected object instead of only strings.
 * Setting ItemsSource rebuilds the string Items from the elements. Two change handlers then keep
 * SelectedIndex and the two-way SelectedItem in step. They match items by position or ToString
 * text when DisplayMember is empty, and by the text of the named property otherwise.
 */
namespace Messenger.Core.Controls
{
	using System.Collections;
	using System.Linq;
	using System.Reflection;
	using Xamarin.Forms;

	public class BindablePicker : Picker
	{
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create<BindablePicker, IEnumerable>(o => o.ItemsSource, default(IEnumerable), propertyChanged: OnItemsSourceChanged);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create<BindablePicker, object>(o => o.SelectedItem, null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);
        /// <summary>
        /// This picker's own ItemsSource, which OnSelectedIndexChanged searches.
        /// </summary>
        private IEnumerable itemSource;

        public BindablePicker()
        {
            SelectedIndexChanged += this.OnSelectedIndexChanged;
            Unfocused += BindablePicker_Unfocused;
        }

        private void BindablePicker_Unfocused(object sender, FocusEventArgs e)
        {
        }

        /// <summary>
        /// Plain property, not bindable. It is read only when ItemsSource or a selection changes,
        /// so set it before ItemsSource or the Items keep their ToString text.
        /// </summary>
        public string DisplayMember { get; set; }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return this.GetValue(SelectedItemProperty); }
            set { this.SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Each element must show through ToString or have a public property named DisplayMember
        /// with a non-null value. Items follow the enumeration order, which the position lookup in
        /// OnSelectedIndexChanged relies on.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindable, IEnumerable oldvalue, IEnumerable newvalue)
        {
            var picker = bindable as BindablePicker;
            picker.Items.Clear();
            picker.itemSource = newvalue;
            if (newvalue != null)
            {
                foreach (var item in newvalue)
                {
                    if (string.IsNullOrEmpty(picker.DisplayMember))
                    {
                        picker.Items.Add(item.ToString());
                    }
                    else
                    {
                        var type = item.GetType();
                        var getprop = type.GetRuntimeProperty(picker.DisplayMember);
                        picker.Items.Add(getprop.GetValue(item).ToString());
                    }
                }
            }
        }

        private void OnSelectedIndexChanged(object sender, System.EventArgs eventArgs)
        {
            // An index of -1, as when nothing is chosen, or one past the end, clears SelectedItem.
            if (this.SelectedIndex < 0 || this.SelectedIndex > this.Items.Count - 1)
            {
                SelectedItem = null;
                return;
            }

            if (string.IsNullOrEmpty(DisplayMember))
            {
                // Position lookup: index 2 takes the third element of itemSource, since Items were
                // added in that same order.
                SelectedItem = itemSource.Cast<object>().ElementAt(this.SelectedIndex);
            }
            else
            {
                foreach (var item in itemSource)
                {
                    var type = item.GetType();
                    var getprop = type.GetRuntimeProperty(DisplayMember);
                    // Every item is checked, so when two items share the same text the later one
                    // ends up selected.
                    if (Items[SelectedIndex] == getprop.GetValue(item).ToString() && SelectedItem != item)
                    {
                        SelectedItem = item;
                    }
                }
            }
        }

        private static void OnSelectedItemChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var picker = bindable as BindablePicker;
            // Detached so that setting SelectedIndex below does not re-enter
            // OnSelectedIndexChanged and write SelectedItem back. It is reattached after the
            // update.
            picker.SelectedIndexChanged -= picker.OnSelectedIndexChanged;
            if (newvalue != null)
            {
                if (string.IsNullOrEmpty(picker.DisplayMember))
                {
                    picker.SelectedIndex = picker.Items.IndexOf(newvalue.ToString());
                }
                else
                {
                    var type = newvalue.GetType();
                    var getprop = type.GetRuntimeProperty(picker.DisplayMember);
                    // For Items ["Red", "Blue"] and an item whose property reads "Blue", this
                    // gives 1. Text not in Items gives -1, which leaves the picker with no
                    // selection.
                    var newindex = picker.Items.IndexOf(getprop.GetValue(newvalue).ToString());

                    if (picker.SelectedIndex != newindex)
                    {
                        picker.SelectedIndex = newindex;
                    }
                }
            }
            picker.SelectedIndexChanged += picker.OnSelectedIndexChanged;
        }
    }
}
