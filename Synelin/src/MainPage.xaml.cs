/*
 * Builds the home screen entirely in code. At the top is a bar with a menu button and a tappable
 * current address. Below it is a pull-to-refresh list of rated restaurants, whose header holds the
 * search box, the delivery/pickup switch, the banner carousel, the favourites row, the category
 * row and the Nearby title. Every control gets its data through bindings to the BindingContext:
 * commands, flags and collections such as LstRatedRestaurants, LstBanner, LstFavourite and
 * LstCategoty. Item templates build one banner, favourite card, category bubble or restaurant cell
 * per item; inside them bindings resolve against the item, and page commands are reached through
 * the BindingContext of the LstItem, LstFav or CatProduct fields. While IsBusy is true, the
 * Xamarin.Forms.Skeleton attached properties turn marked views into fading placeholder blocks.
 */
using System.ComponentModel;
using System;
using Acr.UserDialogs;
using Device = Xamarin.Forms.Device;
using FFImageLoading.Forms;
using ItemsLayout = Xamarin.Forms.ItemsLayout;
using SkeletonView = Xamarin.Forms.Skeleton.Skeleton;
using Splat;
using Synelin.Controls;
using Synelin.Dependencies;
using Synelin.Helpers;
using Synelin.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Synelin
{
    [DesignTimeVisible(true)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// MainView hosts the root grid and becomes the page content; the remaining fields hold
        /// controls created in InitializeComponent.
        /// </summary>
        ContentView MainView;
        ListView LstItem;
        Frame searchView;
        CustomEntry SearchText;
        IndicatorView indicator;
        /// <summary>
        /// LstItem, LstFav and CatProduct also serve as binding sources in the item templates:
        /// inside an item the BindingContext is the item, so page commands are reached as
        /// BindingContext.&lt;command&gt; of one of these lists.
        /// </summary>
        CollectionView LstFav, CatProduct;

        /// <summary>
        /// Only builds the view tree; no BindingContext is assigned here, so every binding stays
        /// empty until one is set on the page.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the tree top-down. Row 0 holds the navigation bar, with the address row pulled up
        /// over it by a -53 top margin and shifted 50 to the right of its left button. Row 1 holds
        /// the restaurant list, whose Header carries every other section so they scroll with the
        /// rows. In the banner grid the indicator is added after the carousel in the same cell, so
        /// it draws over the slides at the bottom. The no-favourites and no-categories messages
        /// bind the same flags as their lists, through BoolToInvert. Templates read LstItem, LstFav
        /// and CatProduct when items are created, so these must be set first.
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
            CatProduct.ItemTemplate = CreateCategoryItemTemplate();
            headerContent.Children.Add(CatProduct);

            // Nearby
            var nearbyTitle = new Label { Text = Translate("NearBY") };
            nearbyTitle.SetDynamicResource(VisualElement.StyleProperty, "NewSearchTitleTextStyle");
            headerContent.Children.Add(nearbyTitle);

            listHeader.Children.Add(headerContent);
            LstItem.Header = listHeader;
            LstItem.ItemTemplate = LoadRestaurantTemplate();
            rootGrid.Children.Add(LstItem);

            MainView.Content = rootGrid;
            Content = MainView;
        }

        /// <summary>
        /// Builds one half of the delivery/pickup switch. commandPath names the command run on tap.
        /// selectedPath names a bool that drives three converters at once: background colour, icon
        /// (through iconConverterKey) and text colour, so one flag flips the whole look. textKey is
        /// a translation key, resolved once at build time rather than bound. For example, the
        /// delivery half binds ISDeliverySelected and uses NewBoolToHomeDeliveryIcon.
        /// </summary>
        private ClickableStackLayout CreateSearchTypeButton(string commandPath, string selectedPath, string iconConverterKey, string textKey)
        {
            var button = new ClickableStackLayout();
            // While IsBusy is true the button is drawn as a block of the LoadingColor resource;
            // searchTypeGrid, marked by SetSkeletonParent, carries the fade animation.
            button.SetBinding(Xamarin.Forms.Skeleton.Skeleton.IsBusyProperty, "IsBusy");
            button.SetDynamicResource(Xamarin.Forms.Skeleton.Skeleton.BackgroundColorProperty, "LoadingColor");
            button.SetBinding(ClickableStackLayout.CommandProperty, commandPath);
            button.HorizontalOptions = LayoutOptions.FillAndExpand;
            button.VerticalOptions = LayoutOptions.CenterAndExpand;

            var background = new PancakeView();
            // GetConverter casts whatever the application resources hold under the key, so each
            // key passed here must name an IValueConverter there.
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
            // The icon source is not a fixed file: the converter chosen by iconConverterKey maps
            // the selected flag to an image.
            icon.SetBinding(Image.SourceProperty, new Binding(selectedPath, converter: GetConverter(iconConverterKey)));
            icon.Aspect = Aspect.AspectFit;
            icon.HeightRequest = 18;
            content.Children.Add(icon);

            var label = new Label();
            label.SetDynamicResource(VisualElement.StyleProperty, "NewCategoryBtnStyle");
            // Assigned as a plain string, so a language change after construction does not update
            // this text.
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
        /// Marks a container as a skeleton parent tied to IsBusy and gives it a fade animation;
        /// InitializeComponent applies it to the list header, search box, switch grid and banner
        /// carousel.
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
            // The markup extension normally used from XAML is invoked directly, with a null
            // service provider since no XAML parser supplies one when building in code.
            return ((IMarkupExtension<BaseAnimation>)extension).ProvideValue(null);
        }

        private static IValueConverter GetConverter(string key)
        {
            // Looks only in Application.Current.Resources, not in the page's own resources; the
            // cast throws InvalidCastException if the entry is not a converter.
            return (IValueConverter)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // Resolves the key through TranslateExtension at call time and returns a plain string,
            // so callers get fixed text rather than a binding.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// A banner's picture.
        /// </summary>
        private Xamarin.Forms.View LoadBannerTemplate()
        {
            // The same loading image serves as the placeholder while downloading and as the
            // fallback on error; DownsampleToViewSize decodes the picture to the view's size
            // instead of its full size.
            CachedImage image = new CachedImage()
            {
                DownsampleToViewSize = true,
                ErrorPlaceholder = ImageSource.FromFile("ic_loading_image"),
                LoadingPlaceholder = ImageSource.FromFile("ic_loading_image"),
                Aspect = Aspect.Fill
            };
            // pictureUrl is read from each banner item in LstBanner.
            image.SetBinding(CachedImage.SourceProperty, "pictureUrl");
            Grid.SetColumn(image, 0);
            Grid.SetRow(image, 0);
            Grid grid = new Grid();
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            grid.VerticalOptions = LayoutOptions.FillAndExpand;
            // IsBusy here is the banner item's property, because the template's BindingContext is
            // the item; when it is true the grid becomes a LoadingColor block.
            grid.SetBinding(Xamarin.Forms.Skeleton.Skeleton.IsBusyProperty, "IsBusy");
            grid.SetDynamicResource(Xamarin.Forms.Skeleton.Skeleton.BackgroundColorProperty, "LoadingColor");
            // The 15-unit side margins put back the inset that the carousel's -15 margin removes,
            // so each slide's card lines up with the other header content.
            grid.Children.Add(new Xamarin.Forms.PancakeView.PancakeView()
            {
                Margin = new Thickness(15, 0, 15, 0),
                Padding = new Thickness(0),
                CornerRadius = 10,
                Content = image
            });

            return grid;
        }


        /// <summary>
        /// Builds one favourite card for LstFav: a 300-wide grid holding the image and details in a
        /// bordered PancakeView, plus an offer badge overlaid in the same cell. It returns object
        /// because DataTemplate takes it as a Func&lt;object&gt;.
        /// </summary>
        private object LoadFavouriteTemplate()
        {
            var grid = new Grid
            {
                Padding = new Thickness(0, 0, 15, 5),
                BackgroundColor = Color.Transparent,
                WidthRequest = 300
            };
            // This grid is its own skeleton parent, so each card fades on its own, keyed on the
            // item's IsBusy.
            grid.SetValue(SkeletonView.IsParentProperty, true);
            grid.SetBinding(SkeletonView.IsBusyProperty, new Binding("IsBusy"));
            var animation = ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension { Source = AnimationTypes.Fade }).ProvideValue(null);
            grid.SetValue(SkeletonView.AnimationProperty, animation);

            var tap = new TapGestureRecognizer();
            // Tapping anywhere on the card runs CmdMerchantSelected of LstItem's BindingContext,
            // with the favourite item as the parameter; the path goes through LstItem because this
            // grid's BindingContext is the item.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CmdMerchantSelected", source: LstItem));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(tap);

            var card = new PancakeView
            {
                Margin = new Thickness(0, 0),
                Border = new Border { Thickness = 1, Color = Color.FromHex("#EAE8E8") }
            };
            // The radius of 25 rounds the card corners; the grid padding of 15 right and 5 bottom
            // spaces the cards in the row.
            card.SetValue(PancakeView.CornerRadiusProperty, new CornerRadius(25));
            card.SetValue(Grid.RowProperty, 0);
            card.SetValue(Grid.ColumnProperty, 0);
            card.SetBinding(SkeletonView.IsBusyProperty, new Binding("IsBusy"));
            card.SetDynamicResource(SkeletonView.BackgroundColorProperty, "LoadingColor");

            var cardContent = new StackLayout { Spacing = 0 };

            var image = new CachedImage
            {
                DownsampleToViewSize = true,
                ErrorPlaceholder = "ic_loading_image",
                LoadingPlaceholder = "ic_loading_image",
                HeightRequest = 136,
                Aspect = Aspect.AspectFill
            };
            // Binds the same image property as the restaurant cell in LoadRestaurantTemplate,
            // shown here at 136 high.
            image.SetBinding(CachedImage.SourceProperty, new Binding("CustcooknRestImageURL"));
            cardContent.Children.Add(image);

            var details = new StackLayout
            {
                Spacing = 7,
                Padding = new Thickness(25, 15, 20, 15)
            };
            details.SetDynamicResource(VisualElement.BackgroundColorProperty, "ActiveBtnColor");

            var header = new StackLayout { Orientation = StackOrientation.Horizontal };

            var titles = new StackLayout { Spacing = 7 };

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, new Binding("cooknRestName"));
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "NewRestNameTextStyle");
            titles.Children.Add(nameLabel);

            // MaxLines 1 keeps a long description from growing the card height.
            var descriptionLabel = new Label { MaxLines = 1 };
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("CustDescription"));
            descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");
            titles.Children.Add(descriptionLabel);

            header.Children.Add(titles);

            var favouriteImage = new ClickableImage
            {
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // The converter comes from FindStaticResource, which checks page resources first;
            // isInFavorite selects the icon.
            favouriteImage.SetBinding(Image.SourceProperty, new Binding("isInFavorite", converter: (IValueConverter)FindStaticResource("BoolToFavouritIcon")));
            // The heart runs CmdwishFav from LstFav's BindingContext, while the restaurant list's
            // heart uses Cmdwish from LstItem, so the two lists report favourite toggles through
            // separate commands.
            favouriteImage.SetBinding(ClickableImage.CommandProperty, new Binding("BindingContext.CmdwishFav", source: LstFav));
            favouriteImage.SetBinding(ClickableImage.CommandParameterProperty, new Binding("."));
            header.Children.Add(favouriteImage);

            details.Children.Add(header);

            var footer = new StackLayout { Orientation = StackOrientation.Horizontal };

            var openTimeLabel = new Label();
            openTimeLabel.SetBinding(Label.TextProperty, new Binding("RestOpenTime"));
            openTimeLabel.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");
            footer.Children.Add(openTimeLabel);

            var ratingContainer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            var ratingRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                IsEnabled = false,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            var ratingView = new RatingView
            {
                Margin = new Thickness(0, 2, 3, 0),
                HorizontalOptions = LayoutOptions.End
            };
            ratingView.SetBinding(RatingView.ValueProperty, new Binding("rating"));
            ratingView.SetValue(RatingView.ColorOffProperty, Color.LightGray);
            // ColorOn follows the ThemeColor resource, so filled stars track the theme; the width
            // here is fixed at 60.
            ratingView.SetDynamicResource(RatingView.ColorOnProperty, "ThemeColor");
            ratingView.SetValue(RatingView.ViewHeightProperty, 25f);
            ratingView.WidthRequest = 60;
            ratingView.Spacing = 4f;
            ratingView.HeightRequest = 12;
            ratingView.VerticalOptions = LayoutOptions.EndAndExpand;
            ratingRow.Children.Add(ratingView);

            var ratingCountLabel = new Label();
            ratingCountLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchSubtitleTextStyle");
            ratingCountLabel.VerticalOptions = LayoutOptions.StartAndExpand;
            ratingCountLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            // Builds the count from three spans so that only the middle one is bound: ratingCount
            // 12 shows as (12).
            var ratingCountText = new FormattedString();
            ratingCountText.Spans.Add(new Span { Text = "(" });
            var ratingCountSpan = new Span();
            ratingCountSpan.SetBinding(Span.TextProperty, new Binding("ratingCount"));
            ratingCountText.Spans.Add(ratingCountSpan);
            ratingCountText.Spans.Add(new Span { Text = ")" });
            ratingCountLabel.FormattedText = ratingCountText;
            ratingRow.Children.Add(ratingCountLabel);

            ratingContainer.Children.Add(ratingRow);
            footer.Children.Add(ratingContainer);
            details.Children.Add(footer);
            cardContent.Children.Add(details);
            card.Content = cardContent;
            grid.Children.Add(card);

            // offerContainer shares row 0 with the card and is added after it, so it draws on top;
            // the 80-unit top margin places the badge over the 136-high image.
            var offerContainer = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 80, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // Visibility is bound on the container, the badge and the label alike, so
            // IsProductOffer false hides the whole stack.
            offerContainer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProductOffer"));
            offerContainer.SetValue(Grid.RowProperty, 0);
            offerContainer.SetBinding(SkeletonView.IsBusyProperty, new Binding("IsBusy"));
            // Hide keeps the badge out of view while the item is busy, instead of turning it into
            // a placeholder block.
            offerContainer.SetValue(SkeletonView.HideProperty, true);

            var offerBadge = new PancakeView();
            offerBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProductOffer"));
            offerBadge.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");
            // CornerRadius(0, 7, 0, 7) rounds only the top-right and bottom-right corners, so the
            // badge is square on its left edge.
            offerBadge.SetValue(PancakeView.CornerRadiusProperty, new CornerRadius(0, 7, 0, 7));

            var offerLabel = new Label
            {
                Margin = new Thickness(10, 5),
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            offerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProductOffer"));
            offerLabel.SetBinding(Label.TextProperty, new Binding("merchantOffer"));
            offerLabel.SetDynamicResource(VisualElement.StyleProperty, "NewDiscountTextStyle");

            offerBadge.Content = offerLabel;
            offerContainer.Children.Add(offerBadge);
            grid.Children.Add(offerContainer);

            return grid;
        }



        /// <summary>
        /// Returns the page's own resource when the key is present there, otherwise the
        /// application's; LoadFavouriteTemplate and the category template use it for their
        /// converters.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds the category bubble for CatProduct: a 55-unit square image rounded by a radius of
        /// 27 to nearly a circle, with the category name beneath. They sit in an 80-high stack that
        /// matches CatProduct's HeightRequest of 80.
        /// </summary>
        private DataTemplate CreateCategoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var stack = new StackLayout
                {
                    Padding = new Thickness(0, 0, 5, 0),
                    HeightRequest = 80
                };
                // Each bubble is its own skeleton parent with a fade, driven by the category
                // item's IsBusy.
                stack.SetValue(Skeleton.IsParentProperty, true);
                stack.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                stack.SetValue(Skeleton.AnimationProperty,
                    ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension { Source = AnimationTypes.Fade }).ProvideValue(null));

                var grid = new Grid();

                var border = new Border { Thickness = 2 };
                // The border colour follows the item's IsSelected through a converter, and the
                // item's BorderDrawingStyle sets how the border is drawn.
                border.SetBinding(Border.ColorProperty,
                    new Binding("IsSelected", converter: (IValueConverter)FindStaticResource("BoolToSelectCategoryBorderColor")));
                border.SetBinding(Border.DrawingStyleProperty, "BorderDrawingStyle");

                var pancake = new PancakeView
                {
                    MinimumHeightRequest = 55,
                    MinimumWidthRequest = 55,
                    HeightRequest = 55,
                    WidthRequest = 55,
                    CornerRadius = 27,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Border = border
                };
                Grid.SetColumn(pancake, 0);
                Grid.SetRow(pancake, 0);
                pancake.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                pancake.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

                var tap = new TapGestureRecognizer();
                // Taps on the bubble run CmdCategorySelect of CatProduct's BindingContext, with
                // the category item as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.CmdCategorySelect", source: CatProduct));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                pancake.GestureRecognizers.Add(tap);

                var image = new CachedImage
                {
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = "ic_loading_image",
                    LoadingPlaceholder = "ic_loading_image",
                    Aspect = Aspect.AspectFill,
                    MinimumWidthRequest = 55,
                    HeightRequest = 55
                };
                image.SetBinding(CachedImage.SourceProperty, "CustpictureThumbnailUrl");

                pancake.Content = image;
                grid.Children.Add(pancake);
                stack.Children.Add(grid);

                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center
                };
                label.SetBinding(Label.TextProperty, "name");
                label.SetDynamicResource(VisualElement.StyleProperty, "NewSignLabelStyle");
                stack.Children.Add(label);

                return stack;
            });
        }

        #region Private Functions.

        /// <summary>
        /// Builds the template of a merchant row in the merchant list.
        /// </summary>
        DataTemplate LoadRestaurantTemplate()
        {
            // Each new cell builds a fresh tree: a bordered card with the image in column 0 and
            // the details in column 1, an offer badge overlaid near the bottom, all wrapped in a
            // tappable ClickableStackLayout inside a ViewCell.
            DataTemplate dataTemplate = new DataTemplate(() =>
            {
                // The placeholder file name goes through FFImageLoading's ImageSourceConverter
                // here, while the other templates assign the string directly; both yield an
                // ImageSource.
                var restaurantImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ic_loading_image") as ImageSource,
                    LoadingPlaceholder = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ic_loading_image") as ImageSource,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 130,
                    WidthRequest = 175,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                restaurantImage.SetBinding(CachedImage.SourceProperty, "CustcooknRestImageURL");
                Grid.SetRow(restaurantImage, 0);
                Grid.SetColumn(restaurantImage, 0);

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "cooknRestName");
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "NewRestNameTextStyle");

                var descriptionLabel = new Label
                {
                    MaxLines = 1
                };
                descriptionLabel.SetBinding(Label.TextProperty, "CustDescription");
                descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");

                var titleLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        nameLabel,
                        descriptionLabel
                    }
                };

                var openTimeLabel = new Label
                {
                    FontSize = 10,
                    VerticalTextAlignment = TextAlignment.Center
                };
                openTimeLabel.SetBinding(Label.TextProperty, "RestOpenTime");
                openTimeLabel.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");

                var ratingView = new RatingView
                {
                    Margin = new Thickness(0, 0, 3, 0),
                    HorizontalOptions = LayoutOptions.End,
                    ColorOff = Color.LightGray,
                    ViewHeight = 25,
                    Spacing = 4,
                    HeightRequest = 12,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                ratingView.SetBinding(RatingView.ValueProperty, "rating");
                ratingView.SetDynamicResource(RatingView.ColorOnProperty, "ThemeColor");
                // The rating width comes from the RatingViewWidth resource, unlike the favourite
                // card's fixed 60.
                ratingView.SetDynamicResource(VisualElement.WidthRequestProperty, "RatingViewWidth");

                var ratingCountSpan = new Span();
                ratingCountSpan.SetBinding(Span.TextProperty, "ratingCount");

                // WidthRequest 20 reserves a narrow slot for the bracketed count; ratingCount 7
                // renders as (7).
                var ratingCountLabel = new Label
                {
                    WidthRequest = 20,
                    MinimumWidthRequest = 20,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span { Text = "(" },
                            ratingCountSpan,
                            new Span { Text = ")" },
                        }
                    },
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                ratingCountLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchSubtitleTextStyle");

                var ratingLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    IsEnabled = false,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Children =
                    {
                        ratingView,
                        ratingCountLabel
                    }
                };

                var ratingContainer = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Children =
                    {
                        ratingLayout
                    }
                };

                var infoLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        openTimeLabel,
                        ratingContainer
                    }
                };

                var distanceLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, 3),
                    FontSize = 10,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.End
                };
                distanceLabel.SetBinding(Label.TextProperty, "distance");
                distanceLabel.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");

                object favouriteConverter;
                // Looks in the page's resources first and then in the application's; if neither
                // holds the key, favouriteConverter stays null and the binding passes isInFavorite
                // through unconverted.
                if (!Resources.TryGetValue("BoolToFavouritIcon", out favouriteConverter))
                    Application.Current.Resources.TryGetValue("BoolToFavouritIcon", out favouriteConverter);

                var favouriteImage = new ClickableImage
                {
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                favouriteImage.SetBinding(Image.SourceProperty, new Binding("isInFavorite", converter: favouriteConverter as IValueConverter));
                // Binds through LstItem because the cell's BindingContext is the restaurant item;
                // the item itself is the command parameter.
                favouriteImage.SetBinding(ClickableImage.CommandProperty, new Binding("BindingContext.Cmdwish", source: LstItem));
                favouriteImage.SetBinding(ClickableImage.CommandParameterProperty, new Binding("."));

                var footerLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        distanceLabel,
                        favouriteImage
                    }
                };

                var detailsLayout = new StackLayout
                {
                    Padding = new Thickness(0, 10, 10, 10),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        titleLayout,
                        infoLayout,
                        footerLayout
                    }
                };
                Grid.SetRow(detailsLayout, 0);
                // The card grid has no column definitions; the image and details are placed by
                // column index 0 and 1, with 10 units between them.
                Grid.SetColumn(detailsLayout, 1);

                var cardGrid = new Grid
                {
                    Padding = new Thickness(0),
                    ColumnSpacing = 10,
                    RowSpacing = 0,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        restaurantImage,
                        detailsLayout
                    }
                };

                // The string 10 converts to a uniform radius of 10 on every corner, and RGB
                // 234,232,232 is the same border colour as the favourite card's hex value.
                var card = new Xamarin.Forms.PancakeView.PancakeView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    BackgroundColor = Color.White,
                    CornerRadius = (Xamarin.Forms.CornerRadius)new Xamarin.Forms.CornerRadiusTypeConverter().ConvertFromInvariantString("10"),
                    Padding = new Thickness(0),
                    Border = new Xamarin.Forms.PancakeView.Border
                    {
                        Thickness = 1,
                        Color = Color.FromRgb(234, 232, 232)
                    },
                    Content = cardGrid
                };
                Grid.SetRow(card, 0);
                Grid.SetColumn(card, 0);
                card.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                card.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

                var offerLabel = new Label
                {
                    FontSize = 10,
                    Margin = new Thickness(10, 5),
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                offerLabel.SetBinding(VisualElement.IsVisibleProperty, "IsProductOffer");
                offerLabel.SetBinding(Label.TextProperty, "merchantOffer");
                offerLabel.SetDynamicResource(VisualElement.StyleProperty, "NewDiscountTextStyle");

                // 0,7,0,7 parses as top-left 0, top-right 7, bottom-left 0, bottom-right 7, the
                // same shape as the favourite badge.
                var offerView = new Xamarin.Forms.PancakeView.PancakeView
                {
                    CornerRadius = (Xamarin.Forms.CornerRadius)new Xamarin.Forms.CornerRadiusTypeConverter().ConvertFromInvariantString("0,7,0,7"),
                    Content = offerLabel
                };
                offerView.SetBinding(VisualElement.IsVisibleProperty, "IsProductOffer");
                offerView.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");

                // Added after the card in the same grid cell, so it overlays the card;
                // EndAndExpand with a 20-unit bottom margin keeps the badge near the card's
                // bottom, and Hide removes it during loading.
                var offerLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 0, 0, 20),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Children =
                    {
                        offerView
                    }
                };
                Grid.SetRow(offerLayout, 0);
                offerLayout.SetBinding(VisualElement.IsVisibleProperty, "IsProductOffer");
                offerLayout.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                offerLayout.SetValue(Skeleton.HideProperty, true);

                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(15, 0, 15, 10),
                    Children =
                    {
                        card,
                        offerLayout
                    }
                };
                Grid.SetRow(grid, 0);
                Grid.SetColumn(grid, 0);
                // The outer grid is the skeleton parent for its card and offer layout, fading them
                // while the item's IsBusy is true.
                grid.SetValue(Skeleton.IsParentProperty, true);
                grid.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                grid.SetValue(Skeleton.AnimationProperty, ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension
                {
                    Source = AnimationTypes.Fade
                }).ProvideValue(null));

                var layout = new ClickableStackLayout
                {
                    Children =
                    {
                        grid
                    }
                };
                // A tap anywhere on the row runs CmdMerchantSelected of LstItem's BindingContext
                // with the restaurant item, the same command the favourite cards use.
                layout.SetBinding(ClickableStackLayout.CommandProperty, new Binding("BindingContext.CmdMerchantSelected", source: LstItem));
                layout.SetBinding(ClickableStackLayout.CommandParameterProperty, new Binding("."));

                // ListView templates must produce a Cell, so the layout is wrapped in a ViewCell.
                return new ViewCell
                {
                    View = layout
                };
            });
            // Built once in InitializeComponent; the lambda runs each time the list needs a new
            // cell.
            return dataTemplate;
        }
        #endregion
    }
}
