/*
 * Asks for one page of a customer's order history; all three values default to zero.
 */
#region Reference namespace  
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Order
{
    public class OrderHistoryRequestModel : BaseRequestModel
    {
        public int customerId { get; set; } = 0;
        public int pageSize { get; set; } = 0;
        public int pageIndex { get; set; } = 0;
    }
}
