/*
 * Builds the home screen entirely in code and binds it to a HomePageViewModel taken from Splat's
 * locator. The constructor builds the view tree, resolves the view model, hooks the view model's
 * event to open or close the side menu on the owning CustomTabbarPage, and wires the search box's
 * Completed event. A host calls ConvertToView to get MainView with the view model as its
 * BindingContext, and Refresh to reload data. Refresh fetches banners and categories only while
 * they are missing, reloads favourites and top-rated restaurants on every call through APICall,
 * and may trigger one version check. The item templates for banners, merchant cards, categories
 * and nearby restaurants read their commands from the BindingContext of LstItem, LstFav or
 * CatProduct, so those lists must already exist and carry the view model when a template runs.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System;
using FFImageLoading.Forms;
using Splat;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.Service.Abstractions;
using Synelin.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Synelin.View.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPageBase<HomePageViewModel>
    {
        /// <summary>
        /// Set from the Splat locator in the constructor. APICall falls back to the page's
        /// BindingContext only when this is still null.
        /// </summary>
        private HomePageViewModel viewModel;
        public ContentView MyView;
        /// <summary>
        /// The tab host whose side menu this page opens and closes when the view model raises
        /// OnSendToXamlEvent.
        /// </summary>
        private CustomTabbarPage customTabbarPage;
        ContentView MainView;
        /// <summary>
        /// Created in InitializeComponent and used as the binding source for the row and favourite
        /// commands in the restaurant template, so it must exist before any template runs.
        /// </summary>
        ListView LstItem;
        Frame searchView;
        CustomEntry SearchText;
        IndicatorView indicator;
        /// <summary>
        /// LstFav is the command source for the favourite icon on merchant cards, and CatProduct is
        /// the command source for category taps.
        /// </summary>
        CollectionView LstFav, CatProduct;
        public HomePage(CustomTabbarPage customTabbarPage)
        {
            // Must run first, because SearchText and the other controls used below are only
            // created inside it.
            InitializeComponent();
            SetValue(NavigationPage.HasNavigationBarProperty, false);
            // The service is resolved here, not taken from BindingContext, so the page works with
            // whatever instance the locator is set up to return.
            this.viewModel = Splat.Locator.Current.GetService<HomePageViewModel>();
            // The view model signals the page through this event, and the handler turns each
            // signal into a side-menu open or close.
            this.viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
            this.customTabbarPage = customTabbarPage;
            // Completed fires when the user confirms input on the keyboard, which starts the
            // search in RestSearchText_Completed.
            SearchText.Completed += RestSearchText_Completed;

        }

        /// <summary>
        /// The value argument is ignored. Each event toggles the side menu according to the shared
        /// open flag.
        /// </summary>
        void ViewModel_OnSendToXamlEvent(int value)
        {
            if (CustomTabbarPage.IsSideMenuOpen)
            {
                // Each close passes 0 to CloseAnimation, whatever value the event carried.
                customTabbarPage.CloseAnimation(0);
            }
            else
            {
                customTabbarPage.OpenAnimation();
            }
        }

        /// <summary>
        /// Hands the built content to a host instead of showing the page itself. Every binding in
        /// MainView and its templates resolves against the view model assigned here.
        /// </summary>
        public ContentView ConvertToView()
        {
            // Forces a layout pass on the content before it is returned and placed by the host.
            MainView.ForceLayout();
            // The lists inside MainView inherit this context, which lets the templates'
            // "BindingContext.Cmd..." paths reach the view model's commands.
            MainView.BindingContext = viewModel;
            return MainView;
        }

        /// <summary>
        /// Reloads data each time the host shows the home screen again.
        /// </summary>
        public void Refresh()
        {
            // Drops focus from the search box, so the keyboard from an earlier search does not
            // stay open.
            SearchText.Unfocus();
            // Banners and categories load only until available, while APICall reloads favourites
            // and top-rated lists on every refresh.
            if (!viewModel.IsBannerAvailable)
            {
                // Once IsBannerAvailable becomes true, later refreshes skip this request.
                viewModel.GetBanners();
            }
            if (!viewModel.IsBuisnessCategoryAvailable)
            {
                // The category type follows the delivery selection.
                viewModel.GetBuisnessCategory(viewModel.ISDeliverySelected ? RestaurantType.Delivery : RestaurantType.TakeAway);
            }
            // Favourites and top-rated restaurants are always fetched again, unlike the banners
            // and categories above.
            APICall();
            // Resets the bound search text, so each refresh starts with no query.
            viewModel.TxtRestSearch = "";
            try
            {
                // AppData.IsAppUpdatedShowed is static state outside this page, so once it is set,
                // later refreshes and other HomePage instances skip the check as well.
                if (!Synelin.Helpers.AppData.IsAppUpdatedShowed)
                {
                    // The flag is set before the versions are read, so the update check runs at
                    // most once per flag lifetime, even when parsing throws.
                    Synelin.Helpers.AppData.IsAppUpdatedShowed = true;
                    // Read from the shared Settings.VersionInfo, which holds the version reported
                    // by the server.
                    double appApiVersion = Convert.ToDouble(Synelin.Helpers.Settings.VersionInfo.apiVersion);
                    // Both versions must parse as one number in the current culture. A string with
                    // several dot-separated parts throws, and the catch below skips the prompt.
                    double currentAppVersion = Convert.ToDouble(DependencyService.Get<Abstractions.IDeviceService>().AppVersion);
                    // For example, with a dot as the decimal separator, an apiVersion of "2.1"
                    // against an installed "2.0" calls VersionCheck only when checkVersionUpdate
                    // is also true. Equal versions never prompt.
                    if (appApiVersion > currentAppVersion && Synelin.Helpers.Settings.VersionInfo.checkVersionUpdate)
                    {
                        viewModel.VersionCheck();
                    }
                }

            }
            catch(Exception)
            {

            }

        }
        /// <summary>
        /// Favourites are requested for every restaurant type, while top-rated restaurants follow
        /// the current delivery or pickup choice.
        /// </summary>
        public void APICall()
        {
            // The as-cast leaves viewModel null when BindingContext is some other type, and the
            // calls below then throw.
            if (viewModel == null)
            {
                viewModel = BindingContext as HomePageViewModel;
            }
            viewModel.GetFavouriteListAPI(RestaurantType.All);
            viewModel.GetTopRatedRestaurantsAPI(viewModel.ISDeliverySelected ? RestaurantType.Delivery : RestaurantType.TakeAway);
        }

        /// <summary>
        /// Runs when the user submits the search box from the keyboard.
        /// </summary>
        private void RestSearchText_Completed(object sender, EventArgs e)
        {
            // Hides the keyboard before the search command navigates or reloads.
            SearchText.Unfocus();
            // Empty search text never runs the search command.
            if(!string.IsNullOrEmpty(viewModel.TxtRestSearch))
            {
                // The command receives no parameter, so the query it uses comes from the view
                // model's own TxtRestSearch, kept in step with the box through the binding.
                viewModel.CmdRestaurantSearch.Execute(null);
            }
        }

        /// <summary>
        /// The body is empty, so disposing the page releases nothing here.
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// Builds the page in code; named controls are registered so lookups by name and StyleId
        /// resolve to them.
        /// </summary>
        private void InitializeComponent()
        {
            MainView = new ContentView ();
            LstItem = new ListView (ListViewCachingStrategy.RecycleElementAndDataTemplate);
            searchView = new Frame ();
            SearchText = new CustomEntry ();
            indicator = new IndicatorView ();
            LstFav = new CollectionView ();
            CatProduct = new CollectionView ();

            INameScope nameScope = NameScope.GetNameScope (this) ?? new NameScope ();
            NameScope.SetNameScope (this, nameScope);
            void RegisterName (string name, Element element)
            {
                nameScope.RegisterName (name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }
            RegisterName ("MainView", MainView);
            RegisterName ("LstItem", LstItem);
            RegisterName ("searchView", searchView);
            RegisterName ("SearchText", SearchText);
            RegisterName ("indicator", indicator);
            RegisterName ("LstFav", LstFav);
            RegisterName ("CatProduct", CatProduct);

            string Translate (string key) => (string)new TranslateExtension () { Text = key }.ProvideValue (null);
            IValueConverter Converter (string key) => (IValueConverter)Application.Current.Resources [key];
            BaseAnimation BeatAnimation () => ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension () { Source = AnimationTypes.Beat }).ProvideValue (null);

            MainView.SetValue (VisualElement.BackgroundColorProperty, Color.White);

            var mainGrid = new Grid ();
            mainGrid.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            mainGrid.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            mainGrid.RowDefinitions.Add (new RowDefinition () { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add (new RowDefinition () { Height = new GridLength (1, GridUnitType.Star) });

            var topBar = new StackLayout ();
            topBar.SetValue (Grid.RowProperty, 0);
            var navigationBar = new CustomNavigationBar ();
            navigationBar.SetValue (Grid.RowProperty, 0);
            navigationBar.SetValue (Grid.ColumnProperty, 0);
            navigationBar.IsShowTitle = false;
            navigationBar.SetValue (CustomNavigationBar.LeftButtonStyleProperty, CustomNavigationBar.LeftButton.Menu);
            navigationBar.SetValue (CustomNavigationBar.DropShadowColorProperty, Color.Transparent);
            navigationBar.SetValue (Xamarin.Forms.Layout.PaddingProperty, new Thickness (0, 15));
            navigationBar.IsShowBackButton = true;
            navigationBar.SetBinding (CustomNavigationBar.BackCommandProperty, new Binding ("CmdBack"));
            topBar.Children.Add (navigationBar);
            var locationButton = new ClickableStackLayout ();
            locationButton.SetValue (StackLayout.SpacingProperty, 15.0);
            locationButton.SetBinding (ClickableStackLayout.CommandProperty, new Binding ("CmdSearchLocation"));
            locationButton.SetValue (StackLayout.OrientationProperty, StackOrientation.Horizontal);
            locationButton.SetValue (Xamarin.Forms.View.MarginProperty, new Thickness (50, -53, 0, 0));
            var locationIcon = new Image ();
            locationIcon.SetValue (Image.SourceProperty, new Xamarin.Forms.ImageSourceConverter ().ConvertFromInvariantString ("icHomeLocation"));
            locationIcon.SetValue (Image.AspectProperty, Aspect.AspectFit);
            locationIcon.SetValue (VisualElement.HeightRequestProperty, 20.0);
            locationIcon.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.Center);
            locationButton.Children.Add (locationIcon);
            var addressLabel = new Label ();
            addressLabel.SetBinding (Label.TextProperty, new Binding ("CurrentAddress"));
            addressLabel.SetDynamicResource (VisualElement.StyleProperty, "AddressStyle");
            addressLabel.SetValue (Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
            locationButton.Children.Add (addressLabel);
            topBar.Children.Add (locationButton);
            mainGrid.Children.Add (topBar);

            LstItem.SetValue (ListView.IsPullToRefreshEnabledProperty, true);
            LstItem.SetBinding (ListView.IsRefreshingProperty, new Binding ("IsRefreshing"));
            LstItem.SetBinding (ListView.RefreshCommandProperty, new Binding ("CmdRefresh"));
            LstItem.SetDynamicResource (ListView.RefreshControlColorProperty, "ThemeColor");
            LstItem.SetValue (Grid.RowProperty, 1);
            LstItem.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            LstItem.SetValue (ListView.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Never);
            LstItem.SetValue (ListView.HasUnevenRowsProperty, true);
            LstItem.SetValue (ListView.SelectionModeProperty, ListViewSelectionMode.None);
            LstItem.SetValue (ListView.SeparatorVisibilityProperty, SeparatorVisibility.None);
            LstItem.SetBinding (ListView.ItemsSourceProperty, new Binding ("LstRatedRestaurants"));

            var header = new StackLayout ();
            header.SetValue (Xamarin.Forms.Layout.PaddingProperty, new Thickness (15, 0));
            header.SetValue (Skeleton.IsParentProperty, true);
            header.SetBinding (Skeleton.IsBusyProperty, new Binding ("IsBusy"));
            header.SetValue (Skeleton.AnimationProperty, BeatAnimation ());

            var headerContent = new StackLayout ();
            headerContent.SetValue (Xamarin.Forms.View.MarginProperty, new Thickness (0, 15));
            headerContent.SetValue (StackLayout.SpacingProperty, 20.0);

            var searchContainer = new StackLayout ();
            searchContainer.SetValue (VisualElement.BackgroundColorProperty, Color.Transparent);
            searchContainer.SetValue (Skeleton.IsParentProperty, true);
            searchContainer.SetBinding (Skeleton.IsBusyProperty, new Binding ("IsBusy"));
            searchContainer.SetValue (Skeleton.AnimationProperty, BeatAnimation ());
            searchView.SetDynamicResource (Frame.BorderColorProperty, "NewBorderColor");
            searchView.SetValue (Frame.HasShadowProperty, false);
            searchView.SetValue (Xamarin.Forms.Layout.PaddingProperty, new Thickness (0));
            searchView.SetValue (VisualElement.HeightRequestProperty, 45.0);
            searchView.SetValue (VisualElement.BackgroundColorProperty, Color.White);
            searchView.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.StartAndExpand);
            searchView.SetValue (Frame.CornerRadiusProperty, 7f);
            searchView.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            var searchRow = new StackLayout ();
            searchRow.SetValue (StackLayout.SpacingProperty, 15.0);
            searchRow.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.Center);
            searchRow.SetValue (Xamarin.Forms.Layout.PaddingProperty, new Thickness (15, 0));
            searchRow.SetValue (StackLayout.OrientationProperty, StackOrientation.Horizontal);
            searchRow.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            var searchIcon = new Image ();
            searchIcon.SetValue (Image.SourceProperty, new Xamarin.Forms.ImageSourceConverter ().ConvertFromInvariantString ("icNewSearch"));
            searchIcon.SetValue (Image.AspectProperty, Aspect.AspectFit);
            searchIcon.SetValue (VisualElement.HeightRequestProperty, 20.0);
            searchIcon.SetValue (VisualElement.WidthRequestProperty, 20.0);
            searchRow.Children.Add (searchIcon);
            SearchText.SetBinding (Entry.TextProperty, new Binding ("TxtRestSearch"));
            SearchText.Placeholder = Translate ("Search_Restaurant");
            SearchText.SetDynamicResource (VisualElement.StyleProperty, "SearchBoxNewStyle");
            SearchText.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            searchRow.Children.Add (SearchText);
            searchView.SetValue (ContentView.ContentProperty, searchRow);
            searchContainer.Children.Add (searchView);
            headerContent.Children.Add (searchContainer);

            var orderTypeGrid = new Grid ();
            orderTypeGrid.SetValue (Grid.ColumnSpacingProperty, 25.0);
            orderTypeGrid.SetValue (Skeleton.IsParentProperty, true);
            orderTypeGrid.SetBinding (Skeleton.IsBusyProperty, new Binding ("IsBusy"));
            orderTypeGrid.SetValue (Skeleton.AnimationProperty, BeatAnimation ());

            var CmdDelivery = new ClickableStackLayout ();
            CmdDelivery.SetValue (Grid.ColumnProperty, 0);
            CmdDelivery.SetValue (Grid.RowProperty, 0);
            CmdDelivery.SetBinding (Skeleton.IsBusyProperty, new Binding ("IsBusy"));
            CmdDelivery.SetDynamicResource (Skeleton.BackgroundColorProperty, "LoadingColor");
            CmdDelivery.SetBinding (ClickableStackLayout.CommandProperty, new Binding ("CmdDelivery"));
            CmdDelivery.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            CmdDelivery.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            var deliveryPanel = new Xamarin.Forms.PancakeView.PancakeView ();
            deliveryPanel.SetBinding (VisualElement.BackgroundColorProperty, new Binding ("ISDeliverySelected", converter: Converter ("NewBoolToSearchTypeBGColor")));
            deliveryPanel.SetValue (Xamarin.Forms.View.MarginProperty, new Thickness (0, 0, 0, 0));
            deliveryPanel.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            deliveryPanel.SetValue (Xamarin.Forms.Layout.PaddingProperty, new Thickness (15, 12));
            deliveryPanel.SetValue (Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, new CornerRadius (7));
            var deliveryRow = new StackLayout ();
            deliveryRow.SetValue (StackLayout.SpacingProperty, 15.0);
            deliveryRow.SetValue (StackLayout.OrientationProperty, StackOrientation.Horizontal);
            deliveryRow.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
            var deliveryIcon = new Image ();
            deliveryIcon.SetBinding (Image.SourceProperty, new Binding ("ISDeliverySelected", converter: Converter ("NewBoolToHomeDeliveryIcon")));
            deliveryIcon.SetValue (Image.AspectProperty, Aspect.AspectFit);
            deliveryIcon.SetValue (VisualElement.HeightRequestProperty, 18.0);
            deliveryRow.Children.Add (deliveryIcon);
            var deliveryLabel = new Label ();
            deliveryLabel.SetDynamicResource (VisualElement.StyleProperty, "NewCategoryBtnStyle");
            deliveryLabel.Text = Translate ("Delivery_Caps");
            deliveryLabel.SetBinding (Label.TextColorProperty, new Binding ("ISDeliverySelected", converter: Converter ("NewBoolToSearchTypeTextColor")));
            deliveryLabel.SetValue (Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
            deliveryLabel.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.Center);
            deliveryLabel.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.Center);
            deliveryRow.Children.Add (deliveryLabel);
            deliveryPanel.SetValue (ContentView.ContentProperty, deliveryRow);
            CmdDelivery.Children.Add (deliveryPanel);
            orderTypeGrid.Children.Add (CmdDelivery);

            var CmdPickup = new ClickableStackLayout ();
            CmdPickup.SetValue (Grid.ColumnProperty, 1);
            CmdPickup.SetValue (Grid.RowProperty, 0);
            CmdPickup.SetBinding (Skeleton.IsBusyProperty, new Binding ("IsBusy"));
            CmdPickup.SetDynamicResource (Skeleton.BackgroundColorProperty, "LoadingColor");
            CmdPickup.SetBinding (ClickableStackLayout.CommandProperty, new Binding ("CmdPickup"));
            CmdPickup.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            CmdPickup.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            var pickupPanel = new Xamarin.Forms.PancakeView.PancakeView ();
            pickupPanel.SetBinding (VisualElement.BackgroundColorProperty, new Binding ("IsPickUpSelected", converter: Converter ("NewBoolToSearchTypeBGColor")));
            pickupPanel.SetValue (Xamarin.Forms.View.MarginProperty, new Thickness (0, 0, 0, 0));
            pickupPanel.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            pickupPanel.SetValue (Xamarin.Forms.Layout.PaddingProperty, new Thickness (15, 12));
            pickupPanel.SetValue (Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, new CornerRadius (7));
            var pickupRow = new StackLayout ();
            pickupRow.SetValue (StackLayout.SpacingProperty, 15.0);
            pickupRow.SetValue (StackLayout.OrientationProperty, StackOrientation.Horizontal);
            pickupRow.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
            var pickupIcon = new Image ();
            pickupIcon.SetBinding (Image.SourceProperty, new Binding ("IsPickUpSelected", converter: Converter ("NewBoolToHomeLocationIcon")));
            pickupIcon.SetValue (Image.AspectProperty, Aspect.AspectFit);
            pickupIcon.SetValue (VisualElement.HeightRequestProperty, 18.0);
            pickupRow.Children.Add (pickupIcon);
            var pickupLabel = new Label ();
            pickupLabel.Text = Translate ("Pickup_Caps");
            pickupLabel.SetBinding (Label.TextColorProperty, new Binding ("IsPickUpSelected", converter: Converter ("NewBoolToSearchTypeTextColor")));
            pickupLabel.SetDynamicResource (VisualElement.StyleProperty, "NewCategoryBtnStyle");
            pickupLabel.SetValue (Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
            pickupLabel.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.Center);
            pickupLabel.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.Center);
            pickupRow.Children.Add (pickupLabel);
            pickupPanel.SetValue (ContentView.ContentProperty, pickupRow);
            CmdPickup.Children.Add (pickupPanel);
            orderTypeGrid.Children.Add (CmdPickup);
            headerContent.Children.Add (orderTypeGrid);

            var bannerGrid = new Grid ();
            bannerGrid.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsShowBannerView"));
            var bannerCarousel = new CarouselView ();
            bannerCarousel.SetValue (CarouselView.IsBounceEnabledProperty, false);
            bannerCarousel.SetValue (VisualElement.HeightRequestProperty, 210.0);
            bannerCarousel.SetValue (Skeleton.IsParentProperty, true);
            bannerCarousel.SetBinding (Skeleton.IsBusyProperty, new Binding ("IsBusy"));
            bannerCarousel.SetValue (Skeleton.AnimationProperty, BeatAnimation ());
            bannerCarousel.SetValue (ItemsView.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Never);
            bannerCarousel.SetValue (Grid.RowProperty, 0);
            bannerCarousel.SetValue (Xamarin.Forms.View.MarginProperty, new Thickness (-15, 0));
            bannerCarousel.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsShowBannerView"));
            bannerCarousel.SetBinding (CarouselView.PositionProperty, new Binding ("CurrentPosition"));
            bannerCarousel.SetValue (Grid.ColumnProperty, 0);
            bannerCarousel.SetBinding (ItemsView.ItemsSourceProperty, new Binding ("LstBanner"));
            bannerCarousel.IndicatorView = indicator;
            var bannerLayout = new LinearItemsLayout (ItemsLayoutOrientation.Horizontal);
            bannerLayout.SetValue (ItemsLayout.SnapPointsTypeProperty, SnapPointsType.MandatorySingle);
            bannerLayout.SetValue (ItemsLayout.SnapPointsAlignmentProperty, SnapPointsAlignment.Center);
            bannerCarousel.SetValue (CarouselView.ItemsLayoutProperty, bannerLayout);
            bannerCarousel.SetValue(ItemsView.ItemTemplateProperty, PictureItemTemplate);
            bannerGrid.Children.Add (bannerCarousel);
            indicator.SetValue (Xamarin.Forms.View.MarginProperty, new Thickness (0, 0, 0, 20));
            indicator.SetValue (IndicatorView.HideSingleProperty, true);
            indicator.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsshowIndicator"));
            indicator.SetValue (IndicatorView.IndicatorsShapeProperty, IndicatorShape.Circle);
            indicator.SetValue (IndicatorView.IndicatorColorProperty, Color.LightGray);
            indicator.SetValue (IndicatorView.SelectedIndicatorColorProperty, Color.White);
            indicator.SetValue (IndicatorView.IndicatorSizeProperty, 10.0);
            indicator.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            indicator.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.End);
            bannerGrid.Children.Add (indicator);
            headerContent.Children.Add (bannerGrid);

            var favouritesTitle = new Label ();
            favouritesTitle.Text = Translate ("FAVOURITES");
            favouritesTitle.SetDynamicResource (VisualElement.StyleProperty, "NewSearchTitleTextStyle");
            headerContent.Children.Add (favouritesTitle);

            var noFavourites = new StackLayout ();
            noFavourites.SetBinding (VisualElement.IsVisibleProperty, new Binding ("Isfavourites", converter: Converter ("BoolToInvert")));
            var noFavouritesLabel = new Label ();
            noFavouritesLabel.Text = Translate ("No_Favourites_Added");
            noFavouritesLabel.SetDynamicResource (VisualElement.StyleProperty, "SearchTitleTextStyle");
            noFavouritesLabel.SetValue (Label.PaddingProperty, new Thickness (15, 15));
            noFavourites.Children.Add (noFavouritesLabel);
            headerContent.Children.Add (noFavourites);

            var favouritesGrid = new Grid ();
            favouritesGrid.SetBinding (VisualElement.IsVisibleProperty, new Binding ("Isfavourites"));
            favouritesGrid.RowDefinitions.Add (new RowDefinition () { Height = new GridLength (1, GridUnitType.Star) });
            LstFav.SetValue (Grid.RowProperty, 0);
            LstFav.SetBinding (VisualElement.HeightRequestProperty, new Binding ("FavHeight"));
            LstFav.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.StartAndExpand);
            LstFav.SetValue (ItemsView.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Never);
            LstFav.SetBinding (ItemsView.ItemsSourceProperty, new Binding ("LstFavourite"));
            var layoutGridFav = new GridItemsLayout (ItemsLayoutOrientation.Horizontal);
            layoutGridFav.SetValue (GridItemsLayout.SpanProperty, 1);
            layoutGridFav.SetValue (GridItemsLayout.HorizontalItemSpacingProperty, 5.0);
            LstFav.SetValue (StructuredItemsView.ItemsLayoutProperty, layoutGridFav);
            LstFav.SetValue(ItemsView.ItemTemplateProperty, MerchantItemTemplate);
            favouritesGrid.Children.Add (LstFav);
            headerContent.Children.Add (favouritesGrid);

            var shopByTitle = new Label ();
            shopByTitle.Text = Translate ("Shop_By");
            shopByTitle.SetDynamicResource (VisualElement.StyleProperty, "NewSearchTitleTextStyle");
            headerContent.Children.Add (shopByTitle);

            var noCategories = new StackLayout ();
            noCategories.SetValue (Xamarin.Forms.View.MarginProperty, new Thickness (5));
            noCategories.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsBuisnessCategoryList", converter: Converter ("BoolToInvert")));
            var noCategoriesLabel = new Label ();
            noCategoriesLabel.Text = Translate ("No_Categories_Available");
            noCategoriesLabel.SetDynamicResource (VisualElement.StyleProperty, "SearchTitleTextStyle");
            noCategoriesLabel.SetValue (Label.PaddingProperty, new Thickness (15, 0));
            noCategories.Children.Add (noCategoriesLabel);
            headerContent.Children.Add (noCategories);

            CatProduct.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsBuisnessCategoryList"));
            CatProduct.SetValue (VisualElement.HeightRequestProperty, 80.0);
            CatProduct.SetBinding (ItemsView.ItemsSourceProperty, new Binding ("LstCategoty"));
            CatProduct.SetValue (ItemsView.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Never);
            var categoryLayout = new GridItemsLayout (ItemsLayoutOrientation.Horizontal);
            categoryLayout.SetValue (GridItemsLayout.SpanProperty, 1);
            categoryLayout.SetValue (GridItemsLayout.HorizontalItemSpacingProperty, 5.0);
            CatProduct.SetValue (StructuredItemsView.ItemsLayoutProperty, categoryLayout);
            CatProduct.SetValue(ItemsView.ItemTemplateProperty, new DataTemplate(LoadCategoryTemplate));
            headerContent.Children.Add (CatProduct);

            var nearByTitle = new Label ();
            nearByTitle.Text = Translate ("NearBY");
            nearByTitle.SetDynamicResource (VisualElement.StyleProperty, "NewSearchTitleTextStyle");
            headerContent.Children.Add (nearByTitle);

            header.Children.Add (headerContent);
            LstItem.SetValue (ListView.HeaderProperty, header);
            LstItem.ItemTemplate = CreateRestaurantItemTemplate();
            mainGrid.Children.Add (LstItem);
            MainView.SetValue (ContentView.ContentProperty, mainGrid);
            this.SetValue (ContentPage.ContentProperty, MainView);
        }

        /// <summary>
        /// One static template is shared by every list using it; each item gets a fresh Grid from
        /// this factory, so no view instance is reused across items.
        /// </summary>
        private static readonly DataTemplate PictureItemTemplate = new DataTemplate(() =>
        {
            // Each call of the factory makes a new grid for one banner.
            var main = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Binds to each item's IsBusy; while true, the Skeleton shimmer covers the tile.
            main.SetBinding(Xamarin.Forms.Skeleton.Skeleton.IsBusyProperty, "IsBusy");
            // Dynamic resource, so a theme change updates LoadingColor on existing tiles.
            main.SetDynamicResource(Xamarin.Forms.Skeleton.Skeleton.BackgroundColorProperty, "LoadingColor");

            // Downsampling to view size keeps decoded bitmaps small for list scrolling.
            var fav = new CachedImage() { ErrorPlaceholder = "ic_loading_image", LoadingPlaceholder = "ic_loading_image", DownsampleToViewSize = true };
            // The banner image comes from each banner item's pictureUrl.
            fav.SetBinding(CachedImage.SourceProperty, "pictureUrl");
            fav.SetValue(Grid.RowProperty, 0);
            fav.SetValue(Grid.ColumnProperty, 0);
            // Fill stretches the image to the tile's exact size and ignores its aspect ratio, so
            // the banner always covers the whole tile.
            fav.Aspect = Aspect.Fill;

            // The carousel has a -15 horizontal margin against the header's 15 padding, which lets
            // it reach the screen edges. The 15 margin here pulls each rounded banner back in line
            // with the other content. The 10 corner radius clips the image to rounded corners.
            var pv = new PancakeView { Margin = new Thickness(15, 0), Padding = new Thickness(0), CornerRadius = new CornerRadius(10) };

            pv.Content = fav;
            main.Children.Add(pv);

            return main;
        });

        /// <summary>
        /// async void is required to match the overridden signature, so exceptions after the first
        /// await are not returned to the caller.
        /// </summary>
        protected override async void OnAppearing()
        {
            // A short yield before starting the scroll task, so the page begins appearing first.
            await Task.Delay(10);
            // Deliberately not awaited, so base.OnAppearing runs without waiting for the scroll
            // delay.
            _ = checkAny();
            // Runs after the 10 ms delay, not at the start of the override.
            base.OnAppearing();
        }

        #region Methods

        /// <summary>
        /// Runs in the background each time the page appears. The name is kept as it stands.
        /// </summary>
        async Task checkAny()
        {
            // The delay gives the list time to receive its items before scrolling.
            await Task.Delay(100);

            // Scrolling to the second item and then back to the first forces the list to lay out
            // and realise the first cards; with fewer than two items the first call has no target.
            LstItem.ScrollTo(1, position: ScrollToPosition.Center, animated: true);
            // The second call leaves the list showing its first row, so the visible result is the
            // top of the list.
            LstItem.ScrollTo(0, position: ScrollToPosition.Center, animated: true);

        }

        // Card shown for each merchant in the home lists.
        DataTemplate MerchantItemTemplate => new DataTemplate(CreateMerchantItem);

        /// <summary>
        /// Builds one merchant card. Every binding path is read from the item bound to the card,
        /// except the two commands, which come from the lists.
        /// </summary>
        Grid CreateMerchantItem()
        {
            // A fixed width of 300 gives every card in the horizontal favourites list the same
            // size. The 15 right padding spaces each card from the next.
            var root = new Grid
            {
                Padding = new Thickness(0, 0, 15, 5),
                BackgroundColor = Color.Transparent,
                WidthRequest = 300
            };
            // Marks the card root as the skeleton parent, so the IsBusy binding on it drives the
            // placeholder animation for its children.
            root.SetValue(Skeleton.IsParentProperty, true);
            root.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            // Beat is the pulsing placeholder animation, the same one the restaurant rows use.
            root.SetValue(Skeleton.AnimationProperty, ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension { Source = AnimationTypes.Beat }).ProvideValue(null));

            var tap = new TapGestureRecognizer();
            // The item's own BindingContext is the merchant, so the command is read from the
            // list's BindingContext and the merchant itself is passed as the parameter.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CmdMerchantSelected", source: LstItem));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            root.GestureRecognizers.Add(tap);

            // The 25 radius rounds the whole card, image included, and the thin fixed-colour
            // border outlines it.
            var card = new PancakeView
            {
                CornerRadius = new CornerRadius(25),
                Margin = new Thickness(0, 0),
                Border = new Border { Thickness = 1, Color = Color.FromHex("#EAE8E8") }
            };
            // Row 0, column 0 is the cell the offer badge also uses, which makes the badge overlap
            // the card.
            Grid.SetRow(card, 0);
            Grid.SetColumn(card, 0);
            // The card also takes part in the skeleton, so while IsBusy is true it is painted in
            // LoadingColor instead of its content.
            card.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            card.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

            var cardContent = new StackLayout { Spacing = 0 };

            // A fixed height of 136 with AspectFill crops each photo to fill the card width
            // without distortion.
            var image = new CachedImage
            {
                DownsampleToViewSize = true,
                ErrorPlaceholder = "ic_loading_image",
                LoadingPlaceholder = "ic_loading_image",
                HeightRequest = 136,
                Aspect = Aspect.AspectFill
            };
            // The photo URL is read from the item's CustcooknRestImageURL, the same property the
            // nearby-restaurant rows use.
            image.SetBinding(CachedImage.SourceProperty, "CustcooknRestImageURL");
            cardContent.Children.Add(image);

            var details = new StackLayout
            {
                Spacing = 7,
                Padding = new Thickness(25, 15, 20, 15)
            };
            // The text area's background follows the ActiveBtnColor resource and updates when that
            // resource changes.
            details.SetDynamicResource(VisualElement.BackgroundColorProperty, "ActiveBtnColor");

            // The horizontal header puts the titles on the left and pushes the favourite icon to
            // the right with EndAndExpand.
            var header = new StackLayout { Orientation = StackOrientation.Horizontal };

            var titles = new StackLayout { Spacing = 7 };

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, "cooknRestName");
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "NewRestNameTextStyle");
            titles.Children.Add(nameLabel);

            // A single line stops long descriptions from making cards of different heights.
            var descriptionLabel = new Label { MaxLines = 1 };
            descriptionLabel.SetBinding(Label.TextProperty, "CustDescription");
            descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");
            titles.Children.Add(descriptionLabel);

            header.Children.Add(titles);

            // Tapping the heart runs the favourite command directly, separate from the card-wide
            // tap that opens the merchant.
            var favouriteImage = new ClickableImage
            {
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // FindResource returns null when neither the page nor the application defines the key,
            // so the cast yields a null converter and the raw bool is bound as the image source.
            favouriteImage.SetBinding(Image.SourceProperty, new Binding("isInFavorite", converter: (IValueConverter)FindResource("BoolToFavouritIcon")));
            // The favourite command is resolved from LstFav's BindingContext, not LstItem's, so
            // toggling only works when that list's context exposes CmdwishFav.
            favouriteImage.SetBinding(ClickableImage.CommandProperty, new Binding("BindingContext.CmdwishFav", source: LstFav));
            // The merchant item itself is passed, so the command knows which merchant to add or
            // remove.
            favouriteImage.SetBinding(ClickableImage.CommandParameterProperty, ".");
            header.Children.Add(favouriteImage);

            details.Children.Add(header);

            // The footer row shows the opening time on the left and the rating on the right.
            var footer = new StackLayout { Orientation = StackOrientation.Horizontal };

            var openTimeLabel = new Label();
            openTimeLabel.SetBinding(Label.TextProperty, "RestOpenTime");
            openTimeLabel.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");
            footer.Children.Add(openTimeLabel);

            var ratingHolder = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            // Disabling the row and the RatingView keeps the stars display-only, so taps cannot
            // change the rating.
            var ratingRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                IsEnabled = false,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            // The value comes from the item's rating. A fixed width of 60 is set below, unlike the
            // restaurant rows, which take their width from a resource.
            var ratingView = new RatingView
            {
                IsEnabled = false,
                Margin = new Thickness(0, 2, 3, 0),
                HorizontalOptions = LayoutOptions.End
            };
            ratingView.SetBinding(RatingView.ValueProperty, "rating");
            ratingView.SetValue(RatingView.ColorOffProperty, Color.LightGray);
            ratingView.SetDynamicResource(RatingView.ColorOnProperty, "ThemeColor");
            ratingView.SetValue(RatingView.ViewHeightProperty, 25f);
            // A fixed width of 60 keeps the star strip the same size on every card.
            ratingView.WidthRequest = 60;
            ratingView.Spacing = 4f;
            ratingView.HeightRequest = 12;
            ratingView.VerticalOptions = LayoutOptions.EndAndExpand;
            ratingRow.Children.Add(ratingView);

            var ratingCountLabel = new Label
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            ratingCountLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchSubtitleTextStyle");
            // Renders the count as "(n)", with only the number bound, so the brackets stay fixed.
            var ratingCountText = new FormattedString();
            ratingCountText.Spans.Add(new Span { Text = "(" });
            var ratingCountSpan = new Span();
            ratingCountSpan.SetBinding(Span.TextProperty, "ratingCount");
            ratingCountText.Spans.Add(ratingCountSpan);
            ratingCountText.Spans.Add(new Span { Text = ")" });
            ratingCountLabel.FormattedText = ratingCountText;
            ratingRow.Children.Add(ratingCountLabel);

            ratingHolder.Children.Add(ratingRow);
            footer.Children.Add(ratingHolder);
            details.Children.Add(footer);
            cardContent.Children.Add(details);
            card.Content = cardContent;
            root.Children.Add(card);

            // Both the card and the offer badge sit in row 0 of the root grid, and the badge is
            // added last, so it draws over the card. The 80 top margin places it over the lower
            // part of the 136-high photo.
            var offerHolder = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 80, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // IsProductOffer is bound on the holder, the badge and the label alike, so hiding any
            // one of them removes the badge.
            offerHolder.SetBinding(VisualElement.IsVisibleProperty, "IsProductOffer");
            // The badge shares row 0 with the card, so the two overlap instead of stacking.
            Grid.SetRow(offerHolder, 0);
            offerHolder.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            // While IsBusy is true the offer badge is hidden outright rather than drawn as a
            // placeholder.
            offerHolder.SetValue(Skeleton.HideProperty, true);

            // Only the top-right and bottom-right corners are rounded, so the badge looks flush
            // against the card's left edge.
            var offerBadge = new PancakeView
            {
                CornerRadius = new CornerRadius(0, 7, 0, 7)
            };
            offerBadge.SetBinding(VisualElement.IsVisibleProperty, "IsProductOffer");
            offerBadge.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");

            var offerLabel = new Label
            {
                Margin = new Thickness(10, 5),
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            offerLabel.SetBinding(VisualElement.IsVisibleProperty, "IsProductOffer");
            // The badge text is the item's merchantOffer.
            offerLabel.SetBinding(Label.TextProperty, "merchantOffer");
            offerLabel.SetDynamicResource(VisualElement.StyleProperty, "NewDiscountTextStyle");

            offerBadge.Content = offerLabel;
            offerHolder.Children.Add(offerBadge);
            root.Children.Add(offerHolder);

            return root;
        }

        /// <summary>
        /// Looks up the key in the page's own resources first and falls back to the application
        /// resources. Returns null when neither defines it.
        /// </summary>
        object FindResource(string key)
        {
            // Page-level keys take precedence, so a page resource overrides an application
            // resource with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            // The null-conditional returns null instead of throwing when no Application instance
            // exists.
            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value))
                return value;

            return null;
        }
        #endregion

        /// <summary>
        /// Builds one category tile in code: a round picture over a centred name, with skeleton
        /// placeholders while IsBusy is true.
        /// </summary>
        private Xamarin.Forms.View LoadCategoryTemplate()
        {
            // The height of 80 matches CatProduct's HeightRequest of 80, so each tile fills the
            // strip's height.
            var layout = new StackLayout
            {
                Padding = new Thickness(0, 0, 5, 0),
                HeightRequest = 80
            };
            // Marks the stack as the skeleton parent so the fade animation applies to the whole
            // tile while IsBusy is true.
            layout.SetValue(Skeleton.IsParentProperty, true);
            layout.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            layout.SetValue(Skeleton.AnimationProperty,
                ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension { Source = AnimationTypes.Fade }).ProvideValue(null));

            var grid = new Grid();

            // Width, height and their minimums are all 55, so the picture stays a fixed square
            // even when the strip is tight.
            var picture = new PancakeView
            {
                MinimumHeightRequest = 55,
                MinimumWidthRequest = 55,
                HeightRequest = 55,
                WidthRequest = 55,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetColumn(picture, 0);
            Grid.SetRow(picture, 0);
            // A radius of 27 on a 55-unit square gives a nearly round tile.
            picture.SetValue(PancakeView.CornerRadiusProperty, new CornerRadius(27));
            picture.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            picture.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

            var border = new Border();
            // A 2-unit border makes the selected colour easy to see around the small round image.
            border.SetValue(Border.ThicknessProperty, 2);
            // The border colour follows IsSelected through the converter; if no converter is
            // found, the raw bool is bound without conversion.
            border.SetBinding(Border.ColorProperty, new Binding("IsSelected", converter: FindConverter("BoolToSelectCategoryBorderColor")));
            // The border's drawing style also comes from each category item, so items can change
            // how the border is drawn.
            border.SetBinding(Border.DrawingStyleProperty, "BorderDrawingStyle");
            picture.SetValue(PancakeView.BorderProperty, border);

            var tap = new TapGestureRecognizer();
            // The command is read from CatProduct's BindingContext, because the tile's own
            // BindingContext is the category item.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CmdCategorySelect", source: CatProduct));
            // "." passes the tapped category item itself as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            // Only the picture carries the tap, so tapping the name label below does not select
            // the category.
            picture.GestureRecognizers.Add(tap);

            var image = new CachedImage
            {
                DownsampleToViewSize = true,
                ErrorPlaceholder = "ic_loading_image",
                LoadingPlaceholder = "ic_loading_image"
            };
            // The thumbnail URL comes from each category's CustpictureThumbnailUrl.
            image.SetBinding(CachedImage.SourceProperty, "CustpictureThumbnailUrl");
            image.Aspect = Aspect.AspectFill;
            image.MinimumWidthRequest = 55;
            image.HeightRequest = 55;
            picture.Content = image;

            grid.Children.Add(picture);
            layout.Children.Add(grid);

            var label = new Label();
            // The category name is centred under the picture.
            label.SetBinding(Label.TextProperty, "name");
            label.HorizontalTextAlignment = TextAlignment.Center;
            label.SetDynamicResource(VisualElement.StyleProperty, "NewSignLabelStyle");
            layout.Children.Add(label);

            return layout;
        }

        /// <summary>
        /// Looks in the page resources first, then the application resources; returns null when the
        /// key is missing or the value is not a converter.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            // Unlike FindResource, this returns null for a key that exists but holds something
            // other than a converter, because of the as-casts.
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            // Application.Current is checked first, so lookups before the app object exists return
            // null.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }

        /// <summary>
        /// These flags are static, so every HomePage instance shares one value and they outlive any
        /// single page.
        /// </summary>
        public static bool IsHaveNotification { get; set; }

        /// <summary>
        /// Static, so its value is shared across all HomePage instances.
        /// </summary>
        public static bool IsShowTutorial { get; set; }

        /// <summary>
        /// Starts true, so the page treats the user as a shop owner until this is set false.
        /// </summary>
        public static bool IsShopOwner { get; set; } = true;

        /// <summary>
        /// Static and shared across instances, like the flags above.
        /// </summary>
        public static bool IsChangeTopScrollViewItem { get; set; }

        /// <summary>
        /// Starts at 0, the top of the scroll.
        /// </summary>
        public int PreviousYa { get; set; } = 0;
        /// <summary>
        /// Starts true. Unlike the static flags above, this belongs to each page instance.
        /// </summary>
        public bool IsBuyerOrSellerUp { get; set; } = true;

        /// <summary>
        /// The row of a restaurant near by.
        /// </summary>
        private DataTemplate CreateRestaurantItemTemplate()
        {
            // The factory runs once for each cell the list creates, so every row gets its own set
            // of views and bindings.
            var template = new DataTemplate(() =>
           {
               // The clickable holder wraps the whole cell, so a tap anywhere on the row opens the
               // merchant, except on the favourite icon, which has its own command.
               var clickableHolder = new Controls.ClickableStackLayout();
               // The source is LstItem, so the path reads the command from the list's
               // BindingContext rather than from the row item. The "." parameter passes the row
               // item itself to CmdMerchantSelected.
               clickableHolder.SetBinding(Controls.ClickableStackLayout.CommandProperty, new Binding("BindingContext.CmdMerchantSelected", source: LstItem));
               clickableHolder.SetBinding(Controls.ClickableStackLayout.CommandParameterProperty, new Binding("."));

               // Fifteen units at the sides and 10 at the bottom space the cards apart, because
               // the list's own separators are hidden.
               Grid cellGrid = new Grid
               {
                   HorizontalOptions = LayoutOptions.FillAndExpand,
                   VerticalOptions = LayoutOptions.CenterAndExpand,
                   Padding = new Thickness(15, 0, 15, 10)
               };
               Grid.SetRow(cellGrid, 0);
               Grid.SetColumn(cellGrid, 0);
               // Marks this grid as the skeleton parent. While the row's IsBusy is true, it plays
               // the Beat animation defined below.
               cellGrid.SetValue(Skeleton.IsParentProperty, true);
               // IsBusy is read from each row item, so rows switch from placeholder to content one
               // by one as their own flag changes.
               cellGrid.SetBinding(Skeleton.IsBusyProperty, new Binding("IsBusy"));
               // The markup extension is used from code. ProvideValue is called with no service
               // provider to obtain the BaseAnimation instance.
               cellGrid.SetValue(Skeleton.AnimationProperty, ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension { Source = AnimationTypes.Beat }).ProvideValue(null));

               // The white card with a thin border and 10 corner radius holds the image and text.
               // While loading, the skeleton paints it in LoadingColor.
               var shadowHolder = new PancakeView
               {
                   HorizontalOptions = LayoutOptions.FillAndExpand,
                   VerticalOptions = LayoutOptions.CenterAndExpand,
                   BackgroundColor = Color.White,
                   CornerRadius = 10,
                   Border = new Border { Thickness = 1, Color = Color.FromRgb(234, 232, 232) },
                   Padding = 0d,
               };
               Grid.SetRow(shadowHolder, 0);
               Grid.SetColumn(shadowHolder, 0);
               shadowHolder.SetBinding(Skeleton.IsBusyProperty, new Binding("IsBusy"));
               // This is a dynamic resource, so the loading background follows later changes to
               // "LoadingColor" in the resource dictionaries.
               shadowHolder.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

               // Two columns: Auto sizes the first to the 175-wide image, and Star gives the rest
               // of the width to the text.
               Grid mainGrid = new Grid
               {
                   Padding = 0,
                   ColumnSpacing = 10,
                   RowSpacing = 0,
                   VerticalOptions = LayoutOptions.Center,
                   ColumnDefinitions =
                            {
                              new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                               new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) }
                            }
               };
               // DownsampleToViewSize decodes the photo at roughly the 175 x 130 request instead
               // of full resolution. The same placeholder image is shown while loading and when
               // loading fails.
               var image = new CachedImage
               {
                   DownsampleToViewSize = true,
                   ErrorPlaceholder = "ic_loading_image",
                   LoadingPlaceholder = "ic_loading_image",
                   Aspect = Aspect.AspectFill,
                   HeightRequest = 130,
                   WidthRequest = 175,
                   HorizontalOptions = LayoutOptions.StartAndExpand,
                   VerticalOptions = LayoutOptions.CenterAndExpand
               };
               // Same image property as the merchant card, so both views show the same photo.
               image.SetBinding(CachedImage.SourceProperty, new Binding("CustcooknRestImageURL"));
               Grid.SetRow(image, 0);
               Grid.SetColumn(image, 0);
               mainGrid.Children.Add(image);
               // Column 1 takes the remaining width beside the image. The 10 padding on top, right
               // and bottom keeps the text off the card edge.
               var restaurantInfo = new StackLayout
               {
                   Padding = new Thickness(0, 10, 10, 10),
                   HorizontalOptions = LayoutOptions.FillAndExpand,
                   VerticalOptions = LayoutOptions.FillAndExpand
               };
               Grid.SetRow(restaurantInfo, 0);
               Grid.SetColumn(restaurantInfo, 1);
               // Holds the name above the one-line description.
               StackLayout st = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
               Label labRestName = new Label();
               labRestName.SetBinding(Label.TextProperty, new Binding("cooknRestName"));
               labRestName.SetDynamicResource(VisualElement.StyleProperty, "NewRestNameTextStyle");
               st.Children.Add(labRestName);
               Label labSubtitle = new Label
               {
                   MaxLines = 1
               };
               labSubtitle.SetBinding(Label.TextProperty, new Binding("CustDescription"));
               labSubtitle.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");
               st.Children.Add(labSubtitle);
               restaurantInfo.Children.Add(st);
               // Despite its name, this row holds the opening hours and the rating, not the offer
               // badge.
               var merchantOffers = new StackLayout
               {
                   VerticalOptions = LayoutOptions.FillAndExpand,
                   Orientation = StackOrientation.Horizontal
               };
               //----- open hours----->
               Label labOpenHour = new Label
               {
                   VerticalTextAlignment = TextAlignment.Center,
                   FontSize = 10
               };
               // Opening hours come from the item's RestOpenTime.
               labOpenHour.SetBinding(Label.TextProperty, "RestOpenTime");
               labOpenHour.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");
               merchantOffers.Children.Add(labOpenHour);
               var iconContainers = new StackLayout
               {
                   Orientation = StackOrientation.Horizontal,
                   VerticalOptions = LayoutOptions.CenterAndExpand,
                   Spacing = 0,
                   HorizontalOptions = LayoutOptions.EndAndExpand
               };
               // Disabled, so the stars and count are display-only and taps fall through to the
               // row.
               var ratingIcons = new StackLayout
               {
                   Orientation = StackOrientation.Horizontal,
                   IsEnabled = false,
                   HorizontalOptions = LayoutOptions.EndAndExpand
               };
               // Stars are drawn LightGray when off and in ThemeColor when on, with the value
               // bound from the item's rating.
               var ratingView = new Controls.RatingView
               {
                   Margin = new Thickness(0, 0, 3, 0),
                   HorizontalOptions = LayoutOptions.End,
                   ColorOff = Color.LightGray,
                   ViewHeight = 25f,
                   Spacing = 4f,
                   HeightRequest = 12d,
                   VerticalOptions = LayoutOptions.EndAndExpand
               };
               ratingView.SetBinding(Controls.RatingView.ValueProperty, new Binding("rating"));
               ratingView.SetDynamicResource(Controls.RatingView.ColorOnProperty, "ThemeColor");
               // The width comes from the RatingViewWidth resource, so it can be tuned per
               // platform or theme without changing this code.
               ratingView.SetDynamicResource(VisualElement.WidthRequestProperty, "RatingViewWidth");
               ratingIcons.Children.Add(ratingView);
               // The fixed 20-unit width keeps the count column the same size in every row,
               // however many digits it has.
               var ratingCountLabel = new Label
               {
                   VerticalOptions = LayoutOptions.StartAndExpand,
                   HorizontalOptions = LayoutOptions.EndAndExpand,
                   WidthRequest = 20,
                   MinimumWidthRequest = 20
               };
               ratingCountLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchSubtitleTextStyle");
               var formattedText = new FormattedString();
               // The three spans render the count in brackets, for example a ratingCount of 12
               // shows as "(12)". Only the middle span is bound.
               formattedText.Spans.Add(new Span { Text = "(" });
               var ratingCountSpan = new Span();
               ratingCountSpan.SetBinding(Span.TextProperty, new Binding("ratingCount"));
               formattedText.Spans.Add(ratingCountSpan);
               formattedText.Spans.Add(new Span { Text = ")" });
               ratingCountLabel.FormattedText = formattedText;
               ratingIcons.Children.Add(ratingCountLabel);
               iconContainers.Children.Add(ratingIcons);
               merchantOffers.Children.Add(iconContainers);
               restaurantInfo.Children.Add(merchantOffers);
               // The bottom row of the text column holds the distance on the left and the
               // favourite icon on the right.
               var stack = new StackLayout
               {
                   VerticalOptions = LayoutOptions.FillAndExpand,
                   Orientation = StackOrientation.Horizontal
               };
               Label lblDistance = new Label
               {
                   VerticalTextAlignment = TextAlignment.End,
                   HorizontalOptions = LayoutOptions.Start,
                   Margin = new Thickness(0, 0, 0, 3),
                   FontSize = 10,
               };
               // Shows the item's distance exactly as the item provides it, with no formatting.
               lblDistance.SetBinding(Label.TextProperty, new Binding("distance"));
               lblDistance.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");

               stack.Children.Add(lblDistance);
               var Favourite = new Controls.ClickableImage
               {
                   HeightRequest = 20,
                   HorizontalOptions = LayoutOptions.EndAndExpand,
                   VerticalOptions = LayoutOptions.EndAndExpand
               };
               // The converter is fetched from Application.Current.Resources each time a cell is
               // built. If the "BoolToFavouritIcon" key is absent, the indexer throws and no cell
               // can be created.
               Favourite.SetBinding(Image.SourceProperty, new Binding("isInFavorite", converter: (IValueConverter)Application.Current.Resources["BoolToFavouritIcon"]));
               // Same pattern as the row tap. Cmdwish comes from the list's BindingContext, and
               // the tapped row item is passed as the parameter.
               Favourite.SetBinding(Controls.ClickableImage.CommandProperty, new Binding("BindingContext.Cmdwish", source: LstItem));
               // The row item itself is passed, so Cmdwish knows which restaurant to toggle.
               Favourite.SetBinding(Controls.ClickableImage.CommandParameterProperty, new Binding("."));
               stack.Children.Add(Favourite);
               restaurantInfo.Children.Add(stack);
               mainGrid.Children.Add(restaurantInfo);
               shadowHolder.Content = mainGrid;
               cellGrid.Children.Add(shadowHolder);

               StackLayout offerStack = new StackLayout
               {
                   VerticalOptions = LayoutOptions.EndAndExpand,
                   Margin = new Thickness(0, 0, 0, 20),
                   HorizontalOptions = LayoutOptions.StartAndExpand
               };
               // The badge is visible only when IsProductOffer is true. The same binding is
               // repeated on the inner PancakeView and label below.
               offerStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProductOffer"));
               Grid.SetRow(offerStack, 0);
               offerStack.SetBinding(Skeleton.IsBusyProperty, new Binding("IsBusy"));
               // Hide keeps the discount badge out of view while the row is loading, instead of
               // drawing a placeholder for it.
               offerStack.SetValue(Skeleton.HideProperty, true);
               // The string "0,7,0,7" converts to the same radii as new CornerRadius(0, 7, 0, 7):
               // top-left, top-right, bottom-left and bottom-right, so only the right-hand corners
               // are rounded.
               var offerView = new PancakeView
               {
                   CornerRadius = (CornerRadius)new CornerRadiusTypeConverter().ConvertFromInvariantString("0,7,0,7"),
               };
               offerView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProductOffer"));
               offerView.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");
               // A FontSize set on the view itself overrides any font size in the
               // NewDiscountTextStyle style applied below.
               Label lblOffer = new Label
               {
                   FontSize = 10,
                   Margin = new Thickness(10, 5),
                   TextColor = Color.White,
                   VerticalOptions = LayoutOptions.CenterAndExpand,
                   HorizontalOptions = LayoutOptions.StartAndExpand,
                   HorizontalTextAlignment = TextAlignment.Center
               };
               lblOffer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProductOffer"));
               lblOffer.SetBinding(Label.TextProperty, new Binding("merchantOffer"));
               lblOffer.SetDynamicResource(VisualElement.StyleProperty, "NewDiscountTextStyle");
               offerView.Content = lblOffer;
               offerStack.Children.Add(offerView);
               // The badge shares row 0 with shadowHolder and is added after it, so it is drawn on
               // top of the card. Its EndAndExpand alignment and 20-unit bottom margin place it
               // near the card's lower edge.
               cellGrid.Children.Add(offerStack);
               clickableHolder.Children.Add(cellGrid);
               // ListView expects each template to produce a Cell, so the row layout is wrapped in
               // a ViewCell.
               return new ViewCell
               {
                   View = clickableHolder
               };

           });
            // Built once when InitializeComponent assigns it to LstItem, while the factory inside
            // runs for every row.
            return template;
        }
    }
}
