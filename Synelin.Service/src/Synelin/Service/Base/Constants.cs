/*
 * Holds the app's shared settings and builds every server endpoint URL from them. Static fields
 * keep the store id, the server base address, the bearer token and keys for Google Places and
 * Stripe; `BaseAddress` and `Token` start empty. Each URL property joins `BaseAddress` with its
 * own API path when read, so `BaseAddress` must be assigned before any service call. The service
 * classes pass these URLs, with `Token`, to the `ServiceBase` helpers. `ValidateJSON` is a
 * separate helper that tells whether a string parses as a JSON object or array.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Synelin.Service.Base
{
    public class Constants
    {
        /// <summary>
        /// Starts at 0 and is only ever changed by assignment from outside this class.
        /// </summary>
        public static int STORE_ID = 0;
        public static string BaseAddress = "";
        /// <summary>
        /// Bearer token that the services pass to the HTTP helpers. The POST helpers skip the
        /// Authorization header only when the token is null, but `CallGetMethodAsync` also skips it
        /// when the token is empty.
        /// </summary>
        static internal string Token = "";

        //GooglePlace Url and Keys
        public static string Google_place_search_URL = "https://maps.googleapis.com/maps/";
        public static string Google_API_KEY = "";

        //Stripe Key
        public static string StripeKey = "";
        
        /// <summary>
        /// Format template with ten placeholders: {0} card number, {1} CVC, {2} expiry month, {3}
        /// expiry year, {4} time on page, {5} to {7} the guid, muid and sid values, {8} the key and
        /// {9} the cardholder name. Values are inserted as given, so they must already be
        /// URL-escaped.
        /// </summary>
        public static string Stripe_Payment_token = "https://api.stripe.com/v1/tokens?card[number]={0}&card[cvc]={1}&card[exp_month]={2}&card[exp_year]={3}&time_on_page={4}&pasted_fields=email&guid={5}&muid={6}&sid={7}&key={8}&payment_user_agent=stripe.js%2F604c5e7&callback=sjsonp1517209250381&_method=POST&_accept_language=en-US&card[name]={9}";
        /// <summary>
        /// Stripe token endpoint that `ServiceBase.CallPostMethodForStripe` posts card fields to as
        /// a form body.
        /// </summary>
        public static string New_Stripe_Payment_token = "https://api.stripe.com/v1/tokens";

        /// <summary>
        /// Each property below runs string.Format on every read rather than caching the result. A
        /// change to `BaseAddress` at run time therefore takes effect on the next read.
        /// </summary>
        public static string GetVersionInfo
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/Version");
            }
        }
        public static string GetTopic {
            get {

                return string.Format("{0}{1}", BaseAddress, "/api/v1/GetTopicContents");
            }
        }

        public static string GetLocalStringResource {
            get {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/LocaleStringResources");
            }
        }

        public static string SignUpVerification {
            get {

                return string.Format("{0}{1}", BaseAddress, "/api/v1/RegistrationVerification");
            }
        }

        /// <summary>
        /// Same path as `SignUpVerification` but under the v3 API prefix. The two return different
        /// URLs, so the right one must be picked for the payload the server expects.
        /// </summary>
        public static string SignUpVerificationV3
        {
            get
            {

                return string.Format("{0}{1}", BaseAddress, "/api/v3/RegistrationVerification");
            }
        }
        public static string GetBussinessCategory
        {
            get
            {

                return string.Format("{0}{1}", BaseAddress, "/api/v1/GetBussinessCategory");
            }
        }
        public static string GetCategory
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/GetTopCategorysListing");
            }
        }
        public static string GetHomeBanner
        {
            get
            {

                return string.Format("{0}{1}", BaseAddress, "/api/v2/ProductSlider");
            }
        }
        public static string GetStoreBanner
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/GetVendorSliderPictures");
            }
        }
        public static string ForgetPassword
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/ForgetPassword");
            }
        }
        public static string GetProducts
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/GetProductItemsByCategoryId");
            }
        }

        /// <summary>
        /// Same path name as `GetProducts` but under v2, so the two properties point at different
        /// endpoints.
        /// </summary>
        public static string GetAllProducts
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v2/GetProductItemsByCategoryId");
            }

        }
        public static string GetProductDetailByProductId
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/GetProductDetailByProductId");
            }

        }
        public static string GetOrderHistory
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/GetOrderHistory");
            }
        }
        public static string ResetPassword
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/ResetPassword");
            }
        }
        public static string CreatePassword
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/CreatePassword");
            }
        }

        public static string GetCustomerDetails
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/CustomerDetails");
            }
        }

        public static string UpdateCustomer
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/UpdateCustomer");
            }
        }
        public static string AddRemoveRestToFav
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/AddRemoveMerchantToFavorite");
            }
        }
        public static string GetFavouriteMerchantListing
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/GetCustomrFavoriteMerchants");
            }
        }

        public static string CreateGuestUser
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v2/CreateGuestUser");
            }
        }

        public static string CheckUserExist
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/ValidateUserExistance");
            }
        }

        public static string DeleteUser
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/DeleteCustomer");
            }
        }

        public static string Signup
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v2/Signup");
            }
        }

        /// <summary>
        /// The path text is passed through exactly as written, including its space. HttpClient
        /// escapes the space when it builds the request URI.
        /// </summary>
        public static string Login
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v2.2/Login for Vonzu");
            }
        }

        public static string SocialLogin
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v2/ExternalAuthenticationSignUp");
            }
        }

        public static string GetTopRatedCooknRest
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/GetTopRatedCooknRest");
            }
        }

        public static string GetRatedCooknRestDetail
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/GetCooknRestDetailsByID");
            }
        }

        /// <summary>
        /// Uses the v2.3 prefix. The cart endpoints below use v2.2, while most others are v1 or v2.
        /// </summary>
        public static string TrackOrder
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v2.3/OrderTrackingDetailsByOrderID");
            }
        }

        public static string GetRiderCurrentLocation
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/GetRiderCurrentLocation");
            }
        }

        public static string AddProductToCart
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/AddProductToCart");
            }
        }

        public static string RemoveQuantityFromProduct
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v2.2/RemoveProductToCart");
            }
        }

        public static string CheckoutCartProduct
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v2.2/checkoutcartproducts");
            }
        }

        public static string AddQuantityToProduct
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v2.2/AddProductonCart");
            }
        }

        public static string DeleteAddress
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/DeleteCustomerAddress");
            }
        }
        public static string AddAddress
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/SaveCustomerAddress");
            }
        }

        public static string GetAllAddress
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/GetCustomerAddress");
            }
        }

        public static string UpdateAddress
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/UpdateCustomerAddress");
            }
        }

        public static string PaymentCheckout
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/CheckoutPayment");
            }
        }

        public static string AddCard
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/SavePaymentCard");
            }
        }

        public static string GetAllCards
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/GetAllPaymentCard");
            }
        }

        public static string DeleteCard
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/DeletePaymentCard");
            }
        }

        /// <summary>
        /// Same path name as `PaymentCheckout` but under v4.
        /// `OrderService.PaymentCheckoutWithWallet` posts here, while
        /// `OrderService.PaymentCheckout` posts to the v1 URL.
        /// </summary>
        public static string PaymentCheckoutWithWallet
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v4/CheckoutPayment");
            }
        }

        public static string PaymentMethod
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/GetAllPaymentMethods");
            }
        }

        /// <summary>
        /// No version segment: the URL is BaseAddress + "/api/AddMoney". The same holds for the
        /// wallet history and balance endpoints.
        /// </summary>
        public static string AddMoneyToWallet
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/AddMoney");
            }
        }

        public static string GetWalletDetail
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/GetWalletHistory");
            }
        }

        public static string AddMoneyCheckout
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/CheckoutAddWalletMoney");
            }
        }

        public static string GetWalletBalance
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/GetWalletBalance");
            }
        }

        public static string GetReviewDetailForProduct
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v2/GetOrderedProdutsforReviewByID");
            }
        }

        public static string SubmitReviewForProduct
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/OrderReviewByOrderID");
            }
        }

        public static string GetMerchantReviewDetails
        {
            get
            {
                return string.Format("{0}{1}", BaseAddress, "/api/v1/GetMerchantReviews");
            }
        }

        /// <summary>
        /// Returns true only for text that, once trimmed, is wrapped in {} or [] and also parses
        /// with JToken.Parse. For example " {\"a\":1} " gives true, "{a}" gives false because
        /// parsing throws JsonReaderException, and "42" or "\"x\"" give false even though they are
        /// valid JSON values.
        /// </summary>
        public static bool ValidateJSON(string stringValue)
        {
            try
            {
                // Null, empty and whitespace-only input all return false before any parsing.
                if (string.IsNullOrWhiteSpace(stringValue))
                {
                    return false;
                }
                else
                {
                    string value = stringValue.Trim();
                    // This bracket check is cheap and runs first, so scalars and plain text never
                    // reach the parser.
                    if ((value.StartsWith("{") && value.EndsWith("}")) || //For object
                        (value.StartsWith("[") && value.EndsWith("]")))   //For array
                    {
                        try
                        {
                            JToken.Parse(value);
                            return true;
                        }
                        catch (JsonReaderException )
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex) //some other exception
            {
                Trace.WriteLine(ex);
                return false;
            }
        }
    }
}
