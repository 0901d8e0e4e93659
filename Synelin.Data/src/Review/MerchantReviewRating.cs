/*
 * Holds one page of reviews for a merchant. MerchantReviewDetails carries the totals and the
 * pageIndex and pageSize values around a list of MerchantRatingReview entries, each a plain record
 * with no change notification.
 */
using System.Collections.Generic;

namespace Synelin.Data.Review
{
	public class MerchantReviewDetails
	{
		#region Public Properties

		public int reviewType { get; set; }

		public int entityId { get; set; }

		public int totalReviews { get; set; }

		public int ratingSum { get; set; }

		public int pageIndex { get; set; }

		public int pageSize { get; set; }

		public List<MerchantRatingReview> reviews { get; set; }

		#endregion Public Properties
	}

	public class MerchantRatingReview
	{
		#region Public Properties

		/// <summary>
		/// A plain auto-property, so changing IsBusy raises no notification.
		/// </summary>
		public bool IsBusy { get; set; }

		public int reviewType { get; set; }

		public int entityId { get; set; }

		public string customerName { get; set; }

		public string name { get; set; }

		public string title { get; set; }

		public string reviewText { get; set; }

		public string replyText { get; set; }

		public int rating { get; set; }

		public string reviewDate { get; set; }

		public string approvalStatus { get; set; }

		#endregion Public Properties
	}
}
