/*
 * Response carrying a list of TrackOrder entries in data.
 */
#region Reference namespace  
using System.Collections.Generic;
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Order
{
    public class TrackOrderModel : BaseResponseModel
    {
        public List<TrackOrder> data { get; set; }
    }
}
