/*
 * Requests a rider's location by order id and agent id, both defaulting to zero.
 */
#region Reference namespace  
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Order
{
    public class RiderLocationRequestModel : BaseRequestModel
    {
        public int orderId { get; set; } = 0;
        public int agentId { get; set; } = 0;
    }
}
