/*
 * Store listing: TopRatedCooknRestRequestModel carries the customer, a position, two counts, a
 * type and merchant category ids. StoreModel returns a list of Store, each with rating, opening
 * and distance fields and a CustcooknRestImageURL that falls back to a default image.
 */
using System;
using System.Collections.Generic;
using Synelin.Data.Base;

namespace Synelin.Data.Home
{
    public class TopRatedCooknRestRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
        public double latPos { get; set; }
        public double longPos { get; set; }
        public int splitSize { get; set; }
        public int endItemCount { get; set; }
        public int restType { get; set; }
        public bool skipLocationSearch { get; set; }
        public string merchantCategoryIds { get; set; }
    }

    public class Store
    {
        public bool IsBusy { get; set; }
        public int restnCookId { get; set; }
        public List<object> cuisine { get; set; }
        public string cooknRestImageURL { get; set; }
        public int pictureId { get; set; }
        public int rating { get; set; }
        public int ratingCount { get; set; }
        public string restnCookAddress { get; set; }
        public bool isOpen { get; set; }
        public string distance { get; set; }
        public string openTime { get; set; }
        public string closeTime { get; set; }
        public bool isRestAvailable { get; set; }
        public string geolocation { get; set; }
        public int availableType { get; set; }
        public List<object> openCloseTime { get; set; }
        /// <summary>
        /// Starts as one space rather than null, so a Store that never receives this field still
        /// yields a non-null name.
        /// </summary>
        public string cooknRestName { get; set; } = " ";
        /// <summary>
        /// Same rule as Banner.CustpictureUrl: a null or empty URL, or one containing
        /// DUMMY_PIC_NAME, maps to DUMMY_PIC_URL, read from Constants on each access.
        /// </summary>
        public string CustcooknRestImageURL { get { if (string.IsNullOrEmpty(cooknRestImageURL)) { return Constants.DUMMY_PIC_URL; } if (cooknRestImageURL.Contains(Constants.DUMMY_PIC_NAME)) { return Constants.DUMMY_PIC_URL; } else { return cooknRestImageURL; } } }
    }

    public class StoreModel: BaseResponseModel
    {
        public List<Store> data { get; set; }
    }
}
