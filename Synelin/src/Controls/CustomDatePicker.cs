/*
 * A DatePicker subclass that adds no members and gives a distinct type.
 */
using Xamarin.Forms;

namespace Synelin.Controls
{
    public class CustomDatePicker : DatePicker
    {
        public CustomDatePicker()
        {
        }
    }
}
