/*
 * Builds a sign-up screen entirely in code and connects each control to the page's binding context
 * by property path, so data and taps go to the view model that OnAppearing casts as
 * SignupPageViewModel. The constructor first builds the visual tree, which assigns the entry
 * fields, and then chains the keyboard Return key through them in a fixed order: first name, last
 * name, phone, email, password. On each appearance the page syncs the current location and, if no
 * country is selected yet, picks the "+1" entry from the country list. Small helpers translate
 * text keys, look up converters, and build the framed inputs and the rounded social-login buttons.
 */
using System.Windows.Input;
using System;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Data.Base;
using Synelin.Helpers;
using Synelin.ViewModel;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Synelin.View.LoginSignup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignupPage : ContentPageBase<SignupPageViewModel>
	{
		/// <summary>
		/// Stays null until the first OnAppearing, which sets it from BindingContext; later
		/// appearances reuse the cached reference.
		/// </summary>
		SignupPageViewModel viewModel;
        /// <summary>
        /// These control fields are assigned only inside InitializeComponent, so they are null
        /// until it has run.
        /// </summary>
        NewCustomEntryView TxtFirstName, TxtLastName, TxtEmail;
        CustomEntry TxtPhone, TxtPassword;
        /// <summary>
        /// Wrapper layouts kept as fields; in this code they are only built and added to the tree.
        /// </summary>
        StackLayout PhoneNumberView, PasswordView;
        public SignupPage()
		{
			// Must come first: it creates TxtFirstName and the other fields, so the ReturnType and
			// event wiring below would hit null references without it.
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
            // Next on the first four fields and Done on the password match the keyboard key to the
            // focus chain wired below.
            TxtFirstName.Entry.ReturnType = ReturnType.Next;
            TxtLastName.Entry.ReturnType = ReturnType.Next;
            TxtPhone.ReturnType = ReturnType.Next;
            TxtEmail.Entry.ReturnType = ReturnType.Next;
            TxtPassword.ReturnType = ReturnType.Done;
            // Completed fires when the Return key is pressed, so each handler moves focus to the
            // next field; the phone entry comes before email in this chain even though email is
            // laid out above the phone row.
            TxtFirstName.Entry.Completed += TxtFirstName_Completed1;
            TxtLastName.Entry.Completed += TxtLastName_Completed1;
            TxtPhone.Completed += TxtPhone_Completed1;
            TxtEmail.Entry.Completed += TxtEmail_Completed1;
            TxtPassword.Completed += TxtPassword_Completed1;
            TxtFirstName.Entry.Focus();
		}

        /// <summary>
        /// Each handler ignores sender and names its fields directly: it unfocuses the field that
        /// raised Completed and focuses the next one.
        /// </summary>
        private void TxtFirstName_Completed1(object sender, EventArgs e)
        {
            TxtFirstName.Entry.Unfocus();
            TxtLastName.Entry.Focus();
        }
        private void TxtLastName_Completed1(object sender, EventArgs e)
        {
            TxtLastName.Entry.Unfocus();
			TxtPhone.Focus();
        }
        private void TxtPhone_Completed1(object sender, EventArgs e)
        {
            TxtPhone.Unfocus();
			TxtEmail.Entry.Focus();
        }
        private void TxtEmail_Completed1(object sender, EventArgs e)
        {
            TxtEmail.Entry.Unfocus();
			TxtPassword.Focus();
        }
        /// <summary>
        /// End of the chain: this only drops focus and does not start sign-up, which runs only
        /// through the CmdSignup bindings.
        /// </summary>
        private void TxtPassword_Completed1(object sender, EventArgs e)
        {
            TxtPassword.Unfocus();
        }

        /// <summary>
        /// Empty override: it neither calls the base implementation nor detaches the Completed
        /// handlers wired in the constructor.
        /// </summary>
        public override void Dispose()
        {
        }
        /// <summary>
        /// The default country is set only while SelectedCountry is null, so a country the user has
        /// picked survives returning to this page.
        /// </summary>
        protected override void OnAppearing()
		{
			base.OnAppearing();
            // Runs on every appearance, including returns from pages pushed on top of this one.
            AppData.SyncCurrentLocation();
			if (viewModel == null)
            {
                // Read here and not in the constructor, because the binding context is resolved by
                // the time the page appears.
                viewModel = BindingContext as SignupPageViewModel;
			}
            if (viewModel.SelectedCountry == null)
			{
				// Find returns the first entry in list order whose dial_code is "+1", or null if
				// none matches, in which case the next appearance tries again. The found object is
				// an item of LstCountry, so the picker can show it as selected.
				viewModel.SelectedCountry = viewModel.LstCountry.Find(o => o.dial_code == "+1");
			}
		}

        #region Methods.

        /// <summary>
        /// Replaces a XAML-generated tree: a fixed navigation bar above a scroll view that holds a
        /// three-row grid with the header, the form and the actions. Every binding here is a path
        /// resolved against the page's inherited BindingContext.
        /// </summary>
        private void InitializeComponent () {
            BackgroundColor = Color.White;

            var rootLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var navigationBar = new CustomNavigationBar {
                IsShowTitle = false,
                Padding = new Thickness (0, 15, 0, 0),
                IsShowBackButton = true
            };
            // The back button's command is bound by path to CmdBack, so it does nothing until the
            // binding context exposes that property.
            navigationBar.SetValue (CustomNavigationBar.LeftButtonStyleProperty, CustomNavigationBar.LeftButton.Back);
            navigationBar.SetBinding (CustomNavigationBar.BackCommandProperty, new Binding ("CmdBack"));
            rootLayout.Children.Add (navigationBar);

            // Only the content below the navigation bar scrolls; the bar stays in rootLayout above
            // it.
            var scrollView = new ScrollView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Rows 0 and 1 size to the header and the form, and row 2 (Star) gives the actions
            // whatever height remains.
            var mainGrid = new Grid ();
            mainGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });

            // Header with logo and note.
            var headerLayout = new StackLayout { Margin = new Thickness (25, 35, 25, 25) };
            // The row is set as an attached property on the child and takes effect once the child
            // is added to mainGrid below.
            Grid.SetRow (headerLayout, 0);
            headerLayout.Children.Add (new Image {
                Source = "icLoginLogo",
                Aspect = Aspect.AspectFit,
                HeightRequest = 100,
                WidthRequest = 100
            });
            var noteLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 5,
                Margin = new Thickness (25)
            };
            // The local TextColor takes precedence over any text color set by the dynamic
            // SignupSubTitle style, which can still change at runtime.
            var noteLabel = new Label {
                Text = Translate ("SignUpNote"),
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center
            };
            noteLabel.SetDynamicResource (VisualElement.StyleProperty, "SignupSubTitle");
            noteLayout.Children.Add (noteLabel);
            headerLayout.Children.Add (noteLayout);
            mainGrid.Children.Add (headerLayout);

            // Form fields.
            var formLayout = new StackLayout {
                Margin = new Thickness (20, 0, 20, 0),
                Spacing = 25
            };
            Grid.SetRow (formLayout, 1);

            // With no ColumnDefinitions, the grid adds implicit star-width columns 0 and 1, so
            // first and last name split the width evenly.
            var nameGrid = new Grid ();
            TxtFirstName = new NewCustomEntryView { Title = Translate ("First_Name") };
            // Two-way text flow depends on how NewCustomEntryView.TextProperty is declared; the
            // path FirstName is resolved on the view model.
            TxtFirstName.SetBinding (NewCustomEntryView.TextProperty, new Binding ("FirstName"));
            Grid.SetRow (TxtFirstName, 0);
            Grid.SetColumn (TxtFirstName, 0);
            nameGrid.Children.Add (TxtFirstName);
            TxtLastName = new NewCustomEntryView { Title = Translate ("Last_Name") };
            TxtLastName.SetBinding (NewCustomEntryView.TextProperty, new Binding ("LastName"));
            Grid.SetRow (TxtLastName, 0);
            Grid.SetColumn (TxtLastName, 1);
            nameGrid.Children.Add (TxtLastName);
            formLayout.Children.Add (nameGrid);

            // Email is placed above the phone row in the layout, though the Return-key chain
            // visits phone first.
            TxtEmail = new NewCustomEntryView { Title = Translate ("Email_Address") };
            TxtEmail.SetBinding (NewCustomEntryView.TextProperty, new Binding ("Email"));
            formLayout.Children.Add (TxtEmail);

            PhoneNumberView = new StackLayout { Spacing = 10 };
            var phoneLabel = new Label { Text = Translate ("Phone_Number") };
            phoneLabel.SetDynamicResource (VisualElement.StyleProperty, "EntryTitleStyle");
            PhoneNumberView.Children.Add (phoneLabel);

            // Column 0 (Auto) takes the width of the country picker, and column 1 (Star) gives the
            // rest to the phone number.
            var phoneGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            phoneGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
            phoneGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });

            var countryLayout = new StackLayout {
                Spacing = 10,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn (countryLayout, 0);
            Grid.SetRow (countryLayout, 0);
            // Each country is shown by its CustNameForXaml value; the chosen country object, not
            // the text, is written back to SelectedCountry.
            var countryPicker = new CountryPicker {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemDisplayBinding = new Binding ("CustNameForXaml"),
                HeightRequest = 40
            };
            // SelectedCountry must be one of the items in LstCountry for the picker to show it as
            // selected, so the items are bound first; the other order clears the selection.
            countryPicker.SetBinding (Picker.ItemsSourceProperty, new Binding ("LstCountry"));
            countryPicker.SetBinding (Picker.SelectedItemProperty, new Binding ("SelectedCountry"));
            countryPicker.SetDynamicResource (VisualElement.StyleProperty, "EntryValueStyle");
            countryLayout.Children.Add (CreateTextboxFrame (countryPicker));
            phoneGrid.Children.Add (countryLayout);

            var phoneEntryLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetColumn (phoneEntryLayout, 1);
            Grid.SetRow (phoneEntryLayout, 0);
            // The numeric keyboard applies only to this entry; the bound PhoneNumber holds the
            // local number, while the dial code stays in SelectedCountry.
            TxtPhone = new CustomEntry {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Keyboard = Keyboard.Numeric,
                HeightRequest = 40
            };
            TxtPhone.SetBinding (Entry.TextProperty, new Binding ("PhoneNumber"));
            TxtPhone.SetDynamicResource (VisualElement.StyleProperty, "EntryValueStyle");
            phoneEntryLayout.Children.Add (CreateTextboxFrame (TxtPhone));
            phoneGrid.Children.Add (phoneEntryLayout);

            PhoneNumberView.Children.Add (phoneGrid);
            formLayout.Children.Add (PhoneNumberView);

            var passwordLayout = new StackLayout { Spacing = 10 };
            var passwordLabel = new Label { Text = Translate ("Password") };
            passwordLabel.SetDynamicResource (VisualElement.StyleProperty, "EntryTitleStyle");
            passwordLayout.Children.Add (passwordLabel);

            PasswordView = new StackLayout { Orientation = StackOrientation.Horizontal };
            TxtPassword = new CustomEntry {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 40
            };
            TxtPassword.SetBinding (Entry.TextProperty, new Binding ("Password"));
            TxtPassword.SetDynamicResource (VisualElement.StyleProperty, "EntryValueStyle");
            // Two opposite triggers toggle masking: when IsShowPassword matches "True" the text is
            // shown, and when it matches "False" it is masked.
            var showPasswordTrigger = new DataTrigger (typeof (Entry)) {
                Binding = new Binding ("IsShowPassword"),
                Value = "True"
            };
            showPasswordTrigger.Setters.Add (new Setter { Property = Entry.IsPasswordProperty, Value = false });
            TxtPassword.Triggers.Add (showPasswordTrigger);
            var hidePasswordTrigger = new DataTrigger (typeof (Entry)) {
                Binding = new Binding ("IsShowPassword"),
                Value = "False"
            };
            hidePasswordTrigger.Setters.Add (new Setter { Property = Entry.IsPasswordProperty, Value = true });
            TxtPassword.Triggers.Add (hidePasswordTrigger);
            PasswordView.Children.Add (TxtPassword);

            // An eye-style toggle: its command flips the password display, and its image follows
            // IsShowPassword through a converter.
            var showPasswordImage = new ClickableImage {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit,
                HeightRequest = 12,
                WidthRequest = 23
            };
            showPasswordImage.SetBinding (ClickableImage.CommandProperty, new Binding ("CmdHideShowPwd"));
            // The resource must exist in page or application resources and implement
            // IValueConverter, otherwise the lookup or the cast throws while the page is being
            // built.
            showPasswordImage.SetBinding (Image.SourceProperty,
                new Binding ("IsShowPassword", converter: (IValueConverter) FindStaticResource ("PasscodeSelectedConverter")));
            // The path "." passes the binding context itself, the view model, as the command
            // parameter.
            showPasswordImage.SetBinding (ClickableImage.CommandParameterProperty, new Binding ("."));
            PasswordView.Children.Add (showPasswordImage);

            passwordLayout.Children.Add (CreateTextboxFrame (PasswordView));
            formLayout.Children.Add (passwordLayout);
            mainGrid.Children.Add (formLayout);

            // Actions.
            var actionsLayout = new StackLayout {
                Margin = new Thickness (10, 20, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 25
            };
            Grid.SetRow (actionsLayout, 2);

            // Both the tap recognizer on the rounded container and the label's own command bind to
            // CmdSignup, so taps on the padding around the text also reach it.
            var signupButton = new PancakeView {
                Padding = new Thickness (0, 12),
                Margin = new Thickness (15, 0)
            };
            signupButton.SetDynamicResource (VisualElement.BackgroundColorProperty, "ThemeColor");
            signupButton.SetValue (PancakeView.CornerRadiusProperty, new CornerRadius (25));
            var signupTap = new TapGestureRecognizer ();
            signupTap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("CmdSignup"));
            signupButton.GestureRecognizers.Add (signupTap);
            var signupLabel = new ClickableLabel {
                Text = Translate ("Sign_Up"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            signupLabel.SetBinding (ClickableLabel.CommandProperty, new Binding ("CmdSignup"));
            signupLabel.SetDynamicResource (VisualElement.StyleProperty, "SignupButtonStyle");
            signupButton.Content = signupLabel;
            actionsLayout.Children.Add (signupButton);

            // One gray is shared by both divider lines and the "OR" text so they read as a single
            // separator.
            var separatorColor = Color.FromHex ("#888888");
            var orLayout = new StackLayout {
                Padding = new Thickness (10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };
            orLayout.Children.Add (new BoxView {
                HeightRequest = 1,
                BackgroundColor = separatorColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            orLayout.Children.Add (new Label { Text = "OR", TextColor = separatorColor });
            orLayout.Children.Add (new BoxView {
                HeightRequest = 1,
                BackgroundColor = separatorColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            actionsLayout.Children.Add (orLayout);

            actionsLayout.Children.Add (CreateSocialButton (Color.FromHex ("#3C5899"), "CmdFBLogin", "icFB", Translate ("ConWithFB")));
            actionsLayout.Children.Add (CreateSocialButton (Color.FromHex ("#4086F6"), "CmdGoogleLogin", "icGoogle", Translate ("ConWithGoogle")));
            // Unlike the other two, this caption is a literal string, not a translated key; the
            // button is shown only while IsAppleSignInAvailable is true.
            var appleButton = CreateSocialButton (Color.Black, "CmdAppleLogin", "icApple", "Continue with Apple");
            appleButton.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsAppleSignInAvailable"));
            actionsLayout.Children.Add (appleButton);

            var signInLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness (25, 25, 25, 25)
            };
            var alreadyUserLabel = new Label {
                Text = Translate ("Alerady_A_User"),
                CharacterSpacing = 1
            };
            alreadyUserLabel.SetDynamicResource (Label.FontFamilyProperty, "GTWalsheimProRegular");
            signInLayout.Children.Add (alreadyUserLabel);
            var signInLabel = new ClickableLabel {
                Text = Translate ("Sign_In"),
                TextColor = Color.Black
            };
            // Binding paths are case-sensitive, so the view model must expose exactly CMDLogin for
            // this link to work.
            signInLabel.SetBinding (ClickableLabel.CommandProperty, new Binding ("CMDLogin"));
            signInLabel.SetDynamicResource (VisualElement.StyleProperty, "SigninLabelStyle");
            signInLayout.Children.Add (signInLabel);
            actionsLayout.Children.Add (signInLayout);

            mainGrid.Children.Add (actionsLayout);

            scrollView.Content = mainGrid;
            rootLayout.Children.Add (scrollView);
            Content = rootLayout;
        }

        /// <summary>
        /// Creates the markup extension in code and calls ProvideValue directly with no service
        /// provider; a non-string result makes the cast throw InvalidCastException.
        /// </summary>
        private static string Translate (string key) {
            return (string)new TranslateExtension { Text = key }.ProvideValue (null);
        }

        /// <summary>
        /// Page-level resources win over application-level ones; when Resources is null the page
        /// lookup is skipped, and a key missing from both makes the application indexer throw.
        /// </summary>
        private object FindStaticResource (string key) {
            if (Resources != null && Resources.TryGetValue (key, out var value)) {
                return value;
            }
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Gives each input the same look: 10 units of horizontal padding, no shadow, and a
        /// background color from the NewTextboxBGColor dynamic resource, so a theme change updates
        /// every field.
        /// </summary>
        private static Frame CreateTextboxFrame (Xamarin.Forms.View content) {
            var frame = new Frame {
                Padding = new Thickness (10, 0),
                Margin = new Thickness (0),
                HasShadow = false,
                Content = content
            };
            frame.SetDynamicResource (VisualElement.BackgroundColorProperty, "NewTextboxBGColor");
            return frame;
        }

        /// <summary>
        /// commandPath is a binding path, not a command object, so the button only works once the
        /// inherited binding context exposes that property. Example: "CmdGoogleLogin" binds the tap
        /// to the view model's CmdGoogleLogin.
        /// </summary>
        private static PancakeView CreateSocialButton (Color backgroundColor, string commandPath, string icon, string text) {
            var button = new PancakeView {
                BackgroundColor = backgroundColor,
                Padding = new Thickness (0, 12),
                Margin = new Thickness (15, 0)
            };
            button.SetValue (PancakeView.CornerRadiusProperty, new CornerRadius (25));
            var tap = new TapGestureRecognizer ();
            tap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding (commandPath));
            button.GestureRecognizers.Add (tap);

            var contentLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            contentLayout.Children.Add (new Image {
                Source = icon,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit,
                HeightRequest = 25,
                WidthRequest = 25
            });
            // The local FontSize of 17 and CharacterSpacing override the same properties from
            // SignupButtonStyle, while the style's other setters still apply.
            var label = new Label {
                Text = text,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 17,
                CharacterSpacing = 0.5
            };
            label.SetDynamicResource (VisualElement.StyleProperty, "SignupButtonStyle");
            contentLayout.Children.Add (label);
            button.Content = contentLayout;
            return button;
        }

        #endregion
	}
}
