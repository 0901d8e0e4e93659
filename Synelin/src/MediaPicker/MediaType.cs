/*
 * Media kinds numbered implicitly 0 to 3; reordering members changes their values.
 */
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace Synelin.MediaPicker
{
    public enum MediaType
    {
        Image,
        Video,
        New,
        None
    }
}
