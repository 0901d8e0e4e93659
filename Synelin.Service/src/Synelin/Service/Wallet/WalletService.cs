/*
 * Manages a customer wallet: two ways to add money, reading the balance, and reading the wallet
 * detail. Each method posts its request model as JSON to its endpoint with the shared token and
 * deserializes the reply into its own model. Any exception leaves the result null.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Synelin.Data.Wallet;
using Synelin.Service.Abstractions.Wallet;
using Synelin.Service.Base;

namespace Synelin.Service.Wallet
{
    public class WalletService : ServiceBase, IWalletService
    {
        

        /// <summary>
        /// Differs from AddMoneyToWallet: it posts to the checkout endpoint with its own request
        /// type and parses a checkout model.
        /// </summary>
        public async Task<CheckoutWalletMoneyModel> AddMoneyCheckout(CheckoutWalletMoneyRequestModel requestModel)
        {
            CheckoutWalletMoneyModel retvalue = null;
            try
            {
                string json = await CallPostMethodWithJsonAsync(Constants.AddMoneyCheckout, requestModel,Constants.Token);
                retvalue = JsonConvert.DeserializeObject<CheckoutWalletMoneyModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;

        }

        /// <summary>
        /// Adding money and reading the balance are separate calls, and nothing in this class
        /// refreshes the balance after a top-up.
        /// </summary>
        public async Task<AddMoneyModel> AddMoneyToWallet(AddMoneyRequestModel requestModel)
        {
            AddMoneyModel retvalue = null;
            try
            {
                string json = await CallPostMethodWithJsonAsync(Constants.AddMoneyToWallet, requestModel, Constants.Token);
                retvalue = JsonConvert.DeserializeObject<AddMoneyModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;

        }

        /// <summary>
        /// A null balance means the request or the parse failed, not that the wallet is empty.
        /// </summary>
        public async Task<WalletBalanceModel> GetWalletBalance(WalletBalanceRequestModel requestModel)
        {
            WalletBalanceModel retvalue = null;
            try
            {
                string json = await CallPostMethodWithJsonAsync(Constants.GetWalletBalance, requestModel, Constants.Token);
                retvalue = JsonConvert.DeserializeObject<WalletBalanceModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;

        }

        public async Task<WalletDetailModel> GetWalletDetail(WalletDetailRequestModel requestModel)
        {
            WalletDetailModel retvalue = null;
            try
            {
                string json = await CallPostMethodWithJsonAsync(Constants.GetWalletDetail, requestModel, Constants.Token);
                retvalue = JsonConvert.DeserializeObject<WalletDetailModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;

        }
    }
}
