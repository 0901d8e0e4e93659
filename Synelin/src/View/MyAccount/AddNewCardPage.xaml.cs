using System.Text.RegularExpressions;
using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddNewCardPage : ContentPageBase<AddNewCardPageViewModel>
    {
        #region Constructor
        public AddNewCardPage()
        {
            InitializeComponent();
            SetValue(NavigationPage.HasNavigationBarProperty, false);
        }
        #endregion

        #region Methods
        public override void Dispose()
        {
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text must pass, or the digit check would reject it and the last character could
            // never be deleted.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                return;
            }

            // Card number and CVV share this handler; an edit that is not all digits is undone by
            // restoring the previous text.
            if (!Regex.IsMatch(e.NewTextValue, "^[0-9]+$"))
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }

        #endregion

    }
}
