/*
 * Request and reply shapes for the two category lists: business categories near a position, and
 * the menu categories of one restaurant. Each request carries customerId and a page window
 * (pageIndex, pageSize), and each reply wraps its list in data on top of the common response
 * fields.
 */
#region Reference namespace  
using System.Collections.Generic;
using Synelin.Data.Base;
#endregion

namespace QuanoTec.Data.Category
{
    /// <summary>
    /// Business categories that have restaurants near the position; restType 0 all, 1 delivery,
    /// 2 takeaway.
    /// </summary>
    public class BussinessCategoryRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
        public int restType { get; set; }
        /// <summary>
        /// The position is held as a double here, while DeviceRequestModel and
        /// UpdateCustomerRequestModel hold theirs as text.
        /// </summary>
        public double latPos { get; set; }
        public double longPos { get; set; }
    }

    public class BussinessCategoryResponseModel : BaseResponseModel
    {
        public List<BuisnessCategory> data { get; set; }
    }

    /// <summary>
    /// Menu categories of one restaurant.
    /// </summary>
    public class CategoryRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
        public int merchantId { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
    }

    public class CategoryModel : BaseResponseModel
    {
        public List<Categorys> data { get; set; }
    }
}
