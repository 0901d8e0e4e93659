/*
 * Binds a login popup to a supplied view model and, when it appears with no country chosen,
 * defaults to the country-list entry whose dial code is +1.
 */
using System;

using System.Diagnostics;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Plugin.Settings;
using Synelin.ViewModel.LoginSignup;

namespace Synelin.View.LoginSignup
{
	public partial class ExLoginViewPopup : PopupPage
	{
		ExLoginViewPopupModel model;

		public ExLoginViewPopup(ExLoginViewPopupModel popupmodel)
		{
			try
			{
				// Set before InitializeComponent, so the model is kept if that call throws, though
				// BindingContext then stays unset.
				model = popupmodel;
				InitializeComponent();
				BindingContext = model;
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex);
			}
		}
		
		protected override void OnAppearing()
		{
			base.OnAppearing();

			if (model.SelectedCountry == null)
			{
				model.SelectedCountry = model.LstCountry.Find(o => o.dial_code == "+1");
			}
		}
		
	}
}
