using Synelin.Base;
using Synelin.ViewModel;
using Synelin.Helpers;
using Synelin.Multilingual;
using Synelin.Views;
using Synelin.Service;
using Synelin.ResponseModel;
using Synelin.RequestModel;
using Synelin.Model;
using Synelin.Controls;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton;
using Xamarin.Forms.Skeleton.Animations;
using Xamarin.Forms.Xaml;

namespace Synelin.View.CheckOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartPage : ContentPageBase<CartPageViewModel>
    {
        public CartPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the list header in this order: merchant name, the delivery and pickup selector,
        /// the tappable address row between two separators, and the item summary title. All
        /// bindings resolve against the inherited BindingContext.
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
            // Marks the grid as a skeleton parent bound to IsBusy, so both type buttons, whose own
            // IsBusy bindings are set in CreateTypeButton, show loading placeholders together.
            typeGrid.SetValue(Skeleton.IsParentProperty, true);
            typeGrid.SetBinding(Skeleton.IsBusyProperty, "IsBusy");
            typeGrid.SetValue(Skeleton.AnimationProperty, FadeAnimation());
            // Column 0 is delivery and column 1 is pickup. Each button binds its command,
            // selection flag and icon converter by path, so the names must match the view model
            // exactly, including the casing of ISDeliverySelected.
            typeGrid.Children.Add(CreateTypeButton(0, "CmdMerchant", "ISDeliverySelected", "BoolToHomeDeliveryIcon", "Delivery_Caps"));
            typeGrid.Children.Add(CreateTypeButton(1, "CmdItems", "IsPickUpSelected", "BoolToHomeLocationIcon", "Pickup_Caps"));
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
            addressButton.SetBinding(ClickableStackLayout.CommandProperty, "CmdSelectAddress");
            // The address row also carries its own IsBusy binding and LoadingColor background, so
            // it shows as a placeholder block while the parent section is busy.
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
        /// Builds one selectable card for the given grid column. The paths and keys passed in
        /// decide which command it fires, which flag marks it as selected, which icon converter it
        /// uses and which text key it shows.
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
            // The card background, icon and label colour all come from the same selected-state
            // bool through different converters, so the chosen type is highlighted in every part
            // at once.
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

        static BaseAnimation FadeAnimation()
        {
            // Calls the markup extension directly with a null service provider, which only works
            // while the extension does not read from the provider. It yields the same fade
            // animation a XAML DefaultAnimation markup would give.
            return ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension { Source = AnimationTypes.Fade }).ProvideValue(null);
        }

        static string Translate(string key)
        {
            // Resolves the text once, at build time, through the same extension that XAML uses,
            // with a null service provider. The label does not update if the language changes
            // later.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        IValueConverter FindConverter(string key)
        {
            // Looks in the page's own resources first, then the application's, so a page-level
            // converter with the same key wins. Returns null when the key is in neither dictionary
            // or its value is not an IValueConverter, and the binding then passes the raw bool
            // through unconverted.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}
