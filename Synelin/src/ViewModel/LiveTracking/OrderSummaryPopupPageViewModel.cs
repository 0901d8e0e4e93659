/*
 * Popup view model that exposes a TrackOrder for binding and closes on back. Nothing here sets
 * TrackOrderReceipt, so whoever opens the popup must assign it.
 */
using System.ComponentModel;
using PropertyChanged;
using Rg.Plugins.Popup.Services;
using Synelin.Abstractions;
using Synelin.Commands;
using Synelin.Data.Order;

namespace Synelin.ViewModel.LiveTracking
{
    /// <summary>
    /// The lines and total of the order being tracked.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class OrderSummaryPopupPageViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public TrackOrder TrackOrderReceipt { get; set; }

        public ICommandBase CmdBack => new HDCommand(async () => await PopupNavigation.Instance.PopAsync());
    }
}
