/*
 * Turns the fields of an add-card form into a saved payment card. The bound text properties keep
 * what the user types, and the expiry setter reformats each edit into "MM/YY". Saving first checks
 * the fields and the network. It then gets a Stripe card token from the payment service and sends
 * that token's id with the logged-in user's id to AddCard. The second call runs only when the
 * first returns a model without an error. The loading indicator is shown before the first call and
 * hidden on every path after it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Base;
using Synelin.Data.PaymentCheckout;
using Synelin.Helpers;
using Synelin.Service.Abstractions.PaymentCheckout;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    /// <summary>
    /// View model behind the add-card page; its commands are read by bindings and each read builds
    /// a fresh command.
    /// </summary>
    public class AddNewCardPageViewModel : NavigableViewModel
    {
        private IPaymentCheckoutService paymentCheckoutService;

        private string _TxtExpriry = "";
        public string TxtExpriry
        {
            get => _TxtExpriry;
            set
            {
                // Compares the raw incoming text with the stored formatted text, so an edit that
                // only differs by the inserted "/" still goes through reformatting.
                if (string.Equals(_TxtExpriry, value, StringComparison.Ordinal))
                {
                    return;
                }

                // The formatted result is stored and announced, so a bound entry shows the
                // reformatted text rather than what was typed.
                _TxtExpriry = ValidateCardExpiryDate(value);
                OnPropertyChanged(nameof(TxtExpriry));
            }
        }

        private string _TxtCardNumber = "";
        public string TxtCardNumber
        {
            get => _TxtCardNumber;
            set
            {
                if (string.Equals(_TxtCardNumber, value, StringComparison.Ordinal))
                {
                    return;
                }

                _TxtCardNumber = value;
                OnPropertyChanged(nameof(TxtCardNumber));
            }
        }

        private string _TxtCVV = "";
        public string TxtCVV
        {
            get => _TxtCVV;
            set
            {
                if (string.Equals(_TxtCVV, value, StringComparison.Ordinal))
                {
                    return;
                }

                _TxtCVV = value;
                OnPropertyChanged(nameof(TxtCVV));
            }
        }

        private string _TxtName = "";
        public string TxtName
        {
            get => _TxtName;
            set
            {
                if (string.Equals(_TxtName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _TxtName = value;
                OnPropertyChanged(nameof(TxtName));
            }
        }
        public AddNewCardPageViewModel(INavigationService navigationService,IPaymentCheckoutService paymentCheckoutService)
           : base(navigationService)
        {
            this.paymentCheckoutService = paymentCheckoutService;
        }

        public override void Dispose()
        {
        }

        public ICommandBase CMDSaveCard
        {
            // Each read of this property returns a new command that wraps the async save.
            get { return new HDCommand(()=> { SaveCardAPI(); }); }
        }

        public ICommandBase CmdBack
        {
            get { return new HDCommand(()=> { NavigationService.PopAsync(); }); }
        }

        /// <summary>
        /// Runs the two calls in order. The token is fetched first, then the card is added with its
        /// id, and on success the card list is told to refresh and the page is popped.
        /// </summary>
        public async void SaveCardAPI()
        {
            if (!IsValidForAddCard())
                return;

            if (!AppData.IsNetworkReachable())
            {
                ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                return;
            }

            // Set only when the token call returns a model with no error. This keeps AddCard from
            // running with a missing token.
            bool CallNextAPI = false;
            StripeCardResponseModel cardResponseModel = null;
            NavigationService.ShowLoading(CommonMessage.Loading_Msg);
            try
            {
                var model = await paymentCheckoutService.GetStripeCardToken(GetStripeCardTokenRequest());
                if (model == null)
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                }
                else if (model.error != null)
                {
                    NavigationService.ShowMessage("", AppData.GetStringFromLocalResource("NB.APP.PaymentPage.StripeTokenErrorMsg"), CommonMessage.CommonAcceptButton);
                }
                else
                {
                    CallNextAPI = true;
                    cardResponseModel = model;
                }
            }
            catch (Exception)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
            // The token step failed or errored, so the loading indicator opened above is closed
            // here before leaving.
            if (!CallNextAPI)
            {
                NavigationService.HideLoading();
                return;
            }

            try
            {
                // The card is tied to the logged-in user's id and to the id of the token returned
                // by the first call.
                var model = await paymentCheckoutService.AddCard(new AddCardRequestModel() { customerId = Settings.LoggedDetail.userID,
                    cardToken = cardResponseModel.id });
                if (model == null)
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                }
                else if (!model.status)
                {
                    NavigationService.ShowMessage("", model.message, CommonMessage.CommonAcceptButton);
                }
                else
                {
                    // Sends RefreshCardList with an empty payload so that subscribers can reload
                    // their card list before this page is popped.
                    MessagingCenter.Send<string, string>("MyApp", NotificarionCenter.RefreshCardList, "");
                    NavigationService.ShowToast(model.message);
                    NavigationService.PopAsync();
                }
            }
            catch (Exception)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
            NavigationService.HideLoading();
        }

        /// <summary>
        /// Strips dots, slashes and every non-digit, so only digits are reformatted. A 5-digit
        /// result loses its last digit, so a fifth typed digit is dropped. A slash goes after the
        /// month once more than two digits remain. A complete date in the past loses its last
        /// digit, so the user cannot finish typing it.
        /// </summary>
        private string ValidateCardExpiryDate(string value)
        {

            if (value.Contains("."))
            {
                value = value.Replace(".", string.Empty);
            }
            value = value.Replace("/", string.Empty);
            value = Regex.Replace(value, "[^0-9]", string.Empty);


            if (value.Length.Equals(5))
            {
                value = value.Remove(value.Length - 1);
            }

            // With fewer than two digits the text is returned as plain digits.
            if (value.Length >= 2)
            {
                // A first pair above 12 is read as a one-digit month. A leading zero is inserted,
                // so "135" becomes "0135" and then "01/35", and the month is read again.
                int month = int.Parse(value.Substring(0, 2));
                value = month > 12 ? value.Insert(0, "0") : value;
                month = int.Parse(value.Substring(0, 2));
                // Month 00 does not exist: its second zero is dropped, as an expired date loses
                // its last digit below.
                if (month == 0)
                    value = value.Remove(1);
                if (value.Length > 2)
                {
                    // For example "0135" becomes "01/35", and year "35" is read from index 3
                    // onward.
                    value = value.Insert(2, "/");
                    string year = value.Substring(3, value.Length - 3);
                    year = Get4LetterYear(Convert.ToInt32(year));
                    // The past-date check runs only when the expanded year has four characters.
                    if (year.Length.Equals(4))
                    {
                        if (int.Parse(year) < System.DateTime.Now.Year)
                        {
                            value = value.Remove(value.Length - 1);
                        }
                        if (int.Parse(year) == System.DateTime.Now.Year)
                        {
                            if (month < System.DateTime.Now.Month)
                            {
                                // The current year is allowed only while the month is not earlier
                                // than the current month; an earlier one loses its last digit.
                                value = value.Remove(value.Length - 1);
                            }
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Puts the first two digits of the current year in front of the given number. When the
        /// current year starts with 20, an input of 35 gives "2035".
        /// </summary>
        public string Get4LetterYear(int twoLetterYear)
        {
            int firstYear = Convert.ToInt32(Convert.ToString(System.DateTime.Now.Year).Substring(0, 2));
            return firstYear + twoLetterYear.ToString();
        }

        /// <summary>
        /// Checks every field and collects each failure, then shows them together in one message.
        /// It returns true only when nothing failed.
        /// </summary>
        public bool IsValidForAddCard()
        {
            List<string> errorMessages = new List<string>();

            if (string.IsNullOrEmpty(TxtCardNumber.Trim()))
                errorMessages.Add(AppData.GetStringFromLocalResource("NB.APP.AddNewCardPage.Error.EmptyCard"));
            else if(TxtCardNumber.Trim().Length!=16)
                errorMessages.Add(AppData.GetStringFromLocalResource("NB.APP.AddNewCardPage.Error.InvalidCard")); 

            if (string.IsNullOrEmpty(TxtCVV.Trim()))
                errorMessages.Add(AppData.GetStringFromLocalResource("NB.APP.AddNewCardPage.Error.EmptyCVV"));
            else if (TxtCVV.Length != 3)
                errorMessages.Add(AppData.GetStringFromLocalResource("NB.APP.AddNewCardPage.Error.InvalidCVV"));

            if (string.IsNullOrEmpty(TxtName.Trim()))
                errorMessages.Add(AppData.GetStringFromLocalResource("NB.APP.AddNewCardPage.Error.EmptyName"));

            if (string.IsNullOrEmpty(TxtExpriry.Trim()))
                errorMessages.Add(AppData.GetStringFromLocalResource("NB.APP.AddNewCardPage.Error.EmptyExpiry"));
            else if (TxtExpriry.Length != 5)
                errorMessages.Add(AppData.GetStringFromLocalResource("NB.APP.AddNewCardPage.Error.InvalidExpiry"));

            if (errorMessages.Count != 0)
            {
                NavigationService.ShowMessage("", AppData.GetErrorMessage(errorMessages), CommonMessage.CommonAcceptButton);
            }
            return errorMessages.Count == 0;
        }

        /// <summary>
        /// The name, card number and expiry are sent trimmed and the CVV as it stands; the expiry
        /// keeps its "/".
        /// </summary>
        private StripeCardRequestModel GetStripeCardTokenRequest()
        {
            return new StripeCardRequestModel
            {
                CardholderName = TxtName.Trim(),
                CardNumber = TxtCardNumber.Trim(),
                CVV = TxtCVV,
                ExpiryDate = TxtExpriry.Trim()
            };
        }
    }
}
