using System;
using System.ComponentModel;
using PropertyChanged;
using Rg.Plugins.Popup.Services;
using Synelin.Abstractions;
using Synelin.Commands;
using Synelin.Helpers;
using Xamarin.Forms;

namespace Synelin.ViewModel.Home
{
    /// <summary>
    /// Tells that a newer version is out: update opens the store; cancel, shown only when the
    /// update is not forced, closes the prompt.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class VersionAlertPopupPageViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsShowCancelButton { get; set; }

        public ICommandBase CmdCancel => new HDCommand(async () =>
        {
            await PopupNavigation.Instance.PopAsync();
        });

        public ICommandBase CmdUpdate => new HDCommand(() => Device.OpenUri(new Uri(AppData.STORE_URL)));
    }
}
