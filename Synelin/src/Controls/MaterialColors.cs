/*
 * Exposes two named SkiaSharp colors, each parsed from hex on every read.
 */
using SkiaSharp;

namespace Synelin.Controls
{
    public static class MaterialColors
    {
        public static SKColor Amber => SKColor.Parse("FFC107");
        public static SKColor Grey => SKColor.Parse("9E9E9E");
    }
}
