// Stand-in for the Expander of Xamarin.Forms 4 (gone from Xamarin.Forms 5; its successor is not
// served by any registry here): a header that is always shown and content shown while expanded;
// a tap on the header toggles it. Mapped into the default Forms XAML namespace.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Xamarin.Forms.ExpanderStandIn")]

namespace Xamarin.Forms.ExpanderStandIn
{
    [ContentProperty(nameof(Content))]
    public class Expander : StackLayout
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), null, propertyChanged: (b, o, n) => ((Expander)b).Arrange());
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), null, propertyChanged: (b, o, n) => ((Expander)b).Arrange());
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((Expander)b).Arrange());

        readonly TapGestureRecognizer headerTap;

        public Expander()
        {
            Spacing = 0;
            headerTap = new TapGestureRecognizer { Command = new Command(() => IsExpanded = !IsExpanded) };
        }

        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }

        void Arrange()
        {
            Children.Clear();
            if (Header != null)
            {
                if (!Header.GestureRecognizers.Contains(headerTap))
                    Header.GestureRecognizers.Add(headerTap);
                Children.Add(Header);
            }
            if (Content != null && IsExpanded)
                Children.Add(Content);
        }
    }
}
