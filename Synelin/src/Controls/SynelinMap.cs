/*
 * Defines two map pin enums: one marks source versus destination, and the other sorts pins into
 * four kinds.
 */
using Xamarin.Forms;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Synelin.Controls
{
    public enum PinType
    {
        Source,
        Destination,
    }

    public enum CustPinType
    {
        Agent,
        Rest,
        Cust,
        Other,
    }
}
