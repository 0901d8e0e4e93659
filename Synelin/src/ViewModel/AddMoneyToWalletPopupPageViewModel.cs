/*
 * Popup that takes a wallet top-up amount and asks the wallet service to open the top-up. It then
 * closes itself and pushes PaymentPageViewModel with an AddMoneyRequestModel carrying the returned
 * wallet transaction id. That payload makes the payment page pay into the wallet by card. Back and
 * close only dismiss the popup.
 */
using System.ComponentModel;
using System.Globalization;
using PropertyChanged;
using Rg.Plugins.Popup.Services;
using Splat;
using Synelin.Abstractions;
using Synelin.Commands;
using Synelin.Data.Wallet;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Wallet;

namespace Synelin.ViewModel
{
    /// <summary>
    /// Asks how much to add to the wallet, opens the top-up and hands it to PaymentPage.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class AddMoneyToWalletPopupPageViewModel : INotifyPropertyChanged
    {
        readonly INavigationService navigationService = Locator.Current.GetService<INavigationService>();
        readonly IWalletService walletService = Locator.Current.GetService<IWalletService>();

        public event PropertyChangedEventHandler PropertyChanged;

        public string TxtAmount { get; set; } = "";

        public ICommandBase CmdBack => new HDCommand(Popup);

        public ICommandBase CmdClose => new HDCommand(Popup);

        public ICommandBase CmdApply => new HDCommand(async () =>
        {
            // Parsed with the invariant culture and no thousands separator, so '12.50' passes
            // while '12,50', '0' or text shows the toast.
            if (!double.TryParse(TxtAmount, NumberStyles.Float, CultureInfo.InvariantCulture, out double amount) || amount <= 0)
            {
                navigationService.ShowToast("Please enter an amount");
                return;
            }
            var topUp = await walletService.AddMoneyCheckout(new CheckoutWalletMoneyRequestModel { customerId = Settings.LoggedDetail.userID, amount = amount });
            if (topUp?.status != true)
            {
                navigationService.ShowMessage("", topUp?.message ?? CommonMessage.Common_Error_Msg, CommonMessage.CommonAcceptButton);
                return;
            }
            // The popup closes only here; a refused checkout returns earlier and leaves it open
            // for another try.
            await PopupNavigation.Instance.PopAsync();
            await navigationService.PushAsync<PaymentPageViewModel>(new AddMoneyRequestModel { customerId = Settings.LoggedDetail.userID, id = topUp.data.walletTransactionId, amount = amount });
        });

        public async void Popup()
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
