/*
 * Turns an encoded route string into map positions. Each point is two signed deltas, latitude then
 * longitude, added to running totals and divided by 1e5. A null string gives an empty list.
 */
using System.Collections.Generic;
using Synelin.Controls;
using Xamarin.Forms.GoogleMaps;

namespace Synelin.Helpers
{
    /// <summary>
    /// Google's encoded polyline format (1e5 precision), as the Directions reply carries a route.
    /// </summary>
    public static class PolylineHelper
    {
        public static IEnumerable<CustPostion> Decode(string encodedPoints)
        {
            var points = new List<CustPostion>();
            int index = 0, lat = 0, lng = 0;
            while (encodedPoints != null && index < encodedPoints.Length)
            {
                lat += NextValue(encodedPoints, ref index);
                lng += NextValue(encodedPoints, ref index);
                points.Add(new CustPostion { Position = new Position(lat / 1e5, lng / 1e5) });
            }
            return points;
        }

        static int NextValue(string text, ref int index)
        {
            int result = 0, shift = 0, b;
            do
            {
                // Each char less 63 gives five data bits plus the continuation bit 0x20. For
                // example '@' (64) gives 1, which is odd, so it decodes to ~0 = -1, a step of
                // -0.00001 degrees.
                b = text[index++] - 63;
                result |= (b & 0x1f) << shift;
                shift += 5;
            } while (b >= 0x20);
            return (result & 1) != 0 ? ~(result >> 1) : result >> 1;
        }
    }
}
