/*
 * Sends cart, checkout, payment, order-history, tracking and rider-location requests and returns
 * typed replies. Every method follows one pattern: it posts the request model as JSON with
 * `Constants.Token` through `CallPostMethodWithJsonAsync` to a URL from `Constants`, then
 * deserializes the body into the result model. A null body from a failed request makes
 * DeserializeObject throw. That exception, like any parse error, is caught and swallowed, so
 * callers get null and must check for it.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Synelin.Data.CheckoutProduct;
using Synelin.Data.Order;
using Synelin.Service.Abstractions.Order;
using Synelin.Service.Base;

namespace Synelin.Service.Order
{
    public class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// Posts to the v1 AddProductToCart URL, while the quantity methods use v2.2 cart URLs. All
        /// three return a `CartDetailModel`.
        /// </summary>
        public async Task<CartDetailModel> AddProductToCart(AddProductToCartRequestModel requestModel)
        {
            CartDetailModel retvalue = null;
            try
            {
                retvalue = JsonConvert.DeserializeObject<CartDetailModel>(await CallPostMethodWithJsonAsync(Constants.AddProductToCart, requestModel, Constants.Token));

            }
            catch (Exception)
            {

            }
            return retvalue;
        }

        public async Task<CartDetailModel> AddQuantityToProduct(AddRemoveProductCartRequestModel requestModel)
        {
            CartDetailModel retvalue = null;
            try
            {
                retvalue = JsonConvert.DeserializeObject<CartDetailModel>(await CallPostMethodWithJsonAsync(Constants.AddQuantityToProduct, requestModel, Constants.Token));

            }
            catch (Exception)
            {

            }
            return retvalue;
        }

        /// <summary>
        /// Posts the cart request to the same AddQuantityToProduct endpoint that
        /// AddQuantityToProduct uses, and reads the reply as a CartDetailModel.
        /// </summary>
        public async Task<CartDetailModel> GetCartDetail(AddRemoveProductCartRequestModel requestModel)
        {
            CartDetailModel retvalue = null;
            try
            {
                retvalue = JsonConvert.DeserializeObject<CartDetailModel>(await CallPostMethodWithJsonAsync(Constants.AddQuantityToProduct, requestModel, Constants.Token));

            }
            catch (Exception)
            {

            }
            return retvalue;
        }

        /// <summary>
        /// Calls the v2.2 RemoveProductToCart path, which is named differently from this method.
        /// </summary>
        public async Task<CartDetailModel> RemoveQuantityFromProduct(AddRemoveProductCartRequestModel requestModel)
        {
            CartDetailModel retvalue = null;
            try
            {
                retvalue = JsonConvert.DeserializeObject<CartDetailModel>(await CallPostMethodWithJsonAsync(Constants.RemoveQuantityFromProduct, requestModel, Constants.Token));

            }
            catch (Exception)
            {

            }
            return retvalue;
        }

        /// <summary>
        /// Posts to the v2.2 checkoutcartproducts path and reads the reply as a
        /// `CheckoutCartProductModel`.
        /// </summary>
        public async Task<CheckoutCartProductModel> GetCheckoutCartProduct(CheckoutCartProductRequestModel requestModel)
        {
            CheckoutCartProductModel retvalue = null;
            try
            {
                retvalue = JsonConvert.DeserializeObject<CheckoutCartProductModel>(await CallPostMethodWithJsonAsync(Constants.CheckoutCartProduct, requestModel, Constants.Token));

            }
            catch (Exception)
            {

            }
            return retvalue;
        }

        /// <summary>
        /// Uses the v1 CheckoutPayment URL. `PaymentCheckoutWithWallet` sends the same request type
        /// to the v4 URL and reads the same response type.
        /// </summary>
        public async Task<PaymentCheckoutModel> PaymentCheckout(PaymentCheckoutRequestModel requestModel)
        {
            PaymentCheckoutModel retvalue = null;
            try
            {
                retvalue = JsonConvert.DeserializeObject<PaymentCheckoutModel>(await CallPostMethodWithJsonAsync(Constants.PaymentCheckout, requestModel, Constants.Token));

            }
            catch (Exception)
            {

            }
            return retvalue;
        }

        public async Task<OrderHistoryModel> GetOrderHistory(OrderHistoryRequestModel requestModel)
        {
            OrderHistoryModel retvalue = null;
            try
            {
                retvalue = JsonConvert.DeserializeObject<OrderHistoryModel>(await CallPostMethodWithJsonAsync(Constants.GetOrderHistory, requestModel, Constants.Token));

            }
            catch (Exception)
            {

            }
            return retvalue;
        }

        /// <summary>
        /// Posts to the v2.3 order tracking URL and returns null on any failure.
        /// </summary>
        public async Task<TrackOrderModel> TrackOrder(TrackOrderRequestModel requestModel)
        {
            TrackOrderModel retValue = null;
            try
            {
                retValue = JsonConvert.DeserializeObject<TrackOrderModel>(await CallPostMethodWithJsonAsync(Constants.TrackOrder, requestModel, Constants.Token));
            }
            catch (Exception)
            {

            }
            return retValue;
        }

        public async Task<PaymentCheckoutModel> PaymentCheckoutWithWallet(PaymentCheckoutRequestModel requestModel)
        {
            PaymentCheckoutModel retvalue = null;
            try
            {
                retvalue = JsonConvert.DeserializeObject<PaymentCheckoutModel>(await CallPostMethodWithJsonAsync(Constants.PaymentCheckoutWithWallet, requestModel, Constants.Token));

            }
            catch (Exception)
            {

            }
            return retvalue;
        }

        /// <summary>
        /// Each call is a single request, so a caller that wants updated rider positions must call
        /// this again.
        /// </summary>
        public async Task<RiderLocationModel> GetRiderLocation(RiderLocationRequestModel requestModel)
        {
            RiderLocationModel retvalue = null;
            try
            {
                retvalue = JsonConvert.DeserializeObject<RiderLocationModel>(await CallPostMethodWithJsonAsync(Constants.GetRiderCurrentLocation, requestModel, Constants.Token));

            }
            catch (Exception)
            {

            }
            return retvalue;
        }
    }
}
