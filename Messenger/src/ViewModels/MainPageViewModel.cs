/*
 * Holds one bindable text, MainText, which is set to a greeting at construction; each assignment
 * raises a change notification.
 */
namespace Messenger.ViewModels
{
	public class MainPageViewModel : MessengerViewModel
	{
		private string mainText;
		public MainPageViewModel()
		{
			MainText = "Hello World";
		}

		public string MainText
		{ 
			get
			{
				return mainText;
			}
			set
			{ 
				mainText = value;
				NotifyPropertyChanged("MainText");
			}
		}
	}
}
