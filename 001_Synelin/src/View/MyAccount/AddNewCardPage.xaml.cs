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
            // Empty text must pass, or TryParse would reject it and the last character could never
            // be deleted.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                return;
            }

            // Card number and CVV share this handler; a non-numeric edit is undone by restoring
            // the previous text.
            if (!double.TryParse(e.NewTextValue, out double number))
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }

        #endregion

    }
}
