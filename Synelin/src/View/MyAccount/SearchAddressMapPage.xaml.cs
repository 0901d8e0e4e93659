/*
 * Hides the navigation bar and sets the search entry's keyboard to no flags. On each text change,
 * it sets the view model's IsIconChanged flag from whether the entry is empty. When the map
 * resizes, it prints the visible region's center.
 */
using System;
using Synelin.Base;
using Synelin.Controls;
using Synelin.Helpers;
using Synelin.Service;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Synelin.View.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchAddressMapPage : ContentPageBase<SearchAddressMapPageViewModel>
    {
        /// <summary>
        /// Stays null until the first text change, which reads it from BindingContext.
        /// </summary>
        SearchAddressMapPageViewModel viewModel;
        public SearchAddressMapPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // KeyboardFlags.None turns off capitalization, spellcheck and suggestions.
            SearchText.Keyboard = Keyboard.Create(KeyboardFlags.None);
        }

        private void Map_OnPositionChanged(double lat, double log)
        {
        }

        public override void Dispose()
        {
        }

        public void SearchText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (viewModel == null)
            {
                viewModel = BindingContext as SearchAddressMapPageViewModel;
            }
            // Only an exact empty string clears the flag; whitespace or null text sets it true.
            if(SearchText.Text == "")
            {
                viewModel.IsIconChanged = false;
            }
            else
            {
                viewModel.IsIconChanged = true;
            }

        }

        void CustomEntry_Unfocused(object sender, FocusEventArgs e)
        {
        }

        private void map_SizeChanged(object sender, EventArgs e)
        {
            var center = map.VisibleRegion.Center;
            // Prints latitude and longitude separated by a comma.
            Console.WriteLine($"{center.Latitude},{center.Longitude}");
        }
    }
}
