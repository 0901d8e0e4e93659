/*
 * Wraps Xamarin.Forms page navigation so pages can be pushed by view-model type, and also shows
 * alerts, toasts, confirm popups and loading overlays. Each INavigation member forwards to a
 * target that is resolved on every call: a navigation object set in the constructor or by a
 * "NavigationChange" message, or else the current main page's navigation. The typed push overloads
 * resolve a view model through Splat and locate its page with an IViewResolver. They bind the page
 * to the view model, optionally initialize it with a parameter, and then push it.
 */
using System;

using Acr.UserDialogs;

using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

using Synelin.Dependencies;
using Splat;
using Synelin.Abstractions;

namespace Synelin.Navigation {
	public class NavigationService : INavigationService, INavigation {

		/// <summary>
		/// Stays null unless the constructor is given one or a "NavigationChange" message arrives;
		/// while null, every call falls back to the main page.
		/// </summary>
		private INavigation navigation;
		private readonly IViewResolver viewResolver;

		public INavigation Navigation {
			get {
				// This is evaluated per access, so if the app later replaces MainPage, subsequent
				// calls follow the new page's navigation.
				return this.navigation ?? Application.Current.MainPage.Navigation;
			}
		}

		public IViewResolver ViewResolver {
			get {
				// The readonly field is not set by either constructor here, so the resolver comes
				// from Splat's locator on each access.
				return viewResolver ?? Splat.Locator.Current.GetService<IViewResolver>();
			}
		}

		/// <summary>
		/// Chosen for a no-argument construction, so it does not subscribe to "NavigationChange"
		/// and all navigation targets the main page.
		/// </summary>
		public NavigationService() {

		}

		public NavigationService(INavigation nav = null) {
			this.navigation = nav;

			// Any message named "NavigationChange" whose sender is an INavigation replaces the
			// target, so later pushes and pops go to that navigation.
			Xamarin.Forms.MessagingCenter.Subscribe<INavigation>(this, "NavigationChange", (arg) => {
				this.navigation = arg;
			});
		}

		public IReadOnlyList<Page> ModalStack => this.Navigation.ModalStack;

		public IReadOnlyList<Page> NavigationStack => this.Navigation.NavigationStack;

		public void InsertPageBefore(Page page, Page before) => this.Navigation.InsertPageBefore(page, before);

		public async Task<Page> PopAsync() => await this.Navigation.PopAsync();

		public async Task<Page> PopAsync(bool animated) => await this.Navigation.PopAsync(animated);

		public async Task<Page> PopModalAsync() => await this.Navigation.PopModalAsync();

		public async Task<Page> PopModalAsync(bool animated) => await this.Navigation.PopModalAsync(animated);

		public async Task PopToRootAsync() => await this.Navigation.PopToRootAsync();

		public async Task PopToRootAsync(bool animated) => await this.Navigation.PopToRootAsync(animated);

		public async Task PushAsync(Page page) => await this.Navigation.PushAsync(page);

		/// <summary>
		/// Same as PushAsync(Page).
		/// </summary>
		public async Task PushPageAsync(Page page) => await this.Navigation.PushAsync(page);

		public async Task PushAsync(Page page, bool animated) => await this.Navigation.PushAsync(page, animated);

		public async Task PushModalAsync(Page page) => await this.Navigation.PushModalAsync(page);

		public async Task PushModalAsync(Page page, bool animated) => await this.Navigation.PushModalAsync(page, animated);

		public void RemovePage(Page page) => this.Navigation.RemovePage(page);

		public async Task PushAsync<TViewModel>(Page page, TViewModel parameter, bool animated = true) where TViewModel : INavigableViewModel {
			if (page == null)
				throw new ArgumentNullException(nameof(page));

			if (parameter == null)
				throw new ArgumentNullException(nameof(parameter));

			// The binding context is set before the push, so the page's bindings resolve against
			// the view model when it appears.
			page.BindingContext = parameter;

			await this.PushAsync(page, animated);
		}

