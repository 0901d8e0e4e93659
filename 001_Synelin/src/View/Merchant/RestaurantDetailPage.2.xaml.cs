using FFImageLoading.Forms;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
namespace Synelin.View.Merchant
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestaurantDetailPage : ContentPageBase<RestaurantDetailPageViewModel>
    {
        /// <summary>
        /// Builds the page in code: the header scrolls inside the product list, while the top bar
        /// and category strip overlay it from a later grid child.
        /// </summary>
        private void InitializeComponent()
        {
            var rootGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // Product list
            LstProductList = new ListView
            {
                IsPullToRefreshEnabled = true,
                BackgroundColor = Color.White,
                SeparatorColor = Color.LightGray,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsGroupingEnabled = true,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default
            };
            LstProductList.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing");
            LstProductList.SetBinding(ListView.RefreshCommandProperty, "CmdRefresh");
            LstProductList.Scrolled += LstProductList_Scrolled;
            LstProductList.ItemAppearing += LstProductList_ItemAppearing;
            LstProductList.SetBinding(ListView.ItemsSourceProperty, "LstGrpProducts");

            var infiniteScroll = new InfiniteScrollBehavior();
            infiniteScroll.SetBinding(InfiniteScrollBehavior.IsLoadingMoreProperty, "IsWorking");
            LstProductList.Behaviors.Add(infiniteScroll);

            // Header: banner, logo and restaurant information
            var bannerCarousel = new CarouselView
            {
                IsBounceEnabled = false,
                Margin = new Thickness(0, 0, 0, 0),
                HeightRequest = 250,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
                {
                    SnapPointsAlignment = SnapPointsAlignment.Center,
                    SnapPointsType = SnapPointsType.MandatorySingle
                },
                ItemTemplate = new DataTemplate(LoadBannerItem)
            };
            bannerCarousel.SetBinding(CarouselView.PositionProperty, "CurrentPosition");
            bannerCarousel.SetBinding(CarouselView.ItemsSourceProperty, "LstBanner");

            var bannerStack = new StackLayout
            {
                Margin = new Thickness(-1, -1, -1, 1),
                VerticalOptions = LayoutOptions.Start
            };
            bannerStack.Children.Add(bannerCarousel);

            var curvedImage = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true,
                Source = "icCurvedImage1",
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var merchantImage = new CachedImage
            {
                DownsampleToViewSize = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ErrorPlaceholder = "ic_loading_image",
                LoadingPlaceholder = "ic_loading_image",
                Aspect = Aspect.AspectFill
            };
            merchantImage.SetBinding(VisualElement.IsVisibleProperty, "IsShowMerchantImage");
            merchantImage.SetBinding(CachedImage.SourceProperty, "SelectedRestaurant.CustcooknRestImageURL");

            var merchantNameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            merchantNameLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowMerchantImage", converter: (IValueConverter)Application.Current.Resources["BoolToInvert"]));
            merchantNameLabel.SetBinding(Label.TextProperty, "TxtMerchantNameTitle");
            merchantNameLabel.SetDynamicResource(VisualElement.StyleProperty, "NewMerchantNameTextStyle");

            var merchantLogoStack = new StackLayout();
            merchantLogoStack.Children.Add(merchantImage);
            merchantLogoStack.Children.Add(merchantNameLabel);

            var merchantLogo = new PancakeView
            {
                HeightRequest = 100,
                WidthRequest = 100,
                CornerRadius = new CornerRadius(50),
                Padding = new Thickness(0),
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(15, 0, 0, 0),
                Border = new Border { Color = Color.FromHex("#CECACA"), Thickness = 1 },
                Content = merchantLogoStack
            };

            var merchantLogoHolder = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End
            };
            merchantLogoHolder.Children.Add(merchantLogo);

            var bannerGrid = new Grid();
            bannerGrid.Children.Add(bannerStack);
            bannerGrid.Children.Add(curvedImage);
            bannerGrid.Children.Add(merchantLogoHolder);

            var restaurantNameLabel = new Label();
            restaurantNameLabel.SetBinding(Label.TextProperty, "SelectedRestaurant.cooknRestName");
            restaurantNameLabel.SetDynamicResource(VisualElement.StyleProperty, "NewRestaurantTitleStyle");

            var descriptionLabel = new Label();
            descriptionLabel.SetBinding(Label.TextProperty, "SelectedRestaurant.CustDescription");
            descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "NewRestaurantCusineStyle");

            var ratingStack = new ClickableStackLayout { Orientation = StackOrientation.Horizontal };
            ratingStack.SetBinding(ClickableStackLayout.CommandProperty, new Binding("BindingContext.CmdReview", source: LstProductList));

            var ratingLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            ratingLabel.SetBinding(Label.TextProperty, new Binding("SelectedRestaurant.rating", stringFormat: "{0:0.00}"));
            ratingLabel.SetDynamicResource(VisualElement.StyleProperty, "NewRatingStyle");
            ratingStack.Children.Add(ratingLabel);

            ratingStack.Children.Add(new Image { Source = "icStar", HeightRequest = 20, WidthRequest = 20 });

            var ratingCountLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            ratingCountLabel.SetBinding(Label.TextProperty, new Binding("SelectedRestaurant.ratingCount", stringFormat: "{0} ratings"));
            ratingCountLabel.SetDynamicResource(VisualElement.StyleProperty, "NewRatingStyle");
            ratingStack.Children.Add(ratingCountLabel);

            var infoGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.33, GridUnitType.Star) });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.33, GridUnitType.Star) });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.33, GridUnitType.Star) });

            var timingStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 5
            };
            Grid.SetColumn(timingStack, 0);
            timingStack.Children.Add(new Image { Source = "icNewTimer", HeightRequest = 22 });
            var timingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            timingLabel.SetBinding(Label.TextProperty, "SelectedRestaurant.RestOpenTime");
            timingLabel.SetDynamicResource(VisualElement.StyleProperty, "NewRestaurantTimingStyle");
            timingStack.Children.Add(timingLabel);
            infoGrid.Children.Add(timingStack);

            var distanceStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 5
            };
            Grid.SetColumn(distanceStack, 1);
            distanceStack.Children.Add(new Image { Source = "icNewRestaurantLoc", HeightRequest = 25 });
            var distanceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            distanceLabel.SetBinding(Label.TextProperty, "SelectedRestaurant.distance");
            distanceLabel.SetDynamicResource(VisualElement.StyleProperty, "NewRestaurantTimingStyle");
            distanceStack.Children.Add(distanceLabel);
            infoGrid.Children.Add(distanceStack);

            var deliveryStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 5
            };
            Grid.SetColumn(deliveryStack, 2);
            deliveryStack.SetBinding(VisualElement.IsVisibleProperty, "SelectedRestaurant.isOpen");
            deliveryStack.Children.Add(new Image { Source = "icNewDelivery", HeightRequest = 22 });
            var deliveryLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            deliveryLabel.SetBinding(Label.TextProperty, "RestProvidText");
            deliveryLabel.SetDynamicResource(VisualElement.StyleProperty, "NewRestaurantTimingStyle");
            deliveryLabel.SetBinding(VisualElement.IsVisibleProperty, "SelectedRestaurant.isOpen");
            deliveryStack.Children.Add(deliveryLabel);
            infoGrid.Children.Add(deliveryStack);

            var infoFrame = new Frame
            {
                Margin = new Thickness(0, 10),
                Padding = new Thickness(15, 10),
                CornerRadius = 5,
                BorderColor = Color.FromHex("#F2F2F2"),
                HasShadow = false,
                Content = infoGrid
            };

            Wish = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(Wish, 1);
            Wish.Children.Add(restaurantNameLabel);
            Wish.Children.Add(descriptionLabel);
            Wish.Children.Add(ratingStack);
            Wish.Children.Add(infoFrame);

            var detailStack = new StackLayout { Padding = new Thickness(15, 10) };
            detailStack.Children.Add(Wish);

            var headerStack = new StackLayout();
            headerStack.Children.Add(bannerGrid);
            headerStack.Children.Add(detailStack);
            LstProductList.Header = headerStack;

            LstProductList.GroupHeaderTemplate = new DataTemplate(LoadProductGroupHeader);
            LstProductList.ItemTemplate = new DataTemplate(LoadProductItem);

            // Footer: no products message
            var footerStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 50, 0, 0)
            };
            var noProductLabel = new Label { Margin = new Thickness(10, 50, 10, 0) };
            noProductLabel.SetBinding(VisualElement.IsVisibleProperty, "IsShowNoProdAvai");
            noProductLabel.SetDynamicResource(VisualElement.StyleProperty, "IntroTitle");
            noProductLabel.Text = (string)new TranslateExtension { Text = "NB.APP.SearchPage.NoProductFound" }.ProvideValue(null);
            noProductLabel.VerticalOptions = LayoutOptions.FillAndExpand;
            noProductLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            noProductLabel.VerticalTextAlignment = TextAlignment.Center;
            noProductLabel.HorizontalTextAlignment = TextAlignment.Center;
            footerStack.Children.Add(noProductLabel);
            LstProductList.Footer = footerStack;

            rootGrid.Children.Add(LstProductList);

            // Top navigation bar
            var topStack = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var navigationGrid = new Grid
            {
                Margin = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            navigationGrid.SetDynamicResource(VisualElement.HeightRequestProperty, "NavigationBarHeight");

            navview = new StackLayout
            {
                BackgroundColor = Color.White,
                Opacity = 0,
                Padding = new Thickness(0, 0, 0, 20),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            navview.SetDynamicResource(VisualElement.HeightRequestProperty, "NavigationBarHeight");

            var navTitleLabel = new Label
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            navTitleLabel.SetBinding(Label.TextProperty, "SelectedRestaurant.cooknRestName");
            navTitleLabel.SetDynamicResource(VisualElement.StyleProperty, "NewSearchTitleTextStyle");
            navTitleLabel.FontSize = 17;
            navTitleLabel.VerticalTextAlignment = TextAlignment.End;
            navTitleLabel.HorizontalTextAlignment = TextAlignment.Center;
            navview.Children.Add(navTitleLabel);
            navigationGrid.Children.Add(navview);

            var buttonsOuterGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 15,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var buttonsGrid = new Grid
            {
                Margin = new Thickness(0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 0, 10, 15)
            };
            buttonsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            lblTitle = new Label { HorizontalOptions = LayoutOptions.FillAndExpand };
            lblTitle.SetBinding(VisualElement.IsVisibleProperty, "IsShowTitle");
            lblTitle.SetBinding(Label.TextProperty, "Title");
            lblTitle.SetDynamicResource(VisualElement.StyleProperty, "NavigationBarTextStyle");
            lblTitle.VerticalTextAlignment = TextAlignment.Center;
            lblTitle.HorizontalTextAlignment = TextAlignment.Center;
            buttonsGrid.Children.Add(lblTitle);

            var backStack = new StackLayout
            {
                Margin = new Thickness(0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 40
            };
            var backTap = new TapGestureRecognizer();
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, "CmdBack");
            backStack.GestureRecognizers.Add(backTap);
            imgBack = new Image
            {
                Source = "icBackSquareBox",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit,
                HeightRequest = 40,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.Start
            };
            backStack.Children.Add(imgBack);
            buttonsGrid.Children.Add(backStack);

            var favouriteStack = new StackLayout
            {
                Margin = new Thickness(0, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 40,
                Spacing = 0
            };
            favouriteStack.SetBinding(VisualElement.IsVisibleProperty, "IsShowRightButton");
            imgRight = new ClickableImage();
            imgRight.SetBinding(Image.SourceProperty, new Binding("SelectedRestaurant.isInFavorite", converter: (IValueConverter)Application.Current.Resources["NewBoolToFavouritRestaurantIcon"]));
            imgRight.SetBinding(ClickableImage.CommandProperty, "Cmdwish");
            imgRight.SetBinding(ClickableImage.CommandParameterProperty, ".");
            imgRight.VerticalOptions = LayoutOptions.CenterAndExpand;
            imgRight.Aspect = Aspect.AspectFit;
            imgRight.HeightRequest = 40;
            imgRight.WidthRequest = 40;
            imgRight.HorizontalOptions = LayoutOptions.Start;
            favouriteStack.Children.Add(imgRight);
            buttonsGrid.Children.Add(favouriteStack);

            buttonsOuterGrid.Children.Add(buttonsGrid);
            navigationGrid.Children.Add(buttonsOuterGrid);
            topStack.Children.Add(navigationGrid);

            // Category strip
            CateView = new StackLayout
            {
                Opacity = 0,
                BackgroundColor = Color.White,
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            BuisnessCategorys = new CollectionView
            {
                HeightRequest = 30,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Horizontal),
                ItemTemplate = new DataTemplate(LoadCategoryItem)
            };
            BuisnessCategorys.SetBinding(CollectionView.ItemsSourceProperty, "LstCategoty");
            CateView.Children.Add(BuisnessCategorys);
            topStack.Children.Add(CateView);

            rootGrid.Children.Add(topStack);

            Content = rootGrid;
        }
    }
}
