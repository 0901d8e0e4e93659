using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Forms;
using Synelin.ViewModel.Home;
using Xamarin.Forms.Xaml;
using System;
using Synelin.Controls;
using Rg.Plugins.Popup.Services;
using Synelin.NewPopup.Foods;

namespace Synelin.View.Merchant
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestaurantDetailPage : ContentPageBase<RestaurantDetailPageViewModel>
    {
        public RestaurantDetailPage(string merchantId, int BuisnessCategoryId = 0)
        {
            InitializeComponent();
            try
            {
                // Any failure building the view model is swallowed, leaving the page without a
                // BindingContext.
                var vm = new RestaurantDetailPageViewModel(this, Navigation, merchantId, BuisnessCategoryId);
                BindingContext = vm;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Synelin.Helpers.iOSStatusBarOverlap.Apply(this);
                }
            }
            catch (Exception e)
            {
            }
        }
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        private DataTemplate CreateBusinessCategoryTemplate()
        {
            // The factory runs once per item, so each tab gets its own label and underline.
            return new DataTemplate(() =>
            {
                var categoryItem = new ClickableStackLayout();
                // Each template item gets its own BindingContext (the category), so the command is
                // read from the list's BindingContext via BuisnessCategorys as the binding source.
                categoryItem.SetBinding(ClickableStackLayout.CommandProperty, new Binding("BindingContext.CmdCategorySelect", source: BuisnessCategorys));
                // "." passes the tapped category object itself as the command parameter.
                categoryItem.SetBinding(ClickableStackLayout.CommandParameterProperty, new Binding("."));
                categoryItem.Spacing = 5;

                var title = new Label();
                title.SetBinding(Label.TextProperty, new Binding("name"));
                // If the converter key is found in neither resource dictionary, the binding gets a
                // null converter and the raw bool reaches TextColor.
                title.SetBinding(Label.TextColorProperty, new Binding("IsSelected", converter: FindStaticResource("NewRestaurantDetailTabTextSelectedConverter") as IValueConverter));
                title.SetDynamicResource(VisualElement.StyleProperty, "NewHorizontalCategoryTitleStyle");
                title.HorizontalTextAlignment = TextAlignment.Center;
                title.Margin = new Thickness(15, 0, 15, 0);
                title.FontSize = 18;
                categoryItem.Children.Add(title);

                var underline = new BoxView();
                underline.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsSelected", converter: FindStaticResource("NewBoolToCategorySelected") as IValueConverter));
                underline.HeightRequest = 2;
                underline.HorizontalOptions = LayoutOptions.FillAndExpand;
                categoryItem.Children.Add(underline);

                return categoryItem;
            });
        }

        /// <summary>
        /// Page resources are searched before application resources, so a page key with the same
        /// name wins; null when neither has it.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
