/*
 * Two Picker subclasses, RichPicker and CountryPicker, neither of which adds members of its own.
 */
using Xamarin.Forms;

namespace Synelin.Controls
{
    public class RichPicker : Picker
    {
        public RichPicker()
        {
        }
    }

    public class CountryPicker : Picker
    {
        public CountryPicker()
        {
        }
    }
}
