/*
 * Cart, checkout, order history, tracking and rider location calls. Adding a product and the three
 * calls that change or read the cart all return CartDetailModel. The quantity and cart-detail
 * calls share AddRemoveProductCartRequestModel.
 */
using System.Threading.Tasks;
using Synelin.Data.CheckoutProduct;
using Synelin.Data.Order;

namespace Synelin.Service.Abstractions.Order
{
    /// <summary>
    /// Contract of OrderService; the app resolves it from the service locator.
    /// </summary>
    public interface IOrderService
    {
        Task<CartDetailModel> AddProductToCart(AddProductToCartRequestModel requestModel);
        Task<CartDetailModel> AddQuantityToProduct(AddRemoveProductCartRequestModel requestModel);
        Task<CartDetailModel> GetCartDetail(AddRemoveProductCartRequestModel requestModel);
        Task<CartDetailModel> RemoveQuantityFromProduct(AddRemoveProductCartRequestModel requestModel);
        /// <summary>
        /// Gives the cart contents to show before payment.
        /// </summary>
        Task<CheckoutCartProductModel> GetCheckoutCartProduct(CheckoutCartProductRequestModel requestModel);
        /// <summary>
        /// Paying by method or card and paying from the wallet take the same request type and
        /// return the same reply type.
        /// </summary>
        Task<PaymentCheckoutModel> PaymentCheckout(PaymentCheckoutRequestModel requestModel);
        Task<OrderHistoryModel> GetOrderHistory(OrderHistoryRequestModel requestModel);
        Task<TrackOrderModel> TrackOrder(TrackOrderRequestModel requestModel);
        Task<PaymentCheckoutModel> PaymentCheckoutWithWallet(PaymentCheckoutRequestModel requestModel);
        /// <summary>
        /// The rider position is asked for with its own request type, apart from TrackOrder.
        /// </summary>
        Task<RiderLocationModel> GetRiderLocation(RiderLocationRequestModel requestModel);
    }
}
