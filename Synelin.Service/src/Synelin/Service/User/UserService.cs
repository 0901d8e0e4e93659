/*
 * Carries the account flows: checking whether a user exists, guest creation, sign-up and
 * verification, password and social login, password creation or reset, and reading, updating and
 * deleting customer records. Every method posts its request model as JSON with the shared token
 * and deserializes the reply, catching any exception and returning null instead. Login, social
 * login, sign-up and guest creation all parse into the same login model, and two methods pick
 * their endpoint from a field of the request.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

using Synelin.Service.Base;
using Synelin.Data.User;
using Synelin.Data.Address;
using Synelin.Service.Abstractions.User;

namespace Synelin.Service.User
{
    public class UserService : ServiceBase, IUserService
    {
     

        /// <summary>
        /// A null result comes from a failed call or parse, so it should not be read as the user
        /// being absent.
        /// </summary>
        public async Task<UserExistModel> CheckUserExist(UserExistRequestModel requestModel)
        {
            UserExistModel retvalue = null;
            try
            {
                String json = await CallPostMethodWithJsonAsync(Constants.CheckUserExist, requestModel, Constants.Token);
                retvalue = JsonConvert.DeserializeObject<UserExistModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;

        }

     

        /// <summary>
        /// Parses into the same login model as Login, SignUp and SocialLogin.
        /// </summary>
        public async Task<LoginModel> CreateGuestUser(CreateGuestUserRequestModel requestModel)
        {
            LoginModel retvalue = null;
            try
            {
                String json = await CallPostMethodWithJsonAsync(Constants.CreateGuestUser, requestModel, Constants.Token);
                retvalue = JsonConvert.DeserializeObject<LoginModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;

        }

        /// <summary>
        /// Null here means the call or the parse failed, so whether the user was removed is
        /// unknown.
        /// </summary>
        public async Task<DeleteUserModel> DeleteUser(DeleteUserRequestModel requestModel)
        {
            DeleteUserModel retvalue = null;
            try
            {
                String json = await CallPostMethodWithJsonAsync(Constants.DeleteUser, requestModel, Constants.Token);
                retvalue = JsonConvert.DeserializeObject<DeleteUserModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;

        }

        /// <summary>
        /// Password recovery goes through its own endpoint and model, separate from ResetPassword.
        /// </summary>
        public async Task<ForgetPasswordModel> ForgetPassword(ForgetPasswordRequestModel requestModel)
        {
            ForgetPasswordModel retValue = null;
            try
            {
           String json = await CallPostMethodWithJsonAsync(Constants.ForgetPassword,requestModel:requestModel,token:Constants.Token);
                retValue = JsonConvert.DeserializeObject<ForgetPasswordModel>(json);
            }
            catch (Exception ex)
            {
            }
            return retValue;
        }

        /// <summary>
        /// Takes an address request model as its input rather than a user one.
        /// </summary>
        public async Task<CustomerDetailsModel> GetCustomerDetails(AddressRequestModel requestModel)
        {
            CustomerDetailsModel retvalue = null;

            try
            {
                String json = await CallPostMethodWithJsonAsync(Constants.GetCustomerDetails, requestModel: requestModel, token: Constants.Token);
                retvalue = JsonConvert.DeserializeObject<CustomerDetailsModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;
        }

        /// <summary>
        /// The token passed here is the same Constants.Token that every other call in this class
        /// sends.
        /// </summary>
        public async Task<LoginModel> Login(LoginRequestModel requestModel)
        {
            LoginModel retValue = null;
            try
            {
               String json = await CallPostMethodWithJsonAsync(Constants.Login,requestModel,Constants.Token);
               retValue=  JsonConvert.DeserializeObject<LoginModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retValue;
        }

        /// <summary>
        /// Routing follows oldPassword: a null, empty or whitespace value sends the request to the
        /// create-password endpoint, and any other value goes to the reset endpoint.
        /// </summary>
        public async Task<ResetPasswordModel> ResetPassword(ResetPasswordRequestModel requestModel)
        {
            ResetPasswordModel retValue = null;
            try
            {
                string json = "";
                // For example, oldPassword "  " goes to CreatePassword and oldPassword "abc1" goes
                // to ResetPassword. A null requestModel throws here, and the method then returns
                // null.
                if (String.IsNullOrWhiteSpace(requestModel.oldPassword))
                {
                    json = await CallPostMethodWithJsonAsync<ResetPasswordRequestModel>(Constants.CreatePassword, requestModel, Constants.Token);
                }
                else
                {
                    json = await CallPostMethodWithJsonAsync<ResetPasswordRequestModel>(Constants.ResetPassword, requestModel, Constants.Token);
                }
                // Both endpoints are parsed into the same reset model, so callers cannot tell from
                // the type which one answered.
                retValue = JsonConvert.DeserializeObject<ResetPasswordModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retValue;

        }


        public async Task<LoginModel> SignUp(UserRequestModel requestModel)
        {
            LoginModel retValue = null;
            try
            {
                string json = await CallPostMethodWithJsonAsync<UserRequestModel>(Constants.Signup, requestModel, Constants.Token);
                retValue = JsonConvert.DeserializeObject<LoginModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retValue;
        }

        /// <summary>
        /// guestUserId decides the endpoint: 0 uses SignUpVerification, and any other value, such
        /// as 42, uses SignUpVerificationV3, with one reply model for both.
        /// </summary>
        public async Task<SignUpVerificationModel> SignUpVerification(SignupVerificationRequestModel requestModel)
        {
            SignUpVerificationModel retValue = null;
            try
            {
                string json = "";
                if(requestModel.guestUserId==0)
                {
                    json = await CallPostMethodWithJsonAsync<SignupVerificationRequestModel>(Constants.SignUpVerification, requestModel, Constants.Token);
                }
                else
                {
                    json = await CallPostMethodWithJsonAsync<SignupVerificationRequestModel>(Constants.SignUpVerificationV3, requestModel, Constants.Token);
                }
                retValue = JsonConvert.DeserializeObject<SignUpVerificationModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retValue;
        }

        /// <summary>
        /// Social login posts a different request model but yields the same login model as password
        /// login.
        /// </summary>
        public async Task<LoginModel> SocialLogin(SocialLoginRequestModel requestModel)
        {
            LoginModel retValue = null;
            try
            {
                string json = await CallPostMethodWithJsonAsync(Constants.SocialLogin,requestModel,Constants.Token);
                retValue = JsonConvert.DeserializeObject<LoginModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retValue;
        }

        /// <summary>
        /// Updates go to their own endpoint and return an update model, separate from the details
        /// model read by GetCustomerDetails.
        /// </summary>
        public async Task<UpdateCustomerModel> UpdateCustomer(UpdateCustomerRequestModel requestModel)
        {
            UpdateCustomerModel retvalue = null;

            try
            {
             String json =    await CallPostMethodWithJsonAsync(Constants.UpdateCustomer, requestModel: requestModel, token: Constants.Token);
                retvalue = JsonConvert.DeserializeObject<UpdateCustomerModel>(json);
            }
            catch (Exception ex)
            {

            }
            return retvalue;
        }
    }
}
