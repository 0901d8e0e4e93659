/*
 * Hosts the app's main screen: a single content area (mainView) whose child view is swapped
 * between cached sub-pages, a bottom tab bar and a side menu that opens by shrinking and sliding
 * the detail view. Each navigation request, whether from the constructor, the view model event,
 * static app-wide events or the side menu close, ends in ViewModel_OnSendToXamlEvent, which builds
 * the target page on first use, refreshes it and puts its view in mainView. Guest users asking for
 * account-only options get a shared no-login view instead. Static fields carry the last bottom tab
 * and the side-menu state across instances, and the static event handlers always act on the newest
 * instance.
 */
using Splat;
using System;
using System.Threading.Tasks;
using Synelin.Base;
using Synelin.View.CheckOut;
using Synelin.View.Common;
using Synelin.View.MyAccount;
using Synelin.View.MyAccount.Favorite;
using Synelin.View.MyAccount.MyOrder;
using Synelin.View.Search;
using Synelin.View.Wallet;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomTabbarPage : ContentPageBase<CustomTabbarPageViewModel>
    {
        /// <summary>
        /// Last bottom tab shown (Home, Search, Cart or History); static, so a new instance resumes
        /// it. Side-menu options never change it, which lets HomeFromSide return to the previous
        /// tab.
        /// </summary>
        public static SideMenuOption TabpageNumber = SideMenuOption.HomeFromSide;
        /// <summary>
        /// Set true by OpenAnimation and false by CloseAnimation.
        /// </summary>
        public static Boolean IsSideMenuOpen = false;
        /// <summary>
        /// Same object as BindingContext, cached typed for the handlers and the dispatch method.
        /// </summary>
        CustomTabbarPageViewModel viewModel;
        /// <summary>
        /// The sub-page fields start null and are created on first visit with this page as host,
        /// then reused.
        /// </summary>
        HomePage homePage;
        CartPage cartPage;
        MyOrderHistoryPage historyPage;
        MyFavouritePage myFavouritePage;
        SearchPage searchPage;


        SlideMenu.SlideMenuPage slideMenuPage;
        AccountInformationPage accountInformationPage;
        DeliveryAddressPage deliveryAddressPage;
        ManageCardPage cardPage;
        ChangePasswordPage passwordPage;
        WalletPage walletPage;
        NoLoginPage noLoginPage;
        CommonContentPage commonContentPage;

        /// <summary>
        /// Static guard, so the handlers below are attached once per process. They act on the
        /// newest instance (ShownPage), so a CustomTabbarPage built later, e.g. after a logout,
        /// receives them.
        /// </summary>
        private static Boolean IsEventReg = false;
        /// <summary>
        /// Assigned in the constructor before the handlers are registered, so even the first event
        /// finds a target.
        /// </summary>
        private static CustomTabbarPage ShownPage;
        /// <summary>
        /// Set by every dispatch case except HomeFromSide, including side-menu options.
        /// </summary>
        public SideMenuOption SelectedTab;
        /// <summary>
        /// Checked and cleared by OnAppearing, which then refreshes the home page only if Home is
        /// the current tab.
        /// </summary>
        public static bool NeesToRefreshHomePage = false;

        public CustomTabbarPage(int IndexSelected = 1)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // viewModel must be assigned before the first dispatch below, because the dispatch
            // reads viewModel.IsSearchTabSelected.
            BindingContext = Locator.Current.GetService<CustomTabbarPageViewModel>();
            viewModel = BindingContext as CustomTabbarPageViewModel;
            viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
            // Shows the requested starting page immediately, before the page appears.
            ViewModel_OnSendToXamlEvent(IndexSelected);

            ShownPage = this;
            if (!IsEventReg)
            {
                IsEventReg = true;
                // The handler ignores its argument and reads the count from settings, marshalling
                // the update to the main thread.
                LocalEvent.OnCartValueUpdate += (value) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ShownPage.lblCartCount.Text = Helpers.Settings.CartCount.ToString();
                        // The badge is hidden at zero and shown otherwise; for a count of 3 the
                        // label reads "3" and the badge is visible.
                        ShownPage.CountView.IsVisible = Helpers.Settings.CartCount == 0 ? false : true;
                    });
                };

                LocalEvent.OnChangeTabIndex += (SideMenuOption value) =>
                {
                    // Goes through the view model command instead of calling the dispatch
                    // directly, and is not marshalled to the main thread here, unlike the other
                    // handlers.
                    ShownPage.viewModel.CmdTabsChange.Execute((int)value);
                };

                MessagingCenter.Subscribe<string, SideMenuOption>("MyApp",
                     Helpers.NotificarionCenter.ChangeSideMenuIndex, (a, b) =>
                     {
                         Device.BeginInvokeOnMainThread(() =>
                         {
                             // The sender string is ignored; the option payload is cast to int and
                             // dispatched like any other request.
                             ShownPage.ViewModel_OnSendToXamlEvent((int)b);
                         });
                     });

                MessagingCenter.Subscribe<string, SideMenuOption>("MyApp",
                  Helpers.NotificarionCenter.UserLoginChanged, (a, b) =>
                  {
                      Device.BeginInvokeOnMainThread(() =>
                      {
                          // The option payload is ignored; a login change always shows My Account.
                          ShownPage.ViewModel_OnSendToXamlEvent((int)SideMenuOption.MyAccount);
                      });
                  });


                MessagingCenter.Subscribe<string, string>("MyApp",
                    Helpers.NotificarionCenter.MerchantNotificationClicked,
                    (a, b) =>
                    {
                        // The string payload is ignored and the call runs on the sending thread.
                        ShownPage.viewModel.OpenMerchantNotitification();
                    });

            }

            // Sets the badge from settings at construction, since the handler above only reacts to
            // later updates.
            lblCartCount.Text = Helpers.Settings.CartCount.ToString();
            CountView.IsVisible = Helpers.Settings.CartCount == 0 ? false : true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The slide menu is built once per instance and its view is placed in the side-menu
            // container.
            if (slideMenuPage == null)
            {
                slideMenuPage = new SlideMenu.SlideMenuPage(this);
                slideMenuPage.ConvertToView();
                sideMenuView.Content = slideMenuPage.MyView;
            }

            if (searchPage == null)
            {
                // Built here too, so the search page exists before a request with value 100 tries
                // to rebind it.
                searchPage = new SearchPage(this);
                searchPage.ConvertToView();
            }
            if (TabpageNumber == SideMenuOption.Home && homePage != null)
            {
                if (NeesToRefreshHomePage)
                {
                    // The flag is cleared before Refresh, so one request causes a single refresh.
                    NeesToRefreshHomePage = false;
                    homePage.Refresh();
                }
            }


            if (Helpers.AppData.platform == Helpers.Platform.Android)
            {
                // On Android the merchant notification check runs once after two seconds;
                // returning false stops the timer from repeating.
                Device.StartTimer(TimeSpan.FromSeconds(2), () =>
                {

                    viewModel.OpenMerchantNotitification();

                    return false;
                });
            }
            else
            {
                viewModel.OpenMerchantNotitification();
            }
        }


        /// <summary>
        /// Central dispatcher: maps an option number to a sub-page, creating it once, refreshing it
        /// and swapping it into mainView. Unknown values match no case and leave the screen as it
        /// is.
        /// </summary>
        private void ViewModel_OnSendToXamlEvent(int value)
        {
            // Runs before the switch, so a value of 100 rebinds the search page in addition to
            // whatever case it matches.
            if (value == 100 && viewModel.IsSearchTabSelected)
            {
                searchPage.BindingViewModel(true);
            }

            switch (value)
            {
                case (int)SideMenuOption.Home:
                    TabpageNumber = SideMenuOption.Home;
                    SelectedTab = SideMenuOption.Home;
                    if (homePage == null)
                    {
                        homePage = new HomePage(this);
                    }

                    // Unlike the other cases, the home view is taken from ConvertToView's return
                    // each time rather than from a stored MyView.
                    mainView.Content = homePage.ConvertToView();
                    homePage.Refresh();

                    break;
                case (int)SideMenuOption.Search:
                    SelectedTab = SideMenuOption.Search;
                    TabpageNumber = SideMenuOption.Search;
                    if (searchPage == null)
                    {
                        searchPage = new SearchPage(this);
                    }

                    mainView.Content = searchPage.ConvertToView();
                    searchPage.Refresh();
                    searchPage.BindingViewModel(false);

                    break;
                case (int)SideMenuOption.History:
                    try
                    {
                        SelectedTab = SideMenuOption.History;
                        TabpageNumber = SideMenuOption.History;
                        // Guests see the shared no-login view titled "My Orders"; TabpageNumber is
                        // still set to History first.
                        if (Helpers.Settings.LoggedUserType == Helpers.LoggedUserType.GuestUser)
                        {
                            GuestUser("My Orders");

                        }
                        else
                        {
                            if (historyPage == null)
                            {
                                historyPage = new MyOrderHistoryPage(this);
                                historyPage.ConvertToView();
                            }
                            // The cached history page is reused and refreshed on every visit.
                            mainView.Content = historyPage.MyView;
                            historyPage.Refresh();
                        }
                    }
                    catch (Exception)
                    {

                    }

                    break;
                case (int)SideMenuOption.Cart:
                    SelectedTab = SideMenuOption.Cart;
                    TabpageNumber = SideMenuOption.Cart;
                    if (cartPage == null)
                    {
                        cartPage = new CartPage(this);
                        cartPage.ConvertToView();
                    }

                    mainView.Content = cartPage.MyView;
                    cartPage.Refresh();
                    // The Cart case also makes the tab bar visible.
                    TabbarView.IsVisible = true;
                    break;


                // Returns to the last bottom tab recorded in TabpageNumber by re-dispatching it.
                // The recursive call cannot loop, since each target case sets TabpageNumber to
                // itself and never reaches this case; if TabpageNumber is still HomeFromSide no
                // page is changed.
                case (int)SideMenuOption.HomeFromSide:
                    TabbarView.IsVisible = true;

                    if (TabpageNumber == SideMenuOption.Home)
                    {
                        ViewModel_OnSendToXamlEvent((int)SideMenuOption.Home);
                    }
                    else if (TabpageNumber == SideMenuOption.Search)
                    {
                        ViewModel_OnSendToXamlEvent((int)SideMenuOption.Search);
                    }
                    else if (TabpageNumber == SideMenuOption.Cart)
                    {
                        ViewModel_OnSendToXamlEvent((int)SideMenuOption.Cart);
                    }
                    else if (TabpageNumber == SideMenuOption.History)
                    {
                        ViewModel_OnSendToXamlEvent((int)SideMenuOption.History);
                    }
                    break;


                case (int)SideMenuOption.MyAccount:
                    SelectedTab = (SideMenuOption)value;
                    // Each account-only option follows this pattern: guests get the no-login view
                    // with a title, others get the cached page.
                    if (Helpers.Settings.LoggedUserType == Helpers.LoggedUserType.GuestUser)
                    {
                        GuestUser("Account Information");
                    }
                    else
                    {
                        if (accountInformationPage == null)
                        {
                            accountInformationPage = new AccountInformationPage(this);
                            accountInformationPage.ConvertToView();
                        }
                        accountInformationPage.Refresh();

                        mainView.Content = accountInformationPage.MyView;

                    }

                    break;



                case (int)SideMenuOption.DeliveryAddress:
                    SelectedTab = (SideMenuOption)value;
                    if (Helpers.Settings.LoggedUserType == Helpers.LoggedUserType.GuestUser)
                    {
                        GuestUser("Delivery Address");
                    }
                    else
                    {
                        if (deliveryAddressPage == null)
                        {
                            // Constructed with the side-menu type, then Init is called with this
                            // host before the view is built.
                            deliveryAddressPage = new DeliveryAddressPage(MenuType.sidemenu);
                            deliveryAddressPage.Init(this, MenuType.sidemenu);
                            deliveryAddressPage.ConvertToView();
                        }
                        mainView.Content = deliveryAddressPage.MyView;
                        deliveryAddressPage.Refresh();
                    }
                    break;

                case (int)SideMenuOption.ManageCards:
                    SelectedTab = (SideMenuOption)value;
                    if (Helpers.Settings.LoggedUserType == Helpers.LoggedUserType.GuestUser)
                    {
                        GuestUser("Manage Cards");
                    }
                    else
                    {
                        if (cardPage == null)
                        {
                            cardPage = new ManageCardPage(this);
                            cardPage.ConvertToView();
                        }
                        cardPage.Refresh();

                        mainView.Content = cardPage.MyView;
                    }
                    break;

                case (int)SideMenuOption.Vonzuuwallet:
                    SelectedTab = (SideMenuOption)value;
                    if (Helpers.Settings.LoggedUserType == Helpers.LoggedUserType.GuestUser)
                    {
                        GuestUser("Synelin Wallet");
                    }
                    else
                    {
                        if (walletPage == null)
                        {
                            walletPage = new WalletPage(this, MenuType.sidemenu);
                            walletPage.ConvertToView();
                        }
                        mainView.Content = walletPage.MyView;
                        walletPage.Refresh();
                    }
                    break;
                // Favourites and Terms are shown without the guest-user check.
                case (int)SideMenuOption.Favourite:
                    SelectedTab = (SideMenuOption)value;
                    if (myFavouritePage == null)
                    {
                        myFavouritePage = new MyFavouritePage(this);
                        myFavouritePage.ConvertToView();
                    }
                    myFavouritePage.Refresh();

                    mainView.Content = myFavouritePage.MyView;
                    break;
                case (int)SideMenuOption.chagePassword:
                    SelectedTab = (SideMenuOption)value;
                    if (Helpers.Settings.LoggedUserType == Helpers.LoggedUserType.GuestUser)
                    {
                        GuestUser("Change Password");
                    }
                    else
                    {
                        if (passwordPage == null)
                        {
                            passwordPage = new ChangePasswordPage(this, MenuType.sidemenu);
                            passwordPage.ConvertToView();
                        }
                        // Unlike the neighbouring cases, the password page is not refreshed on
                        // revisit.
                        mainView.Content = passwordPage.MyView;
                    }
                    break;
                case (int)SideMenuOption.Terms:
                    SelectedTab = (SideMenuOption)value;

                    if (commonContentPage == null)
                    {
                        // Built once with the terms URL from the version info and a localized
                        // title; later visits only call Refresh, so the values captured at first
                        // creation are kept.
                        commonContentPage = new CommonContentPage(this, new ContentPageModel()
                        {
                            ContentURL = Helpers.Settings.VersionInfo.termsCondition,
                            Title = Helpers.AppData.GetStringFromLocalResource("NB.APP.LoginPage.Term"),
                            topicType = TopicType.Terms
                        }, MenuType.sidemenu);
                        commonContentPage.ConvertToView();
                    }
                    commonContentPage.Refresh();
                    mainView.Content = commonContentPage.MyView;

                    break;

            }
        }



        /// <summary>
        /// Does nothing; the cached sub-pages stay referenced by this instance.
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// Shrinks DetailView to 60% and slides it right by half the screen width over 300 ms.
        /// Task.WhenAny resumes after the first animation ends while the others keep running, and
        /// async void means callers cannot await it.
        /// </summary>
        public async void OpenAnimation()
        {
            IsSideMenuOpen = true;
            AlphaView.IsVisible = true;
            await Task.WhenAny(
                DetailView.ScaleYTo(0.6, 300, Easing.SinOut),
                DetailView.ScaleXTo(0.6, 300, Easing.SinOut),
            DetailView.TranslateTo(Helpers.AppData.ScreenWidth * 0.50, 0, 300, Easing.SinOut));
        }

        /// <summary>
        /// Clears the side-menu state, optionally navigates, then restores DetailView to full size
        /// at its origin.
        /// </summary>
        public async void CloseAnimation(Int32 value = 0)
        {
            AlphaView.IsVisible = false;
            IsSideMenuOpen = false;



            // HomeFromSide only restores the view; it does not re-dispatch, so the current page
            // stays in place.
            if (value == (Int32)SideMenuOption.HomeFromSide)
            {
                await Task.WhenAny(
                DetailView.ScaleYTo(1, 300, Easing.SinOut),
                DetailView.ScaleXTo(1, 300, Easing.SinOut),
                DetailView.TranslateTo(0, 0, 300, Easing.SinOut));
                return;
            }

            // Options above 9 navigate before the view slides back; for other values the detail
            // view is only restored. The tab bar stays visible only for My Account and is hidden
            // for every other such option.
            if (value > 9)
            {
                if (value == (Int32)SideMenuOption.MyAccount)
                {
                    TabbarView.IsVisible = true;
                }
                else
                {
                    TabbarView.IsVisible = false;
                }

                ViewModel_OnSendToXamlEvent(value);
            }

            await Task.WhenAny(
                DetailView.ScaleYTo(1, 300, Easing.SinOut),
                DetailView.ScaleXTo(1, 300, Easing.SinOut),
                DetailView.TranslateTo(0, 0, 300, Easing.SinOut));
        }

        /// <summary>
        /// Shares one no-login view for all guest-blocked options; the passed text, such as
        /// "Delivery Address", is handed to Refresh before the view is shown.
        /// </summary>
        public void GuestUser(String a)
        {
            if (noLoginPage == null)
            {
                noLoginPage = new NoLoginPage(this);
                noLoginPage.ConvertToView();
            }
            noLoginPage.Refresh(a);
            mainView.Content = noLoginPage.MyView;
        }


        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // A tap closes the side menu without changing the shown page.
            CloseAnimation((Int32)SideMenuOption.HomeFromSide);
        }
    }
}
