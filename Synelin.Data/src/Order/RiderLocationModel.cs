/*
 * Response with a rider's position for an order; the coordinates arrive as strings, and
 * isOrderDelivered flags a finished delivery.
 */
#region Reference namespace  
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Order
{
    public class RiderLocation
    {
        public bool isOrderDelivered { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
    }

    public class RiderLocationModel : BaseResponseModel
    {
        public RiderLocation data { get; set; }
    }
}
