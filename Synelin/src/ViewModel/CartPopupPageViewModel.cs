/*
 * Backs a cart popup that either edits an order tip or enters a promo code. SelectType picks the
 * mode, title and secondary button label, and the two commands then close the popup and report
 * through OnPopUpClosed. The mode is passed as "1" for tip and "2" for promo, followed by the tip
 * as a number, the coupon code and flags saying whether the code or the tip was removed. The tip
 * is kept in Settings.OrderTip, which seeds OrderTip and is written or cleared by the commands.
 */
using Synelin.Abstractions;
using Synelin.Commands;
using Synelin.Helpers;
using Synelin.Multilingual;
using PropertyChanged;
using Rg.Plugins.Popup.Services;
using System;
using System.ComponentModel;

namespace Synelin.ViewModel
{
    [AddINotifyPropertyChangedInterface]
    public class CartPopupPageViewModel : INotifyPropertyChanged
    {
        INavigationService navigationService = new Navigation.NavigationService();


        public CartPopupPageViewModel()
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;

        public delegate void PopUpEvent(string type, double price, string promocode, bool WantToRemoveCode, bool WantToRemoveTip, ButtonType buttonType);
        public event PopUpEvent OnPopUpClosed;
        public string PopupTitle { get; set; }
        public string TxtCouponCode { get; set; } = "";
        public string InActiveButtonText { get; set; }
        /// <summary>
        /// A stored tip of 2.5 shows as "2.50"; zero or less gives an empty string, which the
        /// commands and SelectType treat as no tip.
        /// </summary>
        public string OrderTip { get; set; } = Settings.OrderTip > 0 ? string.Format("{0:0.00}", Settings.OrderTip) : "";

        public bool IsTip { get; set; } = true;
        public bool IsPromo { get; set; } = false;


        public ICommandBase CmdCancel
        {
            get
            {
                // A new command object is built each time this property is read.
                return new HDCommand(async () =>
                {
                    await PopupNavigation.Instance.PopAsync();

                    // In promo mode, cancel clears the code and reports WantToRemoveCode; in tip
                    // mode it clears both the field and the stored setting, so the reported tip is
                    // 0 and WantToRemoveTip is set.
                    if (IsPromo)
                    {
                        TxtCouponCode = "";
                        OnPopUpClosed(IsTip ? "1" : "2", String.IsNullOrEmpty(OrderTip) ? 0 : Convert.ToDouble(OrderTip), TxtCouponCode, true, false, ButtonType.Submit);
                    }
                    else
                    {
                        OrderTip = "";
                        Settings.OrderTip = 0;
                        OnPopUpClosed(IsTip ? "1" : "2", String.IsNullOrEmpty(OrderTip) ? 0 : Convert.ToDouble(OrderTip), TxtCouponCode, false, true, ButtonType.Submit);
                    }
                });
            }
        }

        public ICommandBase CmdApplyCode
        {
            get
            {
                return new HDCommand(async () =>
                {
                    try
                    {
                        if (IsPromo)
                        {

                            if (String.IsNullOrEmpty(TxtCouponCode))
                            {
                                navigationService.ShowToast("Please type code");
                                return;
                            }
                        }
                        else
                        {

                            if (String.IsNullOrEmpty(OrderTip))
                            {
                                navigationService.ShowToast("Please Enter Tip Amount");
                                return;
                            }
                            // Input such as "0", "-3" or "abc" shows a toast and returns before
                            // the popup is closed.
                            if (!double.TryParse(OrderTip, out double tip) || tip <= 0)
                            {
                                navigationService.ShowToast("Please Enter a Valid Tip Amount");
                                return;
                            }
                        }
                        // Only tip mode persists the tip, and it does so before the popup closes;
                        // promo mode passes the existing OrderTip through unchanged.
                        if (IsTip)
                        {
                            Settings.OrderTip = Convert.ToDouble(OrderTip);
                        }
                        await PopupNavigation.Instance.PopAsync();

                        // Both removal flags are false here, which marks the result as an apply
                        // rather than a cancel.
                        OnPopUpClosed(IsTip ? "1" : "2", String.IsNullOrEmpty(OrderTip) ? 0 : Convert.ToDouble(OrderTip), TxtCouponCode, false, false, ButtonType.Submit);
                    }
                    catch (Exception)
                    {

                    }
                });
            }
        }

        public void SelectType(string a)
        {
            // "1" selects tip mode and any other value selects promo mode. The secondary button
            // reads Clear when that mode already holds a value, and Cancel when it does not.
            if (a == "1")
            {
                IsPromo = false;
                IsTip = !IsPromo;
                PopupTitle = AppResources.Tip_Title;
                InActiveButtonText = String.IsNullOrEmpty(OrderTip) ? AppResources.CANCEL : AppResources.CLEAR;
            }
            else
            {
                IsTip = false;
                IsPromo = !IsTip;
                PopupTitle = AppResources.Promocode_Title;
                InActiveButtonText = String.IsNullOrEmpty(TxtCouponCode) ? AppResources.CANCEL : AppResources.CLEAR;
            }
        }
    }
}
