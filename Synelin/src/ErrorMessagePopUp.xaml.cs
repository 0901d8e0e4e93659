/*
 * Shows one shared error popup with an icon picked by error kind and closes it on tap. ShowMessage
 * sets the static IsRunning flag, fills the image and label, and pushes the instance held in
 * _Instance onto the popup stack. The tap handler clears the flag, pops the top popup, then raises
 * OnPopUpClosed. While IsRunning is true, further ShowMessage calls are ignored.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Synelin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorMessagePopUp
    {
        #region public_variables

        public event PopUpEvent OnPopUpClosed;
        public delegate void PopUpEvent();
        public static bool IsRunning;
        private static ErrorMessagePopUp _Instance;
        public static ErrorMessagePopUp Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ErrorMessagePopUp();
                }
                return _Instance;
            }
        }
        #endregion

        public ErrorMessagePopUp()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Handles Click Of PopUp To Close Popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            IsRunning = false;
            await PopupNavigation.Instance.PopAsync();
            // Subscribers are told only after the pop has finished.
            if (this.OnPopUpClosed != null)
            {
                this.OnPopUpClosed.Invoke();
            }
        }

        public void ShowMessage(string Message, ErrorMessage errorMessage)
        {
            // A second request while the popup is open is dropped with its message, so the popup
            // is not pushed twice.
            if (IsRunning)
            {
                return;
            }
            IsRunning = true;
            // Error kinds other than these two leave the image from the previous call in place.
            switch (errorMessage)
            {
                case ErrorMessage.NoInternet:
                    ImgError.Source = "icNoInternet";
                    break;
                case ErrorMessage.LocationIssue:
                    ImgError.Source = "icErrorLocation";
                    break;

            }
            LblMessage.Text = Message;
            // Not awaited, so the method returns before the push completes.
            PopupNavigation.Instance.PushAsync(_Instance);
        }
    }
}
