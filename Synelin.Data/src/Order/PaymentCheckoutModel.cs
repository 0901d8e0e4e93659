/*
 * Payment checkout response with no members beyond its base.
 */
#region Reference namespace  
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Order
{
    public class PaymentCheckoutModel : BaseResponseModel
    {
    }
}
