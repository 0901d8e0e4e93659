/*
 * Empty interfaces, one per page, each extending INavigableViewModel and adding no members of its
 * own. A view model implementing one takes on exactly the INavigableViewModel contract.
 */
using Synelin.Abstractions;

namespace Synelin.ViewModel
{
    /// <summary>
    /// Marks each page's view model.
    /// </summary>
    public interface ILoginPageViewModel : INavigableViewModel
    {
    }

    /// <summary>
    /// Adding a member to one of these obliges every class implementing that interface to supply
    /// it.
    /// </summary>
    public interface IAccountInformationPageViewModel : INavigableViewModel
    {
    }

    public interface IAddNewAddressPageViewModel : INavigableViewModel
    {
    }

    public interface IAgentRatingReviewViewModel : INavigableViewModel
    {
    }

    public interface ICartPageViewModel : INavigableViewModel
    {
    }

    public interface IChangePasswordPageViewModel : INavigableViewModel
    {
    }

    public interface ICommonContentPageViewModel : INavigableViewModel
    {
    }

    public interface ICustomTabbarPageViewModel : INavigableViewModel
    {
    }

    public interface IDeliveryAddressPageViewModel : INavigableViewModel
    {
    }

    public interface IForgotPasswordPageViewModel : INavigableViewModel
    {
    }

    public interface IHomePageViewModel : INavigableViewModel
    {
    }

    public interface IIntroPageViewModel : INavigableViewModel
    {
    }

    public interface ILiveTrackingPageViewModel : INavigableViewModel
    {
    }

    public interface IMyFavouritePageViewModel : INavigableViewModel
    {
    }

    public interface IMyOrderHistoryPageViewModel : INavigableViewModel
    {
    }

    public interface INoLoginPageViewModel : INavigableViewModel
    {
    }

    public interface IProductDetailPageViewModel : INavigableViewModel
    {
    }

    public interface ISearchAdressPageViewModel : INavigableViewModel
    {
    }

    public interface ISignupVerificationPageViewModel : INavigableViewModel
    {
    }

    /// <summary>
    /// Names are used exactly as spelled, including the lower-case v here and
    /// ISearchAdressPageViewModel, and references must match them.
    /// </summary>
    public interface ISignupPageviewModel : INavigableViewModel
    {
    }
}
