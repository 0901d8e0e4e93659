// Stand-in for the SkiaSharp.Views.Forms package (not served by any registry here): a view that
// a platform would paint through SkiaSharp (PaintSurface) and that reports touches (Touch, when
// EnableTouchEvents is set). Nothing paints here; touches come from the host through SendTouch.
using System;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public enum SKTouchAction
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Cancelled,
        Exited,
        WheelChanged
    }

    public class SKTouchEventArgs : EventArgs
    {
        public SKTouchEventArgs(long id, SKTouchAction type, SKPoint location, bool inContact)
        {
            Id = id;
            ActionType = type;
            Location = location;
            InContact = inContact;
        }

        public long Id { get; }
        public SKTouchAction ActionType { get; }
        public SKPoint Location { get; }
        public bool InContact { get; }
        public bool Handled { get; set; }
    }

    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    /// <summary>
    /// Colour conversions between Forms and SkiaSharp.
    /// </summary>
    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color) =>
            new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));

        public static Color ToFormsColor(this SKColor color) =>
            Color.FromRgba(color.Red, color.Green, color.Blue, color.Alpha);
    }

    public class SKCanvasView : View
    {
        public static readonly BindableProperty EnableTouchEventsProperty =
            BindableProperty.Create(nameof(EnableTouchEvents), typeof(bool), typeof(SKCanvasView), false);

        public bool EnableTouchEvents
        {
            get => (bool)GetValue(EnableTouchEventsProperty);
            set => SetValue(EnableTouchEventsProperty, value);
        }

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;
        public event EventHandler<SKTouchEventArgs> Touch;

        /// <summary>
        /// The size of the surface: the view's laid-out size, else the size it asks for.
        /// </summary>
        public SKSize CanvasSize
        {
            get
            {
                if (Width > 0 && Height > 0)
                    return new SKSize((float)Width, (float)Height);
                var request = Measure(double.PositiveInfinity, double.PositiveInfinity).Request;
                return new SKSize((float)(WidthRequest > 0 ? WidthRequest : request.Width), (float)(HeightRequest > 0 ? HeightRequest : request.Height));
            }
        }

        /// <summary>Asks the platform to paint the view again; there is no platform painting here.</summary>
        public void InvalidateSurface()
        {
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);

        protected virtual void OnTouch(SKTouchEventArgs e) => Touch?.Invoke(this, e);

        /// <summary>
        /// What the platform does on a touch at a point of the view (in pixels): pressed, then
        /// released.
        /// </summary>
        public void SendTouch(SKPoint location)
        {
            if (!EnableTouchEvents)
                return;
            OnTouch(new SKTouchEventArgs(1, SKTouchAction.Pressed, location, true));
            OnTouch(new SKTouchEventArgs(1, SKTouchAction.Released, location, false));
        }
    }
}
