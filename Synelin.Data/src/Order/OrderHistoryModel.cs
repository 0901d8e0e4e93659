/*
 * Response for one page of order history: the rows in data, plus the total record count reported
 * with them.
 */
#region Reference namespace
using System.Collections.Generic;
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Order
{
    public class OrderHistoryModel : BaseResponseModel
    {
        public int totalRecords { get; set; }
        public List<OrderHistory> data { get; set; }
    }
}
