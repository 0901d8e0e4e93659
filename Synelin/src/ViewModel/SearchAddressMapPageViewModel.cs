/*
 * Holds the state of an address-search page: the search text, a flag for the search box icon, the
 * visibility of results, and a list of place autocomplete predictions. Each property raises a
 * change notification only when its value actually differs. Commands clear the search, go back, or
 * open the new-address page with the description of the picked prediction.
 */
using System;
using System.Collections.Generic;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using Synelin.Data.Address;
using Synelin.Data.Base;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Address;
using Rg.Plugins.Popup.Services;
using Synelin;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    public class SearchAddressMapPageViewModel : NavigableViewModel, ISearchAdressPageViewModel
    {
        private bool isIconChanged;
        public bool IsIconChanged
        {
            set
            {
                // Assigning the current value raises no notification; each setter in this class
                // notifies only on a real change.
                if (isIconChanged == value)
                {
                    return;
                }
                isIconChanged = value;
                OnPropertyChanged(nameof(IsIconChanged));
            }
            get
            {
                return isIconChanged;
            }
        }

        private string txtSearch;
        public string IsTxtSearch
        {
            set
            {
                // The comparison is ordinal, so a change in letter case counts as a change and
                // notifies, while two nulls are equal and do not.
                if (string.Equals(txtSearch, value, StringComparison.Ordinal))
                {
                    return;
                }
                txtSearch = value;
                OnPropertyChanged(nameof(IsTxtSearch));
            }
            get
            {
                return txtSearch;
            }
        }

        private bool isShowResult;
        public bool IsShowResult
        {
            set
            {
                if (isShowResult != value)
                {
                    isShowResult = value;
                    OnPropertyChanged(nameof(IsShowResult));
                }
            }
            get
            {
                return isShowResult;
            }
        }

        /// <summary>
        /// Starts true, so searching is allowed until something sets it to false.
        /// </summary>
        private bool canSearch = true;

        public bool CanSearch
        {
            set
            {
                if (canSearch != value)
                {
                    canSearch = value;
                    OnPropertyChanged(nameof(CanSearch));
                }
            }
            get
            {
                return canSearch;
            }
        }
        private GooglePlace SelectedPlace;
        private List<GooglePlaceAutoCompletePrediction> lstResult;
        public List<GooglePlaceAutoCompletePrediction> LstResult
        {
            set
            {
                if (Equals(lstResult, value))
                {
                    return;
                }
                lstResult = value;
                OnPropertyChanged(nameof(LstResult));
            }
            get
            {
                return lstResult;
            }
        }
        IAddressService addressService;
        public SearchAddressMapPageViewModel(INavigationService navigationService, IAddressService addressService) : base(navigationService)
        {
            this.addressService = addressService;
        }


        public override void InitWithNavParam(object navParam)
        {
            // navParam must be a GooglePlaceAutoCompletePrediction or null; any other type throws
            // at this cast.
            var item = (GooglePlaceAutoCompletePrediction)navParam;
        }

        public ICommandBase CmdClearSearch
        {
            get
            {
                return new HDCommand(async () =>
                {
                    // Clearing sets the text to null rather than an empty string and resets the
                    // icon flag to false.
                    IsTxtSearch = null;
                    IsIconChanged = false;
                });
            }
        }



        public ICommandBase CmdBack
        {
            get
            {
                return new HDCommand(() =>
                {
                    // The pop is not awaited.
                    NavigationService.PopAsync();
                });
            }
        }
        public ICommandBase CmdAdressSelected
        {
            get
            {
                // The parameter must be a GooglePlaceAutoCompletePrediction, or the cast throws;
                // every address field other than address1 keeps its default.
                return new HDCommand((object o) =>
                {
                    // The chosen prediction's text becomes the new address's location line.
                    NavigationService.PushAsync<AddNewAddressPageViewModel>(new AddAddressRequestModel { address1 = ((GooglePlaceAutoCompletePrediction)o).description });
                });
            }
        }
    }
}
