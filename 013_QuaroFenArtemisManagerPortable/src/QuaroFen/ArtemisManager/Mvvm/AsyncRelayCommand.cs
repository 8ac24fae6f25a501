using GalaSoft.MvvmLight.Helpers;
using System;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Mvvm
{
    /// <summary>
    /// A command whose sole purpose is to relay its functionality to other
    /// objects by invoking asynchronous delegates. The default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class AsyncRelayCommand : CommandBase
    {
        /// <summary>
        /// Weak references keep the command from holding its target alive. Once the target is
        /// collected, Execute does nothing.
        /// </summary>
        private readonly WeakFunc<Task> _execute;
        private readonly WeakFunc<bool> _canExecute;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncRelayCommand" /> class without execution status logic.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <exception cref="ArgumentNullException">If the <paramref name="execute" /> argument is null.</exception>
        public AsyncRelayCommand(Func<Task> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncRelayCommand" /> class.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        /// <exception cref="ArgumentNullException">If the <paramref name="execute" /> argument is null.</exception>
        public AsyncRelayCommand(Func<Task> execute, Func<bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }

            _execute = new WeakFunc<Task>(execute);

            if (canExecute != null)
            {
                _canExecute = new WeakFunc<bool>(canExecute);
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
            // runs, which blocks a second start.
            private set
            {
                _isRunning = value;

                RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region CanExecute

        /// <summary>
        /// Gets a value indicating whether this <see cref="AsyncRelayCommand" /> can execute in its current state.
        /// </summary>
        public override bool CanExecute
        {
            get
            {
                if (_canExecute == null)
                {
                    return !IsRunning;
                }

                // A static predicate has no target to lose. If an instance predicate's target has
                // been collected, the command reports false instead of throwing.
                return !IsRunning 
                    && (_canExecute.IsStatic || _canExecute.IsAlive)
                    && _canExecute.Execute();
            }
        }
        #endregion

        protected override async void Execute()
        {
            if (_execute.IsAlive)
            {
                var task = _execute.Execute();

                // A null task runs nothing and leaves IsRunning unchanged.
                if (task != null)
                {
                    // This is set only after the delegate returns, so synchronous work before its
                    // first await runs with IsRunning still false.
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
