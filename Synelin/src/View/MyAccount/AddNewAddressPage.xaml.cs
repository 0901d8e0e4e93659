/*
 * Xamarin.Forms code-behind page, typed to AddNewAddressPageViewModel through ContentPageBase,
 * that loads its compiled XAML layout and hides the navigation bar.
 */
using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddNewAddressPage : ContentPageBase<AddNewAddressPageViewModel>
    {
        public AddNewAddressPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Empty override; it does no cleanup of its own.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
