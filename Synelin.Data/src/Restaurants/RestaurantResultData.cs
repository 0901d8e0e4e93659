/*
 * Defines the request and response shapes for listing and viewing restaurants, and a bindable
 * Restaurant item. Restaurant raises PropertyChanged from a setter only when the stored value
 * actually changes. It also announces the read-only display properties computed from that value,
 * so a bound view refreshes RestOpenTime, CustDescription, IsProductOffer and the two image
 * properties without being told separately. TopRatedRastaurants notifies only when its whole list
 * is replaced. FavouriteResponse holds restaurants in an ObservableCollection, whose additions and
 * removals notify on their own. StoreCategoryModel pairs a chosen restaurant with a chosen
 * category.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Synelin.Data.Base;

namespace Synelin.Data.Restaurants
{
    #region Request Models

	/// <summary>
	/// Request for a restaurant list. The properties are plain settable values with no checks, so
	/// any left unset go out as 0, false or null.
	/// </summary>
	public class RestaurantsRequestModel : BaseRequestModel
	{
		#region Public Properties

		public int CustomerId { get; set; }
		public double latPos { get; set; }
		public double longPos { get; set; }
		public int splitSize { get; set; }
		public int endItemCount { get; set; }
		public int restType { get; set; }
		public bool skipLocationSearch { get; set; }
		public string merchantCategoryIds { get; set; }
		public string searchValue { get; set; }
		public bool getMerchantOffer { get; set; }

		#endregion Public Properties
	}

	/// <summary>
	/// Request for one restaurant's details, carrying the customer's own position in custLat and
	/// custLong.
	/// </summary>
	public class RestaurantsDetailRequestModel : BaseRequestModel
	{
		#region Public Properties

		public int custId { get; set; }
		public int restnCookId { get; set; }
		public double custLat { get; set; }
		public double custLong { get; set; }

		#endregion Public Properties
	}

    #endregion

    #region ResponseModels

	/// <summary>
	/// Each setter compares the new value with the stored one first, so assigning the same value
	/// raises nothing. Strings are compared ordinally, so a change in letter case alone still
	/// counts as a change.
	/// </summary>
	public class Restaurant : INotifyPropertyChanged
    {
        #region Private Methods

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so a setter that passes no
        /// argument announces itself, while dependent properties are passed explicitly with nameof.
        /// With no subscribers the null-conditional call does nothing.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName]string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #endregion Private Methods

        #region Public Properties

        public bool IswishSelected
        {
            get => _IswishSelected;
            set
            {
                if (_IswishSelected != value)
                {
                    _IswishSelected = value;
                    NotifyPropertyChanged();
                }
            }
        }



        /// <summary>
        /// RestOpenTime and CustDescription both blank themselves while IsBusy is true, so both are
        /// announced along with IsBusy itself.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    NotifyPropertyChanged(nameof(RestOpenTime));
                    NotifyPropertyChanged(nameof(CustDescription));
                    NotifyPropertyChanged();
                }
            }
        }


        public int restnCookId
        {
            get => _restnCookId;
            set
            {
                if (_restnCookId != value)
                {
                    _restnCookId = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string cooknRestName
        {
            get => _cooknRestName;
            set
            {
                if (!string.Equals(_cooknRestName, value, StringComparison.Ordinal))
                {
                    _cooknRestName = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Equals on a List compares references, so filling or editing the current list in place
        /// raises no event; only assigning a different list instance does.
        /// </summary>
        public List<object> cuisine
        {
            get => _cuisine;
            set
            {
                if (!Equals(_cuisine, value))
                {
                    _cuisine = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Two derived image properties read this field, so each is announced before the field's
        /// own name.
        /// </summary>
        public string cooknRestImageURL
        {
            get => _cooknRestImageURL;
            set
            {
                if (!string.Equals(_cooknRestImageURL, value, StringComparison.Ordinal))
                {
                    _cooknRestImageURL = value;
                    NotifyPropertyChanged(nameof(CustcooknRestImageURL));
                    NotifyPropertyChanged(nameof(CustcooknRestImageURLOrEmpty));
                    NotifyPropertyChanged();
                }
            }
        }

        public int pictureId
        {
            get => _pictureId;
            set
            {
                if (_pictureId != value)
                {
                    _pictureId = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public double rating
        {
            get => _rating;
            set
            {
                if (_rating != value)
                {
                    _rating = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public int ratingCount
        {
            get => _ratingCount;
            set
            {
                if (_ratingCount != value)
                {
                    _ratingCount = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string restnCookAddress
        {
            get => _restnCookAddress;
            set
            {
                if (!string.Equals(_restnCookAddress, value, StringComparison.Ordinal))
                {
                    _restnCookAddress = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// isOpen is stored and announced, but RestOpenTime does not read it; that text depends on
        /// isRestAvailable instead.
        /// </summary>
        public bool isOpen
        {
            get => _isOpen;
            set
            {
                if (_isOpen != value)
                {
                    _isOpen = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string distance
        {
            get => _distance;
            set
            {
                if (!string.Equals(_distance, value, StringComparison.Ordinal))
                {
                    _distance = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// openTime, closeTime and isRestAvailable all feed the text RestOpenTime builds, so each
        /// of their setters announces RestOpenTime as well.
        /// </summary>
        public string openTime
        {
            get => _openTime;
            set
            {
                if (!string.Equals(_openTime, value, StringComparison.Ordinal))
                {
                    _openTime = value;
                    NotifyPropertyChanged(nameof(RestOpenTime));
                    NotifyPropertyChanged();
                }
            }
        }

        public string closeTime
        {
            get => _closeTime;
            set
            {
                if (!string.Equals(_closeTime, value, StringComparison.Ordinal))
                {
                    _closeTime = value;
                    NotifyPropertyChanged(nameof(RestOpenTime));
                    NotifyPropertyChanged();
                }
            }
        }

        public bool isRestAvailable
        {
            get => _isRestAvailable;
            set
            {
                if (_isRestAvailable != value)
                {
                    _isRestAvailable = value;
                    NotifyPropertyChanged(nameof(RestOpenTime));
                    NotifyPropertyChanged();
                }
            }
        }

        public string geolocation
        {
            get => _geolocation;
            set
            {
                if (!string.Equals(_geolocation, value, StringComparison.Ordinal))
                {
                    _geolocation = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public int availableType
        {
            get => _availableType;
            set
            {
                if (_availableType != value)
                {
                    _availableType = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Uses reference comparison as cuisine does, so in-place edits to this list are not
        /// announced.
        /// </summary>
        public List<object> openCloseTime
        {
            get => _openCloseTime;
            set
            {
                if (!Equals(_openCloseTime, value))
                {
                    _openCloseTime = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public double latitude
        {
            get => _latitude;
            set
            {
                if (_latitude != value)
                {
                    _latitude = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public double longitude
        {
            get => _longitude;
            set
            {
                if (_longitude != value)
                {
                    _longitude = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string phoneNumber
        {
            get => _phoneNumber;
            set
            {
                if (!string.Equals(_phoneNumber, value, StringComparison.Ordinal))
                {
                    _phoneNumber = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// CustDescription strips tags from this text, so it is re-announced whenever the text
        /// changes.
        /// </summary>
        public string description
        {
            get => _description;
            set
            {
                if (!string.Equals(_description, value, StringComparison.Ordinal))
                {
                    _description = value;
                    NotifyPropertyChanged(nameof(CustDescription));
                    NotifyPropertyChanged();
                }
            }
        }

        public bool isInFavorite
        {
            get => _isInFavorite;
            set
            {
                if (_isInFavorite != value)
                {
                    _isInFavorite = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// IsProductOffer is true for any non-empty offer text, so it is re-announced whenever the
        /// offer changes.
        /// </summary>
        public string merchantOffer
        {
            get => _merchantOffer;
            set
            {
                if (!string.Equals(_merchantOffer, value, StringComparison.Ordinal))
                {
                    _merchantOffer = value;
                    NotifyPropertyChanged(nameof(IsProductOffer));
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Computed on each read and has no backing field; its notification comes only from the
        /// merchantOffer setter.
        /// </summary>
        public bool IsProductOffer => !string.IsNullOrEmpty(merchantOffer);

        public bool isDelivery
        {
            get => _isDelivery;
            set
            {
                if (_isDelivery != value)
                {
                    _isDelivery = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool isTakeAway
        {
            get => _isTakeAway;
            set
            {
                if (_isTakeAway != value)
                {
                    _isTakeAway = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Returns Constants.DUMMY_PIC_URL when the URL is null or empty, or when it contains
        /// Constants.DUMMY_PIC_NAME. String.Contains matches ordinally, so the match is
        /// case-sensitive. Any other URL is returned unchanged.
        /// </summary>
        public string CustcooknRestImageURL
        {
            get
            {
                if (string.IsNullOrEmpty(cooknRestImageURL))
                {
                    return Constants.DUMMY_PIC_URL;
                }

                return cooknRestImageURL.Contains(Constants.DUMMY_PIC_NAME) ? Constants.DUMMY_PIC_URL : cooknRestImageURL;
            }
        }

        /// <summary>
        /// Follows the same rules as CustcooknRestImageURL but returns an empty string where that
        /// property would return the placeholder URL, so no placeholder picture is shown.
        /// </summary>
        public string CustcooknRestImageURLOrEmpty
        {
            get
            {
                if (string.IsNullOrEmpty(cooknRestImageURL))
                {
                    return "";
                }

                return cooknRestImageURL.Contains(Constants.DUMMY_PIC_NAME) ? "" : cooknRestImageURL;
            }
        }

        /// <summary>
        /// Example: not busy, isRestAvailable true, openTime "09:00" and closeTime "22:00" gives
        /// "09:00-22:00". A null time interpolates as empty, so two null times give "-". When not
        /// available the result is "Closed", and while busy it is a single space.
        /// </summary>
        public string RestOpenTime
        {
            get
            {
                if (IsBusy)
                {
                    return " ";
                }

                return isRestAvailable ? $"{openTime}-{closeTime}" : "Closed";
            }
        }

        public string CustDescription
        {
            get
            {
                // While busy, or when there is no description, the result is an empty string
                // instead of the raw text.
                if (string.IsNullOrEmpty(description) || IsBusy)
                {
                    return "";
                }
                // The non-greedy pattern removes each tag on its own, so "<p>Fresh
                // <b>pizza</b></p>" becomes "Fresh pizza". Entities such as &amp; are left as they
                // are. A tag broken across lines is kept, because "." does not match a newline.
                // The regex runs on every read.
                return Regex.Replace(description, "<.*?>", string.Empty);
            }
        }
        #endregion Public Properties

        #region Public Events

        /// <summary>
        /// Raised from NotifyPropertyChanged; handlers run synchronously on whatever thread made
        /// the assignment.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events
        /// <summary>
        /// Backing fields. All start at their type defaults except _cooknRestName and
        /// _restnCookAddress, which start as a single space, so those two read as non-null until
        /// they are explicitly set to null.
        /// </summary>
        private bool _IswishSelected;
        private bool _isBusy;
        private int _restnCookId;
        private string _cooknRestName = " ";
        private List<object> _cuisine;
        private string _cooknRestImageURL;
        private int _pictureId;
        private double _rating;
        private int _ratingCount;
        private string _restnCookAddress = " ";
        private bool _isOpen;
        private string _distance;
        private string _openTime;
        private string _closeTime;
        private bool _isRestAvailable;
        private string _geolocation;
        private int _availableType;
        private List<object> _openCloseTime;
        private double _latitude;
        private double _longitude;
        private string _phoneNumber;
        private string _description;
        private bool _isInFavorite;
        private string _merchantOffer;
        private bool _isDelivery;
        private bool _isTakeAway;
    }

	/// <summary>
	/// Offer details with no change notification. couponCode is typed object, so it holds whatever
	/// value type the caller assigns.
	/// </summary>
	public class MerchantOffer
	{
		public int discountId { get; set; }

		public string discountName { get; set; }

		public object couponCode { get; set; }
	}


	/// <summary>
	/// data raises PropertyChanged only when a different list instance is assigned. Adding or
	/// removing items is not reported here, and property changes on an item are raised by that
	/// Restaurant itself.
	/// </summary>
	public class TopRatedRastaurants : BaseResponseModel, INotifyPropertyChanged
	{
		#region Public Properties

		public List<Restaurant> data
		{
			get => _data;
			set
			{
				if (!Equals(_data, value))
				{
					_data = value;
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(data)));
				}
			}
		}

		#endregion Public Properties

		#region Public Events

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion Public Events

		/// <summary>
		/// Protected so that derived types can raise notifications with their own event arguments.
		/// </summary>
		protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			PropertyChanged?.Invoke(this, eventArgs);
		}

		private List<Restaurant> _data;
	}

	public class FavouriteRestaurents : BaseResponseModel
	{
		#region Public Properties

		public FavouriteResponse data { get; set; }

		#endregion Public Properties
	}

	public class FavouriteResponse
	{
		#region Public Properties

		public int totalRecords { get; set; }

		/// <summary>
		/// Because this is an ObservableCollection, adding or removing a restaurant notifies bound
		/// views without replacing the collection. Assigning a new collection through this
		/// auto-property raises nothing.
		/// </summary>
		public ObservableCollection<Restaurant> cooknRests { get; set; }

		public bool validData { get; set; }

		public string resultData { get; set; }

		#endregion Public Properties
	}

	/// <summary>
	/// Pairs one chosen restaurant with one chosen category; neither property is checked for null.
	/// </summary>
	public class StoreCategoryModel
	{
		public Restaurant SelectedRestaurant { get; set; }
		public QuanoTec.Data.Category.Categorys SelectedCategory { get; set; }
	}
    #endregion
}
