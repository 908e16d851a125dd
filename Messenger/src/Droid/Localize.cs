using System;

using Xamarin.Forms;
using System.Globalization;
using System.Resources;

using Messenger.Core.Interfaces;

[assembly: Dependency(typeof(Messenger.Droid.Localize))]

namespace Messenger.Droid
{
	public class Localize : ILocalize
	{
		public Localize()	{}

        public CultureInfo GetCurrentCultureInfo()
		{
            // Java locale text uses an underscore, as in en_US; CultureInfo needs en-US.
            try
            {
                return new CultureInfo(Java.Util.Locale.Default.ToString().Replace("_", "-"));
            }
            catch (CultureNotFoundException)
            {
                // A locale that names no .NET culture, such as sr_RS_#Latn, gets the English texts.
                return new CultureInfo("en");
            }
		
        }
	}
}
