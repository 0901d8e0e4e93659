/*
 * Sign-in page whose layout is built in code: InitializeComponent assembles the form and keeps the
 * email, phone and password panels in fields. On each appearance the page takes its view model
 * from BindingContext, subscribes to its event and defaults the country to dial code "+1". When
 * the view model raises ResfreshPassword, the phone and email panels slide horizontally so that
 * only the chosen login type sits on screen.
 */
using System.Threading.Tasks;
using System;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Data.Base;
using Synelin.Data.Command;
using Synelin.Helpers;
using Synelin.ViewModel;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Synelin.View.LoginSignup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPageBase<LoginPageViewModel>
    {
        private LoginPageViewModel viewModel;

        /// <summary>
        /// Duration in milliseconds for every panel slide.
        /// </summary>
        uint AnimationTime = 500;

        NewCustomEntryView EmailView;
        StackLayout PhoneNumberView, PasswordView;

        public LoginPage()
        {
            // InitializeComponent assigns EmailView, so it must run before the TranslationX line
            // below uses that field.
            InitializeComponent();
            SetValue(NavigationPage.HasNavigationBarProperty, false);

            // The e-mail panel starts one screen width off to the right so the phone panel is the
            // only one visible; the slide handler moves it back to 0 when e-mail is chosen.
            EmailView.TranslationX = AppData.ScreenWidth;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();


            if (viewModel == null)
            {
                // Cached on first appearance; later appearances keep this instance even if
                // BindingContext changes.
                viewModel = this.BindingContext as LoginPageViewModel;
            }
            // This subscribes on every appearance; the earlier handler is taken off first, so a
            // page shown twice still runs the slide handler once per event.
            this.viewModel.OnSendToXamlEvent -= ViewModel_OnSendToXamlEvent;
            this.viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;


            // Defaults only when nothing is selected yet, so a country the user picked survives
            // returning to the page.
            if (viewModel.SelectedCountry == null)
            {
                viewModel.SelectedCountry =
                    viewModel.LstCountry.Find(o => o.dial_code == "+1");

            }

        }

        private async void ViewModel_OnSendToXamlEvent(int value)
        {
            // Only ResfreshPassword triggers a panel slide; other values are ignored here.
            if (value == (int)ConfigCommand.ResfreshPassword)
            {
                if (viewModel.IsLoginPhoneSelected)
                {
                    // WhenAny resumes once the first translation finishes; both share
                    // AnimationTime, so they end together.
                    await Task.WhenAny(
                     PhoneNumberView.TranslateTo(0, 0, AnimationTime),
                     EmailView.TranslateTo(AppData.ScreenWidth, 0, AnimationTime));
                }
                else
                {
                    // With a 400-unit screen, the phone panel moves from 0 to -400, off the left
                    // edge, while email moves from 400 to 0.
                    await Task.WhenAny(
                     PhoneNumberView.TranslateTo(0 - AppData.ScreenWidth, 0, AnimationTime),
                     EmailView.TranslateTo(0, 0, AnimationTime));
                }
            }

        }



        public override void Dispose()
        {
        }

        /// <summary>
        /// Email and phone views share row 0 of one grid; their visibility decides which shows.
        /// </summary>
        private void InitializeComponent()
        {
            string Translate(string key) => (string)new TranslateExtension { Text = key }.ProvideValue(null);

            var separatorColor = Color.FromHex("#888888");

            // Navigation bar
            var navigationBar = new CustomNavigationBar();
            navigationBar.IsShowTitle = false;
            navigationBar.SetValue(CustomNavigationBar.LeftButtonStyleProperty, CustomNavigationBar.LeftButton.Back);
            navigationBar.Padding = new Thickness(0, 15, 0, 0);
            navigationBar.IsShowBackButton = true;
            navigationBar.SetBinding(CustomNavigationBar.BackCommandProperty, "CmdBack");

            // Header
            var logoImage = new Image
            {
                Source = "icLoginLogo",
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 100,
                WidthRequest = 100
            };

            var welcomeLabel = new Label
            {
                Text = Translate("Welcome_Back"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 20
            };
            welcomeLabel.SetDynamicResource(VisualElement.StyleProperty, "SignupTitle");
            welcomeLabel.SetDynamicResource(Label.TextColorProperty, "ThemeColor");

            var noteLabel = new Label
            {
                Text = Translate("SignInNote"),
                TextColor = Color.Black
            };
            noteLabel.SetDynamicResource(VisualElement.StyleProperty, "SignupSubTitle");
            noteLabel.HorizontalTextAlignment = TextAlignment.Center;

            var headerLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 35,
                Padding = new Thickness(0, 10, 0, 0),
                Children = { logoImage, welcomeLabel, noteLabel }
            };
            Grid.SetColumn(headerLayout, 0);
            Grid.SetRow(headerLayout, 0);

            // Email
            var emailView = new NewCustomEntryView();
            Grid.SetRow(emailView, 0);
            emailView.Title = Translate("Email_Address");
            emailView.SetBinding(NewCustomEntryView.TextProperty, "TxtEmail");

            // Phone number
            var mobileNumberLabel = new Label { Text = Translate("Mobile_Number") };
            mobileNumberLabel.SetDynamicResource(VisualElement.StyleProperty, "EntryTitleStyle");

            var countryPicker = new CountryPicker();
            countryPicker.SetBinding(Picker.ItemsSourceProperty, "LstCountry");
            countryPicker.SetBinding(Picker.SelectedItemProperty, "SelectedCountry");
            countryPicker.VerticalOptions = LayoutOptions.CenterAndExpand;
            countryPicker.HorizontalOptions = LayoutOptions.FillAndExpand;
            countryPicker.ItemDisplayBinding = new Binding("CustNameForXaml");
            countryPicker.SetDynamicResource(VisualElement.StyleProperty, "EntryValueStyle");
            countryPicker.HeightRequest = 40;

            var countryFrame = new Frame
            {
                Padding = new Thickness(10, 0),
                Margin = new Thickness(0),
                HasShadow = false,
                Content = countryPicker
            };
            countryFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "NewTextboxBGColor");

            var countryLayout = new StackLayout
            {
                Spacing = 10,
                HorizontalOptions = LayoutOptions.Start,
                Children = { countryFrame }
            };
            Grid.SetColumn(countryLayout, 0);
            Grid.SetRow(countryLayout, 0);

            var phoneEntry = new CustomEntry
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            phoneEntry.SetBinding(Entry.TextProperty, "TxtPhone");
            phoneEntry.SetDynamicResource(VisualElement.StyleProperty, "EntryValueStyle");
            phoneEntry.Keyboard = Keyboard.Numeric;
            phoneEntry.HeightRequest = 40;

            var phoneFrame = new Frame
            {
                Padding = new Thickness(10, 0),
                Margin = new Thickness(0),
                HasShadow = false,
                Content = phoneEntry
            };
            phoneFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "NewTextboxBGColor");

            var phoneLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { phoneFrame }
            };
            Grid.SetColumn(phoneLayout, 1);
            Grid.SetRow(phoneLayout, 0);

            var phoneGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            phoneGrid.Children.Add(countryLayout);
            phoneGrid.Children.Add(phoneLayout);

            var phoneNumberView = new StackLayout
            {
                Children = { mobileNumberLabel, phoneGrid }
            };
            Grid.SetRow(phoneNumberView, 0);

            var loginGrid = new Grid();
            loginGrid.Children.Add(emailView);
            loginGrid.Children.Add(phoneNumberView);

            // Password
            var passwordLabel = new Label { Text = Translate("Password") };
            passwordLabel.SetDynamicResource(VisualElement.StyleProperty, "EntryTitleStyle");

            var passwordEntry = new CustomEntry();
            passwordEntry.SetBinding(Entry.TextProperty, "TxtPassword");
            passwordEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            passwordEntry.SetDynamicResource(VisualElement.StyleProperty, "EntryValueStyle");
            passwordEntry.HeightRequest = 40;
            passwordEntry.Triggers.Add(new DataTrigger(typeof(Entry))
            {
                Binding = new Binding("IsShowPassword"),
                Value = "True",
                Setters = { new Setter { Property = Entry.IsPasswordProperty, Value = false } }
            });
            passwordEntry.Triggers.Add(new DataTrigger(typeof(Entry))
            {
                Binding = new Binding("IsShowPassword"),
                Value = "False",
                Setters = { new Setter { Property = Entry.IsPasswordProperty, Value = true } }
            });

            var showPasswordImage = new ClickableImage();
            showPasswordImage.SetBinding(ClickableImage.CommandProperty, "CmdHideShowPwd");
            showPasswordImage.SetBinding(Image.SourceProperty, new Binding("IsShowPassword", converter: (IValueConverter)Application.Current.Resources["PasscodeSelectedConverter"]));
            showPasswordImage.SetBinding(ClickableImage.CommandParameterProperty, ".");
            showPasswordImage.HorizontalOptions = LayoutOptions.End;
            showPasswordImage.VerticalOptions = LayoutOptions.FillAndExpand;
            showPasswordImage.Aspect = Aspect.AspectFit;
            showPasswordImage.HeightRequest = 12;
            showPasswordImage.WidthRequest = 23;

            var passwordView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { passwordEntry, showPasswordImage }
            };

            var passwordFrame = new Frame
            {
                Padding = new Thickness(10, 0),
                Margin = new Thickness(0),
                HasShadow = false,
                Content = passwordView
            };
            passwordFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "NewTextboxBGColor");

            var passwordLayout = new StackLayout
            {
                Children = { passwordLabel, passwordFrame }
            };

            var forgotPasswordLabel = new ClickableLabel();
            forgotPasswordLabel.SetBinding(ClickableLabel.CommandProperty, "CMDForgotPassword");
            forgotPasswordLabel.Text = "Forgot Password ?";
            forgotPasswordLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            forgotPasswordLabel.SetDynamicResource(VisualElement.StyleProperty, "EntryTitleStyle");
            forgotPasswordLabel.Margin = new Thickness(0, 0, 0, 15);

            var formLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 15,
                Margin = new Thickness(15, 0),
                Children = { loginGrid, passwordLayout, forgotPasswordLabel }
            };

            // Sign in button
            var signInTap = new TapGestureRecognizer();
            signInTap.SetBinding(TapGestureRecognizer.CommandProperty, "CmdLogin");

            var signInLabel = new ClickableLabel();
            signInLabel.SetBinding(ClickableLabel.CommandProperty, "CmdLogin");
            signInLabel.Text = Translate("Sign_In_Caps");
            signInLabel.SetDynamicResource(VisualElement.StyleProperty, "SignupButtonStyle");
            signInLabel.VerticalTextAlignment = TextAlignment.Center;
            signInLabel.HorizontalTextAlignment = TextAlignment.Center;

            var signInButton = new PancakeView
            {
                Padding = new Thickness(0, 12),
                CornerRadius = new CornerRadius(25),
                Margin = new Thickness(15, 0),
                Content = signInLabel
            };
            signInButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");
            signInButton.GestureRecognizers.Add(signInTap);

            // Change login type
            var changeLoginTypeLabel = new ClickableLabel();
            changeLoginTypeLabel.SetBinding(ClickableLabel.CommandProperty, "CmdChangeLoginType");
            changeLoginTypeLabel.SetBinding(ClickableLabel.CommandParameterProperty, "ChangeLoginType");
            changeLoginTypeLabel.SetBinding(Label.TextProperty, "ChangeLoginType");
            changeLoginTypeLabel.SetDynamicResource(VisualElement.StyleProperty, "SigninLabelStyle");
            changeLoginTypeLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;

            // Separator
            var separatorLayout = new StackLayout
            {
                Padding = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Children =
                {
                    new BoxView
                    {
                        HeightRequest = 1,
                        BackgroundColor = separatorColor,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    },
                    new Label
                    {
                        Text = "OR",
                        TextColor = separatorColor
                    },
                    new BoxView
                    {
                        HeightRequest = 1,
                        BackgroundColor = separatorColor,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    }
                }
            };

            // Facebook
            var facebookTap = new TapGestureRecognizer();
            facebookTap.SetBinding(TapGestureRecognizer.CommandProperty, "CmdFBLogin");

            var facebookLabel = new Label { Text = Translate("ConWithFB") };
            facebookLabel.SetDynamicResource(VisualElement.StyleProperty, "SignupButtonStyle");
            facebookLabel.VerticalTextAlignment = TextAlignment.Center;
            facebookLabel.HorizontalTextAlignment = TextAlignment.Center;
            facebookLabel.FontSize = 17;
            facebookLabel.CharacterSpacing = 0.5;

            var facebookButton = new PancakeView
            {
                BackgroundColor = Color.FromHex("#3C5899"),
                Padding = new Thickness(0, 12),
                CornerRadius = new CornerRadius(25),
                Margin = new Thickness(15, 0),
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Image
                        {
                            Source = "icFB",
                            HorizontalOptions = LayoutOptions.End,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Aspect = Aspect.AspectFit,
                            HeightRequest = 25,
                            WidthRequest = 25
                        },
                        facebookLabel
                    }
                }
            };
            facebookButton.GestureRecognizers.Add(facebookTap);

            // Google
            var googleTap = new TapGestureRecognizer();
            googleTap.SetBinding(TapGestureRecognizer.CommandProperty, "CmdGoogleLogin");

            var googleLabel = new Label { Text = Translate("ConWithGoogle") };
            googleLabel.SetDynamicResource(VisualElement.StyleProperty, "SignupButtonStyle");
            googleLabel.VerticalTextAlignment = TextAlignment.Center;
            googleLabel.HorizontalTextAlignment = TextAlignment.Center;
            googleLabel.FontSize = 17;
            googleLabel.CharacterSpacing = 0.5;

            var googleButton = new PancakeView
            {
                BackgroundColor = Color.FromHex("#4086F6"),
                Padding = new Thickness(0, 12),
                CornerRadius = new CornerRadius(25),
                Margin = new Thickness(15, 0),
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Image
                        {
                            Source = "icGoogle",
                            HorizontalOptions = LayoutOptions.End,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Aspect = Aspect.AspectFit,
                            HeightRequest = 25,
                            WidthRequest = 25
                        },
                        googleLabel
                    }
                }
            };
            googleButton.GestureRecognizers.Add(googleTap);

            // Apple
            var appleTap = new TapGestureRecognizer();
            appleTap.SetBinding(TapGestureRecognizer.CommandProperty, "CmdAppleLogin");

            var appleLabel = new Label { Text = "Continue with Apple" };
            appleLabel.SetDynamicResource(VisualElement.StyleProperty, "SignupButtonStyle");
            appleLabel.VerticalTextAlignment = TextAlignment.Center;
            appleLabel.HorizontalTextAlignment = TextAlignment.Center;
            appleLabel.FontSize = 17;
            appleLabel.CharacterSpacing = 0.5;

            var appleButton = new PancakeView
            {
                BackgroundColor = Color.Black,
                Padding = new Thickness(0, 12),
                CornerRadius = new CornerRadius(25),
                Margin = new Thickness(15, 0),
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Image
                        {
                            Source = "icApple",
                            HorizontalOptions = LayoutOptions.End,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Aspect = Aspect.AspectFit,
                            HeightRequest = 25,
                            WidthRequest = 25
                        },
                        appleLabel
                    }
                }
            };
            appleButton.SetBinding(VisualElement.IsVisibleProperty, "IsAppleSignInAvailable");
            appleButton.GestureRecognizers.Add(appleTap);

            // Sign up
            var newUserSpan = new Span { Text = Translate("New_User") };
            newUserSpan.SetDynamicResource(Span.FontFamilyProperty, "GTWalsheimProRegular");
            newUserSpan.CharacterSpacing = 1;

            var signUpTap = new TapGestureRecognizer();
            signUpTap.SetBinding(TapGestureRecognizer.CommandProperty, "CmdSignUp");

            var signUpSpan = new Span { Text = Translate("Sign_Up_small") };
            signUpSpan.SetDynamicResource(Span.StyleProperty, "SignLabelStyle");
            signUpSpan.GestureRecognizers.Add(signUpTap);

            var signUpLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 15),
                FormattedText = new FormattedString { Spans = { newUserSpan, signUpSpan } }
            };

            // Page layout
            var actionsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 25,
                Children =
                {
                    formLayout,
                    signInButton,
                    changeLoginTypeLabel,
                    separatorLayout,
                    facebookButton,
                    googleButton,
                    appleButton,
                    signUpLabel
                }
            };

            var contentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 25,
                Children = { headerLayout, actionsLayout }
            };

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = contentLayout
            };

            var rootLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { navigationBar, scrollView }
            };

            EmailView = emailView;
            PhoneNumberView = phoneNumberView;
            PasswordView = passwordView;

            BackgroundColor = Color.White;
            Content = rootLayout;
        }
    }
}
