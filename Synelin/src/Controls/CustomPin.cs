/*
 * Pin extended with a PinType value in a plain field; only a changed value raises a pinType
 * notification.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Synelin.Controls
{
    public class CustomPin : Pin
    {
        PinType pinTypeVal;

        public PinType pinType
        {
            get { return pinTypeVal; }
            set {

                if (pinTypeVal == value) return;
                pinTypeVal = value;
                OnPropertyChanged(nameof(pinType));
            }
        }
}
}
