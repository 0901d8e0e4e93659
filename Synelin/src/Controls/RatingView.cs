/*
 * Draws a five-star rating with SkiaSharp and, when touch is enabled, turns a touch into a new
 * rating. Each star is ViewHeight view units wide with Spacing between stars. Painting and
 * hit-testing convert pixels through the same Scale, so drawing and touch agree.
 */
using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Synelin.Controls
{
    /// <summary>
    /// Five stars filled up to Value; with EnableTouchEvents a touch sets Value, rounded by
    /// RatingType. The stars are drawn as PathConstants.Star, scaled to fit the view.
    /// </summary>
    public class RatingView : SKCanvasView
    {
        #region Fields
        public const int Count = 5;
        /// <summary>
        /// Size in path units of the star outline. Painting scales it to ViewHeight, and partial
        /// fills are clipped against it.
        /// </summary>
        const float StarSize = 18f;
        #endregion

        #region Bindable properties
        /// <summary>
        /// Two-way, so a value set by touch flows back to the bound view-model property.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(RatingView), 0d, BindingMode.TwoWay, propertyChanged: Redraw);
        public static readonly BindableProperty ColorOnProperty = BindableProperty.Create(nameof(ColorOn), typeof(Color), typeof(RatingView), MaterialColors.Amber.ToFormsColor(), propertyChanged: Redraw);
        public static readonly BindableProperty ColorOffProperty = BindableProperty.Create(nameof(ColorOff), typeof(Color), typeof(RatingView), MaterialColors.Grey.ToFormsColor(), propertyChanged: Redraw);
        public static readonly BindableProperty ViewHeightProperty = BindableProperty.Create(nameof(ViewHeight), typeof(float), typeof(RatingView), 25f, propertyChanged: Redraw);
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(float), typeof(RatingView), 4f, propertyChanged: Redraw);
        /// <summary>
        /// No redraw on change: rounding applies only to later touches, and the current Value is
        /// not re-rounded.
        /// </summary>
        public static readonly BindableProperty RatingTypeProperty = BindableProperty.Create(nameof(RatingType), typeof(RatingType), typeof(RatingView), RatingType.Floating);

        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public Color ColorOn { get => (Color)GetValue(ColorOnProperty); set => SetValue(ColorOnProperty, value); }
        public Color ColorOff { get => (Color)GetValue(ColorOffProperty); set => SetValue(ColorOffProperty, value); }
        public float ViewHeight { get => (float)GetValue(ViewHeightProperty); set => SetValue(ViewHeightProperty, value); }
        public float Spacing { get => (float)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
        public RatingType RatingType { get => (RatingType)GetValue(RatingTypeProperty); set => SetValue(RatingTypeProperty, value); }
        #endregion

        #region Constructor
        public RatingView()
        {
            PaintSurface += OnPaint;
            Touch += OnTouched;
        }
        #endregion

        #region Methods
        static void Redraw(BindableObject view, object oldValue, object newValue) => ((RatingView)view).InvalidateSurface();

        /// <summary>
        /// With the defaults, 5 × 25 + 4 × 4 = 141 view units.
        /// </summary>
        float NaturalWidth => Count * ViewHeight + (Count - 1) * Spacing;

        /// <summary>Canvas pixels per unit of ViewHeight, so that the stars fit the canvas.</summary>
        float Scale(SKSize canvas) => Math.Min(canvas.Width / NaturalWidth, canvas.Height / ViewHeight);

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(NaturalWidth, ViewHeight));

        /// <summary>
        /// The rating at a point across the stars, rounded by RatingType.
        /// </summary>
        public double ValueAt(float x, SKSize canvas)
        {
            // x arrives in canvas pixels; dividing by the scale gives view units, and a touch left
            // of the stars counts as 0.
            float position = Math.Max(0, x / Scale(canvas));
            int star = (int)(position / (ViewHeight + Spacing));
            // Example with the defaults at scale 1 and x = 70: star 2, 12 units into it, value
            // 2.48. Full rounds this to 3 and Half to ceil(4.96)/2 = 2.5. A touch in the gap after
            // a star counts that star as full.
            double value = star + Math.Min(1, (position - star * (ViewHeight + Spacing)) / ViewHeight);
            switch (RatingType)
            {
                case RatingType.Full: value = Math.Ceiling(value); break;
                case RatingType.Half: value = Math.Ceiling(value * 2) / 2; break;
            }
            // Touches past the last star give star indexes of 5 or more and are clamped to Count.
            return Math.Min(Count, Math.Max(0, value));
        }

        void OnTouched(object sender, SKTouchEventArgs e)
        {
            // Pressed and moved touches update Value and a release does not. Marking the event
            // handled keeps the following move events coming to this view.
            if (!EnableTouchEvents || !IsEnabled || e.ActionType == SKTouchAction.Released)
                return;
            Value = ValueAt(e.Location.X, CanvasSize);
            e.Handled = true;
        }

        void OnPaint(object sender, SKPaintSurfaceEventArgs e)
        {
            var canvas = e.Surface.Canvas;
            canvas.Clear();
            float scale = Scale(new SKSize(e.Info.Width, e.Info.Height));
            using (var star = SKPath.ParseSvgPathData(PathConstants.Star))
            using (var on = new SKPaint { Color = ColorOn.ToSKColor(), IsAntialias = true })
            using (var off = new SKPaint { Color = ColorOff.ToSKColor(), IsAntialias = true })
            {
                for (int i = 0; i < Count; i++)
                {
                    // Per star: scale to pixels, shift to its slot in view units, then scale path
                    // units to ViewHeight. Restore drops both the transform and the clip before
                    // the next star.
                    canvas.Save();
                    canvas.Scale(scale);
                    canvas.Translate(i * (ViewHeight + Spacing), 0);
                    canvas.Scale(ViewHeight / StarSize);
                    canvas.DrawPath(star, off);
                    // The off star is drawn whole, then the on star is clipped to the filled
                    // fraction. Value 2.48 fills stars 0 and 1 fully, star 2 to 0.48 × 18 = 8.64
                    // units, and leaves the rest off.
                    double fill = Math.Min(1, Math.Max(0, Value - i));
                    if (fill > 0)
                    {
                        canvas.ClipRect(new SKRect(0, 0, (float)(StarSize * fill), StarSize));
                        canvas.DrawPath(star, on);
                    }
                    canvas.Restore();
                }
            }
        }
        #endregion
    }
}
