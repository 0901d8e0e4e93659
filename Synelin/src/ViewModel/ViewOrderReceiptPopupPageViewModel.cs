using System;
using System.ComponentModel;
using PropertyChanged;
using Rg.Plugins.Popup.Services;
using Synelin.Abstractions;
using Synelin.Commands;
using Synelin.Data.Order;

namespace Synelin.ViewModel
{
    /// <summary>
    /// An order's receipt: its lines, amounts and payment method; Help asks the order history to
    /// open the help page.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ViewOrderReceiptPopupPageViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event Action OnHelpClicked;

        public TrackOrder TrackOrderReceipt { get; set; }
        public bool IsShowDeliveryDetail { get; set; }

        public ICommandBase CmdBack => new HDCommand(Popup);

        public ICommandBase CmdHelp => new HDCommand(async () =>
        {
            await PopupNavigation.Instance.PopAsync();
            OnHelpClicked?.Invoke();
        });

        public async void Popup() => await PopupNavigation.Instance.PopAsync();
    }
}
