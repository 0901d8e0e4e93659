using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Synelin.Data.Restaurants;
using Xamarin.Forms;

namespace Synelin.Controls
{
    /// <summary>
    /// One value for true and another for false (an icon, a colour, an opacity...), written as
    /// text and read as the type of the property bound.
    /// </summary>
    public class BoolToValueConverter : IValueConverter
    {
        public object TrueValue { get; set; }

        public object FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object result = value is bool flag && flag ? TrueValue : FalseValue;
            if (!(result is string text) || targetType == typeof(string) || targetType == typeof(object))
                return result;
            if (targetType == typeof(Color))
                return new ColorTypeConverter().ConvertFromInvariantString(text);
            if (targetType == typeof(ImageSource))
                return ImageSource.FromFile(text);
            return System.Convert.ChangeType(text, targetType, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            Equals(value, TrueValue);
    }

    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool flag && flag);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool flag && flag);
    }

    /// <summary>
    /// The icon of an address type (labelId 1 home, 2 work, else other).
    /// </summary>
    public class IntToAddressTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as int?)
            {
                case 1: return "icAccountHome";
                case 2: return "icWork";
                default: return "icAddress";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A banner's picture path, or the banner placeholder when it has none.
    /// </summary>
    public class BannerImgPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrWhiteSpace(value as string) ? "BannerPlaceHolder" : value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A restaurant's cuisines as one line of text.
    /// </summary>
    public class CuisineTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is IEnumerable list && !(value is string) ? string.Join(", ", list.Cast<object>()) : value?.ToString() ?? "";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A restaurant's picture, or the placeholder when it has none.
    /// </summary>
    public class RatedRestImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is Restaurant restaurant && !string.IsNullOrWhiteSpace(restaurant.cooknRestImageURL) ? restaurant.cooknRestImageURL : "recommendationImageHolder";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
