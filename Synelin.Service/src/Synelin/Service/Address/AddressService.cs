using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Synelin.Data.Address;
using Synelin.Service.Abstractions.Address;
using Synelin.Service.Base;

namespace Synelin.Service.Address
{
    /// <summary>
    /// The customer's saved addresses, and the Google calls behind the address search and the
    /// live route; every method returns null when the request or parsing fails.
    /// </summary>
    public class AddressService : ServiceBase, IAddressService
    {
        public async Task<AddressListModel> GetAllAddress(AddressRequestModel requestModel)
        {
            AddressListModel retValue = null;
            try
            {
                retValue = JsonConvert.DeserializeObject<AddressListModel>(await CallPostMethodWithJsonAsync(Constants.GetAllAddress, requestModel, Constants.Token));
            }
            catch (Exception)
            {

            }
            return retValue;
        }

        public async Task<AddAddressModel> AddAddress(AddAddressRequestModel requestModel)
        {
            return await SaveAddress(Constants.AddAddress, requestModel);
        }

        public async Task<AddAddressModel> UpdateAddress(AddAddressRequestModel requestModel)
        {
            return await SaveAddress(Constants.UpdateAddress, requestModel);
        }

        public async Task<AddAddressModel> DeleteAddress(DeleteAddressRequestModel requestModel)
        {
            return await SaveAddress(Constants.DeleteAddress, requestModel);
        }

        async Task<AddAddressModel> SaveAddress<TModel>(string url, TModel requestModel)
        {
            AddAddressModel retValue = null;
            try
            {
                retValue = JsonConvert.DeserializeObject<AddAddressModel>(await CallPostMethodWithJsonAsync(url, requestModel, Constants.Token));
            }
            catch (Exception)
            {

            }
            return retValue;
        }

        /// <summary>
        /// Google Directions from the origin to the destination; the first route's overview
        /// polyline is the way to draw.
        /// </summary>
        public async Task<GoogleDirection> GetDirections(string originLat, string originLng, string destLat, string destLng)
        {
            return await CallGoogle<GoogleDirection>(string.Format("api/directions/json?origin={0},{1}&destination={2},{3}", originLat, originLng, destLat, destLng));
        }

        /// <summary>
        /// Google place autocomplete for the typed text.
        /// </summary>
        public async Task<List<GooglePlaceAutoCompletePrediction>> GetPlaces(string text)
        {
            var result = await CallGoogle<GooglePlaceAutoCompleteResult>("api/place/autocomplete/json?input=" + Uri.EscapeDataString(text ?? ""));
            return result?.predictions;
        }

        /// <summary>
        /// Google place details: the position and address of a place found by autocomplete.
        /// </summary>
        public async Task<GooglePlace> GetPlaceDetails(string placeId)
        {
            var result = await CallGoogle<GooglePlaceResult>("api/place/details/json?placeid=" + Uri.EscapeDataString(placeId ?? ""));
            return result?.result;
        }

        /// <summary>
        /// Google reverse geocoding: the place nearest to the position.
        /// </summary>
        public async Task<GooglePlace> GetPlaceByPosition(string lat, string lng)
        {
            var result = await CallGoogle<GooglePlaceResult>(string.Format("api/geocode/json?latlng={0},{1}", lat, lng));
            return result?.results?.FirstOrDefault();
        }

        async Task<TModel> CallGoogle<TModel>(string query) where TModel : class
        {
            try
            {
                string json = await CallGetMethodAsync(string.Format("{0}{1}&key={2}", Constants.Google_place_search_URL, query, Constants.Google_API_KEY));
                return JsonConvert.DeserializeObject<TModel>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
