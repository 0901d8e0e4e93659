/*
 * Shows one restaurant as a grouped product list whose scrolling header holds the banner carousel,
 * logo and details, with a top bar and category strip layered over it from a later grid child.
 * OnAppearing caches the view model from BindingContext, subscribes to its event once and starts
 * the data loads. Scrolling sets the overlay's opacity, each appearing product group moves the
 * highlighted category tab, and the view model's event with value 0 scrolls the list to the
 * selected category. These handlers share viewModel.SelectedCategory and the IsSelected flag on
 * each category, and all of them read fields that InitializeComponent must set first.
 */
using System;
using FFImageLoading.Forms;
using QuanoTec.Data.Category;
using Rg.Plugins.Popup.Services;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.ViewModel.Home;
using Synelin.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms.Extended;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

[assembly: XamlCompilation (XamlCompilationOptions.Compile)]
namespace Synelin.View.Merchant
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RestaurantDetailPage : ContentPageBase<RestaurantDetailPageViewModel>
	{
		/// <summary>
		/// Set on first appearance and reused by every handler; the handlers assume it is not null.
		/// </summary>
		RestaurantDetailPageViewModel viewModel;
		/// <summary>
		/// fadeLength must equal fadeEnd minus fadeStart (230 - 180 = 50), or the opacity would
		/// jump instead of reaching 1 exactly at fadeEnd.
		/// </summary>
		int fadeStart = 180, fadeEnd = 230, fadeLength = 50;
		/// <summary>
		/// These views are created in InitializeComponent and kept as fields so the scroll,
		/// item-appearing and event handlers can reach them later.
		/// </summary>
		ListView LstProductList;
		StackLayout Wish, navview, CateView;
		Label lblTitle;
		Image imgBack;
		ClickableImage imgRight;
		CollectionView BuisnessCategorys;
		/// <summary>
		/// The built-in navigation bar is hidden because the page draws its own overlay bar with
		/// back and favourite buttons.
		/// </summary>
		public RestaurantDetailPage ()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
		}

		public override void Dispose()
		{
		}

		/// <summary>
		/// Raised by the view model through OnSendToXamlEvent, which OnAppearing subscribes to.
		/// </summary>
		void ViewModel_OnSendToXamlEvent(int value)
		{
			// A null SelectedCategory also ends in the catch, so the call leaves the scroll
			// position unchanged.
			try
			{
				// Only event value 0 triggers a jump to the selected category.
				if (value == 0)
				{
					// The first group whose cateID matches the selected category is used, and the
					// list scrolls so that group's first product sits at the top. If no group
					// matches or the group is empty, the call throws, and the catch drops it, so
					// no scroll happens.
					var productGrp = viewModel.LstGrpProducts.Find(obj => obj.cateID == viewModel.SelectedCategory.categoryId);
					LstProductList.ScrollTo(productGrp[0], position: ScrollToPosition.Start, true);
				}
			}
			catch (Exception ex)
			{
				
			}
		}
		

		/// <summary>
		/// Only group objects pass the type check below, so product rows appearing leave the
		/// category strip alone.
		/// </summary>
		void LstProductList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			try
			{
				if (e.Item is RestaurantDetailPageViewModel.ProductGrpModel)
				{
					var result = (RestaurantDetailPageViewModel.ProductGrpModel)e.Item;
					// With no selection yet, the first group to appear picks the category.
					if (viewModel.SelectedCategory == null)
					{
						// Find returns null when no category has this group's cateID, so the
						// selection stays empty and the next appearing group tries again.
						viewModel.SelectedCategory = viewModel.LstCategoty.Find(obj => obj.categoryId == result.cateID);
						if (viewModel.SelectedCategory != null)
						{
							viewModel.SelectedCategory.IsSelected = true;
							// The -1 group index addresses the strip as an ungrouped collection,
							// scrolling by item index alone.
							BuisnessCategorys.ScrollTo(viewModel.LstCategoty.IndexOf(viewModel.SelectedCategory), -1, ScrollToPosition.MakeVisible, true);
						}
					}
					else if(viewModel.SelectedCategory.categoryId != result.cateID)
					{ 
						// Clear the old flag before switching, so only one category is highlighted
						// at a time.
						viewModel.SelectedCategory.IsSelected = false;
						// If no category matches, SelectedCategory becomes null and the next line
						// throws; the catch leaves it null, so the next group to appear goes
						// through the first branch.
						viewModel.SelectedCategory = viewModel.LstCategoty.Find(obj => obj.categoryId == result.cateID);
						viewModel.SelectedCategory.IsSelected = true;
						// Switching tabs centres the new one, while the first pick only makes it
						// visible.
						BuisnessCategorys.ScrollTo(viewModel.LstCategoty.IndexOf(viewModel.SelectedCategory), -1, ScrollToPosition.Center, true);
					}
				}
			}
			catch (Exception ex)
			{
				
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// Stops the view model's countdown once the page leaves the screen.
			viewModel.IsTimeRunning = false;
		}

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
                ItemTemplate = CreatePictureItemTemplate()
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
            LstProductList.ItemTemplate = CreateProductItemTemplate();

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
                ItemTemplate = CreateBusinessCategoryTemplate()
            };
            BuisnessCategorys.SetBinding(CollectionView.ItemsSourceProperty, "LstCategoty");
            CateView.Children.Add(BuisnessCategorys);
            topStack.Children.Add(CateView);

            rootGrid.Children.Add(topStack);

            Content = rootGrid;
        }

        /// <summary>
        /// async void because the platform calls OnAppearing without awaiting it; exceptions from
        /// the awaited category load are not returned to any caller.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The view model is taken from BindingContext on first appearance only, so the event
            // handler is attached once even when the page appears again.
            if (viewModel == null)
            {
                // With any other BindingContext type this is null and the subscription below
                // throws.
                viewModel = BindingContext as RestaurantDetailPageViewModel;
                // Subscribing inside the null check means a reappearing page does not add a second
                // handler, which would run each scroll twice.
                viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
            }
            if (!viewModel.IsBannerAvailable)
            {
                viewModel.GetBanners();
            }
            if (!viewModel.IsBuissnessCategoryAvailable)
            {
                // Only the category load is awaited; banners, products and merchant details start
                // without waiting, so they may finish in any order.
                await viewModel.GetCategorys();
            }
            // Products are requested on every appearance, unlike the other loads, which are
            // skipped once their data is available.
            viewModel.GetAllProducts();

            if (!viewModel.MerchantDetialAvailable)
            {
                viewModel.GetMerchantDetail();
            }
        }

        /// <summary>
        /// The template for each banner in the carousel; each banner item supplies its own IsBusy
        /// and CustpictureUrl.
        /// </summary>
        private DataTemplate CreatePictureItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Marks the grid as a skeleton parent so its busy state drives the fade animation
                // over the image placeholder.
                Skeleton.SetIsParent(grid, true);
                grid.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                // The cast picks the typed ProvideValue, called with no service provider, to get
                // the fade animation object that the skeleton property expects.
                var animation = ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension
                {
                    Source = AnimationTypes.Fade
                }).ProvideValue(null);
                grid.SetValue(Skeleton.AnimationProperty, animation);

                var image = new CachedImage
                {
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = "ic_loading_image",
                    LoadingPlaceholder = "ic_loading_image",
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 300d
                };
                image.SetBinding(CachedImage.SourceProperty, "CustpictureUrl");
                Grid.SetColumn(image, 0);
                Grid.SetRow(image, 0);
                // The image binds IsBusy too and takes its placeholder colour from the
                // "LoadingColor" resource, so the loading shape shows until the item is no longer
                // busy.
                image.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                image.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

                grid.Children.Add(image);
                return grid;
            });
        }

        /// <summary>
        /// Builds the row template for the product list. The factory runs once per created cell, so
        /// every row gets its own set of views.
        /// </summary>
        private DataTemplate CreateProductItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // A FontSize set directly outranks the same property in the dynamic style, so
                // names always render at 18 whatever the style says.
                var nameLabel = new Label { FontSize = 18 };
                nameLabel.SetBinding(Label.TextProperty, "itemName");
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "NewProductNameTextStyle");

                var descriptionLabel = new Label { FontSize = 14 };
                descriptionLabel.SetBinding(Label.TextProperty, "description");
                descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "NewProductDescTextStyle");

                var currencySpan = new Span();
                // The currency code comes from the resource dictionary, not from the item, so
                // every row shows the same code.
                currencySpan.SetDynamicResource(Span.TextProperty, "CurrencyCode");

                var priceSpan = new Span();
                // The leading space in the format keeps the price apart from the currency code,
                // e.g. "USD" and 12.5 show as "USD 12.5".
                priceSpan.SetBinding(Span.TextProperty, new Binding("price", stringFormat: " {0}"));

                // Both spans sit in one FormattedString so the code and price share a single label
                // and wrap together.
                var priceText = new FormattedString();
                priceText.Spans.Add(currencySpan);
                priceText.Spans.Add(priceSpan);

                var priceLabel = new Label { FontSize = 14 };
                priceLabel.SetDynamicResource(VisualElement.StyleProperty, "NewProductPriceTextStyle");
                priceLabel.SetDynamicResource(Label.TextColorProperty, "ThemeColor");
                priceLabel.FormattedText = priceText;

                var detailsLayout = new StackLayout
                {
                    Spacing = 5,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { nameLabel, descriptionLabel, priceLabel }
                };

                // The image asks for 82 while its frame is 80, so the rounded 20-unit corners clip
                // its edges.
                var productImage = new CachedImage
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 82,
                    WidthRequest = 82,
                    Aspect = Aspect.Fill
                };
                productImage.SetBinding(CachedImage.SourceProperty, "CustProductImage");

                var imageFrame = new PancakeView
                {
                    BackgroundColor = Color.Transparent,
                    MinimumWidthRequest = 80,
                    MinimumHeightRequest = 80,
                    HeightRequest = 80,
                    WidthRequest = 80,
                    CornerRadius = new CornerRadius(20),
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(imageFrame, 0);
                Grid.SetRow(imageFrame, 0);
                // IsBusy is read from each row's own binding context, so the skeleton shows per
                // item rather than for the whole page.
                imageFrame.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                var loadingAnimation = new DefaultAnimationExtension { Source = AnimationTypes.Fade };
                // The markup extension is called directly, with no service provider, to get the
                // same fade animation that XAML would give.
                imageFrame.SetValue(Skeleton.AnimationProperty, ((IMarkupExtension<BaseAnimation>)loadingAnimation).ProvideValue(null));
                imageFrame.Content = productImage;

                var imageLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End,
                    Children = { imageFrame }
                };

                var contentLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { detailsLayout, imageLayout }
                };

                var productRow = new ClickableStackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 30,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(20, 10)
                };
                // The command lives on the page's view model, not on the row item, so the binding
                // walks up to LstProductList's BindingContext. It depends on LstProductList
                // already being set when a cell is created.
                productRow.SetBinding(ClickableStackLayout.CommandProperty, new Binding("BindingContext.CmdProductSelected", source: LstProductList));
                // "." passes the row's own bound item as the command parameter, so the command
                // receives the tapped product.
                productRow.SetBinding(ClickableStackLayout.CommandParameterProperty, ".");
                productRow.Children.Add(contentLayout);

                // A ListView item template must yield a Cell, so the row is wrapped in a ViewCell.
                return new ViewCell { View = productRow };
            });
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// This template is built inside BuisnessCategorys's own initializer, before that field is
        /// assigned. The binding source below still works because the field is only read when the
        /// factory runs for an item, after the assignment.
        /// </summary>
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
                // Alignment, margin and font size are set directly after the style, and direct
                // values take precedence over the style's setters.
                title.HorizontalTextAlignment = TextAlignment.Center;
                title.Margin = new Thickness(15, 0, 15, 0);
                title.FontSize = 18;
                categoryItem.Children.Add(title);

                var underline = new BoxView();
                // The underline follows the same IsSelected flag that the item-appearing handler
                // switches, so only the current tab is underlined.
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
            // The null-conditional guards against no running Application, in which case the lookup
            // falls through to null.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// A menu category's name above its products.
        /// </summary>
        private object LoadProductGroupHeader()
        {
            // Group headers bind "name" on the group object and use a white background so the
            // header hides rows scrolling beneath it.
            var name = new Label { Padding = new Thickness(15, 10), BackgroundColor = Color.White };
            name.SetBinding(Label.TextProperty, "name");
            name.SetDynamicResource(VisualElement.StyleProperty, "CartSubTitleStyle");
            // GroupHeaderTemplate, like the item template, must produce a Cell.
            return new ViewCell { View = name };
        }

        /// <summary>
        /// Past fadeStart the top bar and the category strip fade in over fadeLength, and stay
        /// shown past fadeEnd; above fadeStart they are hidden and the banner shows through.
        /// </summary>
        void LstProductList_Scrolled(object sender, ScrolledEventArgs e)
        {
            // For example, ScrollY 205 gives (205 - 180) / 50 = 0.5; any value up to 180 gives 0
            // and any value from 230 on gives 1. ScrollY is a double, so the division keeps the
            // fraction.
            double opacity = e.ScrollY <= fadeStart ? 0 : e.ScrollY >= fadeEnd ? 1 : (e.ScrollY - fadeStart) / fadeLength;
            // The chained assignment gives the bar and the strip the same opacity at every scroll
            // step.
            navview.Opacity = CateView.Opacity = opacity;
            // Only the strip is hidden at zero opacity; an invisible element takes no taps, so the
            // clear strip does not block the header beneath it, while the bar stays in place at
            // opacity 0.
            CateView.IsVisible = opacity > 0;
        }
    }
}
