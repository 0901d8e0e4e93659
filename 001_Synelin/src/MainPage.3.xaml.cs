using System;
using Xamarin.Forms;
using Synelin.Controllers;
using Synelin.Settings;
using Synelin.Models;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Synelin.ViewModels;
using Synelin.Views;
using Synelin.Controls.TemplateSelectors;
using Synelin.Controls.Skeleton;
using Synelin.BusinessLogic;
using Synelin.Logic;
using Synelin.Helpers;
using Acr.UserDialogs;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Skeleton.Animations;
using FFImageLoading.Forms;
using Synelin.Controls;
using SkeletonView = Xamarin.Forms.Skeleton.Skeleton;

namespace Synelin
{
    public partial class MainPage : ContentPage
    {
        private sealed partial class MerchantTemplate
        {
            /// <summary>
            /// Builds one merchant card for a list item template. Every binding path is relative to
            /// the item's binding context, and no value is read at build time, so one template
            /// instance serves every row.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    Padding = new Thickness(0, 0, 15, 5),
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 300
                };
                // The grid is marked as the skeleton parent so that the IsBusy binding on the
                // children can drive the shimmer placeholders.
                grid.SetValue(SkeletonView.IsParentProperty, true);
                grid.SetBinding(SkeletonView.IsBusyProperty, new Binding("IsBusy"));
                // This calls the markup extension directly because no XAML parser supplies a
                // service provider here, which is why null is passed to ProvideValue.
                var animation = ((IMarkupExtension<BaseAnimation>)new DefaultAnimationExtension { Source = AnimationTypes.Fade }).ProvideValue(null);
                grid.SetValue(SkeletonView.AnimationProperty, animation);

                var tap = new TapGestureRecognizer();
                // The command lives on the page's view model, not on the item, so the binding is
                // rooted at the named element "LstItem" and reads its BindingContext. The
                // parameter "." passes the tapped item itself.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CmdMerchantSelected", source: FindReference("LstItem")));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);

                var card = new PancakeView
                {
                    Margin = new Thickness(0, 0),
                    Border = new Border { Thickness = 1, Color = Color.FromHex("#EAE8E8") }
                };
                card.SetValue(PancakeView.CornerRadiusProperty, new CornerRadius(25));
                card.SetValue(Grid.RowProperty, 0);
                card.SetValue(Grid.ColumnProperty, 0);
                card.SetBinding(SkeletonView.IsBusyProperty, new Binding("IsBusy"));
                // The placeholder colour is resolved dynamically, so it follows any change to the
                // "LoadingColor" resource.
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

                // MaxLines of 1 keeps every card the same height, whatever the length of the
                // description.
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
                favouriteImage.SetBinding(Image.SourceProperty, new Binding("isInFavorite", converter: (IValueConverter)FindResource("BoolToFavouritIcon")));
                // Like the card tap, the favourite command is taken from the BindingContext of the
                // element named "LstFav", while the item is passed as the parameter.
                favouriteImage.SetBinding(ClickableImage.CommandProperty, new Binding("BindingContext.CmdwishFav", source: FindReference("LstFav")));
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
                // The count is shown in parentheses. For example, a ratingCount of 12 is rendered
                // as "(12)".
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

                var offerContainer = new StackLayout
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(0, 80, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                // Visibility is bound at three levels: the container, the badge and the label.
                // When IsProductOffer is false, all three are hidden.
                offerContainer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProductOffer"));
                // Row 0 matches the card's row, so the badge is layered on top of the card. It is
                // added after the card and therefore drawn above it.
                offerContainer.SetValue(Grid.RowProperty, 0);
                offerContainer.SetBinding(SkeletonView.IsBusyProperty, new Binding("IsBusy"));
                // The offer badge is hidden while the item is busy instead of being drawn as a
                // placeholder block over the card.
                offerContainer.SetValue(SkeletonView.HideProperty, true);

                var offerBadge = new PancakeView();
                offerBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsProductOffer"));
                offerBadge.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");
                // Only the top-right and bottom-left corners are rounded, with a radius of 7, so
                // the flat side of the tab sits against the card edge.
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
            /// Walks parentValues in order and returns the first element whose name scope holds the
            /// given name. This yields null when none matches, in which case the binding source is
            /// null.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (var value in parentValues)
                {
                    var found = (value as Element)?.FindByName<object>(name);
                    if (found != null)
                        return found;
                }
                return null;
            }

            /// <summary>
            /// Searches the resources of each parent visual element first and only then falls back
            /// to the application dictionary. Application.Current.Resources[key] throws
            /// KeyNotFoundException if the key is missing there too.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var value in parentValues)
                {
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                        return resource;
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
