/*
 * Holds one product category read from JSON, with its parent link, record total and display order,
 * plus busy and selection flags used only on the client. Like the business category, it exposes
 * CustpictureThumbnailUrl so views never bind to an empty or placeholder thumbnail address.
 * Property notifications rely on PropertyChanged weaving.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using PropertyChanged;
using Synelin.Data.Base;

namespace QuanoTec.Data.Category
{
    public class Categorys : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties
        [JsonIgnore]
        public bool IsBusy { get; set; }

        [JsonIgnore]
        public bool IsSelected { get; set; }

        [JsonProperty("id")]
        public int categoryId { get; set; }

        [JsonProperty("name")]
        public string name { get; set; } = "    ";

        [JsonProperty("description")]
        public string description { get; set; }

        [JsonProperty("parentcategoryid")]
        public int parentCategoryId { get; set; }

        [JsonProperty("published")]
        public bool published { get; set; }

        [JsonProperty("deleted")]
        public bool deleted { get; set; }

        [JsonProperty("pictureid")]
        public int pictureId { get; set; }

        [JsonProperty("picturethumbnailurl")]
        [DependsOn(nameof(CustpictureThumbnailUrl))]
        public string pictureThumbnailUrl { get; set; }

        [JsonProperty("totalrecords")]
        public int totalRecords { get; set; }

        [JsonProperty("displayorder")]
        public int displayOrder { get; set; }

        #region custome
        /// <summary>
        /// For example, null gives DUMMY_PIC_URL, as does any URL containing DUMMY_PIC_NAME, while
        /// a real thumbnail URL is returned as it is.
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
