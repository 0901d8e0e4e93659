/*
 * Wraps an entry defined in XAML in a reusable view and exposes its text, title, password mode,
 * keyboard and placeholder as bindable properties. Each CLR wrapper reads and writes through
 * GetValue and SetValue, so bindings and code share one stored value. Setters return early on an
 * equal value before storing and notifying. The constructor exposes the inner entry once the XAML
 * has loaded.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomEntryView : ContentView
    {
        /// <summary>
        /// Public handle on the inner entry; null until the constructor has run.
        /// </summary>
        public Entry Entry;
        public CustomEntryView()
        {
            InitializeComponent();
            // Txt is only filled in by InitializeComponent, so this assignment has to come after
            // that call.
            Entry = Txt;
        }
        /// <summary>
        /// Two-way by default, so text typed into the view flows back to a bound source without the
        /// binding asking for it.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomEntryView), string.Empty, defaultBindingMode: BindingMode.TwoWay);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set
            {
                // Ordinal comparison: a change of case alone, such as "a" to "A", counts as new
                // text and is stored.
                if (string.Equals(Text, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(TextProperty, value);
                OnPropertyChanged(nameof(Text));
            }
        }


        /// <summary>
        /// Registered under the name Title, which is the name bindings and XAML use, not the
        /// field's name.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(CustomEntryView), string.Empty);
   
        public string Title
        {
            get => (string)GetValue(TitleTextProperty);
            set
            {
                if (string.Equals(Title, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(TitleTextProperty, value);
                OnPropertyChanged(nameof(Title));
            }
        }

        public static readonly BindableProperty IsPasswordTextProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(CustomEntryView), false);
        public bool IsPassword
        {
            get => (bool)GetValue(IsPasswordTextProperty);
            set
            {
                if (IsPassword == value)
                {
                    return;
                }

                SetValue(IsPasswordTextProperty, value);
                OnPropertyChanged(nameof(IsPassword));
            }
        }

        /// <summary>
        /// Defaults to Keyboard.Text when nothing else is set.
        /// </summary>
        public static readonly BindableProperty KeyBoardProperty = BindableProperty.Create(nameof(KeyBoard), typeof(Keyboard), typeof(CustomEntryView), Keyboard.Text);
        public Keyboard KeyBoard
        {
            get => (Keyboard)GetValue(KeyBoardProperty);
            set
            {
                // Static Equals: a null value differs from a non-null current keyboard and is
                // stored.
                if (Equals(KeyBoard, value))
                {
                    return;
                }

                SetValue(KeyBoardProperty, value);
                OnPropertyChanged(nameof(KeyBoard));
            }
        }

        public static readonly BindableProperty PlaceHolderTextProperty = BindableProperty.Create(nameof(PlaceHolderText), typeof(string), typeof(CustomEntryView), string.Empty);

        public string  PlaceHolderText
        {
            get => (string)GetValue(PlaceHolderTextProperty);
            set
            {
                if (string.Equals(PlaceHolderText, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(PlaceHolderTextProperty, value);
                OnPropertyChanged(nameof(PlaceHolderText));
            }
        }
    }
}
