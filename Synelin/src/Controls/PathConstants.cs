/*
 * Holds a shared vector path string, named Star, as a compile-time constant.
 */
using SkiaSharp;
using Xamarin.Forms;

namespace Synelin.Controls
{
    public static class PathConstants
    {
        public const string Star = "M9 11.3l3.71 2.7-1.42-4.36L15 7h-4.55L9 2.5 7.55 7H3l3.71 2.64L5.29 14z";
    }
}
