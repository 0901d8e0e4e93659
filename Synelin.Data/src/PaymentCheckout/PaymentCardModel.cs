#region Reference namespace  
using System.Collections.Generic;
using System.ComponentModel;
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.PaymentCheckout
{
    /// <summary>
    /// Card details sent to the card-token endpoint; ExpiryDate is typed as MM/YY and the month
    /// and year are read from it.
    /// </summary>
    public class StripeCardRequestModel
    {
        public string CardNumber { get; set; }
        public string CardholderName { get; set; }
        public string CVV { get; set; }
        public string ExpiryDate { get; set; }
        public string ExpiryMonth => ExpiryPart(0);
        public string ExpiryYear => ExpiryPart(1);

        string ExpiryPart(int index)
        {
            var parts = (ExpiryDate ?? "").Split('/');
            return parts.Length == 2 ? parts[index].Trim() : "";
        }
    }

    /// <summary>
    /// Token reply; error is set when the card is declined.
    /// </summary>
    public class StripeCardResponseModel
    {
        public string id { get; set; }
        public StripeError error { get; set; }
    }

    public class StripeError
    {
        public string type { get; set; }
        public string code { get; set; }
        public string message { get; set; }
    }

    public class AddCardRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
        public string cardToken { get; set; }
    }

    public class AddCardModel : BaseResponseModel
    {
    }

    public class DeleteCardRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
        public int cardId { get; set; }
    }

    public class CardsModel : BaseResponseModel
    {
        public List<PaymentCard> data { get; set; }
    }

    /// <summary>
    /// A saved card; CardDigit and ExDate are its display forms, TxtCVV is typed on the payment
    /// page.
    /// </summary>
    public class PaymentCard : INotifyPropertyChanged
    {
        public int cardId { get; set; }
        public string brand { get; set; }
        public string last4 { get; set; }
        public int expMonth { get; set; }
        public int expYear { get; set; }
        public string CardDigit => $"XXXX XXXX XXXX {last4}";
        public string ExDate => $"{expMonth:00}/{expYear % 100:00}";
        public string TxtCVV { get; set; }
        public bool IsSelected { get; set; }
        public bool IsBusy { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class PaymentMethodRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
    }

    public class PaymentMethodModel : BaseResponseModel
    {
        public List<PaymentMethod> data { get; set; }
    }

    /// <summary>
    /// An enabled payment method; id is a PaymentMethodEnum value.
    /// </summary>
    public class PaymentMethod
    {
        public int id { get; set; }
        public string name { get; set; }
        public string pictureUrl { get; set; }
    }
}
