/*
 * Shows a content page whose view model is resolved through Splat's Locator and given a
 * ContentPageModel when the page is built for the side menu. The view model raises an event that
 * the page turns into opening or closing the tab bar page's side menu. Each time the page appears,
 * its content is reloaded through GetContent. ConvertToView exposes the inner MainView, bound to
 * the same view model.
 */
using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Synelin.View.Home;
using Splat;
using System;

namespace Synelin.View.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommonContentPage : ContentPageBase<CommonContentPageViewModel>
    {
        public ContentView MyView;
        CustomTabbarPage customTabbarPage;
        CommonContentPageViewModel viewModel;

        public CommonContentPage(CustomTabbarPage customTabbarPage,ContentPageModel Content, Synelin.View.Home.MenuType menuType = MenuType.None)
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this, false);
                // Only the side-menu case resolves a view model and keeps the tab bar page; for
                // any other menu type, viewModel and customTabbarPage stay null.
                if (menuType == MenuType.sidemenu)
                {
                    BindingContext = Locator.Current.GetService<CommonContentPageViewModel>();
                    viewModel = (CommonContentPageViewModel)BindingContext;
                    viewModel.Content = Content;
                    viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
                    this.customTabbarPage = customTabbarPage;
                    viewModel.InitWithNavParam(MenuType.sidemenu);
                }
            }
            catch (Exception e)
            {
                
            }
        }

        public CommonContentPage()
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this, false);
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// The int argument is ignored. The shared static IsSideMenuOpen flag decides whether this
        /// call closes or opens the menu.
        /// </summary>
        void ViewModel_OnSendToXamlEvent(int value)
        {
            if (CustomTabbarPage.IsSideMenuOpen)
            {
                customTabbarPage.CloseAnimation(0);
            }
            else
            {
                customTabbarPage.OpenAnimation();
            }
        }

        public void ConvertToView()
        {
            MainView.BindingContext = viewModel;
            MyView = MainView;
        }



        /// <summary>
        /// When viewModel is null, this requires BindingContext to be a CommonContentPageViewModel;
        /// otherwise GetContent is called on null.
        /// </summary>
        public void Refresh()
        {
            if (viewModel == null)
            {
                viewModel = BindingContext as CommonContentPageViewModel;
            }
            viewModel.GetContent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            Refresh();
        }

        public override void Dispose()
        {
        }
    }
}
