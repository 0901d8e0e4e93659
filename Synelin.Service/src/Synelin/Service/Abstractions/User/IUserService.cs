/*
 * Declares the user-account operations as asynchronous calls, each taking one request model and
 * returning a task of its reply model. CreateGuestUser, Login, SignUp and SocialLogin all reply
 * with LoginModel, so one handler can process the outcome of any of them.
 */
using System.Threading.Tasks;
using Synelin.Data.User;
using Synelin.Data.Address;

namespace Synelin.Service.Abstractions.User
{
    /// <summary>
    /// Contract of UserService; the app resolves it from the service locator.
    /// </summary>
    public interface IUserService
    {
        Task<UserExistModel> CheckUserExist(UserExistRequestModel requestModel);
        Task<LoginModel> CreateGuestUser(CreateGuestUserRequestModel requestModel);
        Task<DeleteUserModel> DeleteUser(DeleteUserRequestModel requestModel);
        Task<ForgetPasswordModel> ForgetPassword(ForgetPasswordRequestModel requestModel);
        /// <summary>
        /// Takes the same AddressRequestModel as AddressService.GetAllAddress, not a user-specific
        /// request model.
        /// </summary>
        Task<CustomerDetailsModel> GetCustomerDetails(AddressRequestModel requestModel);
        Task<LoginModel> Login(LoginRequestModel requestModel);
        Task<ResetPasswordModel> ResetPassword(ResetPasswordRequestModel requestModel);
        Task<LoginModel> SignUp(UserRequestModel requestModel);
        Task<SignUpVerificationModel> SignUpVerification(SignupVerificationRequestModel requestModel);
        Task<LoginModel> SocialLogin(SocialLoginRequestModel requestModel);
        Task<UpdateCustomerModel> UpdateCustomer(UpdateCustomerRequestModel requestModel);
    }
}
