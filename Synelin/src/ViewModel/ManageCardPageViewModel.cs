/*
 * Lists the customer's saved cards and deletes them. GetAllCardsAPI first shows three placeholder
 * cards, then swaps in the service reply, and the RefreshCardList message reruns it. Delete asks
 * the service first and removes the card from the shown list only on success, keeping NoCard in
 * step with the list.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.PaymentCheckout;
using Synelin.Helpers;
using Synelin.Service.Abstractions.PaymentCheckout;
using Synelin.View.Home;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    /// <summary>
    /// The customer's saved cards: list, delete, and add through AddNewCardPage, whose save sends
    /// RefreshCardList.
    /// </summary>
    public class ManageCardPageViewModel : NavigableViewModel
    {
        readonly IPaymentCheckoutService paymentCheckoutService;

        public ManageCardPageViewModel(INavigationService navigationService, IPaymentCheckoutService paymentCheckoutService) : base(navigationService)
        {
            this.paymentCheckoutService = paymentCheckoutService;
            // Reacts only to messages sent with a string sender and a string argument, and each
            // one reloads the whole list.
            MessagingCenter.Subscribe<string, string>(this, NotificarionCenter.RefreshCardList, (s, e) => GetAllCardsAPI());
        }

        #region Properties
        public ObservableCollection<PaymentCard> LstCard { get; set; }
        public bool NoCard { get; set; }
        #endregion

        #region Commands
        /// <summary>The page's menu button: the page opens or closes the side menu.</summary>
        public ICommandBase CmdBack => new HDCommand(() => SendValueToXaml((int)SideMenuOption.ManageCards));

        public ICommandBase CMDAddCard => new HDCommand(() => NavigationService.PushAsync<AddNewCardPageViewModel>(null));

        public ICommandBase CMDDeleteCard => new HDCommand(async (object o) =>
        {
            var card = (PaymentCard)o;
            // Checked before the loading indicator is shown, so the offline path needs no
            // HideLoading.
            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }
            NavigationService.ShowLoading(CommonMessage.Loading_Msg);
            try
            {
                var reply = await paymentCheckoutService.DeleteCard(new DeleteCardRequestModel { customerId = Settings.LoggedDetail.userID, cardId = card.cardId });
                // A missing or refused reply leaves the card in the list.
                if (reply == null || !reply.status)
                {
                    NavigationService.ShowMessage("", reply?.message ?? CommonMessage.Common_Error_Msg, CommonMessage.CommonAcceptButton);
                    return;
                }
                NavigationService.ShowToast(reply.message);
                // Removed locally instead of reloading, so the last removal flips NoCard to true.
                LstCard.Remove(card);
                NoCard = LstCard.Count == 0;
            }
            finally
            {
                // Runs on every path, including the early return after a refused reply.
                NavigationService.HideLoading();
            }
        });
        #endregion

        /// <summary>
        /// Skeleton rows while the cards load; "no card" when there are none.
        /// </summary>
        public async void GetAllCardsAPI()
        {
            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }
            // Cleared first so the empty state does not show over the placeholders.
            NoCard = false;
            // Three cards with IsBusy set stand in for rows while the request runs. The list is
            // replaced rather than edited on each load.
            LstCard = new ObservableCollection<PaymentCard>(Enumerable.Range(0, 3).Select(i => new PaymentCard { IsBusy = true }));
            var reply = await paymentCheckoutService.GetAllCards(new CardsRequestModel { customerId = Settings.LoggedDetail.userID });
            // A null reply, a false status or null data all give an empty list, so a failed load
            // also reads as no cards.
            LstCard = new ObservableCollection<PaymentCard>(reply?.status == true && reply.data != null ? reply.data : Enumerable.Empty<PaymentCard>());
            NoCard = LstCard.Count == 0;
        }
    }
}
