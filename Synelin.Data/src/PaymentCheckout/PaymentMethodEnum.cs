/*
 * Lists payment methods numbered upward from 1.
 */
namespace Synelin.Data.PaymentCheckout
{
    public enum PaymentMethodEnum
    {
        PayPal = 1,
        Razorpay = 2,
        /// <summary>
        /// Implicitly 3, which makes Net 7.
        /// </summary>
        Card,
        COD,
        Square,
        Wallet,
        Net
    }
}
