/*
 * Two payment kinds: OrderPayment is 0 and Wallet is 1, by declaration order.
 */
namespace Synelin.ViewModel
{
    public enum PaymentType
    {
        OrderPayment,
        Wallet
    }
}
