using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Order;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Order;

namespace Synelin.ViewModel
{
    /// <summary>
    /// The tracking of a pickup order: its status steps, lines and total, read again each time
    /// the page shows.
    /// </summary>
    public class TrackOrderPageViewModel : NavigableViewModel
    {
        readonly IOrderService orderService;
        OrderHistory orderHistory;

        public TrackOrderPageViewModel(INavigationService navigationService, IOrderService orderService) : base(navigationService)
        {
            this.orderService = orderService;
        }

        /// <summary>True while the page is on screen.</summary>
        public static bool IsPageShowing { get; set; }

        public TrackOrder TrackOrders { get; set; }

        public override void InitWithNavParam(object navParam)
        {
            var order = (CustomOrderModel)navParam;
            orderHistory = order.OrderHistory;
            TrackOrders = order.TrackOrders;
        }

        public ICommandBase CmdBack => new HDCommand(() => NavigationService.PopAsync());

        public async void TrackOrder()
        {
            var reply = await orderService.TrackOrder(new TrackOrderRequestModel { customerId = Settings.LoggedDetail.userID, orderId = orderHistory.orderId });
            if (reply?.status == true && reply.data?.Count > 0)
                TrackOrders = reply.data[0];
        }
    }
}
