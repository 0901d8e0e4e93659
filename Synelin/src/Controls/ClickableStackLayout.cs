/*
 * Makes a StackLayout and everything inside it respond to taps. The constructor attaches one tap
 * gesture that executes the bindable Command, passing CommandParameter. Both properties are looked
 * up when the tap happens, not when the gesture is created, so later bindings still apply.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Synelin.Controls
{
    public class ClickableStackLayout : StackLayout
    {
        public ClickableStackLayout()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            // With Command null a tap is ignored, and Execute runs without checking CanExecute
            // first.
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                if (Command != null)
                {
                    Command.Execute(CommandParameter);
                }
            };
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// TwoWay by default, letting a bound Command flow back to the source.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
                    BindableProperty.Create<ClickableStackLayout, ICommand>(x => x.Command, default(ICommand), BindingMode.TwoWay);

        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                if (object.Equals(Command, value))
                    return;

                SetValue(CommandProperty, value);
                
                OnPropertyChanged("Command");
            }
        }

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(ClickableStackLayout), null);

        public object CommandParameter
        {
            get
            {
                return GetValue(CommandParameterProperty);
            }
            set
            {
                // Setting an equal parameter returns early and raises no change notice.
                if (object.Equals(CommandParameter, value))
                    return;

                SetValue(CommandParameterProperty, value);
                
                OnPropertyChanged("CommandParameter");
            }
        }
    }
}
