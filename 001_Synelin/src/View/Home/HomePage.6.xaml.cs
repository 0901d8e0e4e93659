using FFImageLoading.Forms;
using System;
using System.Threading;
using System.Threading.Tasks;
using Synelin.Base;
using Synelin.ViewModel;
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
        protected override void OnAppearing()
        {
            CancellationTokenSource cts = new CancellationTokenSource();
            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // Only on iOS does the token cancel, 3000 ms after this call. On other
                    // platforms the token never cancels, so the task runs until IsBusyHomePage
                    // returns.
                    cts.CancelAfter(3000);
                }
            }
            catch (TaskCanceledException)
            { }

            base.OnAppearing();
            // The task is created but not started, so the continuation below is attached before it
            // can run. It runs IsBusyHomePage on a thread-pool thread.
            var animationViewTask = new Task(IsBusyHomePage, cts.Token);

            // With default ContinueWith options this runs whether the task completes, faults or is
            // cancelled, so _alreadyDone is set to true in every case. It runs on a thread-pool
            // thread, not the UI thread.
            animationViewTask.ContinueWith(t =>
            {
                // When the animationView task is finished, change already done to true, to stop the infinite for on animationView task
                HomePageViewModel._alreadyDone = true;
            });
            // Start the animationView task
            animationViewTask.Start();
        }
        public HomePage()
        {
            InitializeComponent();

            // The factory runs once for each cell the list creates, so every row gets its own set
            // of views and bindings.
            var template = new DataTemplate(() =>
           {
               var clickableHolder = new Controls.ClickableStackLayout();
               // The source is LstItem, so the path reads the command from the list's
               // BindingContext rather than from the row item. The "." parameter passes the row
               // item itself to CmdMerchantSelected.
               clickableHolder.SetBinding(Controls.ClickableStackLayout.CommandProperty, new Binding("BindingContext.CmdMerchantSelected", source: LstItem));
               clickableHolder.SetBinding(Controls.ClickableStackLayout.CommandParameterProperty, new Binding("."));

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
               image.SetBinding(CachedImage.SourceProperty, new Binding("CustcooknRestImageURL"));
               Grid.SetRow(image, 0);
               Grid.SetColumn(image, 0);
               mainGrid.Children.Add(image);
               var requestedStaff = new StackLayout
               {
                   Padding = new Thickness(0, 10, 10, 10),
                   HorizontalOptions = LayoutOptions.FillAndExpand,
                   VerticalOptions = LayoutOptions.FillAndExpand
               };
               Grid.SetRow(requestedStaff, 0);
               Grid.SetColumn(requestedStaff, 1);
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
               requestedStaff.Children.Add(st);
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
               var ratingIcons = new StackLayout
               {
                   Orientation = StackOrientation.Horizontal,
                   IsEnabled = false,
                   HorizontalOptions = LayoutOptions.EndAndExpand
               };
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
               requestedStaff.Children.Add(merchantOffers);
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
               Favourite.SetBinding(Controls.ClickableImage.CommandParameterProperty, new Binding("."));
               stack.Children.Add(Favourite);
               requestedStaff.Children.Add(stack);
               mainGrid.Children.Add(requestedStaff);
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
               var viewdOffer = new PancakeView
               {
                   CornerRadius = (CornerRadius)new CornerRadiusTypeConverter().ConvertFromInvariantString("0,7,0,7"),
               };
               viewdOffer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProductOffer"));
               viewdOffer.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");
               Label lblofferOffer = new Label
               {
                   FontSize = 10,
                   Margin = new Thickness(10, 5),
                   TextColor = Color.White,
                   VerticalOptions = LayoutOptions.CenterAndExpand,
                   HorizontalOptions = LayoutOptions.StartAndExpand,
                   HorizontalTextAlignment = TextAlignment.Center
               };
               lblofferOffer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProductOffer"));
               lblofferOffer.SetBinding(Label.TextProperty, new Binding("merchantOffer"));
               lblofferOffer.SetDynamicResource(VisualElement.StyleProperty, "NewDiscountTextStyle");
               viewdOffer.Content = lblofferOffer;
               offerStack.Children.Add(viewdOffer);
               // The badge shares row 0 with shadowHolder and is added after it, so it is drawn on
               // top of the card. Its EndAndExpand alignment and 20-unit bottom margin place it
               // near the card's lower edge.
               cellGrid.Children.Add(offerStack);
               clickableHolder.Children.Add(cellGrid);
               return new ViewCell
               {
                   View = clickableHolder
               };

           });
            // Assigning the template makes the list build each row through the factory above.
            TableViewParents.ItemTemplate = template;
        }
    }
}
