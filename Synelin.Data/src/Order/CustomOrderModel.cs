/*
 * Groups one order's cart, tracking entry, checkout details, chosen address, history row, payment
 * card and checkout request in a single object, so they can be passed around together; it has no
 * logic of its own.
 */
#region Reference namespace  
using Synelin.Data.Address;
using Synelin.Data.CheckoutProduct;
using Synelin.Data.PaymentCheckout;
#endregion

namespace Synelin.Data.Order
{
    public class CustomOrderModel
    {
        public CartModel CartDetail { get; set; }
        public TrackOrder TrackOrders { get; set; }
        public CheckoutItemsDetail OrderDetail { get; set; }
        public Address.Address SelectedAddress { get; set; }
        public OrderHistory OrderHistory { get; set; }
        public PaymentCard SelectedPaymentCard { get; set; }
        public CheckoutCartProductRequestModel CheckoutCartRequest { get; set; }
    }
}
