/*
 * Starts the Android app in a single portrait activity. It hooks a console logger for unhandled
 * exceptions, then registers the sound service and the toast helper before Forms initialises.
 * After that it loads the shared App, clears the action bar icon on API 17 or later, and records
 * the screen width in density-independent units.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Messenger.Core;
using Xamarin.Forms;
using Messenger.Core.Exceptions;
using ModernHttpClient;
using Android.Content.PM;
using Messenger.Droid.InterfaceImplementation;

namespace Messenger.Droid
{
	/// <summary>
	/// Declaring these configuration changes keeps Android from recreating the activity on rotation
	/// or on screen-size changes.
	/// </summary>
	[Activity (Label = "Messenger", Icon = "@drawable/logo", Theme = "@style/Theme.Custom", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
	public class MainActivity : FormsApplicationActivity
	{
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

            AppDomain.CurrentDomain.UnhandledException += HandleExceptions;

			DependencyService.Register<SoundService>();
            ToastNotificatorImplementation.Init(this);

			Xamarin.Forms.Forms.Init (this, bundle);
            Xamarin.Forms.Forms.SetTitleBarVisibility(Xamarin.Forms.AndroidTitleBarVisibility.Never);

			LoadApplication (new App ());

			if ((int)Build.VERSION.SdkInt >= 17)
			{
				ActionBar.SetIcon (new Android.Graphics.Drawables.ColorDrawable (Resources.GetColor (Android.Resource.Color.Transparent)));
			}

            // Pixels divided by density: a 1080-pixel-wide screen at density 3.0 gives 360.
            App.ScreenWidth = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);
		}

        private void HandleExceptions(object sender, System.UnhandledExceptionEventArgs e)
        {
            Console.WriteLine(e.ToString());
        }





    }
}
