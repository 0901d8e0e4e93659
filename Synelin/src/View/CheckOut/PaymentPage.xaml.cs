/*
 * Builds the checkout payment page. The constructor hides the navigation bar and gives two
 * bindable lists, payment methods and saved cards, item templates built in code. If the
 * application resources hold the shared label style, it also applies that style to the expiry and
 * CVV fields. Each item view binds to its own item's properties, while taps reach the page view
 * model's commands through the list's BindingContext. Two text-changed handlers filter entry
 * input: one rejects text that does not parse as a number, and the other strips non-digits from
 * the CVV and rewrites the view model's expiry date.
 */
using System.Linq;
using Plugin.Settings.Abstractions;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.ViewModel;
using Xamarin.Forms.BehaviorValidationPack;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Synelin.View.CheckOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentPage : ContentPageBase<PaymentPageViewModel>
    {
        PaymentPageViewModel viewModel;
        public PaymentPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            // Both lists are named in XAML, so they exist only after InitializeComponent. The
            // payment-method factory runs once per item, while CreateCardTemplate runs once here
            // and returns a single template that all cards share.
            BindableLayout.SetItemTemplate(LstPaymentMethod, new DataTemplate(CreatePaymentMethodTemplate));
            BindableLayout.SetItemTemplate(LstCard, CreateCardTemplate());
            // When the key is missing, obj stays null, the pattern check fails and both fields
            // keep whatever style the XAML gave them.
            Application.Current.Resources.TryGetValue("SignLabelStyle", out object obj);
            if (obj is Style style)
            {
                ExDate.Style = style;
                CVV.Style = style;
                return;
            }

        }

        /// <summary>
        /// An empty value is accepted so the field can be cleared. Any text that double.TryParse
        /// rejects, for example "12a", is reverted to the previous text.
        /// </summary>
        void OnTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;

            double value = 0;

            // Writing Text raises this handler again with the old value, which was accepted
            // before, so the revert settles after one extra pass.
            if (!double.TryParse(e.NewTextValue, out value))
                ((Entry)sender).Text = e.OldTextValue;

        }

        /// <summary>
        /// Builds the view for one payment-method item: an image and title inside a bordered card,
        /// wrapped in a padded root.
        /// </summary>
        private object CreatePaymentMethodTemplate() {
            var image = new Image {
                Aspect = Aspect.AspectFit,
                HeightRequest = 50d
            };
            image.SetBinding(Image.SourceProperty, "ImageUrl");

            var title = new Label {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            title.SetBinding(Label.TextProperty, "Title");
            title.SetDynamicResource(StyleProperty, "RestaurantOverviewTitleStyle");
            title.SetDynamicResource(Label.TextColorProperty, "DarkTextColor");

            var content = new StackLayout {
                Spacing = 25d
            };
            content.Children.Add(image);
            content.Children.Add(title);

            var border = new Border {
                Thickness = 1
            };
            // The item's IsSelected flag drives the border colour through a converter, which
            // FindStaticResource looks up each time an item view is created.
            border.SetBinding(Border.ColorProperty,
                new Binding("IsSelected", converter: (IValueConverter)FindStaticResource("BoolToSelectedTabBorderColor")));

            var card = new PancakeView {
                CornerRadius = 5,
                Padding = new Thickness(25d),
                Border = border,
                Shadow = new DropShadow {
                    Color = Color.Black,
                    Offset = new Point(0, 0)
                },
                Content = content
            };
            // The card background comes from the item's BGColor.
            card.SetBinding(BackgroundColorProperty, "BGColor");

            var tap = new TapGestureRecognizer();
            // The command lives on the page's view model, not on the item, so the binding reaches
            // it through LstPaymentMethod's BindingContext while the item data stays the card's own
            // context.
            tap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.CmdPositionChanged", source: LstPaymentMethod));
            // Passing "." hands the whole item to the command, so it knows which payment method
            // was tapped.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            card.GestureRecognizers.Add(tap);

            var root = new StackLayout {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(15d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(card);
            return root;
        }

        /// <summary>
        /// Returns early on an empty value. Non-digit input is stripped instead of rejected.
        /// </summary>
        private void OnCvvTextChanged(object sender, TextChangedEventArgs e)
        {
            var oldValue = e.OldTextValue;
            var entry = (Entry)sender;
            var value = e.NewTextValue;

            if (string.IsNullOrEmpty(value))
                return;

            // For example, "1a2" becomes "12". Assigning it raises this handler again with
            // digit-only text, which then passes this check.
            if (!value.All(char.IsDigit))
            {
                entry.Text = string.Join("", value.Where(char.IsDigit));
                return;
            }

            // Only an edit made when the old text had one or two characters goes on to change
            // ExDate. Edits from an empty or three-character value do not.
            if (string.IsNullOrEmpty(oldValue) || oldValue.Length >= 3)
                return;

            // ExDateText must have at least three characters here, or Substring throws. With
            // ExDateText "12/25", an old length of 1 sets ExDate to "12/", and an old length of 2
            // sets it to "1" plus "/25", giving "1/25".
            if (oldValue.Length == 1)
            {
                ViewModel.ExDate = ViewModel.ExDateText.Substring(0, 3);
            }
            else
            {
                ViewModel.ExDate = ViewModel.ExDateText.Substring(0, 1);
                ViewModel.ExDate += ViewModel.ExDateText.Substring(2);
            }


        }

        /// <summary>
        /// Looks in the page's own Resources first, then falls back to the application resources.
        /// Returns null when neither holds the key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;

            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// The lambda builds a new view tree for each card: a selectable row, then a separator
        /// line.
        /// </summary>
        private DataTemplate CreateCardTemplate()
        {
            return new DataTemplate(() =>
            {
                var root = new StackLayout
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    Spacing = 10
                };
                // Marks the root as a skeleton parent bound to the item's IsBusy, so a fade
                // loading animation shows while that card is busy. The markup extension is called
                // directly with a null service provider to get the animation object.
                root.SetValue(Skeleton.IsParentProperty, true);
                root.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                root.SetValue(Skeleton.AnimationProperty,
                    ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension { Source = AnimationTypes.Fade }).ProvideValue(null));

                var cardRow = new ClickableStackLayout
                {
                    Spacing = 10,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(15, 0)
                };
                // Like the payment-method tap, the select command comes from LstCard's view model,
                // and the row passes its card item as the parameter.
                cardRow.SetBinding(ClickableStackLayout.CommandProperty, new Binding("BindingContext.CmdCardSelect", source: LstCard));
                cardRow.SetBinding(ClickableStackLayout.CommandParameterProperty, ".");
                cardRow.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                cardRow.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

                var radioImage = new Image
                {
                    HeightRequest = 12,
                    Aspect = Aspect.AspectFit
                };
                // The radio image is switched by the item's IsSelected through the
                // BoolToRadioButton converter.
                radioImage.SetBinding(Image.SourceProperty, new Binding("IsSelected", converter: (IValueConverter)FindStaticResource("BoolToRadioButton")));
                cardRow.Children.Add(radioImage);

                var cardImage = new Image
                {
                    Source = "icCard",
                    Aspect = Aspect.AspectFit,
                    WidthRequest = 23,
                    HorizontalOptions = LayoutOptions.Start
                };
                cardRow.Children.Add(cardImage);

                var cardInfo = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var cardDigitLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                cardDigitLabel.SetBinding(Label.TextProperty, "CardDigit");
                cardDigitLabel.SetDynamicResource(VisualElement.StyleProperty, "SignLabelStyle");
                cardInfo.Children.Add(cardDigitLabel);

                var expireLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                var expireText = new FormattedString();

                var expireTitleSpan = new Span
                {
                    Text = (string)new TranslateExtension { Text = "Card_Expire" }.ProvideValue(null)
                };
                expireTitleSpan.SetDynamicResource(Span.StyleProperty, "CardExpireText");
                expireText.Spans.Add(expireTitleSpan);

                var expireDateSpan = new Span();
                // The " {0}" format adds a leading space so the bound date does not run into the
                // caption span.
                expireDateSpan.SetBinding(Span.TextProperty, new Binding("ExDate", stringFormat: " {0}"));
                expireDateSpan.SetDynamicResource(Span.StyleProperty, "CardExpireText");
                expireDateSpan.SetDynamicResource(Span.TextColorProperty, "ThemeColor");
                expireText.Spans.Add(expireDateSpan);

                expireLabel.FormattedText = expireText;
                cardInfo.Children.Add(expireLabel);
                cardRow.Children.Add(cardInfo);

                var cvvLayout = new StackLayout
                {
                    Spacing = 10,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // The CVV field shows only for the card whose IsSelected is true.
                cvvLayout.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");

                var cvvBorder = new PancakeView
                {
                    BackgroundColor = (Color)FindStaticResource("PaymentBorderBGColor"),
                    CornerRadius = new CornerRadius(10),
                    Padding = new Thickness(10, 5)
                };

                var cvvEntry = new CustomEntry
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Placeholder = (string)new TranslateExtension { Text = "CVV" }.ProvideValue(null),
                    Keyboard = Keyboard.Numeric,
                    IsPassword = true
                };
                // Each card's entry binds to that item's own TxtCVV value.
                cvvEntry.SetBinding(Entry.TextProperty, "TxtCVV");
                cvvEntry.SetDynamicResource(VisualElement.StyleProperty, "EntryValueStyle");
                // Each generated entry subscribes to the page's CVV handler. That handler also
                // writes the page view model's ExDate, not the card item's.
                cvvEntry.TextChanged += OnCvvTextChanged;
                cvvEntry.Behaviors.Add(new MaskedBehavior { Mask = "XXX" });

                cvvBorder.Content = cvvEntry;
                cvvLayout.Children.Add(cvvBorder);
                cardRow.Children.Add(cvvLayout);
                root.Children.Add(cardRow);

                // A one-unit line under each row, coloured by the BorderColor resource, with the
                // same side margin as the row.
                var separator = new BoxView
                {
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(15, 0)
                };
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BorderColor");
                root.Children.Add(separator);

                return root;
            });
        }
    }
}
