using System.Windows.Input;

namespace LicenseServerControlPanel.ViewModel {
    /// <summary>
    /// A task that a screen offers, shown as a button
    /// </summary>
    public class Task {
        /// <summary>
        /// Initializes a new instance of the <see cref="Task"/> class.
        /// </summary>
        /// <param name="name">The name, shown as the button's text.</param>
        /// <param name="command">The command the button runs.</param>
        /// <param name="description">The description, shown as the button's tool tip.</param>
        public Task(string name, ICommand command, string description) {
            Name = name;
            Command = command;
            Description = description;
        }

        /// <summary>
        /// Gets the name of the task.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the command of the task.
        /// </summary>
        public ICommand Command { get; private set; }

        /// <summary>
        /// Gets the description of the task.
        /// </summary>
        public string Description { get; private set; }
    }
}
