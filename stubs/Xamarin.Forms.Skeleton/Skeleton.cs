// Stand-in for the Xamarin.Forms.Skeleton package (not served by any registry here): the attached
// properties that mark placeholder views while data loads; views marked Hide are hidden while busy
// and shown again after. Animations are kept but not run, since nothing is drawn here.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Skeleton.Animations;

namespace Xamarin.Forms.Skeleton.Animations
{
    public enum AnimationTypes
    {
        None,
        Beat,
        Fade,
        VerticalShake,
        HorizontalShake
    }

    public class BaseAnimation
    {
        public BaseAnimation(uint interval = 500, double? parameter = null)
        {
            Interval = interval;
            Parameter = parameter;
        }

        public uint Interval { get; }
        public double? Parameter { get; }
    }

    public class DefaultAnimation : BaseAnimation
    {
        public DefaultAnimation(AnimationTypes type, uint interval = 500, double? parameter = null) : base(interval, parameter)
        {
            Type = type;
        }

        public AnimationTypes Type { get; }
    }
}

namespace Xamarin.Forms.Skeleton
{
    public static class Skeleton
    {
        public static readonly BindableProperty IsParentProperty = BindableProperty.CreateAttached("IsParent", typeof(bool), typeof(View), false);
        public static readonly BindableProperty IsBusyProperty = BindableProperty.CreateAttached("IsBusy", typeof(bool), typeof(View), false, propertyChanged: BusyChanged);
        public static readonly BindableProperty HideProperty = BindableProperty.CreateAttached("Hide", typeof(bool), typeof(View), false);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.CreateAttached("BackgroundColor", typeof(Color), typeof(View), Color.Default);
        public static readonly BindableProperty AnimationProperty = BindableProperty.CreateAttached("Animation", typeof(BaseAnimation), typeof(View), null);

        public static bool GetIsParent(BindableObject view) => (bool)view.GetValue(IsParentProperty);
        public static void SetIsParent(BindableObject view, bool value) => view.SetValue(IsParentProperty, value);
        public static bool GetIsBusy(BindableObject view) => (bool)view.GetValue(IsBusyProperty);
        public static void SetIsBusy(BindableObject view, bool value) => view.SetValue(IsBusyProperty, value);
        public static bool GetHide(BindableObject view) => (bool)view.GetValue(HideProperty);
        public static void SetHide(BindableObject view, bool value) => view.SetValue(HideProperty, value);
        public static Color GetBackgroundColor(BindableObject view) => (Color)view.GetValue(BackgroundColorProperty);
        public static void SetBackgroundColor(BindableObject view, Color value) => view.SetValue(BackgroundColorProperty, value);
        public static BaseAnimation GetAnimation(BindableObject view) => (BaseAnimation)view.GetValue(AnimationProperty);
        public static void SetAnimation(BindableObject view, BaseAnimation value) => view.SetValue(AnimationProperty, value);

        /// <summary>
        /// This only shows or hides views marked Hide. Unlike the Xamarin.Forms.Skeleton library,
        /// which gives busy views the skeleton BackgroundColor, this stub never applies that
        /// colour.
        /// </summary>
        static void BusyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is View view && GetHide(view))
                view.IsVisible = !(bool)newValue;
        }
    }

    /// <summary>
    /// {sk:DefaultAnimation Fade}: the animation of the given type.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class DefaultAnimationExtension : IMarkupExtension<BaseAnimation>
    {
        public AnimationTypes Source { get; set; }
        public uint Interval { get; set; } = 500;
        public double? Parameter { get; set; }

        public BaseAnimation ProvideValue(IServiceProvider serviceProvider) => new DefaultAnimation(Source, Interval, Parameter);

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    /// <summary>
    /// A placeholder view shown in place of content that is still loading.
    /// </summary>
    public class SkeletonView : ContentView
    {
    }
}
