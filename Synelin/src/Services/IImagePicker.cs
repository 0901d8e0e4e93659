/*
 * Contract for picking an image asynchronously, returned as a Plugin.Media MediaFile.
 */
using Plugin.Media.Abstractions;
using System.Threading.Tasks;

namespace Synelin.Services
{
    public interface IImagePicker
    {
        Task<MediaFile> PickImage();
    }
}
