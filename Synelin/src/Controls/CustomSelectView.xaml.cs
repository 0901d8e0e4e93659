/*
 * Backs a reusable picker-style view whose XAML-defined picker is wired up in the constructor and
 * exposed to outside code. Each public property wraps a bindable property. Its setter skips values
 * equal to the current one, then stores the value and raises a change notification. Assigning a
 * non-null selection through the property also copies it into the command parameter and runs the
 * bound command with it.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Synelin.Data.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Synelin.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomSelectView : ContentView
    {
        /// <summary>
        /// OneWay by default, so the view only receives text from its binding source and never
        /// pushes it back.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
                propertyName: "Text",
                returnType: typeof(string),
                declaringType: typeof(CustomSelectView),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
                propertyName: "ItemsSource",
                returnType: typeof(IList),
                declaringType: typeof(CustomSelectView),
                defaultValue: default(IList),
                defaultBindingMode: BindingMode.Default);

        /// <summary>
        /// Registered under the name Title and TwoWay by default, so a change made on the view
        /// flows back to a bound source.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(
                propertyName: "Title",
                returnType: typeof(string),
                declaringType: typeof(CustomEntryView),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ShowUnderLineProperty = BindableProperty.Create(
                propertyName: "ShowUnderLine",
                returnType: typeof(bool),
                declaringType: typeof(CustomEntryView),
                defaultValue: true,
                defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The default SelectItemModel is built once with this static field, so every view that
        /// never gets a selection starts with that same object and its dash title.
        /// </summary>
        public static readonly BindableProperty SelectedItemPicktProperty = BindableProperty.Create(
                propertyName: "SelectedItemPick",
                returnType: typeof(object),
                declaringType: typeof(CustomSelectView),
                defaultValue: new SelectItemModel { Title = "-" },
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
                propertyName: nameof(Command),
                returnType: typeof(ICommand),
                declaringType: typeof(CustomSelectView),
                defaultValue: default(ICommand),
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
                propertyName: nameof(CommandParameter),
                returnType: typeof(object),
                declaringType: typeof(CustomSelectView),
                defaultValue: default(object),
                defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Refers to the same Picker as the XAML-named picker field, and stays null until the
        /// constructor has run InitializeComponent.
        /// </summary>
        public Picker Richpicker;

        public CustomSelectView()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because that call is what assigns the picker
            // field from the XAML.
            Richpicker = picker;
        }

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }

            set
            {
                // Ordinal comparison is exact and case-sensitive: changing "a" to "A" still stores
                // the value and notifies.
                if (string.Equals(Text, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(TextProperty, value);
                OnPropertyChanged(nameof(Text));
            }
        }

        public IList ItemsSource
        {
            get
            {
                return (IList)GetValue(ItemsSourceProperty);
            }

            set
            {
                // For lists this is usually reference equality, so a new list holding the same
                // items still replaces the old one and notifies.
                if (object.Equals(ItemsSource, value))
                {
                    return;
                }

                SetValue(ItemsSourceProperty, value);
                OnPropertyChanged(nameof(ItemsSource));
            }
        }

        public string Title
        {
            get
            {
                return (string)GetValue(TitleTextProperty);
            }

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

        public bool ShowUnderLine
        {
            get
            {
                return (bool)GetValue(ShowUnderLineProperty);
            }

            set
            {
                if (ShowUnderLine == value)
                {
                    return;
                }

                SetValue(ShowUnderLineProperty, value);
                OnPropertyChanged(nameof(ShowUnderLine));
            }
        }

        public object SelectedItemPick
        {
            get
            {
                return GetValue(SelectedItemPicktProperty);
            }

            set
            {
                // Returning early on an equal value keeps the command from running twice for the
                // same selection.
                if (object.Equals(SelectedItemPick, value))
                {
                    return;
                }

                // Clearing the selection to null stores null without running the command.
                if (value != null)
                {
                    // The parameter is set and the command runs before the new value is stored, so
                    // the command sees SelectedItemPick still returning the previous selection.
                    // Bindings write through SetValue directly, so only assignments through this
                    // setter trigger the command.
                    CommandParameter = value;
                    Command?.Execute(CommandParameter);
                }

                SetValue(SelectedItemPicktProperty, value);
                OnPropertyChanged(nameof(SelectedItemPick));
            }
        }

        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }

            set
            {
                if (object.Equals(Command, value))
                {
                    return;
                }

                SetValue(CommandProperty, value);
                OnPropertyChanged(nameof(Command));
            }
        }

        public object CommandParameter
        {
            get
            {
                return GetValue(CommandParameterProperty);
            }

            set
            {
                // SelectedItemPick sets this before each command run. It is TwoWay by default, so
                // the parameter can flow back to a bound source.
                if (object.Equals(CommandParameter, value))
                {
                    return;
                }

                SetValue(CommandParameterProperty, value);
                OnPropertyChanged(nameof(CommandParameter));
            }
        }
    }
}
