/*
 * Address operations: saved-address list, add, update and delete against the backend, and the
 * Google lookups for directions, place autocomplete, place details and reverse geocoding.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Synelin.Data.Address;

namespace Synelin.Service.Abstractions.Address
{
    /// <summary>
    /// Contract of AddressService; the app resolves it from the service locator.
    /// </summary>
    public interface IAddressService
    {
        Task<AddressListModel> GetAllAddress(AddressRequestModel requestModel);
        /// <summary>
        /// Adding and updating take the same request type and return the same reply type.
        /// </summary>
        Task<AddAddressModel> AddAddress(AddAddressRequestModel requestModel);
        Task<AddAddressModel> UpdateAddress(AddAddressRequestModel requestModel);
        Task<AddAddressModel> DeleteAddress(DeleteAddressRequestModel requestModel);
        /// <summary>
        /// Coordinates are passed as text.
        /// </summary>
        Task<GoogleDirection> GetDirections(string originLat, string originLng, string destLat, string destLng);
        Task<List<GooglePlaceAutoCompletePrediction>> GetPlaces(string text);
        Task<GooglePlace> GetPlaceDetails(string placeId);
        /// <summary>
        /// Returns one GooglePlace, although a reverse geocoding reply holds a results list.
        /// </summary>
        Task<GooglePlace> GetPlaceByPosition(string lat, string lng);
    }
}
