/*
 * Lets the user choose a gallery image or take a photo, then reads the chosen file into memory as
 * a MediaInfoModel. The async GetMedia shows a localized action sheet and sends the choice to the
 * media plugin, or on non-Android platforms to an image picker resolved through DependencyService.
 * It then hands the file to the synchronous GetMedia overload to copy it. Cancelling, a missing
 * camera, a non-image media type or any exception yields null.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media;
using PropertyChanged;
using Synelin.Helpers;
using Synelin.Navigation;
using Synelin.Services;
using Xamarin.Forms;

namespace Synelin.MediaPicker
{
    public class MediaPicker
    {
        /// <summary>
        /// Only MediaType.Image leads to a prompt; any other type falls through to the final return
        /// null after the plugin is initialized.
        /// </summary>
        public static async Task<MediaInfoModel> GetMedia(MediaType mediaType)
        {
            try
            {
                Plugin.Media.Abstractions.MediaFile mediaFile = null;

                // Initialization is awaited before IsCameraAvailable or any pick or take call is
                // used.
                await CrossMedia.Current.Initialize();
                if (mediaType == MediaType.Image)
                {
                    var result = await Application.Current.MainPage.DisplayActionSheet(null, AppData.GetStringFromLocalResource("NB.APP.EditProfileScreen.Cancel"), null, AppData.GetStringFromLocalResource("NB.APP.EditProfileScreen.PickPhoto"), AppData.GetStringFromLocalResource("NB.APP.EditProfileScreen.TakePhoto"));

                    // Dismissing the sheet gives null, while tapping Cancel returns its own label,
                    // which matches neither option below and ends at the final return null.
                    if (result == null) return null;

                    if (result.Contains(AppData.GetStringFromLocalResource("NB.APP.EditProfileScreen.PickPhoto")))
                    {
                        if (AppData.platform == Platform.Android)
                        {
                            mediaFile = await CrossMedia.Current.PickPhotoAsync();
                        }
                        else
                        {
                            var img = DependencyService.Get<IImagePicker>();

                            mediaFile = await img.PickImage();
                        }
                        // A picker cancelled without a choice leaves mediaFile null, which the
                        // overload turns into null.
                        return GetMedia(mediaFile, mediaType);
                    }
                    if (result.Contains(AppData.GetStringFromLocalResource("NB.APP.EditProfileScreen.TakePhoto")))
                    {
                        if (!CrossMedia.Current.IsCameraAvailable)
                        {
                            await Application.Current.MainPage.DisplayAlert(AppData.GetStringFromLocalResource("NB.APP.EditProfileScreen.Oops"), AppData.GetStringFromLocalResource("NB.APP.EditProfileScreen.NoCamera"), AppData.GetStringFromLocalResource("NB.APP.CommonMessage.CommonAcceptButton"));
                            return null;
                        }

                        mediaFile = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                        {
                            CompressionQuality = 40
                        });
                        return GetMedia(mediaFile, mediaType);
                    }
                }
                return null;


            }
            catch (Exception)
            {

                // Any failure, such as denied permissions or an I/O error, is swallowed and
                // reported to the caller only as null.
                return null;
            }
        }

        /// <summary>
        /// Reads the whole file stream into a byte array and takes Name from the text after the
        /// last '/', so "/DCIM/img_1.jpg" gives "img_1.jpg". A null file gives null, while a
        /// non-image type gives an empty model whose MediaType stays None.
        /// </summary>
        public static MediaInfoModel GetMedia(Plugin.Media.Abstractions.MediaFile mediaFile,MediaType mediaType)
        {
            MediaInfoModel _media = new MediaInfoModel();


            if (mediaFile != null)
            {
                if (mediaType == MediaType.Image)
                {
                    using (var memoryStream = new System.IO.MemoryStream())
                    {
                        using (var stream = mediaFile.GetStream())
                            stream.CopyTo(memoryStream);
                        _media = new MediaInfoModel
                        {
                            Data = memoryStream.ToArray(),
                            URL = mediaFile.Path,
                            Name = mediaFile.Path.Split('/').LastOrDefault(),
                            MediaType = mediaType
                            


                        };
                        // The file is disposed here, so callers must not use mediaFile after this
                        // overload returns.
                        mediaFile.Dispose();

                    }
                }
            }
            else
            {
                return null;

            }
            return _media;
        }

        public static NavigationService nav = new NavigationService();



        /// <summary>
        /// The attribute makes each property setter raise PropertyChanged, so bound views update
        /// when a field is assigned.
        /// </summary>
        [AddINotifyPropertyChangedInterface]
        public class MediaInfoModel 
        {
            public string URL { get; set; }
            public ImageSource VideoImage { get; set; }
            public string Name { get; set; }
            public byte[] Data { get; set; }
            public MediaType MediaType { get; set; } = MediaType.None;
        }
    }
}
