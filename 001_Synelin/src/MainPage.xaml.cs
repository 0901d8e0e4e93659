using System;
using System.ComponentModel;
using Synelin.BaseClasses;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.Models;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Xaml;

namespace Synelin
{
    [DesignTimeVisible(true)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the page in code. Everything above the restaurants is placed in the ListView
        /// header so it scrolls together with the list.
        /// </summary>
        private void InitializeComponent()
        {
            MainView = new ContentView { BackgroundColor = Color.White };

            var rootGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // Top bar with menu button and current address
            var topStack = new StackLayout();
            Grid.SetRow(topStack, 0);

            var navigationBar = new CustomNavigationBar();
            Grid.SetRow(navigationBar, 0);
            Grid.SetColumn(navigationBar, 0);
            navigationBar.IsShowTitle = false;
            navigationBar.SetValue(CustomNavigationBar.LeftButtonStyleProperty, CustomNavigationBar.LeftButton.Menu);
            navigationBar.SetValue(CustomNavigationBar.DropShadowColorProperty, Color.Transparent);
            navigationBar.Padding = new Thickness(0, 15);
            navigationBar.IsShowBackButton = true;
            navigationBar.SetBinding(CustomNavigationBar.BackCommandProperty, "CmdBack");
            topStack.Children.Add(navigationBar);

            var addressStack = new ClickableStackLayout
            {
                Spacing = 15,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(50, -53, 0, 0)
            };
            addressStack.SetBinding(ClickableStackLayout.CommandProperty, "CmdSearchLocation");

            var locationIcon = new Image
            {
                Source = "icHomeLocation",
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center
            };
            addressStack.Children.Add(locationIcon);

            var addressLabel = new Label();
            addressLabel.SetBinding(Label.TextProperty, "CurrentAddress");
            addressLabel.SetDynamicResource(VisualElement.StyleProperty, "AddressStyle");
            addressLabel.LineBreakMode = LineBreakMode.TailTruncation;
            addressStack.Children.Add(addressLabel);

            topStack.Children.Add(addressStack);
            rootGrid.Children.Add(topStack);

            // Restaurant list
            LstItem = new ListView(ListViewCachingStrategy.RecycleElementAndDataTemplate)
            {
                IsPullToRefreshEnabled = true
            };
            LstItem.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing");
            LstItem.SetBinding(ListView.RefreshCommandProperty, "CmdRefresh");
            LstItem.SetDynamicResource(ListView.RefreshControlColorProperty, "ThemeColor");
            Grid.SetRow(LstItem, 1);
            LstItem.VerticalOptions = LayoutOptions.FillAndExpand;
            LstItem.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
            LstItem.HasUnevenRows = true;
            LstItem.SelectionMode = ListViewSelectionMode.None;
            LstItem.SeparatorVisibility = SeparatorVisibility.None;
            LstItem.SetBinding(ListView.ItemsSourceProperty, "LstRatedRestaurants");

            var listHeader = new StackLayout { Padding = new Thickness(15, 0) };
            SetSkeletonParent(listHeader);

            var headerContent = new StackLayout
            {
                Margin = new Thickness(0, 15),
                Spacing = 20
            };

            // Search box
            var searchStack = new StackLayout { BackgroundColor = Color.Transparent };
            SetSkeletonParent(searchStack);

            searchView = new Frame();
            searchView.SetDynamicResource(Frame.BorderColorProperty, "NewBorderColor");
            searchView.HasShadow = false;
            searchView.Padding = new Thickness(0);
            searchView.HeightRequest = 45;
            searchView.BackgroundColor = Color.White;
            searchView.VerticalOptions = LayoutOptions.StartAndExpand;
            searchView.CornerRadius = 7;
            searchView.HorizontalOptions = LayoutOptions.FillAndExpand;

            var searchContent = new StackLayout
            {
                Spacing = 15,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(15, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var searchIcon = new Image
            {
                Source = "icNewSearch",
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                WidthRequest = 20
            };
            searchContent.Children.Add(searchIcon);

            SearchText = new CustomEntry();
            SearchText.SetBinding(Entry.TextProperty, "TxtRestSearch");
            SearchText.Placeholder = Translate("Search_Restaurant");
            SearchText.SetDynamicResource(VisualElement.StyleProperty, "SearchBoxNewStyle");
            SearchText.HorizontalOptions = LayoutOptions.FillAndExpand;
            searchContent.Children.Add(SearchText);

            searchView.Content = searchContent;
            searchStack.Children.Add(searchView);
            headerContent.Children.Add(searchStack);

            // Delivery / pickup switch
            var searchTypeGrid = new Grid { ColumnSpacing = 25 };
            SetSkeletonParent(searchTypeGrid);

            var deliveryButton = CreateSearchTypeButton("CmdDelivery", "ISDeliverySelected", "NewBoolToHomeDeliveryIcon", "Delivery_Caps");
            Grid.SetColumn(deliveryButton, 0);
            Grid.SetRow(deliveryButton, 0);
            searchTypeGrid.Children.Add(deliveryButton);

            var pickupButton = CreateSearchTypeButton("CmdPickup", "IsPickUpSelected", "NewBoolToHomeLocationIcon", "Pickup_Caps");
            Grid.SetColumn(pickupButton, 1);
            Grid.SetRow(pickupButton, 0);
            searchTypeGrid.Children.Add(pickupButton);

            headerContent.Children.Add(searchTypeGrid);

            // Banners
            var bannerGrid = new Grid();
            bannerGrid.SetBinding(VisualElement.IsVisibleProperty, "IsShowBannerView");

            indicator = new IndicatorView
            {
                Margin = new Thickness(0, 0, 0, 20),
                HideSingle = true
            };
            indicator.SetBinding(VisualElement.IsVisibleProperty, "IsshowIndicator");
            indicator.IndicatorsShape = IndicatorShape.Circle;
            indicator.IndicatorColor = Color.LightGray;
            indicator.SelectedIndicatorColor = Color.White;
            indicator.IndicatorSize = 10;
            indicator.HorizontalOptions = LayoutOptions.FillAndExpand;
            indicator.VerticalOptions = LayoutOptions.End;

            var bannerCarousel = new CarouselView
            {
                IsBounceEnabled = false,
                HeightRequest = 210
            };
            SetSkeletonParent(bannerCarousel);
            bannerCarousel.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            Grid.SetRow(bannerCarousel, 0);
            bannerCarousel.Margin = new Thickness(-15, 0);
            bannerCarousel.SetBinding(VisualElement.IsVisibleProperty, "IsShowBannerView");
            bannerCarousel.SetBinding(CarouselView.PositionProperty, "CurrentPosition");
            Grid.SetColumn(bannerCarousel, 0);
            bannerCarousel.SetBinding(ItemsView.ItemsSourceProperty, "LstBanner");
            bannerCarousel.IndicatorView = indicator;
            bannerCarousel.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                SnapPointsType = SnapPointsType.MandatorySingle,
                SnapPointsAlignment = SnapPointsAlignment.Center
            };
            bannerCarousel.ItemTemplate = new DataTemplate(LoadBannerTemplate);
            bannerGrid.Children.Add(bannerCarousel);
            bannerGrid.Children.Add(indicator);
            headerContent.Children.Add(bannerGrid);

            // Favourites
            var favouritesTitle = new Label { Text = Translate("FAVOURITES") };
            favouritesTitle.SetDynamicResource(VisualElement.StyleProperty, "NewSearchTitleTextStyle");
            headerContent.Children.Add(favouritesTitle);

            var noFavouritesStack = new StackLayout();
            noFavouritesStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("Isfavourites", converter: GetConverter("BoolToInvert")));
            var noFavouritesLabel = new Label { Text = Translate("No_Favourites_Added") };
            noFavouritesLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchTitleTextStyle");
            noFavouritesLabel.Padding = new Thickness(15, 15);
            noFavouritesStack.Children.Add(noFavouritesLabel);
            headerContent.Children.Add(noFavouritesStack);

            var favouritesGrid = new Grid();
            favouritesGrid.SetBinding(VisualElement.IsVisibleProperty, "Isfavourites");
            favouritesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            LstFav = new CollectionView();
            Grid.SetRow(LstFav, 0);
            LstFav.SetBinding(VisualElement.HeightRequestProperty, "FavHeight");
            LstFav.VerticalOptions = LayoutOptions.StartAndExpand;
            LstFav.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            LstFav.SetBinding(ItemsView.ItemsSourceProperty, "LstFavourite");
            LstFav.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                Span = 1,
                HorizontalItemSpacing = 5
            };
            LstFav.ItemTemplate = new DataTemplate(LoadFavouriteTemplate);
            favouritesGrid.Children.Add(LstFav);
            headerContent.Children.Add(favouritesGrid);

            // Categories
            var shopByTitle = new Label { Text = Translate("Shop_By") };
            shopByTitle.SetDynamicResource(VisualElement.StyleProperty, "NewSearchTitleTextStyle");
            headerContent.Children.Add(shopByTitle);

            var noCategoriesStack = new StackLayout { Margin = new Thickness(5) };
            noCategoriesStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBuisnessCategoryList", converter: GetConverter("BoolToInvert")));
            var noCategoriesLabel = new Label { Text = Translate("No_Categories_Available") };
            noCategoriesLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchTitleTextStyle");
            noCategoriesLabel.Padding = new Thickness(15, 0);
            noCategoriesStack.Children.Add(noCategoriesLabel);
            headerContent.Children.Add(noCategoriesStack);

            CatProduct = new CollectionView();
            CatProduct.SetBinding(VisualElement.IsVisibleProperty, "IsBuisnessCategoryList");
            CatProduct.HeightRequest = 80;
            CatProduct.SetBinding(ItemsView.ItemsSourceProperty, "LstCategoty");
            CatProduct.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            CatProduct.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                Span = 1,
                HorizontalItemSpacing = 5
            };
            CatProduct.ItemTemplate = new DataTemplate(LoadCategoryTemplate);
            headerContent.Children.Add(CatProduct);

