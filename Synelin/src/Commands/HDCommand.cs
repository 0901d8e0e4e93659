using System;
using Synelin.Abstractions;

namespace Synelin.Commands
{
    /// <summary>
    /// Runs an action, with or without the command parameter; it can always run.
    /// </summary>
    public class HDCommand : ICommandBase
    {
        readonly Action<object> execute;

        public HDCommand(Action execute) : this(o => execute())
        {
        }

        public HDCommand(Action<object> execute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute(parameter);
    }
}
