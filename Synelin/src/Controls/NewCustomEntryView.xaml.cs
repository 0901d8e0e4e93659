/*
 * Wraps an entry control defined in the accompanying XAML and exposes its text, title, password
 * flag, keyboard and placeholder as bindable properties. Text binds two-way by default, so edits
 * flow back to the bound source; the others default to one-way. Each property wrapper reads and
 * writes its BindableProperty, and skips writes that would not change the value before raising a
 * change notification. The inner entry is published through a public field so callers can reach it
 * directly.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewCustomEntryView : ContentView
    {
        public static readonly BindableProperty TextProperty =
    BindableProperty.Create(nameof(Text), typeof(string), typeof(NewCustomEntryView), string.Empty, BindingMode.TwoWay);

        /// <summary>
        /// Registered under the name Title, which bindings must use rather than the field name.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty =
    BindableProperty.Create(nameof(Title), typeof(string), typeof(NewCustomEntryView), string.Empty,BindingMode.OneWay);

        public static readonly BindableProperty IsPasswordTextProperty =
    BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(NewCustomEntryView), false, BindingMode.OneWay);

        public static readonly BindableProperty KeyBoardProperty =
BindableProperty.Create(nameof(KeyBoard), typeof(Keyboard), typeof(NewCustomEntryView), Keyboard.Text, BindingMode.OneWay);


        public static readonly BindableProperty PlaceHolderTextProperty =
    BindableProperty.Create(nameof(PlaceHolderText), typeof(string), typeof(NewCustomEntryView), string.Empty, BindingMode.OneWay);

        /// <summary>
        /// Assigned only in the constructor.
        /// </summary>
        public Entry Entry;
        public NewCustomEntryView()
        {
            InitializeComponent();
            // Txt exists only after InitializeComponent has loaded the XAML, so this assignment
            // must come after that call.
            Entry = this.Txt;
           

        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                // Ordinal comparison, so "a" and "A" count as different and the new value is
                // stored.
                if (string.Equals(Text, value, StringComparison.Ordinal))
                    return;
                SetValue(TextProperty, value);
                // CallerMemberName supplies "Text" as the changed property name.
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get { return (string)GetValue(TitleTextProperty); }
            set
            {
                if (string.Equals(Title, value, StringComparison.Ordinal))
                    return;
                SetValue(TitleTextProperty, value);
                OnPropertyChanged();
            }
        }

        public bool IsPassword
        {
            get { return (bool)GetValue(IsPasswordTextProperty); }
            set
            {
                if (IsPassword == value)
                    return;
                SetValue(IsPasswordTextProperty, value);
                OnPropertyChanged();
            }
        }

        public Keyboard KeyBoard
        {
            get { return (Keyboard)GetValue(KeyBoardProperty); }
            set
            {
                // Keyboard values are compared with object equality.
                if (Equals(KeyBoard, value))
                    return;
                SetValue(KeyBoardProperty, value);
                OnPropertyChanged();
            }
        }

        public string PlaceHolderText
        {
            get { return (string)GetValue(PlaceHolderTextProperty); }
            set
            {
                if (string.Equals(PlaceHolderText, value, StringComparison.Ordinal))
                    return;
                SetValue(PlaceHolderTextProperty, value);
                OnPropertyChanged();
            }
        }

    }
}
