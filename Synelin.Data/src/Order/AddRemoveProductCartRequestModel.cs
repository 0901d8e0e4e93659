/*
 * Request body for adding or removing a cart item, also carrying the customer, tip, coupon,
 * delivery or take-away choice, language and delivery address.
 */
#region Reference namespace  
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Order
{
    public class AddRemoveProductCartRequestModel : BaseRequestModel
    {
        public int customerId { get; set; } = 0;
        public int cartItemId { get; set; } = 0;
        public double tipAmount { get; set; } = 0;
        public string couponCode { get; set; }
        public bool isDelivery { get; set; }
        public bool isTakeAway { get; set; }
        public int languageId { get; set; }
        public int deliveryAddressId { get; set; }
    }
}