		public async Task PushAsync<TPage, TViewModel>(TViewModel parameter, bool animated) where TPage : Page, new() where TViewModel : INavigableViewModel {
			if (parameter == null) {
				throw new ArgumentNullException(nameof(parameter));
			}

			// BindingContext is also set again by the overload called next, which rechecks the
			// arguments before pushing.
			var page = new TPage() { BindingContext = parameter };
			await this.PushAsync(page, parameter, animated);
		}

		/// <summary>
		/// Order matters: the view model comes from Splat, its page is located and bound, and
		/// InitWithNavParam runs only for a non-null param, just before the push.
		/// </summary>
		public async Task PushAsync<TViewModel>(object param = null, bool animated = true) where TViewModel : INavigableViewModel {
			var vm = Splat.Locator.Current.GetService<TViewModel>();

			var page = this.LocatePageFor(vm);

			if (page == null)
				return;

			page.BindingContext = vm;

			if (param != null)
				vm.InitWithNavParam(param);

			await this.PushAsync(page, vm, animated);
		}

		public async Task PushAsync<TParameter>(TParameter parameter, bool animated = true) where TParameter : INavigableViewModel {
			// Without an instance, the view model is resolved as by the other overload.
			if (parameter == null) {
				// The cast selects the object-parameter overload, which resolves the view model
				// from Splat.
				await this.PushAsync<TParameter>((object)null, animated);
				return;
			}

			// Pushes the page of the given view model instance.
			var page = this.LocatePageFor(parameter);

			page.BindingContext = parameter;

			// No InitWithNavParam call here; the supplied instance is assumed ready.
			await this.PushAsync(page, animated);
		}

		private Page LocatePageFor(object viewModel) {
			// The resolved view must also be a Page; either failure throws
			// InvalidOperationException naming the view-model type.
			var viewOf = this.ViewResolver.ResolveView(viewModel);

			if (viewOf == null) {
				throw new InvalidOperationException(
					"No view could be located for type '"
					+ viewModel.GetType().FullName
					+ "', Be sure Splat has an appropriate registration.");
			}

			var page = viewOf as Page;

			if (page == null) {
				throw new InvalidOperationException(
					"Resolved view '" + viewOf.GetType().FullName + "' "
					+ "for type '" + viewModel.GetType().FullName + "' is not a Page.");
			}

			// The view gets the view model here, and callers additionally assign BindingContext.
			viewOf.ViewModel = viewModel;

			return page;
		}

		public void ShowMessage(string title, string message, string cancel, Action callback = null) {

			// The alert is queued on the UI thread and this method returns at once; callback runs
			// only after the alert is dismissed.
			Device.BeginInvokeOnMainThread(async () => {
				await Application.Current.MainPage.DisplayAlert(title, message, cancel);

				callback?.Invoke();
			});
		}

		/// <summary>
		/// The result is true when the accept button is chosen.
		/// </summary>
		public async Task<bool> ShowMessage(string title, string message, string accept, string cancel) => await Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);

		/// <summary>
		/// Uses the platform implementation of ICustomToast registered with DependencyService.
		/// </summary>
		public void ShowToast(string message) => DependencyService.Get<ICustomToast>().Show(message);

		/// <summary>
		/// A confirm dialog with no title; the result is true for accept.
		/// </summary>
		public async Task<bool> ShowNonDismissiblePopup(string message, string accept, string cancel) => await UserDialogs.Instance.ConfirmAsync(message, null, accept, cancel);

		/// <summary>
		/// MaskType.Black dims the screen behind the indicator until HideLoading is called.
		/// </summary>
		public void ShowLoading(string message) => UserDialogs.Instance.ShowLoading(message, MaskType.Black);
		public void HideLoading() => UserDialogs.Instance.HideLoading();

		/// <summary>
		/// This is the modal counterpart of PushAsync&lt;TViewModel&gt;(object, bool), with the
		/// same resolve, bind and init steps.
		/// </summary>
		public async Task PushModelAsync<TViewModel>(object param = null, bool animated = true) where TViewModel : INavigableViewModel {
			var vm = Locator.Current.GetService<TViewModel>();

			var page = this.LocatePageFor(vm);

			if (page == null)
				return;

			page.BindingContext = vm;

			if (param != null)
				vm.InitWithNavParam(param);

			await this.PushModalAsync(page, animated);
		}
	}
}
