using System.Windows.Input;

namespace Synelin.Abstractions
{
    /// <summary>
    /// A command that a view model binds to its page.
    /// </summary>
    public interface ICommandBase : ICommand
    {
    }
}
