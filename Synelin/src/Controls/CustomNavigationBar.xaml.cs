/*
 * A navigation bar view whose left button, title, right button, drop shadow colour and commands
 * are all driven by bindable properties. Each property wrapper returns early when the new value
 * equals the current one, and otherwise stores it with SetValue and raises a change notification.
 * LeftButtonStyle changes the left icon through its change callback. The constructor fills a cart
 * badge from Settings.CartCount and refreshes it whenever LocalEvent.OnCartValueUpdate fires.
 */
using System;
using System.Windows.Input;
using Synelin.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomNavigationBar : ContentView
    {
        /// <summary>
        /// Selects which icon imgBack shows. Back is the default that LeftButtonStyleProperty
        /// registers.
        /// </summary>
        public enum LeftButton
        {
            Back,
            Menu
        }

        /// <summary>
        /// The early return skips both SetValue and the extra notification when the value does not
        /// change, so assigning the same bool twice does nothing.
        /// </summary>
        public bool IsShowBackButton
        {
            get { return (bool)GetValue(IsShowBackButtonTextProperty); }
            set
            {
                if (IsShowBackButton == value)
                    return;
                SetValue(IsShowBackButtonTextProperty, value);
                OnPropertyChanged(nameof(IsShowBackButton));
            }
        }
        /// <summary>
        /// The field name contains "Text", but bindings use the name registered here,
        /// IsShowBackButton. The default is true, so the back button shows unless a page turns it
        /// off.
        /// </summary>
        public static readonly BindableProperty IsShowBackButtonTextProperty = BindableProperty.Create(nameof(IsShowBackButton), typeof(bool), typeof(CustomNavigationBar), true,
                                                                              BindingMode.OneWay);

        public bool IsShowTitle
        {
            get { return (bool)GetValue(IsShowTitleTextProperty); }
            set
            {
                if (IsShowTitle == value)
                    return;
                SetValue(IsShowTitleTextProperty, value);
                OnPropertyChanged(nameof(IsShowTitle));
            }
        }
        /// <summary>
        /// The default is false, so the title stays hidden unless a page sets it to true.
        /// </summary>
        public static readonly BindableProperty IsShowTitleTextProperty = BindableProperty.Create(nameof(IsShowTitle), typeof(bool), typeof(CustomNavigationBar), false,
                                                                              BindingMode.OneWay);

        public ICommand BackCommand
        {
            get { return (ICommand)GetValue(BackCommandProperty); }
            set
            {
                // The static object.Equals accepts null on either side, so assigning null when the
                // command is already null returns early.
                if (Equals(BackCommand,value))
                    return;
                SetValue(BackCommandProperty, value);
                OnPropertyChanged(nameof(BackCommand));
            }
        }

        /// <summary>
        /// This generic overload takes the property name from the lambda. The default is a null
        /// command, and the binding is TwoWay.
        /// </summary>
        public static readonly BindableProperty BackCommandProperty =
            BindableProperty.Create<CustomNavigationBar, ICommand>(x => x.BackCommand, default(ICommand),BindingMode.TwoWay);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set
            {
                // The comparison is ordinal, so "Home" and "home" count as different and the
                // second assignment still updates the title.
                if (string.Equals(Title, value, StringComparison.Ordinal))
                    return;
                SetValue(TitleProperty, value);
                OnPropertyChanged(nameof(Title));
            }
        }
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(CustomNavigationBar), string.Empty,
                                                                                            BindingMode.TwoWay);
        public Color DropShadowColor
        {
            get { return (Color)GetValue(DropShadowColorProperty); }
            set
            {
                // Color is a struct, so == compares the colour components and not references.
                if (DropShadowColor == value)
                    return;
                SetValue(DropShadowColorProperty, value);
                OnPropertyChanged(nameof(DropShadowColor));
            }
        }
        /// <summary>
        /// White is the default shadow colour.
        /// </summary>
        public static readonly BindableProperty DropShadowColorProperty = BindableProperty.Create(nameof(DropShadowColor), typeof(Color), typeof(CustomNavigationBar), Color.White,
                                                                                            BindingMode.TwoWay);

        public bool IsShowRightButton
        {
            get { return (bool)GetValue(IsShowRightButtonTextProperty); }
            set
            {
                if (IsShowRightButton == value)
                    return;
                SetValue(IsShowRightButtonTextProperty, value);
                OnPropertyChanged(nameof(IsShowRightButton));
            }
        }
        /// <summary>
        /// The right button is hidden by default, even when RightSideImage or RightButtonCommand is
        /// set.
        /// </summary>
        public static readonly BindableProperty IsShowRightButtonTextProperty = BindableProperty.Create(nameof(IsShowRightButton), typeof(bool), typeof(CustomNavigationBar), false,
                                                                              BindingMode.OneWay);

        public string RightSideImage
        {
            get { return (string)GetValue(RightSideImageProperty); }
            set
            {
                if (string.Equals(RightSideImage,value, StringComparison.Ordinal))
                    return;
                SetValue(RightSideImageProperty, value);
                OnPropertyChanged(nameof(RightSideImage));
            }
        }
        /// <summary>
        /// Stores an image name as a string, with an empty string as the default.
        /// </summary>
        public static readonly BindableProperty RightSideImageProperty = BindableProperty.Create(nameof(RightSideImage), typeof(string), typeof(CustomNavigationBar), string.Empty,
                                                                                            BindingMode.TwoWay);

        public ICommand RightButtonCommand
        {
            get { return (ICommand)GetValue(RightButtonCommandProperty); }
            set
            {
                if (Equals(RightButtonCommand, value))
                    return;
                SetValue(RightButtonCommandProperty, value);
                OnPropertyChanged(nameof(RightButtonCommand));
            }
        }
        public static readonly BindableProperty RightButtonCommandProperty =
            BindableProperty.Create<CustomNavigationBar, ICommand>(x => x.RightButtonCommand, default(ICommand), BindingMode.TwoWay);

        public LeftButton LeftButtonStyle
        {
            get { return (LeftButton)GetValue(LeftButtonStyleProperty); }
            set
            {
                if (LeftButtonStyle == value)
                    return;
                SetValue(LeftButtonStyleProperty, value);
                OnPropertyChanged(nameof(LeftButtonStyle));
            }
        }
        /// <summary>
        /// The callback's third argument is the new value. Xamarin.Forms runs propertyChanged only
        /// when the value actually changes, so leaving the default Back never sets imgBack's source
        /// from here.
        /// </summary>
        public static readonly BindableProperty LeftButtonStyleProperty = BindableProperty.Create(nameof(LeftButtonStyle), typeof(LeftButton), typeof(CustomNavigationBar), LeftButton.Back, BindingMode.Default,
                                                                                            propertyChanged: (bindable, value1, value2) =>
                                                                                            {
                                                                                                var typeValue = (LeftButton)value2;
                                                                                                var navigationBar = (CustomNavigationBar)bindable;

                                                                                                // Menu gives "icMenu" and Back gives "icBack". Any
                                                                                                // other integer cast to LeftButton matches neither
                                                                                                // branch and leaves the icon as it is.
                                                                                                if (typeValue == LeftButton.Menu)
                                                                                                {
                                                                                                    navigationBar.imgBack.Source = "icMenu";
                                                                                                }
                                                                                                else if (typeValue == LeftButton.Back)
                                                                                                {
                                                                                                    navigationBar.imgBack.Source = "icBack";
                                                                                                }
                                                                                            });
        /// <summary>
        /// InitializeComponent has to run first, because it creates lblCartCount, CartCountView and
        /// imgBack, which the lines below use.
        /// </summary>
        public CustomNavigationBar()
        {
            InitializeComponent();


            // The handler ignores the passed string and rereads Settings.CartCount. The update
            // goes through the main thread because the labels may only be touched there. The
            // static event holds the bar only weakly, and the handler leaves once the bar is gone.
            var bar = new WeakReference<CustomNavigationBar>(this);
            // The delegate variable is declared before it is assigned so that the lambda can refer
            // to itself when it unsubscribes.
            LocalEvent.CartValueUpdate update = null;
            LocalEvent.OnCartValueUpdate += update = (string value) => {
                
                // Unsubscribing happens lazily. A collected bar stays on the event list until the
                // next cart update fires, and that call then removes it.
                if (!bar.TryGetTarget(out CustomNavigationBar self))
                {
                    LocalEvent.OnCartValueUpdate -= update;
                    return;
                }
                Device.BeginInvokeOnMainThread(() =>
                {

                    // The badge is read on the main thread at run time and not taken from the
                    // event argument. For example, CartCount 3 shows "3" on a NotificationColor
                    // background, and 0 hides the label and makes the view transparent.
                    self.lblCartCount.Text = Settings.CartCount.ToString();
                    self.lblCartCount.IsVisible = Settings.CartCount == 0 ? false : true;
                    self.CartCountView.BackgroundColor = Settings.CartCount == 0 ? Color.Transparent : (Color)Application.Current.Resources["NotificationColor"];
                });
            };

            // This first fill makes the badge correct before any update event fires. It repeats
            // the handler's three assignments, so a change to one set must be made to the other as
            // well.
            lblCartCount.Text = Settings.CartCount.ToString();
            lblCartCount.IsVisible = Settings.CartCount == 0 ? false : true;
            CartCountView.BackgroundColor = Settings.CartCount == 0 ? Color.Transparent : (Color)Application.Current.Resources["NotificationColor"];


        }
    }
}
