/*
 * Shows a location error as a shared popup page holding an image and a message. The static
 * IsRunning flag stops a second push while the popup is open. Both close handlers clear the flag,
 * but only the button handler raises OnPopUpClosed.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Services;

namespace Synelin.View.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationErrorPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public delegate void PopUpEvent(Int32 ButtonIndex);
        public event PopUpEvent OnPopUpClosed;

        /// <summary>
        /// Set by ShowMessage and cleared by either close handler, so it is shared by every
        /// instance.
        /// </summary>
        public static Boolean IsRunning = false;

        private static LocationErrorPopup _Instance = null;
        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public static LocationErrorPopup Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new LocationErrorPopup();
                }
                return _Instance;
            }
        }
        public LocationErrorPopup()
        {
            InitializeComponent();
        }

        #region UserInteract

        /// <summary>
        /// Closes the popup without raising OnPopUpClosed.
        /// </summary>
        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            IsRunning = false;
            await PopupNavigation.Instance.PopAsync(true);
        }

        async void EnterLocation_ButtonTapped(System.Object sender, System.EventArgs e)
        {
            IsRunning = false;
            await PopupNavigation.Instance.PopAsync(true);
            // Raised only after the pop is awaited, always with index 1.
            if (OnPopUpClosed != null)
            {
                OnPopUpClosed.Invoke(1); //OK
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Shows the PopUp on the screen
        /// </summary>
        /// <param name="Message">Message.</param>
        public void ShowMessage(String Message)
        {
            // A repeat call while the popup is open changes nothing.
            if (IsRunning)
            {
                return;
            }
            IsRunning = true;
            ImgError.Source = "icErrorLocation";
            LblMessage.Text = Message;
            PopupNavigation.Instance.PushAsync(_Instance, true);
        }

        #endregion
    }
}
