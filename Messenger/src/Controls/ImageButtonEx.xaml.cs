/*
 * ImageButtonEx combines an inner image and an inner grid, both declared in XAML, into one
 * tappable control. A tap on either child goes down one click path, and a long press on either
 * goes down one long-press path, so callers see a single Clicked event and two commands. Its
 * bindable properties copy size, source, alignment and padding onto those children through one
 * dispatcher keyed by string constants. OnParentSet copies the two alignments again once the
 * control is attached.
 */
namespace Messenger.Controls
{
    using System;
    using System.Windows.Input;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Core.Controls;

    public partial class ImageButtonEx : Grid        
    {
        public ImageButtonEx()
        {
            InitializeComponent();
            // Both children are wired to the same two handlers, so a tap on the image and a tap on
            // the surrounding grid behave the same way.
            image.Clicked += ImageClicked;
            image.LongPress += ImageLongPress;
            grid.Clicked += GridClicked;
            grid.LongPress += GridLongPress;
        }

        private void ImageClicked(object sender, EventArgs e)
        {
            OnClicked();
        }

        private void GridClicked(object sender, EventArgs e)
        {
            OnClicked();
        }

        private void ImageLongPress(object sender, EventArgs e)
        {
            OnLongPress();
        }

        private void GridLongPress(object sender, EventArgs e)
        {
            OnLongPress();
        }

        #region SOURCE
        /// <summary>
        /// These keys are passed from each property's change callback to ImagePropertyChanged, and
        /// the switch there needs a case for a key or that value never reaches the inner element.
        /// </summary>
        private const string DEF_SOURCE = "source";
        private const string DEF_VERTICAL = "vertical";
        private const string DEF_HORIZONTAL = "horizontal";
        private const string DEF_Height = "height";
        private const string DEF_Width = "width";
        private const string DEF_Padding = "padding";
        private const string DEF_Opacity = "opacity";

