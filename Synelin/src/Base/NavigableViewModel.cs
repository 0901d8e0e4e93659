using System.ComponentModel;
using System.Runtime.CompilerServices;
using Synelin.Abstractions;

namespace Synelin.Base
{
    /// <summary>
    /// Base of every page view model: change notification, navigation, and values sent to the
    /// page (OnSendToXamlEvent).
    /// </summary>
    public abstract class NavigableViewModel : INavigableViewModel
    {
        #region Fields
        bool _IsBusy;
        #endregion

        #region Constructor
        protected NavigableViewModel(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangingEventHandler PropertyChanging;

        public delegate void SendToXaml(int value);

        /// <summary>
        /// Raised by SendValueToXaml; the page reacts to the value.
        /// </summary>
        public event SendToXaml OnSendToXamlEvent;
        #endregion

        #region Properties
        public INavigationService NavigationService { get; }

        public bool IsBusy
        {
            get => _IsBusy;
            set
            {
                if (_IsBusy == value) return;
                _IsBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public bool IsLoading { get; }
        #endregion

        #region Methods
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void SendValueToXaml(int value)
        {
            OnSendToXamlEvent?.Invoke(value);
        }

        /// <summary>
        /// Takes the navigation parameter before the page is shown.
        /// </summary>
        public virtual void InitWithNavParam(object navParam)
        {
        }

        public virtual void Dispose()
        {
        }
        #endregion
    }
}
