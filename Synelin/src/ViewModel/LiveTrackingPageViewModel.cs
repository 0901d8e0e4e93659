/*
 * Drives a live order-tracking screen. It takes an order passed in on navigation, fetches that
 * order's tracking data, marks which progress steps are reached, and draws map pins or a driving
 * route through CalculateRouteCommand. TrackOrderAPI is the entry point: it fetches data and then
 * calls Status and LoadRoute on the main thread. LoadRoute starts a ten-second timer that polls
 * the rider position, and each successful poll calls LoadRoute again to redraw. An order-status
 * message from MessagingCenter forces a fresh fetch through the same path. Once the delivered step
 * is flagged, the screen returns to the root page and opens an order summary popup, only once per
 * view model.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Windows.Input;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Controls;
using Synelin.Data.Address;
using Synelin.Data.Order;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Address;
using Synelin.Service.Abstractions.Order;
using Synelin.View.LiveTracking;
using Synelin.ViewModel.LiveTracking;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.PancakeView;
using System.Linq;
using System.Timers;
using System.Net.NetworkInformation;

namespace Synelin.ViewModel
{
    public class LiveTrackingPageViewModel : NavigableViewModel, ILiveTrackingPageViewModel
    {
        /// <summary>
        /// Static, so every instance shares it. The status-change handler ignores messages unless
        /// it is true, and nothing in this class sets it.
        /// </summary>
        public static bool IsPageShowing = false;
        /// <summary>
        /// Static order id set by InitWithNavParam. The status-change handler compares it with
        /// TrackOrder.orderId, so the most recently initialised instance decides which order's
        /// messages count.
        /// </summary>
        public static int ORDER_ID;



        /// <summary>
        /// Starts as an empty model and is replaced by the navigation parameter in
        /// InitWithNavParam.
        /// </summary>
        private CustomOrderModel _CustomOrderModel = new CustomOrderModel();
        public CustomOrderModel CustomOrderModel
        {
            get => _CustomOrderModel;
            set
            {
                if (Equals(_CustomOrderModel, value))
                {
                    return;
                }

                _CustomOrderModel = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Holds the current tracking data. It starts as an empty object, so TrackOrderAPI calls
        /// the service only when NeedToGetOrderDetail is set or this has been set to null.
        /// </summary>
        TrackOrder _TrackOrder = new TrackOrder();
        public TrackOrder TrackOrder
        {
            get => _TrackOrder;
            set
            {
                if (Equals(_TrackOrder, value))
                {
                    return;
                }

                _TrackOrder = value;
                OnPropertyChanged();
            }
        }
        OrderHistory _OrderHistory;
        public OrderHistory OrderHistory
        {
            get => _OrderHistory;
            set
            {
                if (Equals(_OrderHistory, value))
                {
                    return;
                }

                _OrderHistory = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Once Status has run, this is the same list object as TrackOrder.orderedStatusArray, so
        /// icons and isUpdate flags set on its items show through both.
        /// </summary>
        List<OrderedStatusArray> _OrderedStatuses;
        public List<OrderedStatusArray> OrderedStatuses
        {
            get => _OrderedStatuses;
            set
            {
                if (Equals(OrderedStatuses, value))
                {
                    return;
                }

                _OrderedStatuses = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set to true by Status once the RiderAssigned step is flagged; it is never set back to
        /// false here.
        /// </summary>
        bool _IsShowRiderView;
        public bool IsShowRiderView
        {
            get => _IsShowRiderView;
            set
            {
                if (_IsShowRiderView == value)
                {
                    return;
                }

                _IsShowRiderView = value;
                OnPropertyChanged();
            }
        }

        bool _IsShowOrderStatus;
        public bool IsShowOrderStatus
        {
            get => _IsShowOrderStatus;
            set
            {
                if (_IsShowOrderStatus == value)
                {
                    return;
                }

                _IsShowOrderStatus = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The last step whose isUpdate flag is set, as chosen in Status.
        /// </summary>
        OrderedStatusArray _CurrentOrderStatus;
        public OrderedStatusArray CurrentOrderStatus
        {
            get => _CurrentOrderStatus;
            set
            {
                if (Equals(_CurrentOrderStatus, value))
                {
                    return;
                }

                _CurrentOrderStatus = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Rebuilt on every run of CmdOrderSummary, so these hold only the latest popup and its
        /// view model.
        /// </summary>
        private OrderSummaryPopupPageViewModel OrderSummaryPopupPageViewModel;
        private OrderSummaryPopupPage OrderSummaryPopupPage;

        private readonly IAddressService addressService;
        private readonly IOrderService orderService;


        /// <summary>
        /// LoadRoute executes this with the shared positions list, so it has to be assigned before
        /// LoadRoute draws anything.
        /// </summary>
        ICommand _CalculateRouteCommand;
        public ICommand CalculateRouteCommand
        {
            get => _CalculateRouteCommand;
            set
            {
                if (Equals(_CalculateRouteCommand, value))
                {
                    return;
                }

                _CalculateRouteCommand = value;
                OnPropertyChanged();
            }
        }

        ICommand _UpdatePositionCommand;
        public ICommand UpdatePositionCommand
        {
            get => _UpdatePositionCommand;
            set
            {
                if (Equals(_UpdatePositionCommand, value))
                {
                    return;
                }

                _UpdatePositionCommand = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Set by LoadRoute when tracking is possible. When this is false, the polling timer stops
        /// itself on its next tick.
        /// </summary>
        bool _HasRouteRunning;
        public bool HasRouteRunning
        {
            get => _HasRouteRunning;
            set
            {
                if (_HasRouteRunning == value)
                {
                    return;
                }

                _HasRouteRunning = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// One list is reused across LoadRoute calls and handed to CalculateRouteCommand each time,
        /// so it is cleared or its count is checked before it is refilled.
        /// </summary>
        List<CustPostion> positions = new List<CustPostion>();

        public bool Temp = true;

        public bool IsNeedToOrderSummary = true;
        public LiveTrackingPageViewModel(
            INavigationService navigationService, IOrderService orderService, IAddressService addressService) : base(navigationService)
        {
            // Resetting the static map flag makes the first route on this screen start from the
            // rider position in the order data rather than a polled one.
            ExtendedGoogleMap.IsTrackingStarted = false;

            this.addressService = addressService;
            this.orderService = orderService;


            // The sender and int payload are ignored; only the order id and page-showing checks
            // decide whether to refetch. NeedToGetOrderDetail makes TrackOrderAPI call the service
            // even though TrackOrder is already set.
            MessagingCenter.Subscribe<string, int>(this, NotificarionCenter.OrderStatusChanged, (arg1, arg2) =>
            {
                if (ORDER_ID == TrackOrder.orderId && IsPageShowing)
                {
                    NeedToGetOrderDetail = true;
                    TrackOrderAPI();
                }
            });
        }
        /// <summary>
        /// The parameter has to be a CustomOrderModel, otherwise the cast throws, and its
        /// OrderHistory must be non-null because its orderId is read at once. TrackOrder is taken
        /// from the passed model, so the first TrackOrderAPI call can work without a service
        /// request.
        /// </summary>
        public override void InitWithNavParam(object navParam)
        {
            CustomOrderModel = (CustomOrderModel)navParam;
            OrderHistory = CustomOrderModel.OrderHistory;
            ORDER_ID = OrderHistory.orderId;
            TrackOrder = CustomOrderModel.TrackOrders;


        }
        /// <summary>
        /// Only removes the status-change subscription. The polling timer stops through
        /// HasRouteRunning, delivery or a failed poll, not here.
        /// </summary>
        public override void Dispose()
        {
            MessagingCenter.Unsubscribe<string, int>(this, NotificarionCenter.OrderStatusChanged);
        }

        /// <summary>
        /// Each read of these expression-bodied properties builds a new HDCommand.
        /// </summary>
        public ICommandBase CmdBack => new HDCommand(() =>
        {
            NavigationService.PopAsync();
        });

        /// <summary>
        /// The parameter's text is passed to the device dialer. Any exception, including one from a
        /// null parameter, is swallowed, so the tap then does nothing.
        /// </summary>
        public ICommandBase CmdCall => new HDCommand((o) =>
        {
            try
            {
                DependencyService.Get<IDeviceService>().OpenDialer(o.ToString());
            }
            catch (Exception e)
            {

            }
        });

        /// <summary>
        /// A new popup and view model are made on each run, and the current TrackOrder is handed
        /// over as the receipt before the popup is pushed with animation.
        /// </summary>
        public ICommandBase CmdOrderSummary => new HDCommand(async () =>
        {
            OrderSummaryPopupPageViewModel = new OrderSummaryPopupPageViewModel();
            OrderSummaryPopupPage = new OrderSummaryPopupPage(OrderSummaryPopupPageViewModel);
            OrderSummaryPopupPageViewModel.TrackOrderReceipt = TrackOrder;
            await PopupNavigation.PushAsync(OrderSummaryPopupPage, true);
        });
        /// <summary>
        /// Opens the shared content page with the help title and the chat script topic; the push is
        /// not awaited.
        /// </summary>
        public ICommandBase CmdHelp => new HDCommand(async () =>
        {
            NavigationService.PushAsync<CommonContentPageViewModel>(new ContentPageModel()
            {
                ContentURL = "",
                Title = "Help",
                topicType = TopicType.ChatScript
            }, true);
            
        });

        /// <summary>
        /// Prepares the progress steps for binding: it shows the rider panel once a rider is
        /// assigned, drops the Cancelled step, gives each known status its icon name, picks the
        /// furthest reached step and flags every step before it as reached too. It does nothing
        /// when TrackOrder is null.
        /// </summary>
        public void Status()
        {
            if (TrackOrder != null)
            {


                // Find returns null when the RiderAssigned step is missing, and reading isUpdate
                // then throws. The same applies to each Find(...).isUpdate lookup on the Picked and
                // OrderDelivered steps below.
                if (TrackOrder.orderedStatusArray.Find(o => o.orderStatus == OrderStatus.RiderAssigned).isUpdate)
                {
                    IsShowRiderView = true;
                }
                // The Cancelled step is dropped before the list is bound, so it never appears
                // among the progress steps. Remove(null) does nothing when it is absent.
                TrackOrder.orderedStatusArray.Remove(TrackOrder.orderedStatusArray.Find(o => o.orderStatus == OrderStatus.Cancelled));
                // This binds the same list object, so the removal above and the icon changes below
                // also change TrackOrder.orderedStatusArray.
                OrderedStatuses = TrackOrder.orderedStatusArray;

                // Statuses without a case keep whatever icon they already had.
                foreach (var status in OrderedStatuses)
                {
                    switch (status.orderStatus)
                    {
                        case OrderStatus.Received:
                            status.statusIcon = "icOrderReceived";
                            break;
                        case OrderStatus.Confirmed:
                            status.statusIcon = "icOrderConfirmed";
                            break;
                        case OrderStatus.RiderAssigned:
                            status.statusIcon = "icRiderAssigned";
                            break;
                        case OrderStatus.Preparing:
                            status.statusIcon = "icOrderPre";
                            break;
                        case OrderStatus.Picked:
                            status.statusIcon = "icOrderPickedup";
                            break;
                        case OrderStatus.OrderDelivered:
                            status.statusIcon = "icOrderDelivered";
                            break;
                        case OrderStatus.Prepared:
                            status.statusIcon = "icOrderPrepared";
                            break;
                    }
                }

                // Last throws when no step is flagged, so the list needs at least one reached step
                // here.
                CurrentOrderStatus = OrderedStatuses.FindAll(o => o.isUpdate).Last();

                // Fills gaps between reached steps. With Received(true), Confirmed(false),
                // Preparing(true), Picked(false), the current step is Preparing, so the loop sets
                // Received, Confirmed and Preparing to true and stops after the first step whose
                // status matches it. IsFound stays true while that step is still being searched
                // for.
                var IsFound = true;
                var i = 0;
                do
                {
                    OrderedStatuses[i].isUpdate = true;
                    if (CurrentOrderStatus.orderStatus == OrderedStatuses[i].orderStatus)
                    {
                        IsFound = false;
                    }
                    i++;
                } while (IsFound);
            }
        }
        /// <summary>
        /// Draws the map for the current order. With tracking possible and the Picked step reached,
        /// it fetches a driving route from the rider to the customer. Before pickup it places
        /// rider, restaurant and customer pins. Without tracking it places restaurant and customer
        /// pins once. The first tracking call also starts the polling timer.
        /// </summary>
        public async Task LoadRoute()
        {
            if (TrackOrder.liveTrackingModel.trackingPossible)
            {
                HasRouteRunning = true;

                if (TrackOrder.orderedStatusArray.Find(o => o.orderStatus == OrderStatus.Picked).isUpdate)
                {
                    // Skips the redraw when the latest polled position equals the one used for the
                    // last drawn route, so a poll with no movement costs no directions request.
                    if (riderLocation != null && LastRiderLocation != null && LastRiderLocation.latitude == riderLocation.latitude && LastRiderLocation.longitude == riderLocation.longitude)
                    {
                        return;
                    }
                    GoogleDirection result;
                    // The first route is drawn from the rider position in the order data. After
                    // that it starts from the polled riderLocation, once a poll has come back.
                    if (ExtendedGoogleMap.IsTrackingStarted && riderLocation != null)
                    {
                        result = await addressService.GetDirections(riderLocation.latitude, riderLocation.longitude, TrackOrder.liveTrackingModel.customerTrakingInfo.latitude, TrackOrder.liveTrackingModel.customerTrakingInfo.longitude);
                    }
                    else
                    {
                        result = await addressService.GetDirections(TrackOrder.liveTrackingModel.riderTrakingInfo.latitude, TrackOrder.liveTrackingModel.riderTrakingInfo.longitude, TrackOrder.liveTrackingModel.customerTrakingInfo.latitude, TrackOrder.liveTrackingModel.customerTrakingInfo.longitude);
                    }

                    // When no route comes back, nothing is drawn and LastRiderLocation stays as it
                    // was, so the next poll tries again.
                    if (result.Routes != null && result.Routes.Count > 0)
                    {
                        positions.Clear();
                        positions.AddRange(PolylineHelper.Decode(result.Routes.First().OverviewPolyline.Points).ToList());
                        // The decoded polyline starts at the rider and ends at the customer, so
                        // those two points become the agent and customer pins. A one-point
                        // polyline ends up with only the customer type.
                        positions[0].custPinType = CustPinType.Agent;
                        positions[positions.Count - 1].custPinType = CustPinType.Cust;

                        ExtendedGoogleMap.UserTitle = TrackOrder.liveTrackingModel.customerTrakingInfo.customerName;
                        ExtendedGoogleMap.RestTitle = TrackOrder.liveTrackingModel.restauratTrakingInfo.restauratName;
                        ExtendedGoogleMap.AgentTitle = TrackOrder.liveTrackingModel.riderTrakingInfo.riderName;

                        // Set only after a route is drawn, so later calls start from the polled
                        // riderLocation.
                        ExtendedGoogleMap.IsTrackingStarted = true;


                        CalculateRouteCommand.Execute(positions);
                        // Remembered so the check above can compare the next poll against it.
                        LastRiderLocation = riderLocation;
                    }
                }
                else
                {

                    // Because the list has just been cleared, the count test below always passes
                    // and the pins are rebuilt on every call before pickup.
                    positions.Clear();

                    if (positions.Count == 0 || (positions.Count == 3 && TrackOrder.liveTrackingModel.trackingPossible))
                    {
                       
                        ExtendedGoogleMap.UserTitle = TrackOrder.liveTrackingModel.customerTrakingInfo.customerName;
                        ExtendedGoogleMap.RestTitle = TrackOrder.liveTrackingModel.restauratTrakingInfo.restauratName;
                        if (TrackOrder.liveTrackingModel.trackingPossible)
                        {
                            // Uses the polled rider position once a poll has come back, otherwise
                            // the one in the order data.
                            if (riderLocation != null)
                            {
                                positions.Add(new CustPostion() { Position = new Position(Convert.ToDouble(riderLocation.latitude), Convert.ToDouble(riderLocation.longitude)), custPinType = CustPinType.Agent });
                            }
                            else
                            {
                                positions.Add(new CustPostion() { Position = new Position(Convert.ToDouble(TrackOrder.liveTrackingModel.riderTrakingInfo.latitude), Convert.ToDouble(TrackOrder.liveTrackingModel.riderTrakingInfo.longitude)), custPinType = CustPinType.Agent });

                            }
                        }
                        positions.Add(new CustPostion() { Position = new Position(Convert.ToDouble(TrackOrder.liveTrackingModel.restauratTrakingInfo.latitude), Convert.ToDouble(TrackOrder.liveTrackingModel.restauratTrakingInfo.longitude)), custPinType = CustPinType.Rest });
                        positions.Add(new CustPostion() { Position = new Position(Convert.ToDouble(TrackOrder.liveTrackingModel.customerTrakingInfo.latitude), Convert.ToDouble(TrackOrder.liveTrackingModel.customerTrakingInfo.longitude)), custPinType = CustPinType.Cust });


                        CalculateRouteCommand.Execute(positions);
                    }
                }



                // IsTimerStarted is never reset here, so one view model starts at most one timer.
                if (!IsTimerStarted)
                {
                    IsTimerStarted = true;
                    // Returning true keeps the Xamarin.Forms timer running for another ten
                    // seconds, and returning false stops it for good. It keeps running while no
                    // location has arrived or the order is not delivered. It stops once
                    // HasRouteRunning is false, the poll reports delivery or the poll throws.
                    Device.StartTimer(TimeSpan.FromSeconds(10), () =>
                    {
                        if (HasRouteRunning)
                        {
                            try
                            {

                                // The wait covers only GetRiderLocation, which finishes when
                                // GetRiderLocationBack reaches its first await. The riderLocation
                                // read below can therefore come from an earlier poll.
                                Task.Run(async () =>
                                {
                                    await GetRiderLocation();
                                }).Wait();
                                if (riderLocation == null)
                                {
                                    return true;
                                }
                                else if (riderLocation.isOrderDelivered)
                                {
                                    return false;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                            catch (Exception e)
                            {

                            }
                            // Reached only after an exception was swallowed, so a failing poll
                            // stops the timer.
                            return false;
                        }
                        else
                        {
                            return false;
                        }
                    }
);

                }

            }
            else
            {
                // Inside this branch trackingPossible is false, so only an empty list leads to
                // drawing, and only the restaurant and customer pins are added. Later calls leave
                // the pins as they are.
                if (positions.Count == 0 || (positions.Count == 2 && TrackOrder.liveTrackingModel.trackingPossible))
                {
                    
                    ExtendedGoogleMap.UserTitle = TrackOrder.liveTrackingModel.customerTrakingInfo.customerName;
                    ExtendedGoogleMap.RestTitle = TrackOrder.liveTrackingModel.restauratTrakingInfo.restauratName;
                    if (TrackOrder.liveTrackingModel.trackingPossible)
                    {
                        positions.Add(new CustPostion() { Position = new Position(Convert.ToDouble(TrackOrder.liveTrackingModel.riderTrakingInfo.latitude), Convert.ToDouble(TrackOrder.liveTrackingModel.riderTrakingInfo.longitude)), custPinType = CustPinType.Agent });
                    }
                    positions.Add(new CustPostion() { Position = new Position(Convert.ToDouble(TrackOrder.liveTrackingModel.restauratTrakingInfo.latitude), Convert.ToDouble(TrackOrder.liveTrackingModel.restauratTrakingInfo.longitude)), custPinType = CustPinType.Rest });
                    positions.Add(new CustPostion() { Position = new Position(Convert.ToDouble(TrackOrder.liveTrackingModel.customerTrakingInfo.latitude), Convert.ToDouble(TrackOrder.liveTrackingModel.customerTrakingInfo.longitude)), custPinType = CustPinType.Cust });


                    CalculateRouteCommand.Execute(positions);
                }

            }

        }
        /// <summary>
        /// Latest rider position from a successful poll. It is written on a worker thread and read
        /// by LoadRoute and the timer.
        /// </summary>
        RiderLocation riderLocation;
        /// <summary>
        /// The rider position used for the last drawn route, compared in LoadRoute.
        /// </summary>
        RiderLocation LastRiderLocation;
        /// <summary>
        /// Runs the request on a long-running worker task; exceptions raised while starting it are
        /// swallowed.
        /// </summary>
        public async Task GetRiderLocation()
        {
            try
            {
                // non-UI thread
                await Task.Factory.StartNew(() => GetRiderLocationBack(), TaskCreationOptions.LongRunning);
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or see its errors, and all exceptions
        /// are swallowed here. A successful response stores the location and asks the main thread
        /// to redraw through LoadRoute, whose task is not awaited.
        /// </summary>
        private async void GetRiderLocationBack()
        {
            try
            {


                // The poll is identified by the rider id from the tracking data and the order id.
                RiderLocationRequestModel riderLocationRequest = new RiderLocationRequestModel()
                {
                    agentId = TrackOrder.liveTrackingModel.riderTrakingInfo.ridertId,
                    orderId = TrackOrder.orderId,
                };
                var location = await orderService.GetRiderLocation(riderLocationRequest);

                // A null response or a false status leaves riderLocation unchanged and draws
                // nothing.
                if (location != null && location.status)
                {
                    riderLocation = location.data;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LoadRoute();
                    });
                }
            }
            catch (Exception e)
            {

            }
        }


        public static bool IsReg = false;
        /// <summary>
        /// Set by the status-change message so TrackOrderAPI refetches; its finally block clears it
        /// whatever happens.
        /// </summary>
        bool NeedToGetOrderDetail = false;
        public bool IsTimerStarted = false;
        /// <summary>
        /// Marks that the loading indicator has been shown once, so later refreshes run without it.
        /// </summary>
        public bool IsDataAvi = false;
        /// <summary>
        /// Fetches tracking data when asked to. Then it either refreshes the steps and map or, once
        /// the order is delivered, closes the screen and opens the summary. It is async void, so
        /// callers such as the message handler cannot await it.
        /// </summary>
        public async void TrackOrderAPI()
        {
            // Without a network it shows the error popup and returns before HideLoading runs.
            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }
            try
            {


                if (NeedToGetOrderDetail || TrackOrder == null)
                {
                    if (!IsDataAvi)
                    {
                        IsDataAvi = true;
                        NavigationService.ShowLoading(CommonMessage.Loading_Msg);
                    }
                    // The logged-in user's id and the order id from OrderHistory identify the
                    // request.
                    var TrackOrdersResponse = await orderService.TrackOrder(new TrackOrderRequestModel { customerId = Settings.LoggedDetail.userID, orderId = OrderHistory.orderId });
                    if (TrackOrdersResponse == null)
                    {
                        NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                    }
                    else if (!TrackOrdersResponse.status)
                    {
                        NavigationService.ShowMessage("", TrackOrdersResponse.message, CommonMessage.CommonAcceptButton);
                    }
                    else
                    {
                        // Only the first item of the response data is used.
                        TrackOrder = TrackOrdersResponse.data[0];
                    }
                }

                if (TrackOrder != null)
                {
                    // Until the OrderDelivered step is flagged, the steps and the route are
                    // refreshed on the main thread.
                    if (!TrackOrder.orderedStatusArray.Find(o => o.orderStatus == OrderStatus.OrderDelivered).isUpdate)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Status();
                            LoadRoute();
                        });
                    }


                    // IsNeedToOrderSummary is cleared first, so repeated status messages after
                    // delivery do not pop the stack or open the summary again.
                    if (TrackOrder.orderedStatusArray.Find(o => o.orderStatus == OrderStatus.OrderDelivered).isUpdate && IsNeedToOrderSummary)
                    {
                        IsNeedToOrderSummary = false;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            MessagingCenter.Send<string, string>("MyApp", NotificarionCenter.RefreshOrderHistoryItem, "");
                            // The pop is not awaited, so the summary popup is pushed while
                            // navigation back to the root page may still be running.
                            NavigationService.PopToRootAsync();
                            CmdOrderSummary.Execute(null);
                        });
                    }


                }
            }
            catch (Exception e)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
            finally
            {
                // Cleared even after a failed or rejected request, so the next call uses the
                // stored TrackOrder unless another message arrives.
                NeedToGetOrderDetail = false;
            }
            // Runs on every path except the no-network return, including when no loading indicator
            // was shown.
            NavigationService.HideLoading();
        }
    }
}
