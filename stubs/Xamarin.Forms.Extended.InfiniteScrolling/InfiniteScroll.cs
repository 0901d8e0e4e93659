// Stand-in for the Xamarin.Forms.Extended.InfiniteScrolling package (not served by any registry
// here): a collection that loads its next page on demand, and a ListView behavior that asks for
// it when the last row appears.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Forms.Extended
{
    public interface IInfiniteScrollLoader
    {
        bool CanLoadMore { get; }
        Task LoadMoreAsync();
    }

    public interface IInfiniteScrollLoading
    {
        bool IsLoadingMore { get; }
        event EventHandler<EventArgs> LoadingMore;
    }

    public class InfiniteScrollCollection<T> : ObservableCollection<T>, IInfiniteScrollLoader, IInfiniteScrollLoading
    {
        bool isLoadingMore;

        public InfiniteScrollCollection()
        {
        }

        public InfiniteScrollCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public Func<Task<IEnumerable<T>>> OnLoadMore { get; set; }
        public Func<bool> OnCanLoadMore { get; set; }
        public Action OnBeforeLoadMore { get; set; }
        public Action OnAfterLoadMore { get; set; }
        public Action<Exception> OnError { get; set; }

        public event EventHandler<EventArgs> LoadingMore;

        public bool CanLoadMore => OnCanLoadMore?.Invoke() ?? true;

        public bool IsLoadingMore
        {
            get => isLoadingMore;
            private set
            {
                if (isLoadingMore == value)
                    return;
                isLoadingMore = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(IsLoadingMore)));
                LoadingMore?.Invoke(this, EventArgs.Empty);
            }
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Add(item);
        }

        public async Task LoadMoreAsync()
        {
            if (IsLoadingMore)
                return;
            IsLoadingMore = true;
            OnBeforeLoadMore?.Invoke();
            try
            {
                var result = OnLoadMore == null ? null : await OnLoadMore();
                if (result != null)
                    AddRange(result);
            }
            catch (Exception ex) when (OnError != null)
            {
                OnError(ex);
            }
            finally
            {
                IsLoadingMore = false;
                OnAfterLoadMore?.Invoke();
            }
        }
    }

    /// <summary>
    /// Loads more rows of an IInfiniteScrollLoader list when its last row appears; IsLoadingMore
    /// flows to the view model (one way to source).
    /// </summary>
    public class InfiniteScrollBehavior : Behavior<ListView>
    {
        public static readonly BindableProperty IsLoadingMoreProperty =
            BindableProperty.Create(nameof(IsLoadingMore), typeof(bool), typeof(InfiniteScrollBehavior), false, BindingMode.OneWayToSource);

        ListView view;

        public bool IsLoadingMore
        {
            get => (bool)GetValue(IsLoadingMoreProperty);
            private set => SetValue(IsLoadingMoreProperty, value);
        }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            view = bindable;
            view.BindingContextChanged += ContextChanged;
            view.ItemAppearing += ItemAppearing;
            BindingContext = view.BindingContext;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            view.BindingContextChanged -= ContextChanged;
            view.ItemAppearing -= ItemAppearing;
            view = null;
            base.OnDetachingFrom(bindable);
        }

        void ContextChanged(object sender, EventArgs e) => BindingContext = view.BindingContext;

        async void ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = view.ItemsSource as IList;
            if (items is IInfiniteScrollLoader loader && items.Count > 0 && e.Item == items[items.Count - 1] && loader.CanLoadMore)
            {
                IsLoadingMore = true;
                try { await loader.LoadMoreAsync(); }
                finally { IsLoadingMore = false; }
            }
        }
    }
}
