// Stand-in for the Xam.Plugin.Media package (not served by any registry here): the phone's
// gallery and camera. There is no camera; the gallery gives the file named by the setting
// SYNELIN_PHOTO, or nothing (as if the user cancelled) when it is not set.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class MediaFile : IDisposable
    {
        readonly Func<Stream> streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            this.streamGetter = streamGetter;
        }

        public string Path { get; }

        public Stream GetStream() => streamGetter();

        public void Dispose()
        {
        }
    }

    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public class CrossMedia : IMedia
    {
        public static IMedia Current { get; } = new CrossMedia();

        public Task<bool> Initialize() => Task.FromResult(true);

        public bool IsCameraAvailable => false;

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            string path = Environment.GetEnvironmentVariable("SYNELIN_PHOTO");
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new MediaFile(path, () => File.OpenRead(path)));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) =>
            throw new NotSupportedException("No camera available.");
    }
}
