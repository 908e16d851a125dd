/*
 * Supplies localized text to XAML by looking up the Text key in the AppResources resource set each
 * time ProvideValue runs. When no entry exists, the key itself is returned, so untranslated keys
 * show up as they are written.
 */
using System;
using System.Reflection;
using System.Globalization;
using System.Resources;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Messenger.Core
{
	[ContentProperty("Text")]
	public class TranslateExtension : IMarkupExtension
	{
		readonly CultureInfo ci;
        const string ResourceId = "Messenger.Localization.AppResources";

		public TranslateExtension()
		{
		}

		public string Text { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			if (string.IsNullOrEmpty(Text))
				return "";
            
            var assembly = typeof(Messenger.Localization.AppResources).GetTypeInfo().Assembly;
            ResourceManager resmgr = new ResourceManager(ResourceId, assembly);
            var trans = resmgr.GetString(Text, ci);
            if (trans == null)
            {
                trans = Text;
            }
            return trans;
		}
	}
}
