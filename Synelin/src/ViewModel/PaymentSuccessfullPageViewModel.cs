/*
 * Shows the order number of a just-placed order and offers two ways out. Both clear the navigation
 * stack back to its root page and then switch the tab page, either to the order history or to
 * home.
 */
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.CheckoutProduct;
using Synelin.View.Home;

namespace Synelin.ViewModel
{
    /// <summary>
    /// The placed order's number; the number leads to the orders tab, the button back home.
    /// </summary>
    public class PaymentSuccessfullPageViewModel : NavigableViewModel
    {
        public PaymentSuccessfullPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public string SubTitle { get; set; } = "Your order has been placed. Its number is";
        public string CustOrderID { get; set; }
        public string ButtonTitle { get; set; } = "Back to home";

        public override void InitWithNavParam(object navParam)
        {
            // The parameter must be a CheckoutItemsDetail: another type throws
            // InvalidCastException here, and null throws NullReferenceException when orderNumber
            // is read.
            CustOrderID = ((CheckoutItemsDetail)navParam).orderNumber;
        }

        public ICommandBase CmdTrackOrder => new HDCommand(() => Leave(SideMenuOption.History));

        public ICommandBase CmdReturn => new HDCommand(() => Leave(SideMenuOption.Home));

        async void Leave(SideMenuOption tab)
        {
            // The pop is awaited before the tab changes, so the switch happens once this page and
            // any others above the root are gone.
            await NavigationService.PopToRootAsync();
            LocalEvent.ChangedTabIndex(tab);
        }
    }
}
