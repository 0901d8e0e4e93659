/*
 * Runs a four-slide onboarding carousel and decides where the app goes when it ends. The
 * constructor fills LstIntroscreen with fixed slides. The view binds CurrentPosition, and each
 * change re-announces CmdPositionChanged, whose command sets which of the Next, Skip and Get
 * Started buttons are visible. Skip and Get Started both clear the first-run setting. If no login
 * is stored, they create a guest account through the user service; otherwise they swap the main
 * page for the tab page. CreateGuestUser shows a loading indicator, stores the returned user in
 * Settings on success and hands control to App.SetMainPage.
 */
using System.Collections.Generic;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.ModelClass;
using System;
using Synelin.Service.Abstractions.User;
using Synelin.Data.User;
using Synelin.Helpers;
using Xamarin.Forms;
using Synelin.View;
using Synelin.View.Home;
using Synelin.Service.Abstractions;
using Plugin.Settings;

namespace Synelin.ViewModel
{
    public class IntroPageViewModel : NavigableViewModel, IIntroPageViewModel
    {
        private List<IntroModel> lstIntroscreen;
        private int currentPosition;
        /// <summary>
        /// Next and Skip start visible and Get Started hidden, which matches the first slide at
        /// position 0.
        /// </summary>
        private bool showNextButton = true;
        private bool showSkipButton = true;
        private bool showGetStartButton;

        public IntroPageViewModel(INavigationService navigationService,IUserService userService) : base(navigationService)
        {
            // Kept for CreateGuestUser, the only member here that calls the user service.
            this.userService = userService;
            // The order of this list is the carousel order, and the last entry is the slide that
            // reveals Get Started.
            LstIntroscreen = new List<IntroModel>
            {
                new IntroModel
                {
                    ImageName = "icIntro1",
                    DetailText = "Find the best restaurant in your neighborhood",
                    TitleText = "Find Restaurant"
                },
                new IntroModel
                {
                    ImageName = "icIntro2",
                    DetailText = "Pick the right place using trusted ratings and reviews",
                    TitleText = "Pick the Best"
                },
                new IntroModel
                {
                    ImageName = "icIntro3",
                    DetailText = "Easily find the type of food you’re craving",
                    TitleText = "Choose your Meal"
                },
                new IntroModel
                {
                    ImageName = "icIntro4",
                    DetailText = "Get comfortable while our Courier delivers to your door",
                    TitleText = "Your Meal is on the way"
                }
            };
        }

        public override void Dispose()
        {
        }

        public List<IntroModel> LstIntroscreen
        {
            get => lstIntroscreen;
            set
            {
                // This is a reference comparison on the list, so assigning the same instance
                // raises nothing, while a new list with equal content is still announced.
                if (Equals(LstIntroscreen, value)) return;
                lstIntroscreen = value;
                // Re-announcing CmdPositionChanged makes the view rebind a fresh command after the
                // slide list is replaced.
                OnPropertyChanged(nameof(CmdPositionChanged));
                OnPropertyChanged(nameof(LstIntroscreen));
            }
        }

        public int CurrentPosition
        {
            get => currentPosition;
            set
            {
                if (currentPosition == value) return;
                currentPosition = value;
                // Each read of CmdPositionChanged or CmdNext builds a new command, so announcing
                // them here makes the view pick up fresh instances on every slide change.
                OnPropertyChanged(nameof(CmdPositionChanged));
                OnPropertyChanged(nameof(CmdNext));
                OnPropertyChanged(nameof(CurrentPosition));
            }
        }

        public ICommandBase CmdPositionChanged
        {
            get => new HDCommand(() =>
            {
                // With the four slides from the constructor, the last index is 3. At position 3
                // only Get Started shows, and at positions 0 to 2 Next and Skip show instead.
                if (CurrentPosition == LstIntroscreen.Count - 1)
                {
                    ShowNextButton = false;
                    ShowSkipButton = false;
                    ShowGetStartButton = true;
                }
                else
                {
                    ShowNextButton = true;
                    ShowSkipButton = true;
                    ShowGetStartButton = false;
                }
            });
        }

        public ICommandBase CmdNext => new HDCommand(() =>
       {
           // Going through the property rather than the field raises the notifications in its
           // setter, so the button state is re-evaluated.
           CurrentPosition += 1;
       });

        public bool ShowNextButton
        {
            get => showNextButton;
            set
            {
                if (showNextButton == value) return;
                showNextButton = value;
                OnPropertyChanged(nameof(ShowNextButton));
            }
        }

        public bool ShowSkipButton
        {
            get => showSkipButton;
            set
            {
                if (showSkipButton == value) return;
                showSkipButton = value;
                OnPropertyChanged(nameof(ShowSkipButton));
            }
        }

        public bool ShowGetStartButton
        {
            get => showGetStartButton;
            set
            {
                if (showGetStartButton == value) return;
                showGetStartButton = value;
                OnPropertyChanged(nameof(ShowGetStartButton));
            }
        }
        public ICommandBase CmdSkip => new HDCommand(async () =>
        {
            // The first-run flag is cleared before any guest account attempt, so it stays cleared
            // even if that attempt fails.
            Settings.IsOpenFirstTime = false;
            if (Settings.LoggedDetail == null && Settings.LoggedUserType == LoggedUserType.None)
            {
                // This call is not awaited: CreateGuestUser is async void and switches the main
                // page itself once the server accepts the guest.
                CreateGuestUser();
                return;
            }
            // A user with stored login data goes straight to the tab page, which replaces the
            // intro as the root instead of being pushed over it.
            Application.Current.MainPage = new NavigationPage(new CustomTabbarPage());
        });

       

        IUserService userService;
        public async void CreateGuestUser()
        {
            try
            {
                // This returns before the loading indicator is shown, so the HideLoading call at
                // the end is not needed on this path.
                if (!AppData.IsNetworkReachable())
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
                else
                {
                    NavigationService.ShowLoading(CommonMessage.Loading_Msg);
                    LoginModel objUserModel = await userService.CreateGuestUser(new CreateGuestUserRequestModel
                    {
                        deviceNo = "",
                        deviceToken = AppData.DeviceToken,
                        deviceType = AppData.DeviceType
                    });
                    // On a null or false-status reply nothing is stored, the intro stays on screen
                    // and the error is shown.
                    if (objUserModel != null && objUserModel.status)
                    {
                        Settings.LoggedUserType = LoggedUserType.GuestUser;
                        Settings.LoggedDetail = objUserModel.data;
                        App.SetMainPage();

                    }
                    else
                    {
                        NavigationService.ShowToast(objUserModel?.message ?? CommonMessage.Common_Error_Msg);
                    }

                }
            }
            catch (Exception)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
            // This runs after success, after a failed reply and after a caught exception, so the
            // indicator shown above is dismissed in each case.
            NavigationService.HideLoading();
        }

        public ICommandBase CmdGetStart => new HDCommand(async () =>
        {
            Settings.IsOpenFirstTime = false;
            if (Settings.LoggedDetail == null && Settings.LoggedUserType == LoggedUserType.None)
            {
                CreateGuestUser();
                return;
            }
            // Unlike Skip, this opens the tab page with the Home option selected.
            Application.Current.MainPage = new NavigationPage(new CustomTabbarPage(IndexSelected: (int)SideMenuOption.Home));
        });
    }
}
