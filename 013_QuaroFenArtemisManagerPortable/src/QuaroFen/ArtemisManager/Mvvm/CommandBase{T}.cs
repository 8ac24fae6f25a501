using System;
using System.Windows.Input;

namespace QuaroFen.ArtemisManager.Mvvm
{
    /// <summary>
    /// A base class for commands which allows raising the
    /// <see cref="CommandBase{T}.CanExecuteChanged"/> event.
    /// </summary>
    /// <typeparam name="T">The type of the command parameter.</typeparam>
    public abstract class CommandBase<T> : ICommand
    {
        /// <summary>
        /// Whether the command can currently be executed.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        public abstract bool CanExecute(T parameter);

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        protected abstract void Execute(T parameter);

        /// <summary>
        /// The cast throws InvalidCastException for a parameter of another type, and
        /// NullReferenceException for null when T is a value type.
        /// </summary>
        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute((T)parameter);
        }

        /// <summary>
        /// Executes the command if possible.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        /// <returns>Whether execution succeeded.</returns>
        public bool TryExecute(T parameter)
        {
            if (!CanExecute(parameter))
            {
                return false;
            }

            Execute(parameter);

            return true;
        }

        /// <summary>
        /// Same cast rules as CanExecute. No CanExecute check is made before running.
        /// </summary>
        void ICommand.Execute(object parameter)
        {
            Execute((T)parameter);
        }

        /// <summary>
        /// Raises <see cref="CanExecuteChanged"/>.
        /// </summary>
		public virtual void RaiseCanExecuteChanged()
		{
			// Unlike CommandBase, this raises no PropertyChanged, because this class does not
			// derive from ObservableObject.
			CanExecuteChanged?.Invoke(this, new EventArgs());
		}

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;
    }
}
