/*
 * Code-behind for an address search page with a map. It sets the view model's icon flag from
 * whether the search text is empty, recenters the map when the view model raises value 1, and on
 * save copies the map's visible center into the view model before running its save command.
 */
using System;
using Rg.Plugins.Popup.Services;
using Synelin.Base;
using Synelin.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.View.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchAddressPage : ContentPageBase<SearchAddressPageViewModel>
    {
        SearchAddressPageViewModel viewModel;

        public SearchAddressPage()
        {
          
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // KeyboardFlags.None turns off capitalization, spell check and suggestions for the
            // search entry.
            SearchText.Keyboard = Keyboard.Create(KeyboardFlags.None);
        }
        public override void Dispose()
        {
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The binding context must be a SearchAddressPageViewModel, since the handlers below
            // use it without a null check.
            viewModel = BindingContext as SearchAddressPageViewModel;
            viewModel.OnSendToXamlEvent += ViewModel_OnSendToXamlEvent;
        }
        public void SearchText_TextChanged(Object sender, TextChangedEventArgs e)
        {
            if(SearchText.Text=="")
            {
                viewModel.IsIconChanged = false;
                return;
            }
            viewModel.IsIconChanged = true;

        }

        void ViewModel_OnSendToXamlEvent(int value)
        {
            if (value == 1)
            { 
            // Centers on the view model's lat/log and shows a 100 metre radius around it.
            map.MoveToRegion(Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(viewModel.lat, viewModel.log), Xamarin.Forms.Maps.Distance.FromMeters(100)));

            }
        }

        void SaveLocationTapped(object sender, EventArgs e)
        {
            // The saved location is wherever the user left the map's center, not the searched
            // address itself.
            Xamarin.Forms.Maps.Position center = map.VisibleRegion.Center;

             viewModel.lat = center.Latitude;
            viewModel.log = center.Longitude; viewModel.CmdSaveLocation.Execute(null);
        }

    }
}
