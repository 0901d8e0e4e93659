/*
 * Code-behind for a popup page that builds its XAML layout and binds it to the cart view model
 * passed to the constructor.
 */
using System;
using Synelin.Dependencies;
using Synelin.Helpers;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;

namespace Synelin.View.CheckOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartPopupPage : PopupPage
    {
        #region Fields

        private CartPopupPageViewModel model;
        #endregion

        #region Constructor

        public CartPopupPage(CartPopupPageViewModel Cartmodel)
        {
            try
            {
                model = Cartmodel;
                InitializeComponent();
                // Bindings declared in the XAML resolve against the supplied view model, the same
                // instance stored in the model field.
                BindingContext = model;
            }
            catch (Exception)
            {
            }
       
        }
        #endregion

        #region Methods


        #endregion
    }
}
