// Stand-in for the Xamarin.Forms.PancakeView package (not served by any registry here): a
// ContentView that keeps its corner radius, border, shadow and gradient; only a platform would
// draw them. It hands its binding context on to its Shadow and Border.
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms.PancakeView
{
    public enum BorderDrawingStyle
    {
        Inside,
        Outside,
        Centered
    }

    public class Border : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(Border), Color.Default);
        public static readonly BindableProperty ThicknessProperty = BindableProperty.Create(nameof(Thickness), typeof(double), typeof(Border), 0d);
        public static readonly BindableProperty DrawingStyleProperty = BindableProperty.Create(nameof(DrawingStyle), typeof(BorderDrawingStyle), typeof(Border), BorderDrawingStyle.Inside);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public double Thickness { get => (double)GetValue(ThicknessProperty); set => SetValue(ThicknessProperty, value); }
        public BorderDrawingStyle DrawingStyle { get => (BorderDrawingStyle)GetValue(DrawingStyleProperty); set => SetValue(DrawingStyleProperty, value); }
    }

    [ContentProperty(nameof(Color))]
    public class BorderMarkupExtension : IMarkupExtension<Border>
    {
        public Color Color { get; set; } = Color.Default;
        public double Thickness { get; set; }
        public BorderDrawingStyle DrawingStyle { get; set; }

        public Border ProvideValue(System.IServiceProvider serviceProvider) => new Border { Color = Color, Thickness = Thickness, DrawingStyle = DrawingStyle };

        object IMarkupExtension.ProvideValue(System.IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    public class DropShadow : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(DropShadow), Color.Black);
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create(nameof(Offset), typeof(Point), typeof(DropShadow), new Point(0, 0));
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(float), typeof(DropShadow), 0.4f);
        public static readonly BindableProperty BlurRadiusProperty = BindableProperty.Create(nameof(BlurRadius), typeof(float), typeof(DropShadow), 10f);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public Point Offset { get => (Point)GetValue(OffsetProperty); set => SetValue(OffsetProperty, value); }
        public float Opacity { get => (float)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public float BlurRadius { get => (float)GetValue(BlurRadiusProperty); set => SetValue(BlurRadiusProperty, value); }
    }

    public class GradientStop : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(GradientStop), Color.Default);
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create(nameof(Offset), typeof(float), typeof(GradientStop), 0f);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public float Offset { get => (float)GetValue(OffsetProperty); set => SetValue(OffsetProperty, value); }
    }

    public class GradientStopCollection : ObservableCollection<GradientStop>
    {
    }

    public class PancakeView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PancakeView), default(CornerRadius));
        public static readonly BindableProperty BorderProperty = BindableProperty.Create(nameof(Border), typeof(Border), typeof(PancakeView), null, propertyChanged: Inherit);
        public static readonly BindableProperty ShadowProperty = BindableProperty.Create(nameof(Shadow), typeof(DropShadow), typeof(PancakeView), null, propertyChanged: Inherit);
        public static readonly BindableProperty BackgroundGradientStopsProperty = BindableProperty.Create(nameof(BackgroundGradientStops), typeof(GradientStopCollection), typeof(PancakeView), null, defaultValueCreator: b => new GradientStopCollection());
        public static readonly BindableProperty BackgroundGradientStartPointProperty = BindableProperty.Create(nameof(BackgroundGradientStartPoint), typeof(Point), typeof(PancakeView), new Point(0, 0));
        public static readonly BindableProperty BackgroundGradientEndPointProperty = BindableProperty.Create(nameof(BackgroundGradientEndPoint), typeof(Point), typeof(PancakeView), new Point(1, 0));
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(PancakeView), Color.Default);
        public static readonly BindableProperty BackgroundGradientStartColorProperty = BindableProperty.Create(nameof(BackgroundGradientStartColor), typeof(Color), typeof(PancakeView), Color.Default);

        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Border Border { get => (Border)GetValue(BorderProperty); set => SetValue(BorderProperty, value); }
        public DropShadow Shadow { get => (DropShadow)GetValue(ShadowProperty); set => SetValue(ShadowProperty, value); }
        public GradientStopCollection BackgroundGradientStops { get => (GradientStopCollection)GetValue(BackgroundGradientStopsProperty); set => SetValue(BackgroundGradientStopsProperty, value); }
        public Point BackgroundGradientStartPoint { get => (Point)GetValue(BackgroundGradientStartPointProperty); set => SetValue(BackgroundGradientStartPointProperty, value); }
        public Point BackgroundGradientEndPoint { get => (Point)GetValue(BackgroundGradientEndPointProperty); set => SetValue(BackgroundGradientEndPointProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color BackgroundGradientStartColor { get => (Color)GetValue(BackgroundGradientStartColorProperty); set => SetValue(BackgroundGradientStartColorProperty, value); }

        static void Inherit(BindableObject view, object oldValue, object newValue)
        {
            if (newValue is BindableObject part)
                SetInheritedBindingContext(part, view.BindingContext);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Border != null)
                SetInheritedBindingContext(Border, BindingContext);
            if (Shadow != null)
                SetInheritedBindingContext(Shadow, BindingContext);
        }
    }
}
