/*
 * Order placement: CheckoutCartProductRequestModel carries the customer, the chosen address ids,
 * the service mode and the amounts. The reply, CheckoutCartProductModel, wraps a
 * CheckoutItemsDetail holding the new order's id, number and total inside the shared status
 * envelope.
 */
using Synelin.Data.Base;

namespace Synelin.Data.CheckoutProduct
{
    public class CheckoutCartProductRequestModel:BaseRequestModel
    {
        public int customerId { get; set; }
        public string specialNotes { get; set; }
        /// <summary>
        /// Three separate flags pick the service mode; nothing in this class keeps them mutually
        /// exclusive.
        /// </summary>
        public bool isDelivery { get; set; }
        public bool isTakeAway { get; set; }
        public bool isDinning { get; set; }
        public int deliveryAddressId { get; set; }
        public int billingAddressId { get; set; }
        /// <summary>
        /// Amounts are strings, so their number format is whatever the caller writes.
        /// </summary>
        public string deliveryCharges { get; set; }
        public string packingCharges { get; set; }
        public string tax { get; set; }
        public string tip { get; set; }
        public string discountAmount { get; set; }
        public string subtotal { get; set; }
        public string total { get; set; }
        public string additionalComments { get; set; }
        public int restnCookId { get; set; }
        public string orderDate { get; set; }
        public string couponCode { get; set; }
        public string agentComments { get; set; }
    }
    public class CheckoutCartProductModel:BaseResponseModel
    {
        public CheckoutItemsDetail data { get; set; }
    }
    public class CheckoutItemsDetail
    {
        public int orderId { get; set; }
        public string orderNumber { get; set; }
        public string orderTotal { get; set; }
    }

}
