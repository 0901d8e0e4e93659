using System.Threading.Tasks;
using Synelin.Data.Wallet;

namespace Synelin.Service.Abstractions.Wallet
{
    /// <summary>
    /// Contract of WalletService; the app resolves it from the service locator.
    /// </summary>
    public interface IWalletService
    {
        Task<CheckoutWalletMoneyModel> AddMoneyCheckout(CheckoutWalletMoneyRequestModel requestModel);
        Task<AddMoneyModel> AddMoneyToWallet(AddMoneyRequestModel requestModel);
        Task<WalletBalanceModel> GetWalletBalance(WalletBalanceRequestModel requestModel);
        Task<WalletDetailModel> GetWalletDetail(WalletDetailRequestModel requestModel);
    }
}
