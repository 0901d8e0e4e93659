/*
 * Requests tracking for one order of a given customer.
 */
#region Reference namespace  
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Order
{
    public class TrackOrderRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
        public int orderId { get; set; }
    }
}
