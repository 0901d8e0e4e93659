/*
 * Popup model that holds the opening hours given by whoever creates it and closes the popup from
 * either of its two commands. The PropertyChanged weaving attribute adds the change notification,
 * raising the declared event.
 */
using System.ComponentModel;
using PropertyChanged;
using Rg.Plugins.Popup.Services;
using Synelin.Abstractions;
using Synelin.Commands;

namespace Synelin.ViewModel
{
    /// <summary>
    /// Tells that the restaurant is closed now, with its opening hours.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class RestaurantUnavaliablePopupPageViewModel : INotifyPropertyChanged
    {
        public RestaurantUnavaliablePopupPageViewModel(string openingHours)
        {
            RestaurantOpeningHors = openingHours;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string RestaurantOpeningHors { get; set; }

        public ICommandBase CmdBack => new HDCommand(Close);

        public ICommandBase CmdClose => new HDCommand(Close);

        /// <summary>
        /// Pops the topmost popup from the popup stack, whichever popup that is.
        /// </summary>
        async void Close() => await PopupNavigation.Instance.PopAsync();
    }
}
