/*
 * Holds the totals and options of a shopping cart as bindable state. Each settable property stores
 * a backing field and raises PropertyChanged only when the new value differs. The string amounts
 * (subtotal, tax, delivery charges, tip, total discount, total, service charge) also announce a
 * matching read-only "withcurrencycode" property, and they do so before their own name. Those
 * derived properties hold no state; each rebuilds its text on every read by putting
 * Constants.CurrencyCode in front of the stored string, so a listener that re-reads them after the
 * notification sees the new amount. Amounts are kept as text, and only the delivery charge is
 * parsed and reformatted.
 */
using System.Collections.Generic;

namespace Synelin.Data.Order
{
	public class CartModel : System.ComponentModel.INotifyPropertyChanged
	{
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The setter compares ordinally, so a value that differs only in case still counts as a
		/// change; "subtotalwithcurrencycode" is raised before "subtotal" so both bindings refresh.
		/// </summary>
		public string subtotal {
			get {
				return _subtotal;
			}
			set {
				if (string.Equals(_subtotal, value, System.StringComparison.Ordinal))
					return;
				_subtotal = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("subtotalwithcurrencycode"));
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("subtotal"));
			}
		}
		/// <summary>
		/// currencySymbol is stored and notified, but none of the withcurrencycode properties read
		/// it; they take their prefix from Constants.CurrencyCode.
		/// </summary>
		public string currencySymbol {
			get {
				return _currencySymbol;
			}
			set {
				if (string.Equals(_currencySymbol, value, System.StringComparison.Ordinal))
					return;
				_currencySymbol = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("currencySymbol"));
			}
		}
		public string merchantName {
			get {
				return _merchantName;
			}
			set {
				if (string.Equals(_merchantName, value, System.StringComparison.Ordinal))
					return;
				_merchantName = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("merchantName"));
			}
		}
		public string tax {
			get {
				return _tax;
			}
			set {
				if (string.Equals(_tax, value, System.StringComparison.Ordinal))
					return;
				_tax = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("taxwithcurrencycode"));
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("tax"));
			}
		}
		/// <summary>
		/// Typed as object, so object.Equals decides sameness: types that override Equals compare
		/// by content, and all other instances compare by reference.
		/// </summary>
		public object minDateOrder {
			get {
				return _minDateOrder;
			}
			set {
				if (object.Equals(_minDateOrder, value))
					return;
				_minDateOrder = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("minDateOrder"));
			}
		}
		public string deliveryCharges {
			get {
				return _deliveryCharges;
			}
			set {
				if (string.Equals(_deliveryCharges, value, System.StringComparison.Ordinal))
					return;
				_deliveryCharges = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("deliveryChargeswithcurrencycode"));
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("deliveryCharges"));
			}
		}

		public string tip {
			get {
				return _tip;
			}
			set {
				if (string.Equals(_tip, value, System.StringComparison.Ordinal))
					return;
				_tip = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("tipwithcurrencycode"));
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("tip"));
			}
		}
		/// <summary>
		/// This setter raises only its own name; the displayed discount text,
		/// discountAmountwithcurrencycode, is built from totalDiscount.
		/// </summary>
		public string discountAmount {
			get {
				return _discountAmount;
			}
			set {
				if (string.Equals(_discountAmount, value, System.StringComparison.Ordinal))
					return;
				_discountAmount = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("discountAmount"));
			}
		}
		public string discountCode {
			get {
				return _discountCode;
			}
			set {
				if (string.Equals(_discountCode, value, System.StringComparison.Ordinal))
					return;
				_discountCode = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("discountCode"));
			}
		}
		/// <summary>
		/// Changing totalDiscount refreshes discountAmountwithcurrencycode, which is the property
		/// that formats this value.
		/// </summary>
		public string totalDiscount {
			get {
				return _totalDiscount;
			}
			set {
				if (string.Equals(_totalDiscount, value, System.StringComparison.Ordinal))
					return;
				_totalDiscount = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("discountAmountwithcurrencycode"));
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("totalDiscount"));
			}
		}
		public int discountId {
			get {
				return _discountId;
			}
			set {
				if (_discountId == value)
					return;
				_discountId = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("discountId"));
			}
		}
		public string total {
			get {
				return _total;
			}
			set {
				if (string.Equals(_total, value, System.StringComparison.Ordinal))
					return;
				_total = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("totalwithcurrencycode"));
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("total"));
			}
		}
		public object estTime {
			get {
				return _estTime;
			}
			set {
				if (object.Equals(_estTime, value))
					return;
				_estTime = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("estTime"));
			}
		}
		public string serviceChargeAmount {
			get {
				return _serviceChargeAmount;
			}
			set {
				if (string.Equals(_serviceChargeAmount, value, System.StringComparison.Ordinal))
					return;
				_serviceChargeAmount = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("serviceChargewithcurrencycode"));
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("serviceChargeAmount"));
			}
		}
		public object appliedTaxRates {
			get {
				return _appliedTaxRates;
			}
			set {
				if (object.Equals(_appliedTaxRates, value))
					return;
				_appliedTaxRates = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("appliedTaxRates"));
			}
		}
        /// <summary>
        /// List&lt;T&gt; does not override Equals, so this check is by reference. Assigning the
        /// same list instance after adding or removing items raises no event, and this class never
        /// announces in-place changes to the list.
        /// </summary>
        public List<CartProductModel> cartProducts {
			get {
				return _cartProducts;
			}
			set {
				if (object.Equals(cartProducts, value))
					return;
				_cartProducts = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cartProducts"));
			}
		}
		/// <summary>
		/// isDelivery and isTakeAway are independent flags; nothing here stops both from being true
		/// or both from being false.
		/// </summary>
		public bool isDelivery {
			get {
				return _isDelivery;
			}
			set {
				if (_isDelivery == value)
					return;
				_isDelivery = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("isDelivery"));
			}
		}
		public bool isTakeAway {
			get {
				return _isTakeAway;
			}
			set {
				if (_isTakeAway == value)
					return;
				_isTakeAway = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("isTakeAway"));
			}
		}
    
	

		/// <summary>
		/// Built on every read from the current total; when total is null the interpolation yields
		/// the currency code alone.
		/// </summary>
		public string totalwithcurrencycode {
			get {
				return $"{Synelin.Data.Base.Constants.CurrencyCode}{total}";
			}
		}

		public string subtotalwithcurrencycode {
			get {
				return $"{Synelin.Data.Base.Constants.CurrencyCode}{subtotal}";
			}
		}
		public string taxwithcurrencycode {
			get {
				return $"{Synelin.Data.Base.Constants.CurrencyCode}{tax}";
			}
		}
		/// <summary>
		/// Unlike the other formatted amounts, this one parses the string. Null or empty becomes
		/// "0.00", and "5" is parsed to 5 and printed as "5.00" after the code. Convert.ToDecimal
		/// uses the current culture, and a non-numeric string makes it throw a FormatException on
		/// read.
		/// </summary>
		public string deliveryChargeswithcurrencycode {
			get {
				return $"{Synelin.Data.Base.Constants.CurrencyCode}{System.Convert.ToDecimal(string.IsNullOrEmpty(deliveryCharges) ? "0.00" :  deliveryCharges):0.00}";
			}
		}
		public string serviceChargewithcurrencycode {
			get {
				return $"{Synelin.Data.Base.Constants.CurrencyCode}{serviceChargeAmount}";
			}
		}
		public string tipwithcurrencycode {
			get {
				return $"{Synelin.Data.Base.Constants.CurrencyCode}{tip}";
			}
		}
		public string discountAmountwithcurrencycode {
			get {
				return $"{Synelin.Data.Base.Constants.CurrencyCode}{totalDiscount}";
			}
		}
		/// <summary>
		/// Uses the same reference check as cartProducts, so changes made inside the list are not
		/// announced.
		/// </summary>
		public List<int> DiscountAppiledIds {
			get {
				return _DiscountAppiledIds;
			}
			set {
				if (object.Equals(DiscountAppiledIds, value))
					return;
				_DiscountAppiledIds = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DiscountAppiledIds"));
			}
		}
 
		/// <summary>
		/// Stored as text like the amounts; nothing in this class keeps it in step with the
		/// contents of cartProducts.
		/// </summary>
		public string totalProductsCount {
			get {
				return _totalProductsCount;
			}
			set {
				if (string.Equals(_totalProductsCount, value, System.StringComparison.Ordinal))
					return;
				_totalProductsCount = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("totalProductsCount"));
			}
		}

		/// <summary>
		/// The null-conditional invoke makes raising an event a no-op when nobody is subscribed;
		/// the method is protected so subclasses can raise names of their own.
		/// </summary>
		protected void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs eventArgs)
		{
			PropertyChanged?.Invoke(this, eventArgs);
		}

		/// <summary>
		/// Backing fields start as null, zero or false; the derived properties read them only
		/// through the public getters.
		/// </summary>
		string _subtotal;
		string _currencySymbol;
		string _merchantName;
		string _tax;
		object _minDateOrder;
		string _deliveryCharges;
		string _tip;
		string _discountAmount;
		string _discountCode;
		string _totalDiscount;
		int _discountId;
		string _total;
		object _estTime;
		string _serviceChargeAmount;
		object _appliedTaxRates;
		List<CartProductModel> _cartProducts;
		bool _isDelivery;
		bool _isTakeAway;
		string _totalProductsCount;
		List<int> _DiscountAppiledIds;
	}
}
