/*
 * Walks through the order's products one at a time by CurrentPosition. For each product it
 * collects one ReviewProduct, rated or skipped, into the request object that came with the
 * navigation parameter. Skip and submit both go through Next, the only place that moves the
 * position or starts the send. Once the last product is answered, the whole list is sent in one
 * call. On a successful reply the order history is told to refresh and the stack pops to its root.
 */
using System.Collections.Generic;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Review;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Review;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    /// <summary>
    /// Rates the order's items one after the other (stars and a comment, or skip); after the last
    /// one the ratings are sent together and the order history is told to reload.
    /// </summary>
    public class ProductRatingPageViewModel : NavigableViewModel
    {
        readonly IReviewService reviewService;
        CustomReviewModel review;

        public ProductRatingPageViewModel(INavigationService navigationService, IReviewService reviewService) : base(navigationService)
        {
            this.reviewService = reviewService;
        }

        public List<Product> LstProduct { get; set; }
        public int CurrentPosition { get; set; }

        public override void InitWithNavParam(object navParam)
        {
            review = (CustomReviewModel)navParam;
            LstProduct = review.reviewDetail.products;
            // Any earlier list is replaced, so what is sent holds only the answers given on this
            // page, in product order.
            review.submitReviewRequest.reviewProducts = new List<ReviewProduct>();
        }

        public ICommandBase CmdBack => new HDCommand(() => NavigationService.PopAsync());

        /// <summary>
        /// A skipped product is still recorded, with isSkip set and no rating, so the sent list has
        /// one entry per product.
        /// </summary>
        public ICommandBase CmdSkip => new HDCommand(() => Next(new ReviewProduct { productId = LstProduct[CurrentPosition].productId, isSkip = true }));

        public ICommandBase CmdSubmit => new HDCommand(() =>
        {
            var product = LstProduct[CurrentPosition];
            // A rating of zero or less means no star was chosen; the position stays where it is
            // until one is.
            if (product.rating <= 0)
            {
                NavigationService.ShowMessage("", "Please choose how many stars", CommonMessage.CommonAcceptButton);
                return;
            }
            // The cast truncates: a rating of 4.5 would be sent as 4.
            Next(new ReviewProduct { productId = product.productId, rating = (int)product.rating, additionalComments = product.additionalComments });
        });

        void Next(ReviewProduct rated)
        {
            review.submitReviewRequest.reviewProducts.Add(rated);
            // With 3 products, the answers at positions 0 and 1 move the position to 1 and 2. At
            // position 2 (Count - 1) the third answer starts the send instead, so CurrentPosition
            // never passes the last index.
            if (CurrentPosition < LstProduct.Count - 1)
                CurrentPosition++;
            else
                SubmitReview();
        }

        async void SubmitReview()
        {
            NavigationService.ShowLoading(CommonMessage.Loading_Msg);
            try
            {
                // Only the collected products are sent; vendor and agent reviews go as null.
                var reply = await reviewService.SubmitReviewForProduct(new SubmitReviewRequestModel
                {
                    customerId = Settings.LoggedDetail.userID, orderId = review.reviewDetail.orderId,
                    reviewProducts = review.submitReviewRequest.reviewProducts, vendorReviews = null, agentReviews = null,
                });
                // On a null reply or a false status, the page stays open with all answers still
                // collected, and the finally block still hides the loading indicator.
                if (reply == null)
                    return;
                NavigationService.ShowToast(reply.message);
                if (!reply.status)
                    return;
                // The message is keyed by the string sender type and the RefreshOrderHistoryItem
                // name, and a subscriber must use the same types to receive it.
                MessagingCenter.Send<string, string>("MyApp", NotificarionCenter.RefreshOrderHistoryItem, "");
                await NavigationService.PopToRootAsync();
            }
            finally
            {
                NavigationService.HideLoading();
            }
        }
    }
}
