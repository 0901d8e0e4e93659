using System;
using QuanoTec.Data.Category;
using Synelin.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

using System.Runtime.CompilerServices;
using Synelin.ViewModel;

[assembly: XamlCompilation (XamlCompilationOptions.Compile)]
namespace Synelin.View.Merchant
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RestaurantDetailPage : ContentPageBase<RestaurantDetailPageViewModel>
	{
		RestaurantDetailPageViewModel viewModel;
		int s = 180, end = 230, d = 50;
		public RestaurantDetailPage ()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
		}

		public override void Dispose()
		{
		}

		void ViewModel_OnSendToXamlEvent(int value)
		{
			try
			{
				// Only event value 0 triggers a jump to the selected category.
				if (value == 0)
				{
					// The first group whose cateID matches the selected category is used, and the
					// list scrolls so that group's first product sits at the top. If no group
					// matches or the group is empty, the call throws, and the catch drops it, so
					// no scroll happens.
					var productGrp = viewModel.LstGrpProducts.Find(obj => obj.cateID == viewModel.SelectedCategory.categoryId);
					LstProductList.ScrollTo(productGrp[0], position: ScrollToPosition.Start, true);
				}
			}
			catch (Exception ex)
			{
				
			}
		}
		

		void LstProductList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			try
			{
				if (e.Item is RestaurantDetailPageViewModel.ProductGrpModel)
				{
					var result = (RestaurantDetailPageViewModel.ProductGrpModel)e.Item;
					// With no selection yet, the first group to appear picks the category.
					if (viewModel.SelectedCategory == null)
					{
						viewModel.SelectedCategory = viewModel.LstCategoty.Find(obj => obj.categoryId == result.cateID);
						if (viewModel.SelectedCategory != null)
						{
							viewModel.SelectedCategory.IsSelected = true;
							BuisnessCategorys.ScrollTo(viewModel.LstCategoty.IndexOf(viewModel.SelectedCategory), -1, ScrollToPosition.MakeVisible, true);
						}
					}
					else if(viewModel.SelectedCategory.categoryId != result.cateID)
					{ 
						// Clear the old flag before switching, so only one category is highlighted
						// at a time.
						viewModel.SelectedCategory.IsSelected = false;
						viewModel.SelectedCategory = viewModel.LstCategoty.Find(obj => obj.categoryId == result.cateID);
						viewModel.SelectedCategory.IsSelected = true;
						BuisnessCategorys.ScrollTo(viewModel.LstCategoty.IndexOf(viewModel.SelectedCategory), -1, ScrollToPosition.Center, true);
					}
				}
			}
			catch (Exception ex)
			{
				
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// Stops the view model's countdown once the page leaves the screen.
			viewModel.IsTimeRunning = false;
		}
	}

}
