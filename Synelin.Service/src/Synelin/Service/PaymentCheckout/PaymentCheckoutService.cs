/*
 * Wraps card and payment-method calls. Adding, deleting and listing saved cards and fetching
 * payment methods each post a request model to an endpoint and parse the JSON reply. Card
 * tokenization instead goes through a separate Stripe helper and cleans a wrapped reply before
 * parsing. Every method returns null when an exception is raised, so callers read null as failure.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Synelin.Data.PaymentCheckout;
using Synelin.Service.Abstractions.PaymentCheckout;
using Synelin.Service.Base;

namespace Synelin.Service.PaymentCheckout
{
    public class PaymentCheckoutService : ServiceBase,  IPaymentCheckoutService
    {
      

        public async Task<AddCardModel> AddCard(AddCardRequestModel requestModel)
        {
            AddCardModel retValue = null;
            try
            {

                string json = await CallPostMethodWithJsonAsync<AddCardRequestModel>(Constants.AddCard, requestModel: requestModel, token: Constants.Token);

                retValue = JsonConvert.DeserializeObject<AddCardModel>(json);

            }
            catch (Exception ex)
            {
            }
            return retValue;


        }

        /// <summary>
        /// Deletion reuses the add-card response model, so both outcomes are read with the same
        /// shape.
        /// </summary>
        public async Task<AddCardModel> DeleteCard(DeleteCardRequestModel requestModel)
        {
            AddCardModel retValue = null;
            try
            {

                string json = await CallPostMethodWithJsonAsync<DeleteCardRequestModel>(Constants.DeleteCard, requestModel: requestModel, token: Constants.Token);

                retValue = JsonConvert.DeserializeObject<AddCardModel>(json);

            }
            catch (Exception ex)
            {
            }
            return retValue;


        }

        public async Task<CardsModel> GetAllCards(CardsRequestModel requestModel)
        {
            CardsModel retValue = null;
            try
            {

                string json = await CallPostMethodWithJsonAsync<CardsRequestModel>(Constants.GetAllCards, requestModel: requestModel, token: Constants.Token);

                retValue = JsonConvert.DeserializeObject<CardsModel>(json);

            }
            catch (Exception ex)
            {
            }
            return retValue;


        }

        public async Task<PaymentMethodModel> GetPaymentMethod(PaymentMethodRequestModel requestModel)
        {
            PaymentMethodModel retValue = null;
            try
            {

                string json = await CallPostMethodWithJsonAsync<PaymentMethodRequestModel>(Constants.PaymentMethod, requestModel: requestModel, token: Constants.Token);

                retValue = JsonConvert.DeserializeObject<PaymentMethodModel>(json);

            }
            catch (Exception ex)
            {
            }
            return retValue;


        }

        public async Task<StripeCardResponseModel> GetStripeCardToken(StripeCardRequestModel requestModel)
        {
            StripeCardResponseModel retValue = null;
            try
            {

                // No endpoint constant or token is passed here, unlike every other call in this
                // class.
                string response = await CallPostMethodForStripe(requestModel);

                // An empty or null reply returns null at once, before the string handling below
                // can run.
                if (string.IsNullOrEmpty(response))
                    return null;

                // The reply comes wrapped in a callback prefix and a trailing ", 200)" or ",
                // 402)". These three replacements strip those pieces so the remainder parses as
                // plain JSON; for example, sjsonp1517209250381({"id":"x"}, 402) becomes
                // {"id":"x"}.
                response = response.Replace("sjsonp1517209250381(", string.Empty);

                response = response.Replace(", 200)", string.Empty);

                response = response.Replace(", 402)", string.Empty);

                retValue = JsonConvert.DeserializeObject<StripeCardResponseModel>(response);

                // Because this return sits inside the try, the final return below is reached only
                // after an exception, when retValue is still null.
                return retValue;

            }
            catch (Exception ex)
            {
            }
            return retValue;


        }
    }
}
