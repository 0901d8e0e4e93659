/*
 * Holds one address and contact record whose changes are reported to listeners such as data-bound
 * views. Each setter compares the new value with its backing field, returns early when they are
 * equal, stores the value, then raises PropertyChanged through OnPropertyChanged using a cached
 * args object from the nested Properties class. FullAddress is computed on every read from the two
 * address lines and the city, so those three setters also raise FullAddress. Nothing is shared
 * between instances except the static args objects, and no call order is required.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using PropertyChanged;

namespace Synelin.Data.Address
{
    [AddINotifyPropertyChangedInterface]
    public class Address : INotifyPropertyChanged
    {
        /// <summary>
        /// This attribute attaches to the field declaration on the next line, covering all four
        /// fields there, not to any property.
        /// </summary>
        [JsonIgnore]

        string _label = "   ", _name="   ", _firstName, _lastName;
        /// <summary>
        /// Both flags start false, so setting false on a fresh instance raises nothing.
        /// </summary>
        bool _isBusy, _isSelected;
        /// <summary>
        /// Both start at 0, so assigning 0 to id or labelId on a new object raises no event.
        /// </summary>
        int _id, _labelId;
        string _city, _email, _phoneNumber, _addressLine1, _addressLine2, _zipCode, _landmarktext, _flatNo;
        /// <summary>
        /// Coordinates start at 0.0, and a setter compares against that, so setting 0 on a fresh
        /// instance stays silent.
        /// </summary>
        double _latPos, _longPos;
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                // Each setter returns early on an equal value, so listeners hear only real
                // changes. For the double setters, NaN never equals itself, so assigning NaN
                // always raises.
                if (_isBusy == value) return;
                _isBusy = value;
                // The field is stored before the event is raised, so a handler that reads IsBusy
                // back sees the new value.
                OnPropertyChanged(Properties.IsBusy);
            }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                OnPropertyChanged(Properties.IsSelected);
            }
        }
        public int id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged(Properties.id);
            }
        }
        /// <summary>
        /// Starts as three spaces from the field initializer, not null, so reading label on a new
        /// object never yields null.
        /// </summary>
        public string label
        {
            get { return _label; }
            set
            {
                // String == compares text, not references, so assigning a different string object
                // with the same characters raises nothing.
                if (_label == value) return;
                _label = value;
                OnPropertyChanged(Properties.label);
            }

        }
        /// <summary>
        /// Nothing here ties labelId to label: changing one neither updates nor notifies the other.
        /// </summary>
        public int labelId
        {
            get { return _labelId; }
            set
            {
                if (_labelId == value) return;
                _labelId = value;
                OnPropertyChanged(Properties.labelId);
            }
        }
        public string city
        {
            get { return _city; }
            set
            {
                if (_city == value) return;
                _city = value;
                // FullAddress has no setter and is built from city and the two address lines, so
                // those three setters must also raise it. Any new part added to FullAddress needs
                // the same in its setter.
                OnPropertyChanged(Properties.FullAddress);
                // FullAddress is raised before city, but both follow the store, so either handler
                // reads the new city.
                OnPropertyChanged(Properties.city);
            }
        }
        /// <summary>
        /// Like label, starts as three spaces rather than null.
        /// </summary>
        public string name {
            get { return _name; }
            set {
                if (_name == value) return;
                _name = value;
                OnPropertyChanged(Properties.name);
            } }
        /// <summary>
        /// Any string, including null or empty, is stored as given, with no format check.
        /// </summary>
        public string email { get { return _email; } set {
                if (_email == value) return;
                _email = value;
                OnPropertyChanged(Properties.email);
            }}
        public string firstName
        {
            get { return _firstName; }
            set
            {
                if (_firstName == value) return;
                _firstName = value;
                OnPropertyChanged(Properties.firstName);
            }
        }
        public string lastName
        {
            get { return _lastName; }
            set
            {
                if (_lastName == value) return;
                _lastName = value;
                OnPropertyChanged(Properties.lastName);
            }
        }
        /// <summary>
        /// Kept as text with no parsing or check, so leading zeros and symbols are preserved
        /// exactly.
        /// </summary>
        public string phoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                if (_phoneNumber == value) return;
                _phoneNumber = value;
                OnPropertyChanged(Properties.phoneNumber);
            }
        }
        public string addressLine1
        {
            get { return _addressLine1; }
            set
            {
                if (_addressLine1 == value) return;
                _addressLine1 = value;
                // Same pattern as city: the derived FullAddress is announced first, then the line
                // itself.
                OnPropertyChanged(Properties.FullAddress);
                OnPropertyChanged(Properties.addressLine1);
            }
        }
        public string addressLine2 {
            get { return _addressLine2; }
            set
            {
                if (_addressLine2 == value) return;
                _addressLine2 = value;
                OnPropertyChanged(Properties.FullAddress);
                OnPropertyChanged(Properties.addressLine2);
            }
        }
        /// <summary>
        /// zipCode is not part of FullAddress, so changing it raises only its own event.
        /// </summary>
        public string zipCode
        {
            get { return _zipCode; }
            set
            {
                if (_zipCode == value) return;
                _zipCode = value;
                OnPropertyChanged(Properties.zipCode);
            }
        }
        /// <summary>
        /// Exact == comparison: a coordinate differing in the last bit still counts as a change and
        /// raises.
        /// </summary>
        public double latPos { get { return _latPos; } set {
                if (_latPos == value) return;
                _latPos = value;
                OnPropertyChanged(Properties.latPos);
            }}
        public double longPos { get { return _longPos; } set {
                if (_longPos == value) return;
                _longPos = value;
                OnPropertyChanged(Properties.longPos);
            }}
        /// <summary>
        /// Like flatNo below, this value is absent from FullAddress, so its setter raises only its
        /// own name.
        /// </summary>
        public string landmarktext
        {
            get { return _landmarktext; }
            set
            {
                if (_landmarktext == value) return;
                _landmarktext = value;
                OnPropertyChanged(Properties.landmarktext);
            }
        }
        public string flatNo
        {
            get { return _flatNo; }
            set
            {
                if (_flatNo == value) return;
                _flatNo = value;
                OnPropertyChanged(Properties.flatNo);
            }
        }
    

        /// <summary>
        /// Has no backing field and is rebuilt on each read, with addressLine2 first. Example:
        /// addressLine2 "Flat 4", addressLine1 "12 High St", city "Leeds" gives "Flat 4, 12 High
        /// St, Leeds". string.Format writes null arguments as empty text, so a fresh instance
        /// yields ", , ".
        /// </summary>
        public string FullAddress {
            get {
                return string.Format("{0}, {1}, {2}", addressLine2, addressLine1, city);
            } }
        /// <summary>
        /// Declared apart from the grouped fields above, and starts false.
        /// </summary>
        bool _setAsDefault;
        public bool setAsDefault
        {
            get { return _setAsDefault; }
            set
            {
                if (_setAsDefault == value) return;
                _setAsDefault = value;
                OnPropertyChanged(Properties.setAsDefault);
            }
        }

        /// <summary>
        /// One ready-made event args per notifying property.
        /// </summary>
        public static class Properties
        {
            /// <summary>
            /// Each name comes from nameof, so renaming a property keeps its event name in step.
            /// Because these instances are static and shared, raising an event does not allocate a
            /// new args object.
            /// </summary>
            public static readonly PropertyChangedEventArgs IsBusy = new PropertyChangedEventArgs(nameof(Address.IsBusy));
            public static readonly PropertyChangedEventArgs IsSelected = new PropertyChangedEventArgs(nameof(Address.IsSelected));
            public static readonly PropertyChangedEventArgs id = new PropertyChangedEventArgs(nameof(Address.id));
            public static readonly PropertyChangedEventArgs label = new PropertyChangedEventArgs(nameof(Address.label));
            public static readonly PropertyChangedEventArgs labelId = new PropertyChangedEventArgs(nameof(Address.labelId));
            public static readonly PropertyChangedEventArgs city = new PropertyChangedEventArgs(nameof(Address.city));
            /// <summary>
            /// FullAddress has an entry even though it has no setter, because the city and
            /// address-line setters raise it.
            /// </summary>
            public static readonly PropertyChangedEventArgs FullAddress = new PropertyChangedEventArgs(nameof(Address.FullAddress));
            public static readonly PropertyChangedEventArgs name = new PropertyChangedEventArgs(nameof(Address.name));
            public static readonly PropertyChangedEventArgs email = new PropertyChangedEventArgs(nameof(Address.email));
            public static readonly PropertyChangedEventArgs firstName = new PropertyChangedEventArgs(nameof(Address.firstName));
            public static readonly PropertyChangedEventArgs lastName = new PropertyChangedEventArgs(nameof(Address.lastName));
            public static readonly PropertyChangedEventArgs phoneNumber = new PropertyChangedEventArgs(nameof(Address.phoneNumber));
            public static readonly PropertyChangedEventArgs addressLine1 = new PropertyChangedEventArgs(nameof(Address.addressLine1));
            public static readonly PropertyChangedEventArgs addressLine2 = new PropertyChangedEventArgs(nameof(Address.addressLine2));
            public static readonly PropertyChangedEventArgs zipCode = new PropertyChangedEventArgs(nameof(Address.zipCode));
            public static readonly PropertyChangedEventArgs latPos = new PropertyChangedEventArgs(nameof(Address.latPos));
            public static readonly PropertyChangedEventArgs longPos = new PropertyChangedEventArgs(nameof(Address.longPos));
            public static readonly PropertyChangedEventArgs landmarktext = new PropertyChangedEventArgs(nameof(Address.landmarktext));
            public static readonly PropertyChangedEventArgs flatNo = new PropertyChangedEventArgs(nameof(Address.flatNo));
            public static readonly PropertyChangedEventArgs setAsDefault = new PropertyChangedEventArgs(nameof(Address.setAsDefault));
        }

        /// <summary>
        /// Handlers receive this instance as sender and the shared args object, whose PropertyName
        /// identifies the changed property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers pass ready-made event args from Properties rather than a name string.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
