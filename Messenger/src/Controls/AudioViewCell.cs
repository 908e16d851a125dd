/*
 * Builds one list row for a ProgressModel: the constructor creates an empty 49-unit grid of three
 * rows and five columns. Each binding context change clears that grid and refills it with an
 * optional checkmark, a name label, a percentage label, a status image and a transparent button
 * over the right-hand columns. IsLocal is read both when the row is built and when the button is
 * tapped. It picks the image source and whether the model Id goes to the local-audio view model or
 * the message-selection view model.
 */
using Xamarin.Forms;

using Messenger.Core.Converters;
using Messenger.Models;

namespace Messenger.Controls
{
	/// <summary>
	/// Row cell for one ProgressModel. The constructor builds an empty grid, and the children are
	/// built anew each time the binding context changes.
	/// </summary>
	public class AudioViewCell : ViewCell
	{
		public bool IsLocal { get; set; }
		
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			
			if (View == null || BindingContext == null)
			{
				return;
			}

			// If the cell's View is anything other than a Grid, the row is left as it is.
			if (!(View is Grid gridView))
			{
				return;
			}
			// Cells can be reused with a new context, so old children are removed first; otherwise
			// each rebind would stack another set of views.
			gridView.Children.Clear();

			var model = (ProgressModel) BindingContext;
			if (model == null)
			{
				return;
			}

			// The checkmark is added only if IsSelected is true at build time; its visibility
			// binding can hide it later but cannot add it.
			if (model.IsSelected)
			{
				var selectedImage = new Image
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Aspect = Aspect.AspectFit,
					HeightRequest = 30.0,
					WidthRequest = 30.0,
					MinimumHeightRequest = 30.0,
					MinimumWidthRequest = 30.0
				};
				selectedImage.SetBinding(Image.IsVisibleProperty, nameof(model.IsSelected));
				
				Device.OnPlatform(iOS: () => { selectedImage.Source = "checkmark.png"; },
					Android: () => { selectedImage.Source = "checkmark.jpg"; },
					WinPhone: () => { selectedImage.Source = "Images/checkmark.jpg"; });

				gridView.Children.Add(selectedImage, 0, 0);

				Grid.SetRowSpan(selectedImage, 2);
			}

			var nameLabel = new Label
			{
				YAlign = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromHex("#4C8D7E"),
				HeightRequest = 30.0,
				MinimumHeightRequest = 30.0
			};
			nameLabel.SetBinding(Label.TextProperty, nameof(model.Name));
			
			// Added at (0,0) and then moved to column 1, spanning rows 0–1 (35 + 10 = 45 units).
			gridView.Children.Add(nameLabel, 0,0);
			Grid.SetColumn(nameLabel, 1);
			Grid.SetRowSpan(nameLabel, 2);

			// Unlike Name, this color is set once rather than bound, so it only changes when the
			// row is rebuilt.
			if (!model.IsInCurrentLanguage)
			{
				nameLabel.TextColor = Color.Gray;
			}
			
			var downloadLabel = new Label
			{
				YAlign = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromHex("#4C8D7E"),
				HeightRequest = 30.0,
				WidthRequest = 30.0,
				MinimumHeightRequest = 30.0,
				MinimumWidthRequest = 30.0,
			};
			downloadLabel.SetBinding(Label.TextProperty, nameof(model.Percentage));
			downloadLabel.SetBinding(Label.OpacityProperty, nameof(model.InProgress), converter: new BoolToDoubleConverter());
			
			gridView.Children.Add(downloadLabel, 0, 0);
			Grid.SetColumn(downloadLabel, 2);
			Grid.SetRowSpan(downloadLabel, 2);

			var selectImage = new Image
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				HeightRequest = 30.0,
				WidthRequest = 30.0,
				MinimumHeightRequest = 30.0,
				MinimumWidthRequest = 30.0
			};

			// Chooses the image binding once, from IsLocal at build time.
			if (IsLocal)
			{
				selectImage.SetBinding(Image.SourceProperty, nameof(model.LocalImageSource));	
			}
			else
			{
				selectImage.SetBinding(Image.SourceProperty, nameof(model.DownloadImageSource));
			}
			
			gridView.Children.Add(selectImage, 0, 0);
			Grid.SetColumn(selectImage, 3);
			Grid.SetRowSpan(selectImage, 2);

			// The button spans columns 2–4 (50 + 30 + 10 = 90 wide) and all three rows, so taps on
			// the percentage and image land on it.
			var selectButton = new Button
			{
				HeightRequest = 49,
				WidthRequest = 49,
				MinimumHeightRequest = 49,
				MinimumWidthRequest = 49,
				BackgroundColor = Color.Transparent,
				BorderColor = Color.Transparent
			};
			
			selectButton.SetBinding(Button.CommandParameterProperty, nameof(model.Id));

			selectButton.Clicked += (s, e) =>
			{
				var button = (Button) s;

				// The id comes from the CommandParameter binding to the model's Id.
				var id = button.CommandParameter.ToString();
				
				// IsLocal is read again when tapped, not captured at build time.
				if (IsLocal)
				{
					App.Locator.MyAudioPageViewModel.RemoveOrCancel(id);
				}
				else
				{
					App.Locator.MessageSelectionPageViewModel.DownloadOrCancelMessage(id);
				}
			};
			
			gridView.Children.Add(selectButton);
			Grid.SetColumn(selectButton, 2);
			Grid.SetColumnSpan(selectButton, 3);
			Grid.SetRowSpan(selectButton, 3);

			// The separator appears only on Windows Phone, bottom-aligned in row 1 across the
			// first four columns.
			if (Device.OS == TargetPlatform.WinPhone)
			{
				var lineBoxview = new BoxView
				{
					VerticalOptions = LayoutOptions.End,
					HeightRequest = 2,
					WidthRequest = 200,
					MinimumHeightRequest = 2,
					MinimumWidthRequest = 200,
					Color = Color.FromHex("#EBEBEB")
				};
				
				gridView.Children.Add(lineBoxview);
				Grid.SetColumnSpan(lineBoxview, 4);
				Grid.SetRow(lineBoxview, 1);
			}
		}


		/// <summary>
		/// Height 49 matches the row sum 35 + 10 + 4; columns are 30 (checkmark), star (name), 50
		/// (percentage), 30 (image) and 10.
		/// </summary>
		public AudioViewCell()
		{
			Height = 49;
			
			var mainGrid = new Grid
			{
				MinimumHeightRequest = 49,
				HeightRequest = 49,

				RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition {Height = new GridLength(35.0, GridUnitType.Absolute)},
					new RowDefinition {Height = new GridLength(10, GridUnitType.Absolute)},
					new RowDefinition {Height = new GridLength(4.0, GridUnitType.Absolute)}
				},
				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition {Width = new GridLength(30, GridUnitType.Absolute)},
					new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition {Width = new GridLength(50, GridUnitType.Absolute)},
					new ColumnDefinition {Width = new GridLength(30, GridUnitType.Absolute)},
					new ColumnDefinition {Width = new GridLength(10, GridUnitType.Absolute)}
				}
			};

			View = mainGrid;
		}
	}
}
