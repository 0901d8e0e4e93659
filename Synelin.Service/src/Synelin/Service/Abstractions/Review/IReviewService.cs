using System.Threading.Tasks;
using Synelin.Data.Review;
using Synelin.Data.Order;

namespace Synelin.Service.Abstractions.Review
{
    /// <summary>
    /// Contract of ReviewService; the app resolves it from the service locator.
    /// </summary>
    public interface IReviewService
    {
        Task<MerchantRatingReviewModel> GetMerchantReviews(MerchantRatingReviewRequestModel merchantRatingReviewRequestModel);
        Task<ReviewDetailModel> GetReviewDetailForProduct(TrackOrderRequestModel requestModel);
        Task<SubmitReviewModel> SubmitReviewForProduct(SubmitReviewRequestModel requestModel);
    }
}
