using System.Globalization;
using System.Linq;
using Synelin.Abstractions;
using Synelin.Commands;
using Synelin.Data.Address;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Address;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    /// <summary>
    /// Map search of a place: the text lists Google's predictions, a picked one moves the map
    /// (value 1 to the page), and the map's centre is handed on as SearchAddressFor says: to a
    /// new address, to the address being edited, or to the home screen's location.
    /// </summary>
    public class SearchAddressPageViewModel : SearchAddressMapPageViewModel
    {
        readonly IAddressService addressService;
        SearchAddressFor searchFor = SearchAddressFor.None;
        AddAddressRequestModel addressToUpdate;

        public SearchAddressPageViewModel(INavigationService navigationService, IAddressService addressService) : base(navigationService, addressService)
        {
            this.addressService = addressService;
            // The search text is kept by the base class, whose clear command empties it.
            PropertyChanged += (s, e) => { if (e.PropertyName == nameof(IsTxtSearch)) OnPropertyChanged(nameof(TxtSearch)); };
        }

        #region Properties
        public double lat { get; set; }
        public double log { get; set; }

        public string TxtSearch
        {
            get => IsTxtSearch;
            set
            {
                IsTxtSearch = value;
                if (CanSearch)
                    SearchPlaces(value);
            }
        }
        #endregion

        /// <summary>
        /// A SearchAddressFor, or the AddAddressRequestModel of an address being edited; the map
        /// starts at that address, else at the phone's position.
        /// </summary>
        public override void InitWithNavParam(object navParam)
        {
            addressToUpdate = navParam as AddAddressRequestModel;
            searchFor = addressToUpdate != null ? SearchAddressFor.UpdateAddress : (SearchAddressFor)navParam;
            lat = double.TryParse(addressToUpdate?.latPos, NumberStyles.Float, CultureInfo.InvariantCulture, out var la) ? la : AppData.Location_Lat;
            log = double.TryParse(addressToUpdate?.longPos, NumberStyles.Float, CultureInfo.InvariantCulture, out var lo) ? lo : AppData.Location_Long;
            SendValueToXaml(1);
        }

        #region Commands
        public ICommandBase CmdSelectPlace => new HDCommand(async (object o) =>
        {
            var prediction = (GooglePlaceAutoCompletePrediction)o;
            IsShowResult = false;
            CanSearch = false;
            TxtSearch = prediction.description;
            CanSearch = true;
            var place = await addressService.GetPlaceDetails(prediction.place_id);
            if (place?.geometry == null)
                return;
            lat = place.geometry.location.lat;
            log = place.geometry.location.lng;
            SendValueToXaml(1);
        });

        /// <summary>
        /// lat and log hold the map's centre when this runs.
        /// </summary>
        public ICommandBase CmdSaveLocation => new HDCommand(async () =>
        {
            string latPos = lat.ToString(CultureInfo.InvariantCulture), longPos = log.ToString(CultureInfo.InvariantCulture);
            var place = await addressService.GetPlaceByPosition(latPos, longPos);
            string address = place?.formatted_address ?? TxtSearch ?? "";
            switch (searchFor)
            {
                case SearchAddressFor.NewAddress:
                    await NavigationService.PushAsync<AddNewAddressPageViewModel>(new AddAddressRequestModel { latPos = latPos, longPos = longPos, address1 = address });
                    break;
                case SearchAddressFor.UpdateAddress:
                    addressToUpdate.latPos = latPos;
                    addressToUpdate.longPos = longPos;
                    addressToUpdate.address1 = address;
                    MessagingCenter.Send<string, string>("MyApp", NotificarionCenter.AddressUpdated, address);
                    await NavigationService.PopAsync();
                    break;
                case SearchAddressFor.OnlyGetAddress:
                    AppData.Location_Lat = lat;
                    AppData.Location_Long = log;
                    MessagingCenter.Send<string, string>("MyApp", NotificarionCenter.RefreshDataWhenLocationChanged, address);
                    await NavigationService.PopAsync();
                    break;
            }
        });
        #endregion

        async void SearchPlaces(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                IsShowResult = false;
                return;
            }
            var places = await addressService.GetPlaces(text.Trim());
            // An answer to older text is dropped.
            if (text != TxtSearch)
                return;
            LstResult = places?.ToList();
            IsShowResult = LstResult?.Count > 0;
        }
    }
}
