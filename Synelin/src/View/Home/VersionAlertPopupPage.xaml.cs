/*
 * Shows a popup page whose XAML bindings resolve against the caller's view model, and which stays
 * open when its background is tapped.
 */
using Synelin.ViewModel.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VersionAlertPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        VersionAlertPopupPageViewModel model;
        public VersionAlertPopupPage(VersionAlertPopupPageViewModel popupmodel)
        {
            model = popupmodel;
            InitializeComponent();
            // The view model is set as the binding context after the XAML controls are built.
            this.BindingContext = model;
            this.CloseWhenBackgroundIsClicked = false;
        }
    }
}