        /// <summary>
        /// Change callbacks run only when the stored value changes, so while ImageHeightRequest and
        /// ImageWidthRequest stay at 0.0 the inner image keeps whatever request the XAML gave it.
        /// </summary>
        public static BindableProperty ImageHeightProperty = BindableProperty.Create<ImageButtonEx, double>(pi => pi.ImageHeightRequest, 0.0, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((ImageButtonEx)bindable).ImagePropertyChanged(DEF_Height);
        });
        public static BindableProperty ImageWidthProperty = BindableProperty.Create<ImageButtonEx, double>(pi => pi.ImageWidthRequest, 0.0, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((ImageButtonEx)bindable).ImagePropertyChanged(DEF_Width);
        });
        public static BindableProperty ImageSourceProperty = BindableProperty.Create<ImageButtonEx, ImageSource>(pi => pi.Source, null, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((ImageButtonEx)bindable).ImagePropertyChanged(DEF_SOURCE);
        });
        public static BindableProperty GridPaddingProperty = BindableProperty.Create<ImageButtonEx, Thickness>(pi => pi.GridPadding, default(Thickness), BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((ImageButtonEx)bindable).ImagePropertyChanged(DEF_Padding);
        });
        public static BindableProperty ImageVerticalProperty = BindableProperty.Create<ImageButtonEx, LayoutOptions>(pi => pi.ImageVerticalOptions, default(LayoutOptions), BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((ImageButtonEx)bindable).ImagePropertyChanged(DEF_VERTICAL);
        });
        public static BindableProperty ImageHorizontalProperty = BindableProperty.Create<ImageButtonEx, LayoutOptions>(pi => pi.ImageHorizontalOptions, default(LayoutOptions), BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((ImageButtonEx)bindable).ImagePropertyChanged(DEF_HORIZONTAL);
        });
        /// <summary>
        /// The command properties have no change callback because they are read at the moment of a
        /// tap or long press, so a command bound later still takes effect.
        /// </summary>
        public static BindableProperty LongPressCommandProperty = BindableProperty.Create("LongPressCommand", typeof(ICommand), typeof(ImageButtonEx), null, BindingMode.OneWay);
        public static BindableProperty ClickCommandProperty = BindableProperty.Create("ClickCommand", typeof(ICommand), typeof(ImageButtonEx), null, BindingMode.OneWay);
        public static BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(string), typeof(ImageButtonEx), null, BindingMode.OneWay);

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }
        [TypeConverter(typeof(ThicknessTypeConverter))]
        public Thickness GridPadding
        {
            get { return (Thickness)GetValue(GridPaddingProperty); }
            set { SetValue(GridPaddingProperty, value); }
        }
        public LayoutOptions ImageVerticalOptions
        {
            get { return (LayoutOptions)GetValue(ImageVerticalProperty); }
            set { SetValue(ImageVerticalProperty, value); }
        }
        public LayoutOptions ImageHorizontalOptions
        {
            get { return (LayoutOptions)GetValue(ImageHorizontalProperty); }
            set { SetValue(ImageHorizontalProperty, value); }
        }
        public double ImageWidthRequest
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }
        public double ImageHeightRequest
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        /// <summary>
        /// Copies one outer property onto the matching inner element: height, width, source and the
        /// two alignments go to the image, and padding goes to the grid. A key with no case does
        /// nothing.
        /// </summary>
        void ImagePropertyChanged(string property)
        {
            switch (property)
            {
                case DEF_Height: image.HeightRequest = ImageHeightRequest; break;
                case DEF_HORIZONTAL: image.HorizontalOptions = ImageHorizontalOptions; break;
                case DEF_SOURCE: image.Source = Source; break;
                case DEF_VERTICAL: image.VerticalOptions = ImageVerticalOptions; break;
                case DEF_Width: image.WidthRequest = ImageWidthRequest; break;
                case DEF_Padding: grid.Padding = GridPadding; break;

                default: break;
            }
        }

        public event EventHandler Clicked;
        void OnClicked()
        {
            // When the control is disabled, neither the Clicked event nor the command runs.
            if (IsEnabled)
            {
                if (Clicked != null)
                {
                    // Subscribers are notified before the command, so a single tap runs the event
                    // first and then the command.
                    Clicked(this, EventArgs.Empty);
                }
                // The same string CommandParameter goes to CanExecute and Execute. If CanExecute
                // returns false the command is skipped without notice, while the Clicked event has
                // already fired.
                if (ClickCommand != null && ClickCommand.CanExecute(CommandParameter))
                {
                    ClickCommand.Execute(CommandParameter);
                }                
            }
        }

        void OnLongPress()
        {
            // This runs on every long press, before the enabled and command checks, so the image
            // moves to the start even when nothing else happens. It stays there until
            // ImageHorizontalOptions changes or OnParentSet runs again.
            image.HorizontalOptions = LayoutOptions.Start;
            if (IsEnabled && LongPressCommand != null && LongPressCommand.CanExecute(CommandParameter))
            {
                LongPressCommand.Execute(CommandParameter);
            }
        }

        public ICommand LongPressCommand
        {
            get
            {
                return (ICommand)GetValue(LongPressCommandProperty);
            }
            set
            {
                SetValue(LongPressCommandProperty, value);
            }
        }

        public ICommand ClickCommand
        {
            get
            {
                return (ICommand)GetValue(ClickCommandProperty);
            }
            set
            {
                SetValue(ClickCommandProperty, value);
            }
        }

        public string CommandParameter
        {
            get { return (string)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        #endregion 
        /// <summary>
        /// On attachment to a parent, both alignments are pushed to the image again. If they were
        /// never set, this pushes default(LayoutOptions) and replaces the value from the XAML.
        /// </summary>
        protected override void OnParentSet()
        {
            image.HorizontalOptions = ImageHorizontalOptions;
            image.VerticalOptions = ImageVerticalOptions;
        }
    }
}