            // Nearby
            var nearbyTitle = new Label { Text = Translate("NearBY") };
            nearbyTitle.SetDynamicResource(VisualElement.StyleProperty, "NewSearchTitleTextStyle");
            headerContent.Children.Add(nearbyTitle);

            listHeader.Children.Add(headerContent);
            LstItem.Header = listHeader;
            LstItem.ItemTemplate = new DataTemplate(LoadRestaurantTemplate);
            rootGrid.Children.Add(LstItem);

            MainView.Content = rootGrid;
            Content = MainView;
        }

        /// <summary>
        /// One half of the delivery/pickup switch. The bool at selectedPath drives the background,
        /// icon and text colour through the named converters, so both buttons need the same set of
        /// converters.
        /// </summary>
        private ClickableStackLayout CreateSearchTypeButton(string commandPath, string selectedPath, string iconConverterKey, string textKey)
        {
            var button = new ClickableStackLayout();
            // Shows a loading placeholder over the button while IsBusy is true.
            button.SetBinding(Xamarin.Forms.Skeleton.Skeleton.IsBusyProperty, "IsBusy");
            button.SetDynamicResource(Xamarin.Forms.Skeleton.Skeleton.BackgroundColorProperty, "LoadingColor");
            button.SetBinding(ClickableStackLayout.CommandProperty, commandPath);
            button.HorizontalOptions = LayoutOptions.FillAndExpand;
            button.VerticalOptions = LayoutOptions.CenterAndExpand;

            var background = new PancakeView();
            background.SetBinding(VisualElement.BackgroundColorProperty, new Binding(selectedPath, converter: GetConverter("NewBoolToSearchTypeBGColor")));
            background.Margin = new Thickness(0, 0, 0, 0);
            background.HorizontalOptions = LayoutOptions.FillAndExpand;
            background.Padding = new Thickness(15, 12);
            background.SetValue(PancakeView.CornerRadiusProperty, new CornerRadius(7));

            var content = new StackLayout
            {
                Spacing = 15,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var icon = new Image();
            icon.SetBinding(Image.SourceProperty, new Binding(selectedPath, converter: GetConverter(iconConverterKey)));
            icon.Aspect = Aspect.AspectFit;
            icon.HeightRequest = 18;
            content.Children.Add(icon);

            var label = new Label();
            label.SetDynamicResource(VisualElement.StyleProperty, "NewCategoryBtnStyle");
            label.Text = Translate(textKey);
            label.SetBinding(Label.TextColorProperty, new Binding(selectedPath, converter: GetConverter("NewBoolToSearchTypeTextColor")));
            label.HorizontalTextAlignment = TextAlignment.Center;
            label.HorizontalOptions = LayoutOptions.Center;
            label.VerticalOptions = LayoutOptions.Center;
            content.Children.Add(label);

            background.Content = content;
            button.Children.Add(background);
            return button;
        }

        /// <summary>
        /// Marks the view as a skeleton parent, so its children show placeholders with a fade
        /// animation while IsBusy is true.
        /// </summary>
        private static void SetSkeletonParent(BindableObject view)
        {
            view.SetValue(Xamarin.Forms.Skeleton.Skeleton.IsParentProperty, true);
            view.SetBinding(Xamarin.Forms.Skeleton.Skeleton.IsBusyProperty, "IsBusy");
            view.SetValue(Xamarin.Forms.Skeleton.Skeleton.AnimationProperty, CreateFadeAnimation());
        }

        private static BaseAnimation CreateFadeAnimation()
        {
            var extension = new Xamarin.Forms.Skeleton.DefaultAnimationExtension { Source = AnimationTypes.Fade };
            // The markup extension is used outside XAML, so it gets no service provider.
            return ((IMarkupExtension<BaseAnimation>)extension).ProvideValue(null);
        }

        private static IValueConverter GetConverter(string key)
        {
            // Throws if the key is missing from the application resources or the resource is not
            // an IValueConverter, so the app's resources must be loaded before this page is built.
            return (IValueConverter)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // Resolves the localized text once, when the page is built. It does not follow later
            // language changes.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
