using Synelin.Base;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Synelin.View.CheckOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartPage : ContentPageBase<CartPageViewModel>
    {
        #region Componants

        /// <summary>
        /// Builds the page in code: both views share row 0 of one grid, so IsShowNoItem and
        /// IsShowOtherView must not both be true or they overlap.
        /// </summary>
        private void InitializeComponent()
        {
            MainView = new ContentView
            {
                StyleId = "MainView",
                BackgroundColor = Color.White
            };

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // Shown when the cart is empty
            var noItemGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(noItemGrid, 0);
            Grid.SetColumn(noItemGrid, 0);
            noItemGrid.SetBinding(IsVisibleProperty, "IsShowNoItem");
            noItemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            noItemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            noItemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var emptyImageLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(emptyImageLayout, 0);
            Grid.SetRow(emptyImageLayout, 0);
            emptyImageLayout.SetDynamicResource(BackgroundColorProperty, "ThemeColor");
            emptyImageLayout.Children.Add(new Image
            {
                Source = "icEmptyCart",
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 220d
            });
            noItemGrid.Children.Add(emptyImageLayout);

            var messageLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0d, 15d),
                Spacing = 25d
            };
            Grid.SetColumn(messageLayout, 0);
            Grid.SetRow(messageLayout, 1);

            var titleLabel = new Label
            {
                Text = Translate("Oops"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            titleLabel.SetDynamicResource(StyleProperty, "IntroTitle");
            titleLabel.SetDynamicResource(Label.TextColorProperty, "DarkTextColor");
            messageLayout.Children.Add(titleLabel);

            var subTitleLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            var emptyCartLabel = new Label
            {
                Text = Translate("EmpityCart"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            emptyCartLabel.SetDynamicResource(StyleProperty, "SignupVerificationSubTitleStyle");
            subTitleLayout.Children.Add(emptyCartLabel);
            var tryAgainLabel = new Label
            {
                Text = Translate("TryAgain"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            tryAgainLabel.SetDynamicResource(StyleProperty, "SignupVerificationSubTitleStyle");
            subTitleLayout.Children.Add(tryAgainLabel);
            messageLayout.Children.Add(subTitleLayout);

            var tryAgainButton = new PancakeView
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(tryAgainButton, 0);
            Grid.SetRow(tryAgainButton, 1);
            tryAgainButton.SetDynamicResource(BackgroundColorProperty, "ThemeColor");
            tryAgainButton.Padding = new Thickness(0d, 15d);
            tryAgainButton.CornerRadius = new CornerRadius(5);
            tryAgainButton.Margin = new Thickness(15d, 0d);
            tryAgainButton.Shadow = new DropShadow
            {
                Color = Color.Black,
                Offset = new Point(0, 10),
                Opacity = 0.3f
            };
            var tryAgainTap = new TapGestureRecognizer();
            tryAgainTap.SetBinding(TapGestureRecognizer.CommandProperty, "CmdTryAgain");
            tryAgainButton.GestureRecognizers.Add(tryAgainTap);
            var tryAgainButtonLabel = new Label
            {
                Text = Translate("TryAgain_Caps")
            };
            tryAgainButtonLabel.SetDynamicResource(StyleProperty, "SignupButtonStyle");
            tryAgainButtonLabel.VerticalTextAlignment = TextAlignment.Center;
            tryAgainButtonLabel.HorizontalTextAlignment = TextAlignment.Center;
            tryAgainButton.Content = tryAgainButtonLabel;
            messageLayout.Children.Add(tryAgainButton);

            noItemGrid.Children.Add(messageLayout);
            mainGrid.Children.Add(noItemGrid);

            // Shown when the cart has products
            var cartGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(cartGrid, 0);
            Grid.SetColumn(cartGrid, 0);
            cartGrid.SetBinding(IsVisibleProperty, "IsShowOtherView");
            cartGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            cartGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var navigationBar = new CustomNavigationBar();
            Grid.SetRow(navigationBar, 0);
            Grid.SetColumn(navigationBar, 0);
            navigationBar.IsShowTitle = true;
            navigationBar.Title = Translate("CART");
            navigationBar.SetValue(CustomNavigationBar.LeftButtonStyleProperty, CustomNavigationBar.LeftButton.Menu);
            navigationBar.SetValue(CustomNavigationBar.DropShadowColorProperty, Color.Black);
            navigationBar.Padding = new Thickness(0d, 15d);
            navigationBar.IsShowBackButton = true;
            navigationBar.SetBinding(CustomNavigationBar.BackCommandProperty, "CmdBack");
            navigationBar.VerticalOptions = LayoutOptions.Start;
            cartGrid.Children.Add(navigationBar);

            var skeletonLayout = new StackLayout();
            Skeleton.SetIsParent(skeletonLayout, true);
            skeletonLayout.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            Skeleton.SetAnimation(skeletonLayout, new DefaultAnimationExtension { Source = AnimationTypes.VerticalShake }.ProvideValue(null));
            skeletonLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            skeletonLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(skeletonLayout, 1);
            Grid.SetColumn(skeletonLayout, 0);
            skeletonLayout.Padding = new Thickness(15d, 0d);
            skeletonLayout.Spacing = 10d;
            skeletonLayout.BackgroundColor = Color.Transparent;

            var listLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            LstProductList = new CollectionView
            {
                StyleId = "LstProductList",
                Margin = new Thickness(-15d, 0d)
            };
            LstProductList.SetBinding(ItemsView.ItemsSourceProperty, "LstcartProduct");
            LstProductList.SetBinding(StructuredItemsView.FooterProperty, ".");
            LstProductList.SetBinding(StructuredItemsView.HeaderProperty, ".");
            LstProductList.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            LstProductList.VerticalOptions = LayoutOptions.FillAndExpand;

            var headerTemplate = new DataTemplate();
            ((IDataTemplate)headerTemplate).LoadTemplate = new hg
            {
                parentValues = new object[] { headerTemplate, LstProductList, listLayout, skeletonLayout, cartGrid, mainGrid, MainView, this },
                root = this
            }.LoadDataTemplate;
            LstProductList.HeaderTemplate = headerTemplate;

            LstProductList.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                HorizontalItemSpacing = 0d
            };

            var itemTemplate = new DataTemplate();
            ((IDataTemplate)itemTemplate).LoadTemplate = new hh
            {
                parentValues = new object[] { itemTemplate, LstProductList, listLayout, skeletonLayout, cartGrid, mainGrid, MainView, this },
                root = this
            }.LoadDataTemplate;
            LstProductList.ItemTemplate = itemTemplate;

            var footerTemplate = new DataTemplate();
            ((IDataTemplate)footerTemplate).LoadTemplate = new hi
            {
                parentValues = new object[] { footerTemplate, LstProductList, listLayout, skeletonLayout, cartGrid, mainGrid, MainView, this },
                root = this
            }.LoadDataTemplate;
            LstProductList.FooterTemplate = footerTemplate;

            listLayout.Children.Add(LstProductList);
            skeletonLayout.Children.Add(listLayout);
            cartGrid.Children.Add(skeletonLayout);
            mainGrid.Children.Add(cartGrid);

            MainView.Content = mainGrid;
            Content = MainView;
        }

        private static string Translate(string key)
        {
            // Resolves the key once at build time, so text won't follow a later language change.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        #endregion
    }
}
