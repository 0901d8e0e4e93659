/*
 * Holds one business category read from JSON, where the Newtonsoft attributes map lowercase keys
 * to properties, along with flags used only by the UI. CustpictureThumbnailUrl turns the raw
 * thumbnail URL into one that can always be shown by putting a placeholder in its place when
 * needed. Change notification comes from the PropertyChanged weaving library, which fills in the
 * declared event.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using PropertyChanged;
using Synelin.Data.Base;

namespace QuanoTec.Data.Category
{
    public class BuisnessCategory : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties


        [JsonProperty("id")]
        public int id { get; set; }

        [JsonProperty("name")]
        public string name { get; set; }

        [JsonProperty("shortdescription")]
        public string shortDescription { get; set; }

        [JsonProperty("pictureid")]
        public int pictureId { get; set; }

        [JsonProperty("picturethumbnailurl")]
        [DependsOn(nameof(CustpictureThumbnailUrl))]
        public string pictureThumbnailUrl { get; set; }

        [JsonProperty("displayorder")]
        public int displayOrder { get; set; }


        [JsonProperty("storeid")]
        public int storeId { get; set; }

        [JsonProperty("published")]
        public bool published { get; set; }


        [JsonProperty("deleted")]
        public bool deleted { get; set; }


        #region Custom
        [JsonProperty("storename")]
        public string storeName { get; set; }

        /// <summary>
        /// These flags are ignored by JSON, so busy and selection state exist only on the client
        /// and are never written back out.
        /// </summary>
        [JsonIgnore]
        public bool IsBusy { get; set; }

        [JsonIgnore]
        public bool IsSelected { get; set; }


        /// <summary>
        /// This property is read-only. A null or empty URL, or one whose text contains
        /// DUMMY_PIC_NAME (a case-sensitive match), yields DUMMY_PIC_URL. Any other value passes
        /// through unchanged.
        /// </summary>
        [JsonIgnore]
        public string CustpictureThumbnailUrl
        {
            get
            {
                if (string.IsNullOrEmpty(pictureThumbnailUrl))
                {
                    return Constants.DUMMY_PIC_URL;
                }
                else if (pictureThumbnailUrl.Contains(Constants.DUMMY_PIC_NAME))
                {
                    return Constants.DUMMY_PIC_URL;
                }
                else
                {
                    return pictureThumbnailUrl;
                }
            }
        }
        #endregion

        #endregion
    }

}
