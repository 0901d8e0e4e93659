/*
 * Favourites: WishRequest carries customer, merchant, paging and position fields. WishModel wraps
 * a WishResponseModel, which has its own message and a resultData string apart from the outer
 * envelope's message.
 */
using Synelin.Data.Base;

namespace Synelin.Data.Favourite
{
    public class WishRequest : BaseRequestModel
    {
        public int customerId { get; set; }
        public int merchantId { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
        public double latPos { get; set; }
        public double longPos { get; set; }
    }
    public class WishModel : BaseResponseModel
    {
        public WishResponseModel data { get; set; }
    }
    public class WishResponseModel
    {
        public bool isRemoved { get; set; }
        public string message { get; set; }
        public int totalRecords { get; set; }
        public bool validData { get; set; }
        public string resultData { get; set; }

    }
}
