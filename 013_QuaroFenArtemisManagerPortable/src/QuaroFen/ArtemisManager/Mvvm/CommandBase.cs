using System;
using System.Windows.Input;

namespace QuaroFen.ArtemisManager.Mvvm
{
    /// <summary>
    /// A base class for commands which allows raising the
    /// <see cref="CommandBase.CanExecuteChanged"/> event.
    /// </summary>
    public abstract class CommandBase : ObservableObject, ICommand
    {
        /// <summary>
        /// Whether the command can currently be executed.
        /// </summary>
        public abstract bool CanExecute
        {
            // This is a parameterless property, and the ICommand members below discard whatever
            // parameter the caller supplies.
            get;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        protected abstract void Execute();

        /// <summary>
        /// Executes the command if possible.
        /// </summary>
        /// <returns>Whether execution succeeded.</returns>
        public bool TryExecute()
        {
            if (!CanExecute)
            {
                return false;
            }

            Execute();

            return true;
        }

        /// <summary>
        /// Raises <see cref="CanExecuteChanged"/>.
        /// </summary>
        public virtual void RaiseCanExecuteChanged()
        {
            // Also raises PropertyChanged for CanExecute, so bindings to the property refresh as
            // well as ICommand listeners.
            RaisePropertyChanged(nameof(CanExecute));
			CanExecuteChanged?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Explicit implementation that does not check CanExecute. Use TryExecute when the check is
        /// needed.
        /// </summary>
        void ICommand.Execute(object parameter)
        {
            Execute();
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute;
        }
    }
}
