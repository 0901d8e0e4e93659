/*
 * Backs a page with three actions: going back by sending a value to the view, opening the login
 * page modally, or switching the app to its home tab. The home switch works through a
 * messaging-center broadcast followed by a local tab event. NoLoginTitle is a bindable title with
 * no logic of its own.
 */
using System;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.User;
using Synelin.Helpers;
using Synelin.Service.Abstractions.User;
using Synelin.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Synelin.ViewModel
{
    public class NoLoginPageViewModel : NavigableViewModel, INoLoginPageViewModel
    {
        private string noLoginTitle;

        public override void Dispose()
        {
        }

        public string NoLoginTitle
        {
            get => noLoginTitle;
            set
            {
                // The comparison is ordinal, so a value that differs only in letter case still
                // counts as a change and is announced.
                if (string.Equals(noLoginTitle, value, StringComparison.Ordinal)) return;
                noLoginTitle = value;
                OnPropertyChanged(nameof(NoLoginTitle));
            }
        }
        public ICommandBase CmdBack => new HDCommand(() =>
        {
            SendValueToXaml(0);
        });

        public ICommandBase CmdLogin => new HDCommand(() => 
        {            
            // The returned task is not awaited, so the command finishes before the login page
            // appears.
            NavigationService.PushModelAsync<LoginPageViewModel>(null, true);
        });

        public ICommandBase CmdShopping => new HDCommand(async () => 
        {           
            // Subscribers registered for ChangeSideMenuIndex with a string sender receive
            // HomeFromSide, and the tab index is then changed separately to Home.
            MessagingCenter.Send<string, View.Home.SideMenuOption>("MyApp", NotificarionCenter.ChangeSideMenuIndex, View.Home.SideMenuOption.HomeFromSide);
            LocalEvent.ChangedTabIndex(View.Home.SideMenuOption.Home);

        });

        public NoLoginPageViewModel(INavigationService navigationService) : base(navigationService) { }
    }
}
