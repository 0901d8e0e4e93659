/*
 * Account models: the customer record the server returns, request bodies for guest creation,
 * log-in, social log-in, sign-up, password recovery and change, sign-up verification, profile
 * update and account deletion, and the replies that wrap their data. The log-in, social log-in,
 * sign-up and forgotten-password requests take their device and position fields from
 * DeviceRequestModel. Guest creation and profile update declare their own device fields instead.
 * Several replies add nothing to the common response fields.
 */
#region Reference namespace  
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.User
{
    /// <summary>
    /// The signed-in (or guest) customer as the server returns it; userID is the customerId of
    /// every later call.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Zero stands for no signed-in customer: the push poller reads userID, with 0 when nothing
        /// is logged in, and returns early on 0.
        /// </summary>
        public int userID { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string email { get; set; }
        public string mobileNo { get; set; }
        public string userStatus { get; set; }
    }

    /// <summary>
    /// Account from a social provider (Facebook, Google, Apple).
    /// </summary>
    public class SocialUser
    {
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
    }

    /// <summary>
    /// Reply of guest creation, sign-up, log-in and social log-in.
    /// </summary>
    public class LoginModel : BaseResponseModel
    {
        public User data { get; set; }
    }

    /// <summary>
    /// Same shape as LoginModel: a User in data.
    /// </summary>
    public class ForgetPasswordModel : BaseResponseModel
    {
        public User data { get; set; }
    }

    public class CreateGuestUserRequestModel : BaseRequestModel
    {
        public string deviceNo { get; set; }
        public string deviceToken { get; set; }
        public string deviceType { get; set; }
    }

    /// <summary>
    /// Device fields that the log-in, sign-up and password requests all carry.
    /// </summary>
    public class DeviceRequestModel : BaseRequestModel
    {
        /// <summary>
        /// Position and device values are all text here, not numbers.
        /// </summary>
        public string imei1 { get; set; }
        public string imei2 { get; set; }
        public string deviceNo { get; set; }
        public string latPos { get; set; }
        public string longPos { get; set; }
        public string deviceToken { get; set; }
        public string deviceType { get; set; }
    }

    public class LoginRequestModel : DeviceRequestModel
    {
        public string email { get; set; }
        public string phone { get; set; }
        public string pswd { get; set; }
        /// <summary>
        /// An int cannot be null, so a request sent without a guest account carries 0.
        /// </summary>
        public int guestUserId { get; set; }
    }

    public class SocialLoginRequestModel : DeviceRequestModel
    {
        public string accountId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string email { get; set; }
        public string loginType { get; set; }
        public string mobileNo { get; set; }
        public int guestUserId { get; set; }
        /// <summary>
        /// isGuestId is sent next to guestUserId as a separate flag.
        /// </summary>
        public bool isGuestId { get; set; }
    }

    /// <summary>
    /// Sign-up request; mobileNo is "dial code number", e.g. "44 7700900123".
    /// </summary>
    public class UserRequestModel : DeviceRequestModel
    {
        public int id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string email { get; set; }
        public string mobileNo { get; set; }
        public string pswd { get; set; }
        public string profilePic { get; set; }
    }

    public class ForgetPasswordRequestModel : DeviceRequestModel
    {
        public string email { get; set; }
        public string phone { get; set; }
    }

    public class UserExistRequestModel : BaseRequestModel
    {
        public string email { get; set; }
    }

    public class UserExistModel : BaseResponseModel
    {
        public UserExist data { get; set; }
    }

    public class UserExist
    {
        public bool isUserExist { get; set; }
        public string mobileNo { get; set; }
    }

    public class CustomerDetailsModel : BaseResponseModel
    {
        public CustomerDetails data { get; set; }
    }

    public class CustomerDetails
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string email { get; set; }
        public string mobileNo { get; set; }
        public string mobileStd { get; set; }
    }

    /// <summary>
    /// Carries no e-mail or mobile number, so a profile update sends only names, position and
    /// device fields besides id.
    /// </summary>
    public class UpdateCustomerRequestModel : BaseRequestModel
    {
        public int id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string latPos { get; set; }
        public string longPos { get; set; }
        public string deviceToken { get; set; }
        public string deviceType { get; set; }
    }

    /// <summary>
    /// UpdateCustomerModel, ResetPasswordModel, SignUpVerificationModel and DeleteUserModel carry
    /// nothing beyond the common response fields, so a caller reads only the status of the reply.
    /// </summary>
    public class UpdateCustomerModel : BaseResponseModel
    {
    }

    /// <summary>
    /// Password change (oldPassword set) or creation after a forgotten password (otp set).
    /// </summary>
    public class ResetPasswordRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
        public string oldPassword { get; set; }
        public string newPassword { get; set; }
        public string otp { get; set; }
        /// <summary>
        /// Sent alongside oldPassword and otp as its own flag.
        /// </summary>
        public bool IsForgetPassword { get; set; }
    }

    public class ResetPasswordModel : BaseResponseModel
    {
    }

    /// <summary>
    /// Carries both customerId and guestUserId next to the otp.
    /// </summary>
    public class SignupVerificationRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
        public int guestUserId { get; set; }
        public string otp { get; set; }
    }

    public class SignUpVerificationModel : BaseResponseModel
    {
    }

    public class DeleteUserRequestModel : BaseRequestModel
    {
        public int customerId { get; set; }
    }

    public class DeleteUserModel : BaseResponseModel
    {
    }
}
