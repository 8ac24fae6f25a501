using GalaSoft.MvvmLight.Helpers;
using System;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Mvvm
{
    /// <summary>
    /// A generic command whose sole purpose is to relay its functionality to other
    /// objects by invoking asynchronous delegates. The default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    /// <typeparam name="TParameter">The type of the command parameter.</typeparam>
    public class AsyncRelayCommand<TParameter> : CommandBase<TParameter>
    {
        /// <summary>
        /// Weak references keep the command from holding its target alive. Once the target is
        /// collected, Execute does nothing for any parameter.
        /// </summary>
        private readonly WeakFunc<TParameter, Task> _execute;
        private readonly WeakFunc<TParameter, bool> _canExecute;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncRelayCommand{TParameter}" /> class without execution status logic.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <exception cref="ArgumentNullException">If the <paramref name="execute" /> argument is null.</exception>
        public AsyncRelayCommand(Func<TParameter, Task> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncRelayCommand{TParameter}" /> class.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        /// <exception cref="ArgumentNullException">If the <paramref name="execute" /> argument is null.</exception>
        public AsyncRelayCommand(Func<TParameter, Task> execute, Func<TParameter, bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }

            _execute = new WeakFunc<TParameter, Task>(execute);

            if (canExecute != null)
            {
                _canExecute = new WeakFunc<TParameter, bool>(canExecute);
            }
        }

        #endregion

        #region Properties

        private bool _isRunning;

        /// <summary>
        /// Gets a value to indicate whether the asynchronous operation is currently running.
        /// </summary>
        public bool IsRunning
        {
            get { return _isRunning; }

            // Raising CanExecuteChanged here lets bound controls disable themselves while the task
            // runs, so one command cannot overlap with itself.
            private set
            {
                _isRunning = value;

                RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region CanExecute

        /// <summary>
        /// Gets a value indicating whether this <see cref="AsyncRelayCommand{TParameter}" /> can execute in its current state.
        /// </summary>
        public override bool CanExecute(TParameter parameter)
        {
            if (_canExecute == null)
            {
                return !IsRunning;
            }

            // The parameter reaches the predicate unchanged. A static predicate is always
            // callable, and a collected instance predicate yields false.
            return !IsRunning
                && (_canExecute.IsStatic || _canExecute.IsAlive)
                && _canExecute.Execute(parameter);
        }
        #endregion

        protected override async void Execute(TParameter parameter)
        {
            if (_execute.IsAlive)
            {
                var task = _execute.Execute(parameter);

                // A null task runs nothing and leaves IsRunning unchanged.
                if (task != null)
                {
                    // This is set only after the delegate returns, so synchronous work before its
                    // first await sees IsRunning still false.
                    IsRunning = true;

                    try
                    {
                        await task;
                    }
                    finally
                    {
                        IsRunning = false;
                    }
                }
            }
        }
    }
}
