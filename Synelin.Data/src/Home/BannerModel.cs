/*
 * Home banners: BannerRequsetModel sends a position and restncookId, and BannerModel returns a
 * list of Banner. Each Banner's CustpictureUrl swaps a missing image for Constants.DUMMY_PIC_URL.
 */
using System;
using System.Collections.Generic;
using Synelin.Data.Base;

namespace Synelin.Data.Home
{
    public class BannerRequsetModel : BaseRequestModel
    {
        public string latitude { get; set; }
        public string longitude { get; set; }
        public int restncookId { get; set; }
    }
    public class BannerModel : BaseResponseModel
    {
        public List<Banner> data { get; set; }
    }

    public class Banner
    {
        public bool IsBusy { get; set; }
        public int pictureId { get; set; }
        public string pictureUrl { get; set; }
        /// <summary>
        /// A null or empty URL, or any URL containing DUMMY_PIC_NAME in a case-sensitive match,
        /// yields DUMMY_PIC_URL; any other URL passes through unchanged.
        /// </summary>
        public string CustpictureUrl { get { if (string.IsNullOrEmpty(pictureUrl)) { return Constants.DUMMY_PIC_URL; } if (pictureUrl.Contains(Constants.DUMMY_PIC_NAME)) { return Constants.DUMMY_PIC_URL; } else { return pictureUrl; } } }
        public string altText { get; set; } = " ";
    }
}
