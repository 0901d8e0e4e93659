using System;
using System.Collections.Generic;

namespace Synelin.Dependencies
{
    /// <summary>
    /// A page with its view model.
    /// </summary>
    public interface IViewFor
    {
        object ViewModel { get; set; }
    }

    /// <summary>
    /// Finds the page of a view model.
    /// </summary>
    public interface IViewResolver
    {
        IViewFor ResolveView(object viewModel);
    }

    /// <summary>
    /// Makes the page registered for the view model's type.
    /// </summary>
    public class ViewResolver : IViewResolver
    {
        readonly Dictionary<Type, Func<IViewFor>> pages = new Dictionary<Type, Func<IViewFor>>();

        public ViewResolver Register<TViewModel>(Func<IViewFor> page)
        {
            pages[typeof(TViewModel)] = page;
            return this;
        }

        public IViewFor ResolveView(object viewModel) =>
            viewModel != null && pages.TryGetValue(viewModel.GetType(), out var page) ? page() : null;
    }
}
