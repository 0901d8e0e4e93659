/*
 * Enumerates the three rating modes named Full, Half and Floating.
 */
using Xamarin.Forms;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace Synelin.Controls
{
    public enum RatingType
    {
        Full,
        Half,
        Floating
    }
}
