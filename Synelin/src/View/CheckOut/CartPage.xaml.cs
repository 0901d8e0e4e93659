/*
 * Builds the whole cart screen in code: a root grid stacks an empty-cart panel and a cart panel in
 * the same cell, and the view model flags IsShowNoItem and IsShowOtherView decide which one shows.
 * The constructor resolves CartPageViewModel from Splat's locator, makes it the page's
 * BindingContext and subscribes to its OnSendToXamlEvent, which opens or closes the side menu of
 * the owning CustomTabbarPage. Products appear in a CollectionView whose header, item and footer
 * views come from factory methods. The header and footer bind to the view model itself, while each
 * item's quantity buttons reach the view model through the list. Refresh resets the view model's
 * cart state before GetAllAddress runs, and ConvertToView hands the built MainView out through
 * MyView.
 */
using System;
using FFImageLoading.Forms;
using Splat;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.Multilingual;
using Synelin.View.Home;
using Synelin.ViewModel;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Synelin.View.CheckOut
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CartPage : ContentPageBase<CartPageViewModel>
	{
        /// <summary>
        /// Typed reference to the same object that is set as BindingContext, so the view model can
        /// be used without casting each time.
        /// </summary>
        CartPageViewModel viewModel;

        /// <summary>
        /// Stays null until ConvertToView runs, and from then on refers to the same object as
        /// MainView.
        /// </summary>
        public ContentView MyView;
        /// <summary>
        /// Used only to open and close the side menu when the view model raises OnSendToXamlEvent.
        /// </summary>
        private readonly CustomTabbarPage customTabbarPage;
        /// <summary>
        /// Root view that InitializeComponent creates; it is both the page Content and what
        /// ConvertToView exposes.
        /// </summary>
        ContentView MainView;
        /// <summary>
        /// Kept as a field because CreateQuantityButton uses this list as the binding source for
        /// the item commands.
        /// </summary>
        CollectionView LstProductList;

        public CartPage(CustomTabbarPage customTabbarPage)
		{
			// Runs before BindingContext is set; the bindings it declares resolve once the view
			// model is assigned, because MainView inherits the page's context as its Content.
			InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);


            BindingContext = Locator.Current.GetService<CartPageViewModel>();

            // The locator must have a CartPageViewModel registered; otherwise the "as" cast gives
            // null and the subscription on the next line throws.
            viewModel = BindingContext as CartPageViewModel;
            viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent; ;
            this.customTabbarPage = customTabbarPage;
        }

        /// <summary>
        /// Works as a toggle and ignores the int argument: if the static side-menu flag says the
        /// menu is open it closes it and returns, otherwise it opens it.
        /// </summary>
        void ViewModel_OnSendToXamlEvent(int value)
        { 
            if (CustomTabbarPage.IsSideMenuOpen)
            {
                customTabbarPage.CloseAnimation(0);
                return;
            }

            customTabbarPage.OpenAnimation();
        }
        /// <summary>
        /// Setting the context on MainView itself keeps it bound to the cart view model after it is
        /// placed inside another page, because an explicitly set BindingContext is not replaced by
        /// the inherited one.
        /// </summary>
        public void ConvertToView()
        {
            MainView.BindingContext = viewModel;
            MyView = MainView;
        }

        /// <summary>
        /// Sets exactly one of the two delivery-mode flags to true, copied from AppData, and shows
        /// the cart panel instead of the empty panel. CartDetail, the coupon flag and the comment
        /// are cleared before GetAllAddress is called, so the footer totals bind to nothing until
        /// CartDetail is set again.
        /// </summary>
        public void Refresh()
        {
            viewModel.ISDeliverySelected = AppData.IsDeliveryModeSelected;
            viewModel.IsPickUpSelected = !AppData.IsDeliveryModeSelected;
            viewModel.IsShowNoItem = false;
            viewModel.IsShowOtherView = true;

            AppData.GetWalletBalance();

            viewModel.CartDetail = null;
            viewModel.IsCouponCodeApplied = false;
            viewModel.TxtOrderComment = "";

            viewModel.GetAllAddress();
        }

        public override void Dispose()
        {
        }

        #region Componants

        /// <summary>
        /// Both panels sit in row 0 of a one-row grid and overlap, so only the bindings on
        /// IsVisible separate them. The empty panel splits its height 2:1 between the image and the
        /// message, and the cart panel gives an Auto row to the navigation bar and the rest to the
        /// list. The list's margin of -15 cancels the skeleton layout's horizontal padding of 15,
        /// so cards reach the screen edges. Header and footer bind to "." so their templates
        /// receive the view model, while items receive each element of LstcartProduct.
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

            LstProductList.HeaderTemplate = new DataTemplate(CreateCartHeader);

            LstProductList.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                HorizontalItemSpacing = 0d
            };

            LstProductList.ItemTemplate = new DataTemplate(LoadCartItemTemplate);

            LstProductList.FooterTemplate = new DataTemplate(CreateCartFooter);

            listLayout.Children.Add(LstProductList);
            skeletonLayout.Children.Add(listLayout);
            cartGrid.Children.Add(skeletonLayout);
            mainGrid.Children.Add(cartGrid);

            MainView.Content = mainGrid;
            Content = MainView;
        }

        /// <summary>
        /// Uses the XAML translation markup extension from code by passing a null service provider;
        /// the returned string is assigned once, so text built here is fixed at construction time.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        #endregion

        /// <summary>
        /// Builds the list header, which binds to the view model: merchant name, the delivery and
        /// pickup choice, the address row and the item summary caption.
        /// </summary>
        Xamarin.Forms.View CreateCartHeader()
        {
            var header = new StackLayout { Padding = new Thickness(15, 0) };

            var merchantLabel = new Label();
            merchantLabel.SetBinding(Label.TextProperty, "MerchantName");
            merchantLabel.SetDynamicResource(VisualElement.StyleProperty, "CartSubTitleStyle");
            header.Children.Add(merchantLabel);

            var typeGrid = new Grid
            {
                Padding = new Thickness(0, 10, 0, 10),
                ColumnSpacing = 15
            };
            // Marks this grid as the skeleton parent that runs the fade animation while IsBusy is
            // true; each child binds its own IsBusy and LoadingColor to show a placeholder block.
            typeGrid.SetValue(Skeleton.IsParentProperty, true);
            typeGrid.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            typeGrid.SetValue(Skeleton.AnimationProperty, FadeAnimation());
            // Each call passes the command to run, the bool flag that marks the choice as
            // selected, the converter for its icon and the caption key; the column index puts
            // delivery at column 0 and pickup at column 1.
            typeGrid.Children.Add(CreateTypeButton(0, "CmdDelivery", "ISDeliverySelected", "BoolToHomeDeliveryIcon", "Delivery_Caps"));
            typeGrid.Children.Add(CreateTypeButton(1, "CmdPickup", "IsPickUpSelected", "BoolToHomeLocationIcon", "Pickup_Caps"));
            header.Children.Add(typeGrid);

            var addressSection = new StackLayout { Spacing = 0 };
            addressSection.SetValue(Skeleton.IsParentProperty, true);
            addressSection.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            addressSection.SetValue(Skeleton.AnimationProperty, FadeAnimation());
            addressSection.Children.Add(CreateSeparator());

            var addressButton = new ClickableStackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 15)
            };
            // Tapping anywhere on the address row runs CmdSelectAddress; the label tail-truncates
            // so a long address leaves room for the arrow.
            addressButton.SetBinding(ClickableStackLayout.CommandProperty, "CmdSelectAddress");
            addressButton.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            addressButton.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

            var addressLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            addressLabel.SetBinding(Label.TextProperty, "AddressLabel");
            addressLabel.SetDynamicResource(VisualElement.StyleProperty, "CartSubTitleStyle");
            addressButton.Children.Add(addressLabel);

            var arrowImage = new Image
            {
                Source = "icRightArrow",
                HeightRequest = 7,
                WidthRequest = 4,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            addressButton.Children.Add(arrowImage);

            addressSection.Children.Add(addressButton);
            addressSection.Children.Add(CreateSeparator());
            header.Children.Add(addressSection);

            var summaryLabel = new Label { Text = Translate("Item_Summary") };
            summaryLabel.SetDynamicResource(VisualElement.StyleProperty, "CartSubTitleStyle");
            header.Children.Add(summaryLabel);

            return header;
        }

        /// <summary>
        /// One bool at selectedPath drives three bindings, the card background, the icon and the
        /// caption colour, so a selected and an unselected button differ in all three at once.
        /// Converters are found by key through FindConverter.
        /// </summary>
        Xamarin.Forms.View CreateTypeButton(int column, string commandPath, string selectedPath, string iconConverterKey, string textKey)
        {
            var button = new ClickableStackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(button, column);
            Grid.SetRow(button, 0);
            button.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            button.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");
            button.SetBinding(ClickableStackLayout.CommandProperty, commandPath);

            var card = new PancakeView
            {
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 20)
            };
            card.SetValue(PancakeView.CornerRadiusProperty, new CornerRadius(5));
            card.SetBinding(VisualElement.BackgroundColorProperty, new Binding(selectedPath, converter: FindConverter("BoolToSearchTypeBGColor")));

            var content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var icon = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 15
            };
            icon.SetBinding(Image.SourceProperty, new Binding(selectedPath, converter: FindConverter(iconConverterKey)));
            content.Children.Add(icon);

            var label = new Label
            {
                Text = Translate(textKey),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            label.SetDynamicResource(VisualElement.StyleProperty, "CategoryBtnStyle");
            label.SetBinding(Label.TextColorProperty, new Binding(selectedPath, converter: FindConverter("BoolToSearchTypeTextColor")));
            content.Children.Add(label);

            card.Content = content;
            button.Children.Add(card);
            return button;
        }

        /// <summary>
        /// The margin of -15 cancels the 15 horizontal padding of the header and footer, so the
        /// line spans the full width.
        /// </summary>
        static BoxView CreateSeparator()
        {
            return new BoxView
            {
                BackgroundColor = Color.FromHex("#E8E8E8"),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(-15, 0)
            };
        }

        /// <summary>
        /// Creates a new fade animation for each call, using the markup extension from code with a
        /// null service provider.
        /// </summary>
        static BaseAnimation FadeAnimation()
        {
            return ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension { Source = AnimationTypes.Fade }).ProvideValue(null);
        }


        /// <summary>
        /// Looks in the page's resources first, then in the application's. A key found in neither,
        /// or a value that is not an IValueConverter, gives null, and a binding with a null
        /// converter passes the raw value through unchanged.
        /// </summary>
        IValueConverter FindConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }

        /// <summary>
        /// Called through the DataTemplate for each cart item, whose binding context is the item,
        /// so its paths (productImageURL, productName, quantity) are item properties. The returned
        /// grid overlaps the product card and the quantity buttons in one cell.
        /// </summary>
        private object LoadCartItemTemplate()
        {
            var productImage = new CachedImage
            {
                DownsampleToViewSize = true,
                ErrorPlaceholder = ImageSource.FromFile("ic_loading_image"),
                LoadingPlaceholder = ImageSource.FromFile("ic_loading_image"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFill,
                HeightRequest = 100,
                WidthRequest = 100
            };
            // DownsampleToViewSize decodes the image at the 100 by 100 request instead of at full
            // size; the same file is shown while loading and on error.
            productImage.SetBinding(CachedImage.SourceProperty, "productImageURL");

            var imageHolder = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15),
                Children = { productImage }
            };
            Grid.SetRow(imageHolder, 0);
            Grid.SetColumn(imageHolder, 0);

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, "productName");
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchTitleTextStyle");

            var attributeLabel = new Label();
            attributeLabel.SetBinding(Label.TextProperty, "ConvertedProductAttribute");
            attributeLabel.SetDynamicResource(VisualElement.StyleProperty, "SearchSubtitleTextStyle");

            // The price text is the CurrencyCode resource followed directly by productPrice, with
            // no space between the two spans.
            var currencySpan = new Span();
            currencySpan.SetDynamicResource(Span.TextProperty, "CurrencyCode");
            var priceSpan = new Span();
            priceSpan.SetBinding(Span.TextProperty, "productPrice");

            var priceLabel = new Label
            {
                VerticalOptions = LayoutOptions.End,
                FormattedText = new FormattedString { Spans = { currencySpan, priceSpan } }
            };
            priceLabel.SetDynamicResource(VisualElement.StyleProperty, "MenuTitileStyle");

            // A literal "X" and the quantity follow the price in the same row.
            var timesLabel = new Label
            {
                Text = "X",
                FontSize = 10,
                VerticalOptions = LayoutOptions.End
            };
            timesLabel.SetDynamicResource(VisualElement.StyleProperty, "IntroDetail");

            var quantityLabel = new Label { VerticalOptions = LayoutOptions.End };
            quantityLabel.SetBinding(Label.TextProperty, "quantity");
            quantityLabel.SetDynamicResource(VisualElement.StyleProperty, "IntroDetail");

            var priceRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children = { priceLabel, timesLabel, quantityLabel }
            };
            priceRow.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            priceRow.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

            var bottomRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 15, 10, 15),
                Spacing = 0
            };
            bottomRow.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            bottomRow.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

            var detailsStack = new StackLayout
            {
                Padding = new Thickness(15, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { nameLabel, attributeLabel, priceRow, bottomRow }
            };

            var detailsCard = new PancakeView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(0, 0, 15, 0),
                Padding = new Thickness(0),
                Content = detailsStack
            };
            Grid.SetRow(detailsCard, 0);
            Grid.SetColumn(detailsCard, 1);

            // The Auto column fits the image holder, 100 wide plus 15 padding on each side, so
            // 130; the Star column gives the details card the rest of the width.
            var contentGrid = new Grid
            {
                Padding = new Thickness(0),
                ColumnSpacing = 2,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.Center,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children = { imageHolder, detailsCard }
            };

            var card = new PancakeView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(35, 0, 0, 35),
                Padding = new Thickness(0),
                Shadow = new DropShadow
                {
                    Color = Color.FromHex("#A8B3B9"),
                    Offset = new Point(0, 0)
                },
                Content = contentGrid
            };
            Grid.SetRow(card, 0);
            Grid.SetColumn(card, 0);
            card.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            card.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

            var cardGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(15),
                Children = { card }
            };
            Grid.SetRow(cardGrid, 0);
            Grid.SetColumn(cardGrid, 0);
            cardGrid.SetValue(Skeleton.IsParentProperty, true);
            cardGrid.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            var animation = ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension { Source = AnimationTypes.Fade }).ProvideValue(null);
            cardGrid.SetValue(Skeleton.AnimationProperty, animation);

            // The binding path starts with BindingContext because the command is read from
            // LstProductList, whose context is the view model, not from the item.
            var decreaseButton = CreateQuantityButton(
                "icSubtract",
                new CornerRadius(10, 0, 0, 0),
                new Thickness(0, 10, 0, 35),
                new Thickness(15, 20),
                "BindingContext.CMDRemoveQuantity");

            var increaseButton = CreateQuantityButton(
                "icPlus",
                new CornerRadius(0, 0, 0, 10),
                new Thickness(0, 10, 10, 35),
                new Thickness(15, 16.5),
                "BindingContext.CMDAddQuantity");

            // The negative bottom margin of 30 pulls the buttons up over the card's lower edge,
            // while each button's own bottom margin of 35 lifts it.
            var quantityButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 1,
                Margin = new Thickness(0, 0, 0, -30),
                Children = { decreaseButton, increaseButton }
            };

            // No row or column definitions, so the card and the button row share one cell and
            // overlap.
            return new Grid
            {
                Children = { cardGrid, quantityButtons }
            };
        }

        /// <summary>
        /// Needs LstProductList to be set already; InitializeComponent assigns it before any item
        /// template runs, so every button can read the command from it.
        /// </summary>
        private PancakeView CreateQuantityButton(string iconName, CornerRadius cornerRadius, Thickness margin, Thickness padding, string commandPath)
        {
            var button = new PancakeView
            {
                CornerRadius = cornerRadius,
                HorizontalOptions = LayoutOptions.End,
                Margin = margin,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = padding,
                Shadow = new DropShadow
                {
                    Color = Color.Gray,
                    Offset = new Point(0, 0.1),
                    Opacity = 0.3f
                },
                Content = new Image
                {
                    Source = ImageSource.FromFile(iconName),
                    WidthRequest = 9,
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                }
            };
            button.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");
            button.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            button.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

            var tapGesture = new TapGestureRecognizer();
            // The source is the list, so the command comes from the view model; the parameter "."
            // is resolved against the button's own context, the cart item, so the command learns
            // which product to change.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: LstProductList));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            button.GestureRecognizers.Add(tapGesture);

            return button;
        }


        /// <summary>
        /// The list footer: tip and promo code rows (the popup), the comment, the totals of
        /// CartDetail and the button that goes on to payment.
        /// </summary>
        Xamarin.Forms.View CreateCartFooter()
        {
            var footer = new StackLayout { Padding = new Thickness(15), Spacing = 10 };

            // All rows run the one CmdPopup command, and the string parameter tells them apart:
            // "1" for the tip row and "2" for the promo code row.
            Xamarin.Forms.View PopupRow(string titleKey, string valuePath, string type)
            {
                var row = new ClickableStackLayout { Orientation = StackOrientation.Horizontal, CommandParameter = type };
                row.SetBinding(ClickableStackLayout.CommandProperty, "CmdPopup");
                row.Children.Add(new Label { Text = Translate(titleKey), HorizontalOptions = LayoutOptions.StartAndExpand });
                var value = new Label();
                value.SetBinding(Label.TextProperty, valuePath);
                row.Children.Add(value);
                return row;
            }
            // The values are read through CartDetail, so they show nothing while CartDetail is
            // null, as it is right after Refresh.
            footer.Children.Add(PopupRow("Tip_Title", "CartDetail.tipwithcurrencycode", "1"));
            footer.Children.Add(PopupRow("Promocode_Title", "CartDetail.discountCode", "2"));
            footer.Children.Add(CreateSeparator());

            var comment = new CustomEditor { Placeholder = "Comment for the restaurant", HeightRequest = 80 };
            // Two-way by default on an Editor, so typing updates TxtOrderComment, which Refresh
            // clears to an empty string.
            comment.SetBinding(Editor.TextProperty, "TxtOrderComment");
            footer.Children.Add(comment);

            // Each pair holds a caption and a CartDetail property. Both labels go in one cell of a
            // grid with no column definitions, and End alignment puts the amount on the right of
            // the same line as its caption.
            foreach (var (title, path) in new[] { ("Subtotal", "subtotalwithcurrencycode"), ("Delivery", "deliveryChargeswithcurrencycode"), (Translate("NB.APP.CartPage.ServiceFee"), "serviceChargewithcurrencycode"), (Translate("GST"), "taxwithcurrencycode"), (Translate("Tip_Title"), "tipwithcurrencycode"), ("Discount", "discountAmountwithcurrencycode"), (Translate("Total"), "totalwithcurrencycode") })
            {
                var line = new Grid();
                line.Children.Add(new Label { Text = title });
                var amount = new Label { HorizontalTextAlignment = TextAlignment.End };
                amount.SetBinding(Label.TextProperty, "CartDetail." + path);
                line.Children.Add(amount);
                footer.Children.Add(line);
            }

            // Runs CmdPayment from the view model, uses the same button style as the try-again
            // button, and takes the theme colour as its background.
            var pay = new ClickableLabel { Text = Translate("Proceed"), HorizontalTextAlignment = TextAlignment.Center, Padding = new Thickness(0, 15) };
            pay.SetBinding(ClickableLabel.CommandProperty, "CmdPayment");
            pay.SetDynamicResource(VisualElement.StyleProperty, "SignupButtonStyle");
            pay.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");
            footer.Children.Add(pay);
            return footer;
        }
    }
}
