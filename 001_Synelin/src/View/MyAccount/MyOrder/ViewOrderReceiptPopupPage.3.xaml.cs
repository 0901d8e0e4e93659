using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.MyAccount.MyOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewOrderReceiptPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ViewOrderReceiptPopupPage));
            // Runs after the layout loads, because the named element doesn't exist before then and
            // swipeContent would stay null.
            swipeContent = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.AbsoluteLayout>(this, "swipeContent");
        }
    }
}
