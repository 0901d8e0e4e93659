/*
 * Combines property-changed and property-changing notifications with disposal, and exposes
 * read-only busy and loading flags.
 */
namespace Synelin.Abstractions
{
    using System;
    using System.ComponentModel;

    public interface IViewModel : INotifyPropertyChanged, INotifyPropertyChanging, IDisposable
    {
     
        bool IsBusy { get; }

       
        bool IsLoading { get; }
    }
}
