/*
 * Wallet models: the balance, the paged transaction history, and a top-up in two calls.
 * CheckoutWalletMoneyRequestModel comes first and opens a transaction whose walletTransactionId
 * comes back in data. AddMoneyRequestModel follows and carries that transaction as id, with the
 * amount, the payment method, a token or a saved card. Its reply is a WalletBalance.
 */
#region Reference namespace  
using System.Collections.Generic;
using System.ComponentModel;
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Wallet
{
    public class WalletBalanceRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
    }

    public class WalletBalanceModel : BaseResponseModel
    {
        public WalletBalance data { get; set; }
    }

    public class WalletBalance
    {
        public double balance { get; set; }
    }

    public class WalletDetailRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
    }

    public class WalletDetailModel : BaseResponseModel
    {
        public List<WalletTransaction> data { get; set; }
    }

    /// <summary>
    /// One wallet movement; credited tells a top-up from a payment.
    /// </summary>
    public class WalletTransaction : INotifyPropertyChanged
    {
        public string note { get; set; }
        /// <summary>
        /// The time is kept as the text the server sends; nothing here parses it.
        /// </summary>
        public string transactionOnUtc { get; set; }
        public bool credited { get; set; }
        public double amount { get; set; }
        /// <summary>
        /// The sign comes only from credited, and amount follows the currency code with two
        /// decimals. With a currency code C, credited true and amount 12.5 give "+C12.50"; credited
        /// false and amount 3 give "-C3.00".
        /// </summary>
        public string CustomAmt => string.Format("{0}{1}{2:0.00}", credited ? "+" : "-", Constants.CurrencyCode, amount);
        public bool IsBusy { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// First step of a top-up: opens a wallet transaction for the amount.
    /// </summary>
    public class CheckoutWalletMoneyRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
        public double amount { get; set; }
    }

    public class CheckoutWalletMoneyModel : BaseResponseModel
    {
        public WalletCheckout data { get; set; }
    }

    public class WalletCheckout
    {
        public int walletTransactionId { get; set; }
    }

    /// <summary>
    /// Second step of a top-up: pays the opened transaction and credits the wallet.
    /// </summary>
    public class AddMoneyRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
        public int id { get; set; }
        public double amount { get; set; }
        /// <summary>
        /// Holds the id of a PaymentMethod, as listed by the payment method call.
        /// </summary>
        public int paymentMethodId { get; set; }
        public string paymentToken { get; set; }
        /// <summary>
        /// Refers to a saved PaymentCard by its cardId.
        /// </summary>
        public int cardId { get; set; }
        public bool isSuccess { get; set; }
    }

    public class AddMoneyModel : BaseResponseModel
    {
        public WalletBalance data { get; set; }
    }
}
