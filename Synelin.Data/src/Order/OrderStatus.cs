/*
 * Lists order states whose numbers do not follow their declaration order.
 */
namespace Synelin.Data.Order
{
    public enum OrderStatus
    {
        Received = 10,
        
        /// <summary>
        /// 4 and Picked's 3 both fall below Received's 10.
        /// </summary>
        OrderDelivered=4,
        
        Confirmed = 20,
        
        OntheWay=50,
        
        Prepared = 30,
        
        ConfirmArrived = 35,

        RiderAssigned = 25,

        Picked = 3,

        Cancelled = 40,

        Preparing=22,
    }
}
