using Synelin.Abstractions;
using Synelin.Dependencies;
using Xamarin.Forms;

namespace Synelin.Base
{
    /// <summary>
    /// Base of every page: its view model is its binding context.
    /// </summary>
    public class ContentPageBase<TViewModel> : ContentPage, IContentPageBase, IViewFor where TViewModel : class
    {
        public TViewModel ViewModel
        {
            get => BindingContext as TViewModel;
            set => BindingContext = value;
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel)value;
        }

        public virtual void Dispose()
        {
        }
    }
}
