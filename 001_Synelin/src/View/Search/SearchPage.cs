namespace Synelin.View.Search {
	using System.Diagnostics.CodeAnalysis;
	using Xamarin.Forms;
	using Synelin.Base;
	using Splat;
	using Synelin.Service;
	using Synelin.Service.Abstractions;
	using Synelin.Data;
	using Rg.Plugins.Popup.Services;
	using Xamarin.Essentials;
	using Synelin.Controls;
	using Synelin.ViewModel;

	public partial class SearchPage : ContentPageBase<SearchPageViewModel> {
		 void __InitComponentRuntime() {
		
	    	// Must precede the lookups, since loading registers the named elements and earlier
	    	// lookups would leave every field null.
	    	Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::Synelin.View.Search.SearchPage));

			// A name absent from the markup yields null, and an element of another type throws on
			// the cast.
			MainView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentView>(this, "MainView");
			searchView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Synelin.Controls.CustomFrame>(this, "searchView");
			SearchText = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Synelin.Controls.CustomEntry>(this, "SearchText");
			CollProduct = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "CollProduct");
			LstProductList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "LstProductList");
		}
	}
}
