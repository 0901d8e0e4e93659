/*
 * Reports the outcome of paying for an order: payment id, message and success flag, together with
 * the payment method, token or saved card, optional wallet use and amount, CVV token and the ids
 * of the discounts applied.
 */
#region Reference namespace  
using System.Collections.Generic;
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Order
{
    public class PaymentCheckoutRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
        public int orderId { get; set; }
        public string paymentId { get; set; }
        public string paymentMessage { get; set; }
        public bool isSuccess { get; set; }
        public int paymentMethodId { get; set; }
        public string paymentToken { get; set; }
        public bool isNew { get; set; }
        public string cardId { get; set; }
        public bool isUsedWalletAmount { get; set; }
        public bool isWalletPay { get; set; }
        public double walletAmount { get; set; }
        public string cvvToken { get; set; }
        public List<int> DiscountAppiledIds { get; set; }
    }
}
