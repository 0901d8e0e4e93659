using Plugin.Settings.Abstractions;
using System.Linq;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.Helpers.Plugin;
using Xamarin.Forms;
using Xamarin.Forms.BehaviorValidationPack;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Xaml;

namespace Synelin.View.CheckOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("View/CheckOut/PaymentPage.xaml")]
    public partial class PaymentPage : ContentPageBase<ViewModel.PaymentPageViewModel>
    {
        /// <summary>
        /// Builds the page and applies the app-wide "SignLabelStyle" to the ExDate and CVV labels
        /// when that resource exists.
        /// </summary>
        public PaymentPage()
        {
            InitializeComponent();

            // TryGetValue leaves obj null when the key is absent, so the pattern test below fails
            // and the labels keep their XAML styling.
            Application.Current.Resources.TryGetValue("SignLabelStyle", out object obj);
            if (obj is Style style)
            {
                ExDate.Style = style;
                CVV.Style = style;
                return;
            }

        }

        /// <summary>
        /// Shared TextChanged handler for the security-code entry. It keeps the text digits-only,
        /// then adjusts ViewModel.ExDate based on the previous text length.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var oldValue = e.OldTextValue;
            var entry = (Entry)sender;
            var value = e.NewTextValue;

            // Empty or cleared text needs no filtering, so it returns early.
            if (string.IsNullOrEmpty(value))
                return;

            // If any character is not a digit, the handler writes back only the digits, for
            // example "1a2" becomes "12". Setting Text raises TextChanged again, and that second
            // pass sees a digits-only value.
            if (!value.All(char.IsDigit))
            {
                entry.Text = string.Join("", value.Where(char.IsDigit));
                return;
            }

            // Only a previous text of length 1 or 2 reaches the ExDate update. Empty old text and
            // text of 3 or more characters stop here.
            if (string.IsNullOrEmpty(oldValue) || oldValue.Length >= 3)
                return;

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
        /// Looks in the page's own Resources first, then the application's. Returns null if neither
        /// has the key, so the callers' casts depend on the key existing.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;

            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Item template for the saved-card list. The row shows the selection radio, card icon,
        /// last digits, expiry date and, only when selected, the masked security-code entry.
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
                // Marks this layout as the skeleton parent, so the fade animation set below drives
                // the shimmer on the busy children.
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
                // The command lives on the list's BindingContext, not on the card item, so it
                // binds through LstCard. Each row's own item is passed as the command parameter.
                cardRow.SetBinding(ClickableStackLayout.CommandProperty, new Binding("BindingContext.CmdCardSelect", source: LstCard));
                cardRow.SetBinding(ClickableStackLayout.CommandParameterProperty, ".");
                cardRow.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
                cardRow.SetDynamicResource(Skeleton.BackgroundColorProperty, "LoadingColor");

                var radioImage = new Image
                {
                    HeightRequest = 12,
                    Aspect = Aspect.AspectFit
                };
                // The converter maps IsSelected to the checked or unchecked radio image.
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
                // The leading space in the format separates the date from the translated
                // "Card_Expire" title in the same label.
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
                // The code field only exists visually for the selected card, so unselected rows
                // take no input.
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
                cvvEntry.SetBinding(Entry.TextProperty, "TxtCVV");
                cvvEntry.SetDynamicResource(VisualElement.StyleProperty, "EntryValueStyle");
                // Digit filtering runs in the handler, while the mask below caps the input at
                // three characters.
                cvvEntry.TextChanged += OnTextChanged;
                cvvEntry.Behaviors.Add(new MaskedBehavior { Mask = "XXX" });

                cvvBorder.Content = cvvEntry;
                cvvLayout.Children.Add(cvvBorder);
                cardRow.Children.Add(cvvLayout);
                root.Children.Add(cardRow);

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
