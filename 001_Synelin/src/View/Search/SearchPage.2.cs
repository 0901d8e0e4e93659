using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using System.Runtime.Versioning;
namespace Synelin.View.Search
{
	[Xamarin.Forms.Xaml.XamlFilePathAttribute("View/Search/SearchPage.xaml")]
	[Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class SearchPage : Synelin.Base.ContentPageBase<Synelin.ViewModel.SearchPageViewModel>
	{
	}
}
