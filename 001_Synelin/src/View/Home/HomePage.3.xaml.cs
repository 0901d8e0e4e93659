using FFImageLoading.Forms;
using System;
using System.Threading.Tasks;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.ViewModel;
using Synelin.Views;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Xaml;

namespace Synelin.View.Home
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPageBase<HomePageViewModel>
    {
        #region View Variables
        #endregion

        #region Constructor
        public HomePage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            // A short yield before starting the scroll task, so the page begins appearing first.
            await Task.Delay(10);
            // Deliberately not awaited, so base.OnAppearing runs without waiting for the scroll
            // delay.
            _ = checkAny();
            base.OnAppearing();
        }
        #endregion

        #region Methods

        async Task checkAny()
        {
            // The delay gives the list time to receive its items before scrolling.
            await Task.Delay(100);

            // Scrolling to the second item and then back to the first forces the list to lay out
            // and realise the first cards; with fewer than two items the first call has no target.
            LstItem.ScrollTo(1, position: ScrollToPosition.Center, animate: true);
            LstItem.ScrollTo(0, position: ScrollToPosition.Center, animate: true);

        }

        // Card shown for each merchant in the home lists.
        DataTemplate MerchantItemTemplate => new DataTemplate(CreateMerchantItem);

        /// <summary>
        /// Builds one merchant card. Every binding path is read from the item bound to the card,
        /// except the two commands, which come from the lists.
        /// </summary>
        Grid CreateMerchantItem()
        {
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
            root.SetValue(Skeleton.AnimationProperty, new DefaultAnimation(AnimationTypes.Beat));

            var tap = new TapGestureRecognizer();
            // The item's own BindingContext is the merchant, so the command is read from the
            // list's BindingContext and the merchant itself is passed as the parameter.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CmdMerchantSelected", source: LstItem));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            root.GestureRecognizers.Add(tap);

            var card = new PancakeView
            {
                CornerRadius = new CornerRadius(25),
                Margin = new Thickness(0, 0),
                Border = new Border { Thickness = 1, Color = Color.FromHex("#EAE8E8") }
            };
            Grid.SetRow(card, 0);
            Grid.SetColumn(card, 0);
            card.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            card.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

            var cardContent = new StackLayout { Spacing = 0 };

            var image = new CachedImage
            {
                DownsampleToViewSize = true,
                ErrorPlaceholder = "ic_loading_image",
                LoadingPlaceholder = "ic_loading_image",
                HeightRequest = 136,
                Aspect = Aspect.AspectFill
            };
            image.SetBinding(CachedImage.SourceProperty, "CustcooknRestImageURL");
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
            nameLabel.SetBinding(Label.TextProperty, "cooknRestName");
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "NewRestNameTextStyle");
            titles.Children.Add(nameLabel);

            var descriptionLabel = new Label { MaxLines = 1 };
            descriptionLabel.SetBinding(Label.TextProperty, "CustDescription");
            descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "NewHomeSubtitleTextStyle");
            titles.Children.Add(descriptionLabel);

            header.Children.Add(titles);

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
            favouriteImage.SetBinding(ClickableImage.CommandParameterProperty, ".");
            header.Children.Add(favouriteImage);

            details.Children.Add(header);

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
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value))
                return value;

            return null;
        }
        #endregion
    }
}
