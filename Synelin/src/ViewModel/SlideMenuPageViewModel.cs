using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.User;
using Synelin.Helpers;
using Synelin.Service.Abstractions.User;
using Synelin.Services;
using Synelin.View.Home;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    /// <summary>
    /// The side menu: its options go to the tab page (the value sent to the page), help opens the
    /// chat; log in, log out back to a new guest, delete the account, and the profile picture.
    /// </summary>
    public class SlideMenuPageViewModel : NavigableViewModel
    {
        readonly IUserService userService;

        public SlideMenuPageViewModel(INavigationService navigationService, IUserService userService) : base(navigationService)
        {
            this.userService = userService;
            Refresh();
            MessagingCenter.Subscribe<string, SideMenuOption>(this, NotificarionCenter.UserLoginChanged, (s, e) => Refresh());
        }

        #region Properties
        public ImageSource NewImage { get; set; }
        public bool IsLogged { get; set; }
        public bool IsShowChangePassword { get; set; }
        public string LoginManageText { get; set; }
        #endregion

        /// <summary>Signed-in customers of e-mail or phone see password change and log out.</summary>
        void Refresh()
        {
            IsLogged = Settings.LoggedUserType == LoggedUserType.LoggedUser;
            IsShowChangePassword = IsLogged && Settings.LoginType != LoginType.Facebook && Settings.LoginType != LoginType.Google && Settings.LoginType != LoginType.Apple;
            LoginManageText = IsLogged ? "Logout" : "Login";
        }

        #region Commands
        public ICommandBase CmdSideMenuClicked => new HDCommand((object o) =>
        {
            int option = int.Parse(o.ToString());
            if (option != 19)
            {
                SendValueToXaml(option);
                // Home closes the menu and shows the main tab that was last shown.
                if (option == (int)SideMenuOption.HomeFromSide)
                    MessagingCenter.Send("MyApp", NotificarionCenter.ChangeSideMenuIndex, SideMenuOption.HomeFromSide);
                return;
            }
            SendValueToXaml((int)SideMenuOption.HomeFromSide);
            NavigationService.PushAsync<CommonContentPageViewModel>(new ContentPageModel { Title = "Help", topicType = TopicType.ChatScript });
        });

        public ICommandBase CmdChangeProfilePic => new HDCommand(async () =>
        {
            var file = await DependencyService.Get<IImagePicker>().PickImage();
            if (file != null)
                NewImage = ImageSource.FromFile(file.Path);
        });

        /// <summary>
        /// 1: a guest logs in, a customer logs out; 2: the customer's account is deleted after a
        /// confirmation. Either way the phone goes on as a new guest on the home tab.
        /// </summary>
        public ICommandBase CmdLogout => new HDCommand(async (object o) =>
        {
            SendValueToXaml((int)SideMenuOption.HomeFromSide);
            bool delete = o?.ToString() == "2";
            if (!IsLogged)
            {
                await NavigationService.PushModelAsync<LoginPageViewModel>();
                return;
            }
            if (delete)
            {
                if (!await NavigationService.ShowMessage("", "Delete your account and everything in it?", "Delete", "Cancel"))
                    return;
                var deleted = await userService.DeleteUser(new DeleteUserRequestModel { customerId = Settings.LoggedDetail.userID });
                if (deleted?.status != true)
                {
                    NavigationService.ShowMessage("", deleted?.message ?? CommonMessage.Common_Error_Msg, CommonMessage.CommonAcceptButton);
                    return;
                }
            }
            var guest = await userService.CreateGuestUser(new CreateGuestUserRequestModel { deviceNo = "", deviceToken = AppData.DeviceToken, deviceType = AppData.DeviceType });
            if (guest?.status != true)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                return;
            }
            if (Settings.LoginType == LoginType.Facebook)
                DependencyService.Get<IFacebookManager>().Logout();
            else if (Settings.LoginType == LoginType.Google)
                DependencyService.Get<IGoogleManager>().Logout();
            Settings.LoggedUserType = LoggedUserType.GuestUser;
            Settings.LoggedDetail = guest.data;
            Settings.IsLogged = false;
            Settings.CartCount = 0;
            NewImage = null;
            LocalEvent.ChangedTabIndex(SideMenuOption.Home);
            MessagingCenter.Send("MyApp", NotificarionCenter.UserLoginChanged, SideMenuOption.Home);
        });
        #endregion
    }
}
