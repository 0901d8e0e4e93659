/*
 * Handles ratings and reviews: reading a merchant's reviews, reading review details for a product,
 * and submitting a product review. Each method posts its request as JSON with the shared token and
 * deserializes the reply into its own response model. Each returns null if anything throws.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Synelin.Data.Review;
using Synelin.Data.Order;
using Synelin.Service.Abstractions.Review;
using Synelin.Service.Base;

namespace Synelin.Service.Review
{
    public class ReviewService : ServiceBase, IReviewService
    {
     

        public async Task<MerchantRatingReviewModel> GetMerchantReviews(MerchantRatingReviewRequestModel merchantRatingReviewRequestModel)
        {
            MerchantRatingReviewModel retvalue = null;
            try
            {
                String json = await CallPostMethodWithJsonAsync(Constants.GetMerchantReviewDetails, requestModel: merchantRatingReviewRequestModel, token: Constants.Token);
                retvalue = JsonConvert.DeserializeObject<MerchantRatingReviewModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;

        }

        /// <summary>
        /// Review details are looked up with TrackOrderRequestModel, the same request type used for
        /// tracking an order.
        /// </summary>
        public async Task<ReviewDetailModel> GetReviewDetailForProduct(TrackOrderRequestModel requestModel)
        {
            ReviewDetailModel retvalue = null;
            try
            {
                String json = await CallPostMethodWithJsonAsync(Constants.GetReviewDetailForProduct, requestModel: requestModel, token: Constants.Token);
                retvalue = JsonConvert.DeserializeObject<ReviewDetailModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;

        }

        /// <summary>
        /// A null result does not show whether the review reached the server, since a parse failure
        /// after a successful post also yields null.
        /// </summary>
        public async Task<SubmitReviewModel> SubmitReviewForProduct(SubmitReviewRequestModel requestModel)
        {
            SubmitReviewModel retvalue = null;
            try
            {
                String json = await CallPostMethodWithJsonAsync(Constants.SubmitReviewForProduct, requestModel: requestModel, token: Constants.Token);
                retvalue = JsonConvert.DeserializeObject<SubmitReviewModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;

        }
    }
}
