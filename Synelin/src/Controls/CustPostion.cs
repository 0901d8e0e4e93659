/*
 * Pairs a Google Maps position with a pin category that defaults to Other.
 */
using Xamarin.Forms.GoogleMaps;


namespace Synelin.Controls
{
    public class CustPostion
    {
        public Position Position { get; set; }

        public CustPinType custPinType { get; set; } = CustPinType.Other;

        public CustPostion()
        {

        }

    }
}
