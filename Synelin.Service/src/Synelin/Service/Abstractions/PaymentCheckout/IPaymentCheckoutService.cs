using System.Threading.Tasks;
using Synelin.Data.PaymentCheckout;

namespace Synelin.Service.Abstractions.PaymentCheckout
{
    /// <summary>
    /// Contract of PaymentCheckoutService; the app resolves it from the service locator.
    /// </summary>
    public interface IPaymentCheckoutService
    {
        Task<AddCardModel> AddCard(AddCardRequestModel requestModel);
        Task<AddCardModel> DeleteCard(DeleteCardRequestModel requestModel);
        Task<CardsModel> GetAllCards(CardsRequestModel requestModel);
        Task<PaymentMethodModel> GetPaymentMethod(PaymentMethodRequestModel requestModel);
        Task<StripeCardResponseModel> GetStripeCardToken(StripeCardRequestModel requestModel);
    }
}
