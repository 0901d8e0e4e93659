/*
 * Configures a content page from its navigation parameter and then fills it either with a chat URL
 * or with topic HTML fetched through the version info service. InitWithNavParam tries the
 * parameter first as a MenuType, which picks the left button, and then as a ContentPageModel,
 * which sets Content and forces a back button. GetContent reads Content, so it depends on a
 * ContentPageModel having been passed earlier. It then sets either URL and IsShowURLWebView or
 * webViewSource for the view to bind. CmdBack reads barmenuType to choose between signalling the
 * view and popping the page.
 */
using System;
using Synelin.Abstractions;
using Synelin.Base;
using Synelin.Commands;
using static Synelin.Controls.CustomNavigationBar;
using Synelin.Data.Version;
using Synelin.Helpers;
using Synelin.Service.Abstractions.Version;
using Synelin.View.Home;
using Xamarin.Forms;

namespace Synelin.ViewModel
{
    public class CommonContentPageViewModel : NavigableViewModel, ICommonContentPageViewModel
    {


        #region properties 

        private MenuType _barmenuType;
        public MenuType barmenuType
        {
            get
            {
                return _barmenuType;
            }
            set
            {
                if (_barmenuType == value)
                {
                    return;
                }
                _barmenuType = value;
                // CmdBack is raised as well so that bindings read its getter again and pick up a
                // command built after the menu type changed.
                OnPropertyChanged(nameof(CmdBack));
                OnPropertyChanged(nameof(barmenuType));
            }
        }



        private LeftButton _LeftbtnType;
        public LeftButton BtnType
        {
            get
            {
                return _LeftbtnType;
            }
            set
            {
                if (_LeftbtnType == value)
                {
                    return;
                }
                _LeftbtnType = value;
                OnPropertyChanged(nameof(BtnType));
            }
        }


        private ContentPageModel _content;
        public ContentPageModel Content
        {
            get
            {
                return _content;
            }
            set
            {
                if (Equals(_content, value))
                {
                    return;
                }
                _content = value;
                OnPropertyChanged(nameof(Content));
            }
        }


        private bool _IsShowURLWebView;
        public bool IsShowURLWebView
        {
            get
            {
                return _IsShowURLWebView;
            }
            set
            {
                if (_IsShowURLWebView == value)
                {
                    return;
                }
                _IsShowURLWebView = value;
                OnPropertyChanged(nameof(IsShowURLWebView));
            }
        }

        private String _URL;
        public String URL
        {
            get
            {
                return _URL;
            }
            set
            {
                // Ordinal comparison means a change of letter case counts as a new URL, while two
                // nulls count as equal and raise nothing.
                if (string.Equals(_URL, value, StringComparison.Ordinal))
                {
                    return;
                }
                _URL = value;
                OnPropertyChanged(nameof(URL));
            }
        }


        private HtmlWebViewSource _webViewSource;
        public HtmlWebViewSource webViewSource
        {
            get
            {
                return _webViewSource;
            }
            set
            {
                if (Equals(_webViewSource, value))
                {
                    return;
                }
                _webViewSource = value;
                OnPropertyChanged(nameof(webViewSource));
            }
        }
        #endregion

        #region constructor

        private IVersionInfoService versionInfoService;
        /// <summary>
        /// The service is kept only for the topic request in GetContent.
        /// </summary>
        public CommonContentPageViewModel(INavigationService navigationService, IVersionInfoService versionInfoService) : base(navigationService)
        {
            this.versionInfoService = versionInfoService;
        }


        #endregion

        #region helper methods
        public override void InitWithNavParam(object navParam)
        {
            try
            {
                // When navParam is not a MenuType, the cast throws and the empty catch skips the
                // button choice, so the ContentPageModel attempt below still runs.
                barmenuType = (MenuType)navParam;
                if (barmenuType == MenuType.sidemenu)
                {
                    BtnType = LeftButton.Menu;
                }
                else
                {
                    BtnType = LeftButton.Back;
                }
            }
            catch (Exception)
            {

            }
            try
            {
                // When navParam was a MenuType, this cast throws, so the button chosen above is
                // kept; when it is a ContentPageModel, the button is always Back.
                Content = (ContentPageModel)navParam;
                BtnType = LeftButton.Back;
            }
            catch (Exception)
            {

            }

        }
        public override void Dispose()
        {

        }
        #endregion

        #region command response
        public ICommandBase CmdBack
        {
            get
            {
                // The lambda reads barmenuType when it runs, not when the command is built.
                return new HDCommand(() =>
                {
                    if (barmenuType == MenuType.sidemenu)
                    {
                        // Side-menu pages are not popped; the value 0 is passed to the view
                        // through SendValueToXaml instead.
                        SendValueToXaml(0);
                        return;
                    }
                    NavigationService.PopAsync();
                });
            }
        }



        /// <summary>
        /// Exceptions are caught inside the method, including a null Content, which fails at the
        /// topic check and ends in the error toast.
        /// </summary>
        public async void GetContent()
        {
            try
            {
                // Both early returns happen before ShowLoading, so skipping HideLoading on those
                // paths leaves no loader open.
                if (AppData.IsNetworkReachable() == false)
                {
                    ErrorMessagePopUp.Instance.ShowMessage(CommonMessage.NoInterNet, ErrorMessage.NoInternet);
                    return;
                }
                if (Content.topicType == TopicType.ChatScript)
                {
                    IsShowURLWebView = true;
                    // No separator is inserted, so "Home/HubSpotChat" is appended directly to
                    // whatever STORE_URL holds.
                    URL = string.Format("{0}Home/HubSpotChat", AppData.STORE_URL);
                    return;
                }

                NavigationService.ShowLoading(CommonMessage.Loading_Msg);
                var res = await versionInfoService.GetTopic(new TopicRequestModel()
                {
                    topicType = Content.GetTopicType
                });
                // A null response and a false status both give the same generic toast; a true
                // status with null data changes nothing and keeps the previous HTML.
                if (res == null)
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                }
                else if (res.status == false)
                {
                    NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
                }
                else if (res.data != null)
                {
                    // A new HtmlWebViewSource is built on every success, so the setter's Equals
                    // check sees a different object and raises the change.
                    webViewSource = new HtmlWebViewSource()
                    {
                        Html = res.data.bodyContent
                    };
                }

            }
            catch (Exception)
            {
                NavigationService.ShowToast(CommonMessage.Common_Error_Msg);
            }
            // This runs after a success, a failed response or a caught exception, closing the
            // loader that was shown before the request.
            NavigationService.HideLoading();

        }


        #endregion
    }
}
