using System.Collections.ObjectModel;
using System.ComponentModel;

namespace LicenseServerControlPanel.ViewModel {
    /// <summary>
    /// Base class for the view models of the screens
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseViewModel"/> class.
        /// </summary>
        /// <param name="controller">The controller that navigates between the screens.</param>
        protected BaseViewModel(IApplicationController controller) {
            Controller = controller;
            AvailableTasks = new ObservableCollection<Task>();
            AvailableNavigationTasks = new ObservableCollection<Task>();
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the controller that navigates between the screens.
        /// </summary>
        public IApplicationController Controller { get; private set; }

        /// <summary>
        /// Gets the tasks the screen offers.
        /// </summary>
        public ObservableCollection<Task> AvailableTasks { get; private set; }

        /// <summary>
        /// Gets the tasks that leave the screen.
        /// </summary>
        public ObservableCollection<Task> AvailableNavigationTasks { get; private set; }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the named property.
        /// </summary>
        /// <param name="propertyName">Name of the property that changed.</param>
        protected void OnPropertyChanged(string propertyName) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
