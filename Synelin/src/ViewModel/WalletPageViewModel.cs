/*
 * Drives the wallet screen: a navigation parameter decides whether the bar's left button opens the
 * side menu or goes back, and GetTransactionAPI fills the transaction list from the wallet
 * service. While that request runs, the list holds five placeholder rows marked busy so the page
 * can draw skeletons. The reply then replaces the whole collection, and the empty flag follows its
 * count. Each run of the add-money command opens a popup with a new view model.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Wallet;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Wallet;
using Synelin.View.Home;
using Synelin.View.Wallet;
using static Synelin.Controls.CustomNavigationBar;

namespace Synelin.ViewModel
{
    /// <summary>
    /// The wallet: its balance (the WalletBalance resource), its history, and adding money.
    /// </summary>
    public class WalletPageViewModel : NavigableViewModel
    {
        readonly IWalletService walletService;
        /// <summary>
        /// Set only by InitWithNavParam; until then it holds the enum's default value, which
        /// CmdMenu compares against the side menu.
        /// </summary>
        MenuType menuType;

        public WalletPageViewModel(INavigationService navigationService, IWalletService walletService) : base(navigationService)
        {
            this.walletService = walletService;
        }

        #region Properties
        public LeftButton BtnType { get; set; } = LeftButton.Back;
        public ObservableCollection<WalletTransaction> LstTransaction { get; set; }
        public bool IsShowNoTransaction { get; set; }
        #endregion

        /// <summary>From the side menu the bar's button opens the menu, else it goes back.</summary>
        public override void InitWithNavParam(object navParam)
        {
            // The unboxing cast throws if navParam is null or not a MenuType, so every caller must
            // pass one.
            menuType = (MenuType)navParam;
            BtnType = menuType == MenuType.sidemenu ? LeftButton.Menu : LeftButton.Back;
        }

        #region Commands
        public ICommandBase CmdMenu => new HDCommand(() =>
        {
            // This is the same test InitWithNavParam uses to pick the button, so the action always
            // matches the icon shown.
            if (menuType == MenuType.sidemenu)
                SendValueToXaml((int)SideMenuOption.Vonzuuwallet);
            else
                NavigationService.PopAsync();
        });

        public ICommandBase CmdAddMoney => new HDCommand(() => PopupNavigation.Instance.PushAsync(new AddMoneyToWalletPopupPage(new AddMoneyToWalletPopupPageViewModel())));
        #endregion

        /// <summary>
        /// Skeleton rows while the history loads; "no transaction" when there is none.
        /// </summary>
        public async void GetTransactionAPI()
        {
            // Without a network the old list and flags stay as they were, and IsBusy is not
            // touched.
            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }
            IsBusy = true;
            IsShowNoTransaction = false;
            LstTransaction = new ObservableCollection<WalletTransaction>(Enumerable.Range(0, 5).Select(i => new WalletTransaction { IsBusy = true }));
            // Only page 1 is requested, at 100 entries a page, and no later pages are fetched.
            var reply = await walletService.GetWalletDetail(new WalletDetailRequestModel { customerId = Settings.LoggedDetail.userID, pageIndex = 1, pageSize = 100 });
            // A null reply, a false status or null data all give an empty list, which then turns
            // on the no-transaction message.
            LstTransaction = new ObservableCollection<WalletTransaction>(reply?.status == true && reply.data != null ? reply.data : Enumerable.Empty<WalletTransaction>());
            IsShowNoTransaction = LstTransaction.Count == 0;
            IsBusy = false;
        }
    }
}
