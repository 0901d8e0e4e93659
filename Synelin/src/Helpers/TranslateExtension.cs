using System;
using Synelin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.Helpers
{
    /// <summary>
    /// {translator:Translate Key}: the app's text for the key; server keys (NB.APP.*) come from
    /// the strings the backend sends.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";
            return AppResources.ResourceManager.GetString(Text, AppResources.Culture) ?? AppData.GetStringFromLocalResource(Text);
        }
    }
}
