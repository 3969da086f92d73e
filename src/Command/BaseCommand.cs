using System;
using System.Windows.Input;

namespace LicenseServerControlPanel.Command {
    /// <summary>
    /// Base class for commands in the UI
    /// </summary>
    public abstract class BaseCommand : ICommand {
        #region Public Events

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged {
            // CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute after input and focus changes and subclasses never raise it themselves.
            // CommandManager holds these handlers weakly.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion Public Events

        #region Public Methods

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns></returns>
        public abstract bool CanExecute(object parameter);

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        public abstract void Execute(object parameter);

        #endregion Public Methods
    }
}
