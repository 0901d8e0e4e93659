using Xamarin.Forms;
using System.ComponentModel;

namespace Synelin
{
    [DesignTimeVisible(true)]
    public partial class MainPage : ContentPage
    {

        public MainPage ()
        {
        }
    }
}
