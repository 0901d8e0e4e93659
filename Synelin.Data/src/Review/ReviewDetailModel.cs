#region Reference namespace  
using System.Collections.Generic;
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Review
{
    public class ReviewDetailModel : BaseResponseModel
    {
        public List<ReviewDetail> data { get; set; }
    }

    /// <summary>
    /// What of an order can still be reviewed: the agent, the restaurant and the products.
    /// </summary>
    public class ReviewDetail
    {
        public int orderId { get; set; }
        public bool isAgentReview { get; set; }
        public bool isAgentReviewFound { get; set; }
        public ReviewTarget agentReview { get; set; }
        public bool isMerchantReview { get; set; }
        public bool isMerchantReviewFound { get; set; }
        public ReviewTarget merchantReview { get; set; }
        public bool isItemReview { get; set; }
        public List<Product> products { get; set; }
    }

    /// <summary>
    /// The agent (agentId) or the restaurant (merchantId) under review, with its feedback options.
    /// </summary>
    public class ReviewTarget
    {
        public int agentId { get; set; }
        public int merchantId { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public List<ReviewOption> reviewOptions { get; set; }
    }

    public class ReviewOption
    {
        public int id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// An ordered product to rate.
    /// </summary>
    public class Product
    {
        public int productId { get; set; }
        public string title { get; set; }
        public string price { get; set; }
        public string productDescription { get; set; }
        public string productImage { get; set; }
        public string CustProductImage => string.IsNullOrEmpty(productImage) ? Constants.DUMMY_PIC_URL : productImage;
        public double rating { get; set; }
        public string additionalComments { get; set; }
        public bool isItemReviewFound { get; set; }
    }

    /// <summary>
    /// Navigation parameter of the rating pages: what is rated, and the review being built.
    /// </summary>
    public class CustomReviewModel
    {
        public RatingTo ratingTo { get; set; }
        public ReviewDetail reviewDetail { get; set; }
        public SubmitReviewRequestModel submitReviewRequest { get; set; } = new SubmitReviewRequestModel();
    }

    public class MerchantRatingReviewRequestModel : BaseRequestModel
    {
        public int merchantId { get; set; }
        public int reviewType { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
    }

    public class MerchantRatingReviewModel : BaseResponseModel
    {
        public MerchantReviewDetails data { get; set; }
    }
}
