/*
 * Keeps four tab-selection flags and switches between them when the tab bar sends a tab number,
 * then tells the view which tab to show. CmdTabsChange takes the number as a string. It ignores a
 * tap on tabs 1 to 3 when that tab is already selected, clears every flag, sets the chosen one and
 * passes the number to the view. OpenMerchantNotitification consumes a pending merchant id from
 * NotificationData: it stores the id in Settings, pushes the restaurant detail page, and resets
 * the id so the same notification is handled once.
 */
using System;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Restaurants;
using Synelin.Helpers;

namespace Synelin.ViewModel
{
    public class CustomTabbarPageViewModel : NavigableViewModel, ICustomTabbarPageViewModel
    {

        #region properties 

        /// <summary>
        /// Home starts as the selected tab, so the first tap on "1" is ignored.
        /// </summary>
        private bool _IsHomeTabSelected = true;
        public bool IsHomeTabSelected
        {
            get
            {
                return _IsHomeTabSelected;
            }
            set
            {
                if (_IsHomeTabSelected == value)
                {
                    return;
                }
                _IsHomeTabSelected = value;
                // Raising CmdTabsChange makes bound controls fetch a freshly built command from
                // the getter.
                OnPropertyChanged(nameof(CmdTabsChange));
                OnPropertyChanged(nameof(IsHomeTabSelected));
            }
        }

        private bool _IsSearchTabSelected;
        public bool IsSearchTabSelected
        {
            get
            {
                return _IsSearchTabSelected;
            }
            set
            {
                if (_IsSearchTabSelected == value)
                {
                    return;
                }
                _IsSearchTabSelected = value;
                OnPropertyChanged(nameof(CmdTabsChange));
                OnPropertyChanged(nameof(IsSearchTabSelected));
            }
        }

        private bool _IsMyOrderSelected;
        public bool IsMyOrderSelected
        {
            get
            {
                return _IsMyOrderSelected;
            }
            set
            {
                if (_IsMyOrderSelected == value)
                {
                    return;
                }
                _IsMyOrderSelected = value;
                OnPropertyChanged(nameof(CmdTabsChange));
                OnPropertyChanged(nameof(IsMyOrderSelected));
            }
        }

        private bool _IsMyCartSelected;
        public bool IsMyCartSelected
        {
            get
            {
                return _IsMyCartSelected;
            }
            set
            {
                if (_IsMyCartSelected == value)
                {
                    return;
                }
                _IsMyCartSelected = value;
                OnPropertyChanged(nameof(IsMyCartSelected));
            }
        }

        #endregion
        #region constructor

        public CustomTabbarPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }


        #endregion 

        public override void Dispose()
        {
        }


        #region command response

        public ICommandBase CmdTabsChange
        {
            get
            {
                // The command parameter is turned into a string and compared with "1" to "4"; for
                // example, a parameter of 2 becomes "2".
                return new HDCommand((o) =>
                {
                    var data = o.ToString();
                    // Repeat taps on the current tab return before anything is sent to the view;
                    // tab "4" has no such check, so reselecting the cart runs the whole switch
                    // again.
                    if (IsHomeTabSelected && data == "1")
                    {
                        return;
                    }
                    if (IsSearchTabSelected && data == "2")
                    {
                        return;
                    }
                    if (IsMyOrderSelected && data == "3")
                    {
                        return;
                    }
                    // On Android the view first receives 100 and then receives the tab number.
                    if (AppData.platform == Platform.Android)
                    {
                        SendValueToXaml(100);
                    }

                    // The chained assignment sets all four flags to false, so after the switch
                    // exactly one flag is true for "1" to "4" and none for any other value.
                    IsHomeTabSelected = IsSearchTabSelected = IsMyOrderSelected = IsMyCartSelected = false;

                    switch (data)
                    {
                        case "1":
                            IsHomeTabSelected = true; break;
                        case "2":
                            IsSearchTabSelected = true; break;
                        case "3":
                            IsMyOrderSelected = true; break;
                        case "4":
                            IsMyCartSelected = true; break;

                    }
                    // Convert.ToInt16 parses the string, so "3" is sent to the view as the number
                    // 3.
                    SendValueToXaml(Convert.ToInt16(data));
                });
            }
        }
        public void OpenMerchantNotitification()
        {
            // Zero means no pending merchant, so the method does nothing until NotificationData
            // holds a new id.
            if (NotificationData.MerchantId != 0)
            {
                Settings.MerchantId = NotificationData.MerchantId;
                // The restaurant passed to the detail page carries only the merchant id, which is
                // also saved to Settings just above.
                NavigationService.PushAsync<RestaurantDetailPageViewModel>(new StoreCategoryModel
                {
                    SelectedRestaurant = new Restaurant
                    {
                        restnCookId = NotificationData.MerchantId
                    }
                }, true);

                // Clearing the id means a second call does not push the same page again.
                NotificationData.MerchantId = 0;
            }
        }

        #endregion
    }
}
