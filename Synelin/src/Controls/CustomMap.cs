/*
 * Map carrying a plain list of CustomPin; only assigning a different list raises a change
 * notification, and editing the list in place does not.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Synelin.Controls
{
    public class CustomMap : Map
    {
        List<CustomPin> pins;
        public List<CustomPin> CustomPins { get => pins; set {

                if (Equals(CustomPins, value))
                    return;

                pins = value;
                OnPropertyChanged(nameof(CustomPins));
            } }
    }
}
