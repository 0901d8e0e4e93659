/*
 * Gives a map view two commands that it publishes to its view model. One replaces all pins and
 * lines from a list of typed points and frames them; the other moves the rider pin to a new
 * position. The rider pin is found by its label, so AgentTitle must be set before Calculate runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace Synelin.Controls
{
    /// <summary>
    /// The live-tracking map. It hands its view model two commands: CalculateCommand draws the
    /// pins of rider, restaurant and customer (and the route through the points between them),
    /// UpdateCommand moves the rider's pin.
    /// </summary>
    public class ExtendedGoogleMap : Map
    {
        /// <summary>
        /// OneWayToSource makes the map write its own commands into the bound view-model properties
        /// rather than read them.
        /// </summary>
        public static readonly BindableProperty CalculateCommandProperty = BindableProperty.Create(nameof(CalculateCommand), typeof(ICommand), typeof(ExtendedGoogleMap), null, BindingMode.OneWayToSource);
        public static readonly BindableProperty UpdateCommandProperty = BindableProperty.Create(nameof(UpdateCommand), typeof(ICommand), typeof(ExtendedGoogleMap), null, BindingMode.OneWayToSource);

        public static bool IsTrackingStarted { get; set; }
        public static string UserTitle { get; set; }
        public static string RestTitle { get; set; }
        public static string AgentTitle { get; set; }

        public ExtendedGoogleMap()
        {
            CalculateCommand = new Command<List<CustPostion>>(Calculate);
            UpdateCommand = new Command<Position>(position =>
            {
                // Nothing moves when no pin has the AgentTitle label, as before Calculate has run
                // or when the list had no Agent point.
                var agent = Pins.FirstOrDefault(p => p.Label == AgentTitle);
                if (agent != null)
                    agent.Position = position;
            });
        }

        public ICommand CalculateCommand { get => (ICommand)GetValue(CalculateCommandProperty); set => SetValue(CalculateCommandProperty, value); }
        public ICommand UpdateCommand { get => (ICommand)GetValue(UpdateCommandProperty); set => SetValue(UpdateCommandProperty, value); }

        void Calculate(List<CustPostion> positions)
        {
            Pins.Clear();
            Polylines.Clear();
            foreach (var point in positions.Where(p => p.custPinType != CustPinType.Other))
                Pins.Add(new Pin { Position = point.Position, Label = point.custPinType == CustPinType.Agent ? AgentTitle : point.custPinType == CustPinType.Rest ? RestTitle : UserTitle });
            // Example: rider, two Other waypoints and customer make four points and one line
            // through all of them in list order. Rider, restaurant and customer get pins only.
            if (positions.Count > 2 && positions.All(p => p.custPinType != CustPinType.Rest))
            {
                var route = new Polyline();
                foreach (var point in positions)
                    route.Positions.Add(point.Position);
                Polylines.Add(route);
            }
            if (positions.Count == 0)
                return;
            // Frames the box around every point, Other ones included. Latitudes 51.50 and 51.52
            // with longitudes -0.12 and -0.10 centre on 51.51, -0.11 with a 0.03 by 0.03 span; the
            // added 0.01 keeps a single point from a zero span.
            double north = positions.Max(p => p.Position.Latitude), south = positions.Min(p => p.Position.Latitude);
            double east = positions.Max(p => p.Position.Longitude), west = positions.Min(p => p.Position.Longitude);
            MoveToRegion(new MapSpan(new Position((north + south) / 2, (east + west) / 2), north - south + 0.01, east - west + 0.01));
        }
    }
}
