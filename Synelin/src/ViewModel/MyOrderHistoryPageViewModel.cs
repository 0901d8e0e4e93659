/*
 * Loads a signed-in customer's order history page by page into an infinitely scrolling list, and
 * lets the user track an order, view its receipt or rate it. GetHistory starts a fresh load. It
 * resets to page 1, fills the list with busy placeholders, then swaps them for the first page from
 * GetOrderHistory. The list's load-more callback fetches further pages through the same method,
 * and CurrentPageNumber and MaxdataIsThere are shared between them to track progress. A message on
 * the refresh channel re-runs GetHistory, and Dispose removes that subscription; tracking and
 * receipts both go through TrackOrder, and rating goes through GetReviewDetailForOrderedProduct.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Address;
using Synelin.Data.Base;
using Synelin.Data.Order;
using Synelin.Data.Review;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Order;
using Synelin.Service.Abstractions.Review;
using Synelin.View.MyAccount.MyOrder;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Forms.GoogleMaps;

namespace Synelin.ViewModel
{
    public class MyOrderHistoryPageViewModel : NavigableViewModel, IMyOrderHistoryPageViewModel
    {
        IOrderService orderService;
        /// <summary>
        /// Gates loading of further pages. GetHistory sets it true only when the first load
        /// produced at least one order, and false while reloading or when there are none; while
        /// false, OnLoadMore returns an empty page without fetching.
        /// </summary>
        public bool IsOrderHistoryAvailable = false;
        public OrderHistory OrderHistory;
        InfiniteScrollCollection<OrderHistory> lstMyOrder = new InfiniteScrollCollection<OrderHistory>();
        /// <summary>
        /// One-based page index sent to the service; GetHistory resets it to 1 and OnLoadMore
        /// advances it.
        /// </summary>
        private int CurrentPageNumber = 1;
        /// <summary>
        /// Total order count last reported by the server. It stays 0 until a fetch succeeds, so
        /// OnCanLoadMore is false before then.
        /// </summary>
        private int MaxdataIsThere;

        public InfiniteScrollCollection<OrderHistory> LstMyOrder
        {
            set
            {
                // Assigning the same instance raises no change notification; the other setters
                // here likewise notify only on an actual change.
                if (Equals(lstMyOrder, value))
                {
                    return;
                }
                lstMyOrder = value;
                OnPropertyChanged(nameof(LstMyOrder));
            }
            get
            {
                return lstMyOrder;
            }
        }

        private bool noOrder;
        public bool NoOrder
        {
            set
            {
                if (noOrder != value)
                {
                    noOrder = value;
                    OnPropertyChanged(nameof(NoOrder));
                }
            }
            get
            {
                return noOrder;
            }
        }

        private bool isBusy;
        public bool IsBusy
        {
            set
            {
                if (isBusy != value)
                {
                    isBusy = value;
                    OnPropertyChanged(nameof(IsBusy));
                }
            }
            get
            {
                return isBusy;
            }
        }

        private bool isShowNoOrder;
        public bool IsShowNoOrder
        {
            set
            {
                if (isShowNoOrder != value)
                {
                    isShowNoOrder = value;
                    OnPropertyChanged(nameof(IsShowNoOrder));
                }
            }
            get
            {
                return isShowNoOrder;
            }
        }

        private TrackOrder trackOrders;
        public TrackOrder TrackOrders
        {
            set
            {
                if (Equals(trackOrders, value))
                {
                    return;
                }
                trackOrders = value;
                OnPropertyChanged(nameof(TrackOrders));
            }
            get
            {
                return trackOrders;
            }
        }
        ViewOrderReceiptPopupPage viewOrderReceiptPopupPage;
        ViewOrderReceiptPopupPageViewModel viewOrderReceiptPopupPageViewModel;

        public MyOrderHistoryPageViewModel(INavigationService navigationService, IOrderService orderService, IReviewService reviewService) : base(navigationService)
        {
            this.reviewService = reviewService;
            this.orderService = orderService;

            // EventReged is set on the first subscription, so this instance registers the refresh
            // handler once; Dispose removes it.
            if (!EventReged)
            {
                EventReged = true;

                // Any message on the RefreshOrderHistoryItem channel triggers a full reload from
                // page 1; its sender and argument are ignored.
                MessagingCenter.Subscribe<string, string>(this, NotificarionCenter.RefreshOrderHistoryItem, (a, b) =>
                {
                    GetHistory();
                });
            }

            // This collection is the one GetHistory clears and refills, and the view asks it for
            // more items as the user scrolls.
            LstMyOrder = new InfiniteScrollCollection<OrderHistory>
            {
                OnLoadMore = async () =>
                {
                    // The page number is bumped before the fetch and rolled back when the page
                    // brings nothing, so a failed page is asked for again on the next load.
                    if (IsOrderHistoryAvailable)
                    {
                        CurrentPageNumber++;
                    }
                    else
                    {
                        return new List<OrderHistory>();
                    }
                    IEnumerable<OrderHistory> result;

                    try
                    {
                        var final = await GetOrderHistory();
                        IsBusy = false;
                        // GetOrderHistory already turns failures into an empty list; this guard
                        // covers a successful response whose data list is null.
                        result = final ?? new List<OrderHistory>();
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        result = new List<OrderHistory>();
                    }
                    if (!result.Any())
                        CurrentPageNumber--;
                    return result;
                },

                // CanLoadMore
                OnCanLoadMore = () =>
                {
                    // Example: with 25 records reported and 20 loaded, 20 < 25, so another page is
                    // requested; once 25 are loaded, loading stops.
                    return LstMyOrder.Count < MaxdataIsThere;
                }
            };
        }

        public override void Dispose()
        {
            // Removes the subscription made in the constructor, so the messaging center no longer
            // calls GetHistory on this instance.
            MessagingCenter.Unsubscribe<string, string>(this, NotificarionCenter.RefreshOrderHistoryItem);
        }

        public ICommandBase CmdBack
        {
            get
            {
                // Each read of these command properties builds a new HDCommand.
                return new HDCommand(() =>
                {
                    SendValueToXaml(0);
                });
            }
        }

        public ICommandBase CmdTrackOrder
        {
            get
            {
                return new HDCommand(async (object o) =>
                {
                    // The parameter must be the tapped row's OrderHistory; passing true opens a
                    // tracking page rather than the receipt popup, and TrackOrder is not awaited.
                    TrackOrder((OrderHistory)o, true);
                });
            }
        }

        public ICommandBase CmdViewReceipt
        {
            get
            {
                return new HDCommand(async (object o) =>
                {
                    TrackOrder((OrderHistory)o, false);
                });
            }
        }

        bool EventReged;

        public ICommandBase CmdRate
        {
            get
            {
                return new HDCommand(async (object o) =>
                {
                    await GetReviewDetailForOrderedProduct((OrderHistory)o);
                });
            }
        }

        /// <summary>
        /// async void so the message handler can fire it; callers cannot await it or catch its
        /// exceptions.
        /// </summary>
        public async void GetHistory()
        {
            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }

            LstMyOrder.Clear();
            CurrentPageNumber = 1;

            // Blocks load-more while the reload runs, so scrolling cannot request a second page
            // while the placeholders are shown.
            IsOrderHistoryAvailable = false;

            // Five rows flagged IsBusy serve as loading placeholders in the list until the real
            // page replaces them.
            LstMyOrder.Add(new OrderHistory() { IsBusy = true });
            LstMyOrder.Add(new OrderHistory() { IsBusy = true });
            LstMyOrder.Add(new OrderHistory() { IsBusy = true });
            LstMyOrder.Add(new OrderHistory() { IsBusy = true });
            LstMyOrder.Add(new OrderHistory() { IsBusy = true });
            var final = await GetOrderHistory();

            // On failure GetOrderHistory returns an empty list, so the placeholders are cleared as
            // well and the no-orders state is set below.
            if (final != null)
            {
                LstMyOrder.Clear();
                LstMyOrder.AddRange(final);
            }

            // Only real orders remain at this point; a count of zero shows the empty-state view
            // and keeps further pages disabled.
            if (LstMyOrder.Count == 0)
            {
                IsOrderHistoryAvailable = false;
                IsShowNoOrder = true;
                IsBusy = false;
            }
            else
            {
                IsOrderHistoryAvailable = true;
                IsShowNoOrder = false;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Fetches page CurrentPageNumber with AppData.PAGE_SIZE items. Returns an empty list on
        /// failure, a false status or an exception, shows the error, and leaves MaxdataIsThere
        /// unchanged in those cases.
        /// </summary>
        public async Task<List<OrderHistory>> GetOrderHistory()
        {
            List<OrderHistory> hisoryList = new List<OrderHistory>();

            try
            {
                IsBusy = true;
                // The page index is the shared CurrentPageNumber, so callers must set it before
                // calling.
                var result = await orderService.GetOrderHistory(new OrderHistoryRequestModel() { customerId = Settings.LoggedDetail.userID, pageIndex = CurrentPageNumber, pageSize = AppData.PAGE_SIZE });
                if (result != null && result.status)
                {
                    hisoryList = result.data;
                    // This total is the limit that OnCanLoadMore compares the list's count
                    // against.
                    MaxdataIsThere = result.totalRecords;
                }
                else
                {
                    // Shows the server's message, or the common error when the response or its
                    // message is null.
                    NavigationService.ShowToast(result?.message ?? CommonMessage.Common_Error_Msg);
                }
            }
            catch (Exception)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
            return hisoryList;
        }

        /// <summary>
        /// Shared by the track and receipt commands. When OpenDetailPage is true it navigates to a
        /// tracking page, and when false it shows the receipt popup; both use the first TrackOrder
        /// returned for the order.
        /// </summary>
        public async void TrackOrder(OrderHistory orderHistory, bool OpenDetailPage = false)
        {
            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }

            // The loading dialog is disposed when the using block ends. It stays up across the
            // request and the awaited page or popup push, and it also closes on the early returns.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading(CommonMessage.Loading_Msg))
            {
                try
                {
                    // Exceptions, including an empty data list at result.data[0], are caught below
                    // and shown as the common error.
                    var result = await orderService.TrackOrder(new TrackOrderRequestModel() { customerId = Settings.LoggedDetail.userID, orderId = orderHistory.orderId });
                    if (result == null)
                    {
                        NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                        return;
                    }
                    else if (!result.status)
                    {
                        NavigationService.ShowMessage("", result.message, CommonMessage.CommonAcceptButton);
                        return;
                    }

                    if (OpenDetailPage)
                    {
                        TrackOrders = result.data[0];

                        // Delivery orders go to the live tracking page and every other order type
                        // goes to the plain tracking page; both receive the history row and the
                        // tracking data.
                        if (TrackOrders.orderType == OrderType.Delivery)
                        {
                            await NavigationService.PushAsync<LiveTrackingPageViewModel>(new CustomOrderModel()
                            {
                                OrderHistory = orderHistory
                           ,
                                TrackOrders = TrackOrders
                            }, true);
                        }
                        else
                        {
                            await NavigationService.PushAsync<TrackOrderPageViewModel>(new CustomOrderModel() { OrderHistory = orderHistory, TrackOrders = TrackOrders }, true);
                        }
                    }
                    else
                    {
                        TrackOrders = result.data[0];
                        // A new popup and view model are created on each receipt request, and the
                        // help handler is attached to that new view model.
                        viewOrderReceiptPopupPageViewModel = new ViewOrderReceiptPopupPageViewModel();
                        viewOrderReceiptPopupPage = new ViewOrderReceiptPopupPage(viewOrderReceiptPopupPageViewModel);
                        // The receipt shows delivery details only for delivery orders.
                        viewOrderReceiptPopupPageViewModel.IsShowDeliveryDetail = TrackOrders.orderType == OrderType.Delivery;
                        viewOrderReceiptPopupPageViewModel.TrackOrderReceipt = TrackOrders;
                        viewOrderReceiptPopupPageViewModel.OnHelpClicked += ViewOrderReceiptPopupPageViewModel_OnHelpClicked;
                        await PopupNavigation.Instance.PushAsync(viewOrderReceiptPopupPage);
                    }
                }
                catch (Exception)
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                }
            }
        }

        /// <summary>
        /// Opens the shared content page titled Help, with the chat-script topic and an empty
        /// content URL; the push is not awaited.
        /// </summary>
        private void ViewOrderReceiptPopupPageViewModel_OnHelpClicked()
        {
            NavigationService.PushAsync<CommonContentPageViewModel>(new ContentPageModel
            {
                ContentURL = "",
                Title = "Help",
                topicType = TopicType.ChatScript
            }, true);
        }

        private IReviewService reviewService;
        /// <summary>
        /// Chooses which rating screen to open, in priority order: the delivery agent first, then
        /// the merchant, then any products not yet reviewed. If nothing is outstanding, no page
        /// opens.
        /// </summary>
        public async Task GetReviewDetailForOrderedProduct(OrderHistory orderHistory)
        {
            try
            {
                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }

                // Loading is shown only after the network check, so the early return has nothing
                // to hide.
                NavigationService.ShowLoading(CommonMessage.Loading_Msg);

                var Result = await reviewService.GetReviewDetailForProduct(new TrackOrderRequestModel { customerId = Settings.LoggedDetail.userID, orderId = orderHistory.orderId });
                if (Result != null && Result.status)
                {
                    // Only the first review detail in the response is used.
                    if (Result.data.Count > 0)
                    {
                        var ReviewDetail = Result.data.First();
                        // The agent screen needs all three conditions: agent review enabled, not
                        // yet submitted, and agent data present.
                        if (ReviewDetail.isAgentReview && !ReviewDetail.isAgentReviewFound && ReviewDetail.agentReview != null)
                        {
                            NavigationService.PushAsync<AgentRatingReviewViewModel>(new CustomReviewModel { ratingTo = RatingTo.DeliveryAgent, reviewDetail = ReviewDetail }, true);
                        }
                        else if (ReviewDetail.isMerchantReview && !ReviewDetail.isMerchantReviewFound)
                        {
                            NavigationService.PushAsync<AgentRatingReviewViewModel>(new CustomReviewModel { ratingTo = RatingTo.Merchant, reviewDetail = ReviewDetail }, true);
                        }
                        else
                        {
                            if (ReviewDetail.isItemReview)
                            {

                                // Keeps only the products that have no review yet. For example,
                                // three products with one reviewed leave two, and the detail is
                                // passed on with just those two.
                                List<Synelin.Data.Review.Product> products = ReviewDetail.products.FindAll(o => o.isItemReviewFound == false);
                                if (products != null && products.Count > 0)
                                {
                                    ReviewDetail.products = products;
                                    NavigationService.PushAsync<ProductRatingPageViewModel>(new CustomReviewModel { ratingTo = RatingTo.Product, reviewDetail = ReviewDetail }, true);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            // Reached after success, a non-success status or a swallowed exception, so once
            // loading is shown it is always hidden here.
            NavigationService.HideLoading();
        }


    }
}
