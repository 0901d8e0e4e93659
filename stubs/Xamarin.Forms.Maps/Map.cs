// Stand-in for the Xamarin.Forms.Maps package, and (built with GOOGLEMAPS) for the
// Xamarin.Forms.GoogleMaps package, neither served by any registry here: a map view that keeps its
// pins (and polylines) and the region it was moved to (VisibleRegion), as a platform map would
// report it; nothing is drawn here.
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

#if GOOGLEMAPS
namespace Xamarin.Forms.GoogleMaps
#else
namespace Xamarin.Forms.Maps
#endif
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90), 90);
            Longitude = Math.Min(Math.Max(longitude, -180), 180);
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        public Distance(double meters) { Meters = meters; }
        public double Meters { get; }
        public double Kilometers => Meters / 1000;
        public static Distance FromMeters(double meters) => new Distance(meters);
        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
    }

    public class MapSpan
    {
        const double EarthRadiusKm = 6371;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }
        public Distance Radius => Distance.FromKilometers(LatitudeDegrees / 2 * Math.PI / 180 * EarthRadiusKm);

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double degrees = 2 * radius.Kilometers / EarthRadiusKm * 180 / Math.PI;
            return new MapSpan(center, degrees, degrees / Math.Max(Math.Cos(center.Latitude * Math.PI / 180), 1e-6));
        }
    }

    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }

    public class Pin : Element
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), default(string));
        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin), default(string));
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));

        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public string Address { get => (string)GetValue(AddressProperty); set => SetValue(AddressProperty, value); }
        public Position Position { get => (Position)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
    }

#if GOOGLEMAPS
    /// <summary>
    /// A line through positions, e.g. a route.
    /// </summary>
    public class Polyline : BindableObject
    {
        public ObservableCollection<Position> Positions { get; } = new ObservableCollection<Position>();
        public Color StrokeColor { get; set; } = Color.Blue;
        public float StrokeWidth { get; set; } = 1f;
    }
#endif

    public class Map : View
    {
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);
        public static readonly BindableProperty MoveToLastRegionOnLayoutChangeProperty = BindableProperty.Create(nameof(MoveToLastRegionOnLayoutChange), typeof(bool), typeof(Map), true);
        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);

        public bool IsShowingUser { get => (bool)GetValue(IsShowingUserProperty); set => SetValue(IsShowingUserProperty, value); }
        public bool MoveToLastRegionOnLayoutChange { get => (bool)GetValue(MoveToLastRegionOnLayoutChangeProperty); set => SetValue(MoveToLastRegionOnLayoutChangeProperty, value); }
        public MapType MapType { get => (MapType)GetValue(MapTypeProperty); set => SetValue(MapTypeProperty, value); }
        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();
#if GOOGLEMAPS
        public ObservableCollection<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();
#endif

        /// <summary>The region the map shows; null until it is moved somewhere.</summary>
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }
}
