#region Reference namespace  
using System.Collections.Generic;
using Newtonsoft.Json;
using Synelin.Data.Base;
#endregion

namespace Synelin.Data.Address
{
    /// <summary>
    /// The saved addresses of a customer.
    /// </summary>
    public class AddressListModel : BaseResponseModel
    {
        public List<Address> data { get; set; }
    }

    /// <summary>
    /// Google Directions reply; only the overview polyline of the first route is read.
    /// </summary>
    public class GoogleDirection
    {
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("routes")]
        public List<Route> Routes { get; set; }
    }

    public class Route
    {
        [JsonProperty("overview_polyline")]
        public OverviewPolyline OverviewPolyline { get; set; }
    }

    public class OverviewPolyline
    {
        [JsonProperty("points")]
        public string Points { get; set; }
    }

    /// <summary>
    /// One row of Google's place autocomplete.
    /// </summary>
    public class GooglePlaceAutoCompletePrediction
    {
        public string description { get; set; }
        public string place_id { get; set; }
    }

    public class GooglePlaceAutoCompleteResult
    {
        public string status { get; set; }
        public List<GooglePlaceAutoCompletePrediction> predictions { get; set; }
    }

    /// <summary>
    /// A place from Google's place details or reverse geocoding.
    /// </summary>
    public class GooglePlace
    {
        public string place_id { get; set; }
        public string name { get; set; }
        public string formatted_address { get; set; }
        public GoogleGeometry geometry { get; set; }
    }

    public class GoogleGeometry
    {
        public GoogleLocation location { get; set; }
    }

    public class GoogleLocation
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    /// <summary>
    /// Place details reply (result) and reverse geocoding reply (results).
    /// </summary>
    public class GooglePlaceResult
    {
        public string status { get; set; }
        public GooglePlace result { get; set; }
        public List<GooglePlace> results { get; set; }
    }
}
