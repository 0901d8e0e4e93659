/*
 * A view model for one step of a post-order review flow: rating the delivery agent or the
 * merchant, depending on the CustomReviewModel it is given. InitWithNavParam must run first,
 * because it stores that model and sets the page text, and every command dereferences the stored
 * model. The first time the user picks a rating while buttonType is Skip, the button becomes
 * Submit and the liked/disliked options for the current party are loaded. CmdSubmit copies the
 * user's answers into the shared submitReviewRequest and calls SubmitReview. SubmitReview posts
 * only the current party's review and, on success, pushes the next step with the same
 * CustomReviewModel: the merchant step after the agent, then the product rating page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Base;
using Synelin.Data.Review;
using Synelin.Helpers;
using Synelin.Multilingual;
using Synelin.Service;
using Synelin.Service.Abstractions.Review;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    public class AgentRatingReviewViewModel : NavigableViewModel, IAgentRatingReviewViewModel
    {
        /// <summary>
        /// Holds the feedback options for whichever party is being rated, merchant as well as
        /// agent. CmdSubmit reads it to build the liked and disliked id strings.
        /// </summary>
        List<SelectItemModel> _listFeedbackAgent;
        ButtonType _buttonType;
        RatingTo _selectedRatingType;
        string _title, _pageTitle = "", _buttonText, _subTitle, _titleImage, _txtComment = "";
        double _SelectedRate;
        CustomReviewModel _reviewDetail;
        IReviewService reviewService;

        public List<SelectItemModel> ListFeedbackAgent
        {
            get { return this._listFeedbackAgent; }
            set
            {
                // List does not override Equals, so this is a reference check: assigning a newly
                // built list always raises the change notifications.
                if (object.Equals(this.ListFeedbackAgent, value))
                    return;
                this._listFeedbackAgent = value;
                // Raising CmdSubmit makes bindings read the getter again, and each read builds a
                // new HDCommand instance.
                this.OnPropertyChanged("CmdSubmit");
                this.OnPropertyChanged("ListFeedbackAgent");
            }
        }

        /// <summary>
        /// Picks the branch in CmdSubmit: Skip only flags the review as skipped, and any other
        /// value copies the rating, comment and option choices.
        /// </summary>
        public ButtonType buttonType
        {
            get { return this._buttonType; }
            set
            {
                if (this._buttonType == value)
                    return;
                this._buttonType = value;
                this.OnPropertyChanged("CmdSubmit");
                this.OnPropertyChanged("buttonType");
            }
        }

        /// <summary>
        /// Selects which half of submitReviewRequest the commands and SubmitReview work on. It is
        /// copied from ReviewDetail.ratingTo in InitWithNavParam.
        /// </summary>
        public RatingTo SelectedRatingType
        {
            get { return this._selectedRatingType; }
            set
            {
                if (this._selectedRatingType == value)
                    return;
                this._selectedRatingType = value;
                this.OnPropertyChanged("CmdSubmit");
                this.OnPropertyChanged("SelectedRatingType");
            }
        }
        public string Title
        {
            get { return this._title; }
            set
            {
                if (string.Equals(this._title, value, StringComparison.Ordinal))
                    return;
                this._title = value;
                this.OnPropertyChanged("Title");
            }
        }
        public string PageTitle
        {
            get { return this._pageTitle; }
            set
            {
                if (string.Equals(this._pageTitle, value, StringComparison.Ordinal))
                    return;
                this._pageTitle = value;
                this.OnPropertyChanged("PageTitle");
            }
        }
        public string ButtonText
        {
            get { return this._buttonText; }
            set
            {
                if (string.Equals(this._buttonText, value, StringComparison.Ordinal))
                    return;
                this._buttonText = value;
                this.OnPropertyChanged("ButtonText");
            }
        }
        public string SubTitle
        {
            get { return this._subTitle; }
            set
            {
                if (string.Equals(this._subTitle, value, StringComparison.Ordinal))
                    return;
                this._subTitle = value;
                this.OnPropertyChanged("SubTitle");
            }
        }
        public string TitleImage
        {
            get { return this._titleImage; }
            set
            {
                if (string.Equals(this._titleImage, value, StringComparison.Ordinal))
                    return;
                this._titleImage = value;
                this.OnPropertyChanged("TitleImage");
            }
        }
        public string TxtComment
        {
            get { return this._txtComment; }
            set
            {
                if (string.Equals(this._txtComment, value, StringComparison.Ordinal))
                    return;
                this._txtComment = value;
                this.OnPropertyChanged("CmdSubmit");
                this.OnPropertyChanged("TxtComment");
            }
        }
        /// <summary>
        /// The rating is stored as a double but cast to int on submit, so 3.7 is sent as 3.
        /// </summary>
        public double SelectedRate
        {
            get { return this._SelectedRate; }
            set
            {
                if (this._SelectedRate == value)
                    return;
                this._SelectedRate = value;
                this.OnPropertyChanged("CmdSubmit");
                this.OnPropertyChanged("SelectedRate");
                // This block runs only while the button is still Skip, so later rating changes do
                // not rebuild the list and the user's Yes/No choices are kept.
                if (this.buttonType == ButtonType.Skip)
                {
                    this.buttonType = ButtonType.Submit;
                    ButtonText = "Submit & Continue";
                    // The button switch above happens before this try, so it still applies if the
                    // review data is missing. In that case the exception is swallowed and
                    // ListFeedbackAgent keeps its previous value.
                    try
                    {
                        if (this.SelectedRatingType == RatingTo.Agent)
                        {
                            List<SelectItemModel> feedbackOptions = new List<SelectItemModel>();
                            foreach (var item in ReviewDetail.reviewDetail.agentReview.reviewOptions)
                            {
                                feedbackOptions.Add(new SelectItemModel() { Title = item.name, id = item.id });
                            }
                            this.ListFeedbackAgent = feedbackOptions;
                        }
                        else if (SelectedRatingType == RatingTo.Merchant)
                        {
                            List<SelectItemModel> feedbackOptions = new List<SelectItemModel>();
                            foreach (var item in ReviewDetail.reviewDetail.merchantReview.reviewOptions)
                            {
                                feedbackOptions.Add(new SelectItemModel() { Title = item.name, id = item.id });
                            }
                            this.ListFeedbackAgent = feedbackOptions;
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// This object is shared across the whole review flow. It is passed to the next page
        /// unchanged, so ReviewGiven flags and review data set here stay visible later.
        /// </summary>
        public CustomReviewModel ReviewDetail
        {
            get { return this._reviewDetail; }
            set
            {
                if (object.Equals(this._reviewDetail, value))
                    return;
                this._reviewDetail = value;
                this.OnPropertyChanged("CmdSubmit");
                this.OnPropertyChanged("ReviewDetail");
            }
        }

        public AgentRatingReviewViewModel(INavigationService navigationService, IReviewService reviewService) : base(navigationService)
        {
            this.reviewService = reviewService;
        }

        /// <summary>
        /// A navParam that is not a CustomReviewModel leaves ReviewDetail unset. A rating type
        /// other than Agent or Merchant leaves the titles and image empty.
        /// </summary>
        public override void InitWithNavParam(object navParam)
        {
            try
            {
                // This is set before the type check, so the button reads Skip whatever navParam
                // was.
                ButtonText = "Skip";
                if (navParam is CustomReviewModel)
                {
                    ReviewDetail = (CustomReviewModel)navParam;
                    SelectedRatingType = ReviewDetail.ratingTo;
                    if (SelectedRatingType == RatingTo.Agent)
                    {
                        PageTitle = AppResources.Rate_Delivery;
                        TitleImage = "icAgent";
                        Title = ReviewDetail.reviewDetail.agentReview.subtitle;
                        SubTitle = ReviewDetail.reviewDetail.agentReview.title;
                    }
                    else if (SelectedRatingType == RatingTo.Merchant)
                    {
                        PageTitle = AppResources.Rate_Restaurant;
                        TitleImage = "icRestaurant";
                        Title = ReviewDetail.reviewDetail.merchantReview.subtitle;
                        SubTitle = ReviewDetail.reviewDetail.merchantReview.title;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The shown code holds no subscriptions or handlers, so there is nothing to release here.
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// A new command is built on every read. It writes into the shared request and then always
        /// calls SubmitReview, unless that review is already marked as given.
        /// </summary>
        public ICommandBase CmdSubmit
        {
            get
            {
                return new HDCommand(() =>
                {
                    if (SelectedRatingType == RatingTo.Agent)
                    {
                        // ReviewGiven is set by SubmitReview after a successful post. A page that
                        // is shown again after that stops here with a toast instead of posting
                        // twice.
                        if (ReviewDetail.submitReviewRequest.agentReviews.ReviewGiven)
                        {
                            NavigationService.ShowToast("Review already given to agent");
                            return;
                        }
                        else
                        {
                            if (buttonType == ButtonType.Skip)
                            {
                                // Skipping sets only isSkip; rating, comment and option fields
                                // keep whatever they held, and the request is still sent.
                                ReviewDetail.submitReviewRequest.agentReviews.isSkip = true;
                            }
                            else
                            {
                                ReviewDetail.submitReviewRequest.agentReviews.additionalComments = TxtComment;
                                ReviewDetail.submitReviewRequest.agentReviews.rating = (int)SelectedRate;
                                // The agent branch tolerates a missing agentReview by sending id 0
                                // and empty option strings. The merchant branch below has no such
                                // check.
                                ReviewDetail.submitReviewRequest.agentReviews.agentId = ReviewDetail.reviewDetail.agentReview == null ? 0 : ReviewDetail.reviewDetail.agentReview.agentId;
                                // Items with Yes set go to reviews and items with No set go to
                                // disLikedReviews. Items with neither go to neither. For example,
                                // ids 4, 7 and 9 with Yes on 4 and 9 give "4,9".
                                ReviewDetail.submitReviewRequest.agentReviews.reviews = ReviewDetail.reviewDetail.agentReview == null ? "" : GetIdsByReviews(ListFeedbackAgent.FindAll(o => o.IsYesSelected && !o.IsNoSelected));
                                ReviewDetail.submitReviewRequest.agentReviews.disLikedReviews = ReviewDetail.reviewDetail.agentReview == null ? "" : GetIdsByReviews(ListFeedbackAgent.FindAll(o => !o.IsYesSelected && o.IsNoSelected));
                            }

                        }
                    }
                    else if (SelectedRatingType == RatingTo.Merchant)
                    {
                        if (ReviewDetail.submitReviewRequest.vendorReviews.ReviewGiven)
                        {
                            NavigationService.ShowToast("Review already given to merchant");
                            return;
                        }
                        else
                        {
                            if (buttonType == ButtonType.Skip)
                            {
                                ReviewDetail.submitReviewRequest.vendorReviews.isSkip = true;
                            }
                            else
                            {
                                ReviewDetail.submitReviewRequest.vendorReviews.additionalComments = TxtComment;
                                ReviewDetail.submitReviewRequest.vendorReviews.rating = (int)SelectedRate;
                                ReviewDetail.submitReviewRequest.vendorReviews.merchantId = ReviewDetail.reviewDetail.merchantReview.merchantId;
                                ReviewDetail.submitReviewRequest.vendorReviews.reviews = GetIdsByReviews(ListFeedbackAgent.FindAll(o => o.IsYesSelected && !o.IsNoSelected));
                                ReviewDetail.submitReviewRequest.vendorReviews.disLikedReviews = GetIdsByReviews(ListFeedbackAgent.FindAll(o => !o.IsYesSelected && o.IsNoSelected));
                            }
                        }
                    }

                    // SubmitReview is async void, so the command returns before the network call
                    // finishes.
                    SubmitReview();
                });
            }
        }


        /// <summary>The button around the Skip/Submit label does what the label does.</summary>
        public ICommandBase Skip => CmdSubmit;

        /// <summary>
        /// Toggles Yes and clears No on the tapped item, so these commands never leave both set.
        /// Tapping Yes twice clears both. The lambda has no await and runs synchronously.
        /// </summary>
        public ICommandBase CmdYesSelected
        {
            get
            {
                return new HDCommand(async (object o) =>
                {
                    SelectItemModel model = o as SelectItemModel;
                    model.IsYesSelected = !model.IsYesSelected;
                    model.IsNoSelected = false;
                });
            }
        }
        /// <summary>
        /// This mirrors CmdYesSelected: it toggles No and clears Yes on the tapped item.
        /// </summary>
        public ICommandBase CmdNoSelected
        {
            get
            {
                return new HDCommand(async (object o) =>
                {
                    SelectItemModel model = o as SelectItemModel;
                    model.IsNoSelected = !model.IsNoSelected;
                    model.IsYesSelected = false;
                });
            }
        }

        /// <summary>
        /// Leaves the page without submitting anything. PopAsync is not awaited.
        /// </summary>
        public ICommandBase CmdBack
        {
            get
            {
                return new HDCommand(() =>
                {
                    NavigationService.PopAsync();
                });
            }
        }

        /// <summary>
        /// Joins the ids with commas and no spaces. An empty list gives an empty string.
        /// </summary>
        public string GetIdsByReviews(List<SelectItemModel> yesNos)
        {
            return string.Join(",", yesNos
                .Select(t => t.id)
                .ToArray());
        }

        public async void SubmitReview()
        {
            try
            {
                // This check runs before the loading indicator is shown, so this return has
                // nothing to hide.
                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
                NavigationService.ShowLoading(CommonMessage.Loading_Msg);


                // Customer and order ids are written to the shared request as well as the outgoing
                // one, so later steps of the flow see them too.
                ReviewDetail.submitReviewRequest.customerId = Settings.LoggedDetail.userID;
                ReviewDetail.submitReviewRequest.orderId = ReviewDetail.reviewDetail.orderId;

                // A fresh request carries only the current party's review and nulls the other one.
                // An agent review already posted is not sent again with the merchant review.
                SubmitReviewRequestModel orderRequest = new SubmitReviewRequestModel();
                orderRequest.customerId = Settings.LoggedDetail.userID;
                orderRequest.orderId = ReviewDetail.reviewDetail.orderId;

                if (SelectedRatingType == RatingTo.Agent)
                {
                    orderRequest.agentReviews = ReviewDetail.submitReviewRequest.agentReviews;
                    orderRequest.vendorReviews = null;
                }
                else if (SelectedRatingType == RatingTo.Merchant)
                {
                    orderRequest.vendorReviews = ReviewDetail.submitReviewRequest.vendorReviews;
                    orderRequest.agentReviews = null;
                }

                // A null response shows the common error, and a false status shows the server's
                // message. In both cases the user stays on this page and can retry.
                var resultResponse = await reviewService.SubmitReviewForProduct(orderRequest);
                // A null response shows the common error. A false status shows the server's
                // message. Both keep the user on this page so they can retry.
                if (resultResponse == null)
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                    NavigationService.HideLoading();
                    return;
                }
                if (!resultResponse.status)
                {
                    NavigationService.ShowToast(resultResponse.message);
                    NavigationService.HideLoading();
                    return;
                }
                // On success the server's own message is shown.
                NavigationService.ShowToast(resultResponse.message);


                // Tells order history listeners, subscribed with a string sender and this message
                // name, to refresh. The payload is empty.
                MessagingCenter.Send<string, string>("MyApp", NotificarionCenter.RefreshOrderHistoryItem, "");
                if (SelectedRatingType == RatingTo.Agent)
                {
                    // ReviewGiven is marked on the shared object before moving on, so going back
                    // to this page hits the guard in CmdSubmit. Changing ratingTo makes the next
                    // instance of this view model open in merchant mode.
                    ReviewDetail.submitReviewRequest.agentReviews.ReviewGiven = true;
                    ReviewDetail.ratingTo = RatingTo.Merchant;
                    NavigationService.PushAsync<AgentRatingReviewViewModel>(ReviewDetail);
                }
                else if (SelectedRatingType == RatingTo.Merchant)
                {
                    ReviewDetail.submitReviewRequest.vendorReviews.ReviewGiven = true;
                    // After the merchant step the flow moves to the product rating page, which
                    // gets the same object with ratingTo set to Products.
                    ReviewDetail.ratingTo = RatingTo.Products;
                    NavigationService.PushAsync<ProductRatingPageViewModel>(ReviewDetail);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null somewhere in the review data, ends up here with
                // the common error toast.
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
            // Reached after success and after the catch. The early returns above hide the loading
            // indicator themselves.
            NavigationService.HideLoading();
        }
    }
}
