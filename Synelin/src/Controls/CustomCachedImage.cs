using FFImageLoading.Forms;

namespace Synelin.Controls
{
    /// <summary>
    /// A cached image that keeps its files for a number of days.
    /// </summary>
    public class CustomCachedImage : CachedImage
    {
        public int MaxDiskCacheDays { get; set; } = 30;
    }
}
