/*
 * Builds the review submission for one order. SubmitReviewRequestModel bundles a vendor review, an
 * agent review and a list of product reviews, and SubmitReviewModel is its empty response type.
 */
using System.Collections.Generic;
using Synelin.Data.Base;

namespace Synelin.Data.Review
{
	public class VendorReviews
	{
		public string reviews { get; set; }

		public int rating { get; set; }

		public int merchantId { get; set; }

		public string additionalComments { get; set; }

		public bool isSkip { get; set; }

		public bool isNotIntersted { get; set; }
		public string disLikedReviews { get; set; }
		public bool ReviewGiven { get; set; }

		public bool isLiked { get; set; } = true;
	}
	public class AgentReviews
	{
		public int rating { get; set; }

		public string reviews { get; set; }

		public int agentId { get; set; }

		public string additionalComments { get; set; }

		public bool isSkip { get; set; }

		public bool isNotIntersted { get; set; }
		public string disLikedReviews { get; set; }
		public bool ReviewGiven { get; set; }

		public bool isLiked { get; set; } = true;

	}

	public class ReviewProduct
	{
		public int productId { get; set; }

		public int rating { get; set; }

		public string additionalComments { get; set; }

		public bool isSkip { get; set; }

		public bool isNotIntersted { get; set; }

		public bool isLiked { get; set; } = true;

	}

	public class SubmitReviewRequestModel : BaseRequestModel
	{
		public int customerId { get; set; }

		public int orderId { get; set; }

		/// <summary>
		/// The nested review objects and the product list are created up front, so a caller can set
		/// a field such as vendorReviews.rating or add to reviewProducts without a null check. Each
		/// review type starts with isLiked set to true.
		/// </summary>
		public VendorReviews vendorReviews { get; set; } = new VendorReviews();

		public AgentReviews agentReviews { get; set; } = new AgentReviews();

		public List<ReviewProduct> reviewProducts { get; set; } = new List<ReviewProduct>();
	}

	public class SubmitReviewModel : BaseResponseModel
	{
	}
}
