/*
 * Pays for one of two navigation payloads: a cart order or an opened wallet top-up. On load it
 * lists the backend's payment methods (only the card method for a top-up) and the saved cards. The
 * user picks one method and, for the card method, one card with its 3-digit code. Pay either
 * creates the order if needed and pays it, then clears cart state and opens the success page, or
 * charges the top-up to the chosen card and returns. Every backend reply passes through Refused.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Base;
using Synelin.Data.CheckoutProduct;
using Synelin.Data.Order;
using Synelin.Data.PaymentCheckout;
using Synelin.Data.Wallet;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Order;
using Synelin.Service.Abstractions.PaymentCheckout;
using Synelin.Service.Abstractions.Wallet;

namespace Synelin.ViewModel
{
    /// <summary>
    /// Pays the cart as an order (card, cash or wallet) and opens PaymentSuccessfullPage, or pays
    /// a wallet top-up by card.
    /// </summary>
    public class PaymentPageViewModel : NavigableViewModel
    {
        /// <summary>
        /// Compared with the ids the backend returns for payment methods. The CardMethod id
        /// requires a card, and the WalletMethod id switches to the wallet endpoint.
        /// </summary>
        const int CardMethod = 3, WalletMethod = 6;
        readonly IOrderService orderService;
        readonly IPaymentCheckoutService paymentCheckoutService;
        readonly IWalletService walletService;
        CustomOrderModel order;
        AddMoneyRequestModel topUp;

        public PaymentPageViewModel(INavigationService navigationService, IOrderService orderService, IPaymentCheckoutService paymentCheckoutService, IWalletService walletService) : base(navigationService)
        {
            this.orderService = orderService;
            this.paymentCheckoutService = paymentCheckoutService;
            this.walletService = walletService;
        }

        #region Properties
        public PaymentType PaymentType { get; set; }
        public string OrderTotal { get; set; }
        public ObservableCollection<SelectItemModel> LstPaymentMethod { get; set; }
        public ObservableCollection<PaymentCard> LstCard { get; set; }
        public bool IsCardSelected { get; set; }
        public bool NoCard { get; set; }
        public string ExDate { get; set; }
        /// <summary>The chosen card's expiry, which the security-code box goes by.</summary>
        public string ExDateText => LstCard?.FirstOrDefault(c => c.IsSelected)?.ExDate ?? "MM/YY";
        #endregion

        /// <summary>
        /// A CustomOrderModel pays the cart; an AddMoneyRequestModel (opened top-up) pays into the
        /// wallet, by card only.
        /// </summary>
        public override void InitWithNavParam(object navParam)
        {
            // For a matching payload exactly one of order and topUp is set, and which one decides
            // PaymentType.
            order = navParam as CustomOrderModel;
            topUp = navParam as AddMoneyRequestModel;
            PaymentType = topUp != null ? PaymentType.Wallet : PaymentType.OrderPayment;
            // For example, a top-up of 25 shows the currency code then '25.00', and an order total
            // string '12.5', parsed in invariant culture, shows '12.50'.
            OrderTotal = string.Format("{0}{1:0.00}", Data.Base.Constants.CurrencyCode, topUp?.amount ?? double.Parse(order.CartDetail.total, System.Globalization.CultureInfo.InvariantCulture));
            LoadMethodsAndCards();
        }

        #region Commands
        public ICommandBase CmdBack => new HDCommand(() => NavigationService.PopAsync());

        /// <summary>
        /// Selection is by reference: the tapped item becomes the only selected method, and the
        /// card section shows only for the card method.
        /// </summary>
        public ICommandBase CmdPositionChanged => new HDCommand((object o) =>
        {
            foreach (var method in LstPaymentMethod)
                method.IsSelected = method == o;
            IsCardSelected = ((SelectItemModel)o).id == CardMethod;
        });

        public ICommandBase CmdCardSelect => new HDCommand((object o) =>
        {
            foreach (var card in LstCard)
                card.IsSelected = card == o;
            // ExDateText is computed, so its change is raised here by hand after the selection
            // moves.
            OnPropertyChanged(nameof(ExDateText));
        });

        public ICommandBase CmdPay => new HDCommand(async () =>
        {
            var method = LstPaymentMethod?.FirstOrDefault(m => m.IsSelected);
            var card = LstCard?.FirstOrDefault(c => c.IsSelected);
            var errors = new List<string>();
            // Checks run in order and only the first failure is reported; for example, the card
            // method with a chosen card and code '12' gets the 3-digit message.
            if (method == null)
                errors.Add("Please choose how to pay");
            else if (method.id == CardMethod && card == null)
                errors.Add("Please choose a card");
            else if (method.id == CardMethod && (card.TxtCVV ?? "").Length != 3)
                errors.Add("Please enter the card's 3-digit security code");
            if (errors.Count > 0)
            {
                NavigationService.ShowMessage("", AppData.GetErrorMessage(errors), CommonMessage.CommonAcceptButton);
                return;
            }
            NavigationService.ShowLoading(CommonMessage.Loading_Msg);
            try
            {
                // A top-up lists only the card method, so a card is always chosen by the time
                // PayTopUp runs.
                if (PaymentType == PaymentType.Wallet)
                    await PayTopUp(card);
                else
                    await PayOrder(method.id, card);
            }
            finally
            {
                NavigationService.HideLoading();
            }
        });
        #endregion

        async System.Threading.Tasks.Task PayOrder(int methodId, PaymentCard card)
        {
            // The order is created through checkout only once, so a retry after a refused payment
            // reuses the same orderId.
            if (order.OrderDetail == null)
            {
                var checkout = await orderService.GetCheckoutCartProduct(order.CheckoutCartRequest);
                if (Refused(checkout))
                    return;
                order.OrderDetail = checkout.data;
            }
            var request = new PaymentCheckoutRequestModel
            {
                customerId = Settings.LoggedDetail.userID, orderId = order.OrderDetail.orderId, paymentMethodId = methodId, isSuccess = true,
                cardId = card?.cardId.ToString(), cvvToken = card?.TxtCVV, isWalletPay = methodId == WalletMethod,
            };
            // The wallet method goes to its own endpoint, and isWalletPay carries the same choice
            // in the request.
            var reply = methodId == WalletMethod ? await orderService.PaymentCheckoutWithWallet(request) : await orderService.PaymentCheckout(request);
            if (Refused(reply))
                return;
            // Reached only after a successful payment; setting CartCount also updates the cart
            // badges.
            Settings.CartCount = 0;
            Settings.OrderTip = 0;
            await NavigationService.PushAsync<PaymentSuccessfullPageViewModel>(order.OrderDetail);
        }

        async System.Threading.Tasks.Task PayTopUp(PaymentCard card)
        {
            // The customerId, transaction id and amount come from the popup, and only the payment
            // fields are filled here.
            topUp.paymentMethodId = CardMethod;
            topUp.cardId = card.cardId;
            topUp.isSuccess = true;
            var reply = await walletService.AddMoneyToWallet(topUp);
            if (Refused(reply))
                return;
            NavigationService.ShowToast(reply.message);
            // Called without await before leaving the page.
            AppData.GetWalletBalance();
            await NavigationService.PopAsync();
        }

        /// <summary>Shows the backend's refusal (or the common error when it gave no reply).</summary>
        bool Refused(BaseResponseModel reply)
        {
            // A null reply counts as refused and shows the common error text.
            if (reply?.status == true)
                return false;
            NavigationService.ShowMessage("", reply?.message ?? CommonMessage.Common_Error_Msg, CommonMessage.CommonAcceptButton);
            return true;
        }

        /// <summary>
        /// The backend's methods (card only for a top-up), the saved cards and the wallet balance.
        /// </summary>
        async void LoadMethodsAndCards()
        {
            // Called without await, ahead of the two requests below.
            AppData.GetWalletBalance();
            var methods = await paymentCheckoutService.GetPaymentMethod(new PaymentMethodRequestModel { customerId = Settings.LoggedDetail.userID });
            // A null reply lists no methods, and every listed method gets a white background.
            LstPaymentMethod = new ObservableCollection<SelectItemModel>((methods?.data ?? new List<PaymentMethod>())
                .Where(m => PaymentType == PaymentType.OrderPayment || m.id == CardMethod)
                .Select(m => new SelectItemModel { id = m.id, Title = m.name, ImageUrl = m.pictureUrl, BGColor = "#FFFFFF" }));
            var cards = await paymentCheckoutService.GetAllCards(new CardsRequestModel { customerId = Settings.LoggedDetail.userID });
            // A failed or empty reply yields an empty list and sets NoCard to true.
            LstCard = new ObservableCollection<PaymentCard>(cards?.status == true && cards.data != null ? cards.data : Enumerable.Empty<PaymentCard>());
            NoCard = LstCard.Count == 0;
        }
    }
}
