#pragma warning disable
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Skeleton.Animations;
using FFImageLoading.Forms;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.ViewModel;
namespace Synelin.View.Home
{
	public partial class HomePage : ContentPageBase<HomePageViewModel>
	{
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

            string Translate (string key) => (string)((IMarkupExtension)new TranslateExtension () { Text = key }).ProvideValue (null);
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
            navigationBar.SetValue (Layout.PaddingProperty, new Thickness (0, 15));
            navigationBar.IsShowBackButton = true;
            navigationBar.SetBinding (CustomNavigationBar.BackCommandProperty, new Binding ("CmdBack"));
            topBar.Children.Add (navigationBar);
            var locationButton = new ClickableStackLayout ();
            locationButton.SetValue (StackLayout.SpacingProperty, 15.0);
            locationButton.SetBinding (ClickableStackLayout.CommandProperty, new Binding ("CmdSearchLocation"));
            locationButton.SetValue (StackLayout.OrientationProperty, StackOrientation.Horizontal);
            locationButton.SetValue (Xamarin.Forms.View.MarginProperty, new Thickness (50, -53, 0, 0));
            var locationIcon = new Image ();
            locationIcon.SetValue (Image.SourceProperty, new ImageSourceConverter ().ConvertFromInvariantString ("icHomeLocation"));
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
            header.SetValue (Layout.PaddingProperty, new Thickness (15, 0));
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
            searchView.SetValue (Layout.PaddingProperty, new Thickness (0));
            searchView.SetValue (VisualElement.HeightRequestProperty, 45.0);
            searchView.SetValue (VisualElement.BackgroundColorProperty, Color.White);
            searchView.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.StartAndExpand);
            searchView.SetValue (Frame.CornerRadiusProperty, 7f);
            searchView.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            var searchRow = new StackLayout ();
            searchRow.SetValue (StackLayout.SpacingProperty, 15.0);
            searchRow.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.Center);
            searchRow.SetValue (Layout.PaddingProperty, new Thickness (15, 0));
            searchRow.SetValue (StackLayout.OrientationProperty, StackOrientation.Horizontal);
            searchRow.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            var searchIcon = new Image ();
            searchIcon.SetValue (Image.SourceProperty, new ImageSourceConverter ().ConvertFromInvariantString ("icNewSearch"));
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
            deliveryPanel.SetValue (Layout.PaddingProperty, new Thickness (15, 12));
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
            pickupPanel.SetValue (Layout.PaddingProperty, new Thickness (15, 12));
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
            var bannerTemplate = new DataTemplate (() => {
                var root = new Grid ();
                var bannerItemCell = new Grid ();
                bannerItemCell.RowDefinitions.Add (new RowDefinition ());
                bannerItemCell.ColumnDefinitions.Add (new ColumnDefinition ());
                var bannerImage = new CustomCachedImage ();
                bannerImage.HorizontalOptions = LayoutOptions.FillAndExpand;
                bannerImage.VerticalOptions = LayoutOptions.Start;
                bannerImage.HeightRequest = 210;
                bannerImage.DownsampleWidth = 600;
                bannerImage.LoadingPlaceholder = "BannerPlaceHolder";
                bannerImage.ErrorPlaceholder = "BannerPlaceHolder";
                bannerImage.Aspect = Aspect.AspectFill;
                bannerImage.SetBinding (CachedImage.SourceProperty, new Binding ("ImgName", BindingMode.Default, new BannerImgPathConverter ()));
                bannerItemCell.Children.Add (bannerImage);
                Grid.SetRow (bannerImage, 0);
                Grid.SetColumn (bannerImage, 0);
                var titleBar = new StackLayout ();
                titleBar.VerticalOptions = LayoutOptions.End;
                titleBar.HorizontalOptions = LayoutOptions.FillAndExpand;
                titleBar.BackgroundColor = Color.FromHex ("#4D000000");
                titleBar.HeightRequest = 40;
                var titleLabel = new Label ();
                titleLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                titleLabel.VerticalOptions = LayoutOptions.Center;
                titleLabel.Margin = new Thickness (0, 15, 0, 0);
                titleLabel.StyleId = "disabled";
                titleLabel.SetBinding (Label.TextProperty, new Binding ("BannerTitle", BindingMode.Default, new BannerImgPathConverter ()));
                titleBar.Children.Add (titleLabel);
                bannerItemCell.Children.Add (titleBar);
                Grid.SetRow (titleBar, 0);
                Grid.SetColumn (titleBar, 0);
                root.Children.Add (bannerItemCell);
                return root;
            });
            bannerCarousel.SetValue (ItemsView.ItemTemplateProperty, bannerTemplate);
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
            var favListCell = new DataTemplate (() => {
                var root = new StackLayout ();
                var favRow = new StackLayout ();
                favRow.Orientation = StackOrientation.Horizontal;
                favRow.Spacing = 15;
                favRow.Padding = new Thickness (15, 0);
                var cmdFavRestaurant = new ClickableStackLayout ();
                cmdFavRestaurant.Orientation = StackOrientation.Horizontal;
                cmdFavRestaurant.VerticalOptions = LayoutOptions.Center;
                cmdFavRestaurant.HorizontalOptions = LayoutOptions.FillAndExpand;
                cmdFavRestaurant.Spacing = 0;
                cmdFavRestaurant.SetBinding (ClickableStackLayout.CommandProperty, new Binding ("CurrentElement.CmdFavorite"));
                var favImage = new CustomCachedImage ();
                favImage.Aspect = Aspect.AspectFill;
                favImage.WidthRequest = 50;
                favImage.HeightRequest = 50;
                favImage.DownsampleWidth = 300;
                favImage.VerticalOptions = LayoutOptions.Center;
                favImage.SetBinding (CachedImage.SourceProperty, new Binding (".", BindingMode.Default, new RatedRestImageConverter ()));
                favImage.ErrorPlaceholder = "recommendationImageHolder";
                favImage.LoadingPlaceholder = "recommendationImageHolder";
                cmdFavRestaurant.Children.Add (favImage);
                var favName = new Label ();
                favName.FontSize = 14;
                favName.VerticalOptions = LayoutOptions.Center;
                favName.SetBinding (Label.TextProperty, new Binding ("CurrentElement.CoreTextLable"));
                cmdFavRestaurant.Children.Add (favName);
                favRow.Children.Add (cmdFavRestaurant);
                root.Children.Add (favRow);
                return root;
            });
            LstFav.SetValue (ItemsView.ItemTemplateProperty, favListCell);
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
            var lstCatCollectionViewCell = new DataTemplate (() => {
                var root = new StackLayout ();
                var categoryImage = new CustomCachedImage ();
                categoryImage.MaxDiskCacheDays = 1;
                categoryImage.Aspect = Aspect.AspectFit;
                categoryImage.VerticalOptions = LayoutOptions.Center;
                categoryImage.HorizontalOptions = LayoutOptions.Center;
                categoryImage.HeightRequest = 45;
                categoryImage.WidthRequest = 45;
                categoryImage.SetBinding (CachedImage.SourceProperty, new Binding ("ImageName"));
                root.Children.Add (categoryImage);
                var categoryTitle = new Label ();
                categoryTitle.HorizontalOptions = LayoutOptions.Center;
                categoryTitle.HorizontalTextAlignment = TextAlignment.Center;
                categoryTitle.VerticalOptions = LayoutOptions.Center;
                categoryTitle.LineBreakMode = LineBreakMode.TailTruncation;
                categoryTitle.SetBinding (Label.TextProperty, new Binding ("Title"));
                categoryTitle.SetBinding (Label.TextColorProperty, new Binding ("IsSelected", BindingMode.Default, new CuisineTextConverter ()));
                categoryTitle.SetDynamicResource (VisualElement.StyleProperty, "SmallLblStyle");
                root.Children.Add (categoryTitle);
                return root;
            });
            CatProduct.SetValue (ItemsView.ItemTemplateProperty, lstCatCollectionViewCell);
            headerContent.Children.Add (CatProduct);

            var nearByTitle = new Label ();
            nearByTitle.Text = Translate ("NearBY");
            nearByTitle.SetDynamicResource (VisualElement.StyleProperty, "NewSearchTitleTextStyle");
            headerContent.Children.Add (nearByTitle);

            header.Children.Add (headerContent);
            LstItem.SetValue (ListView.HeaderProperty, header);
            mainGrid.Children.Add (LstItem);
            MainView.SetValue (ContentView.ContentProperty, mainGrid);
            this.SetValue (ContentPage.ContentProperty, MainView);
        }
    }
}
