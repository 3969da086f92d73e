using BIG.Framework.Licensing;
using LicenseServerControlPanel.Command;
using LicenseServerControlPanel.Model;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace LicenseServerControlPanel.ViewModel {
    public class ActiveClientsViewModel : BaseViewModel {
        private const string allProductsFilter = "(All products)";
        private ActiveClientFilterItem _selectedFilterCriteria;
        private ObservableCollection<ActiveClientInfo> _activeClients = new ObservableCollection<ActiveClientInfo>();
        private ObservableCollection<ActiveClientFilterItem> _filterCriteria = new ObservableCollection<ActiveClientFilterItem>();
        /// <summary>
        /// Starts as the all-products key, so the first load finds that entry and selects it, and
        /// the filter list opens on "(All products)".
        /// </summary>
        private string _selectedFilterCriteriaKey = allProductsFilter;

        public ActiveClientsViewModel(ApplicationController controller)
            : base(controller) {
            this.AvailableTasks.Add(new Task("Refresh", new RelayCommand(o => this.Refresh()), "Refresh"));
            this.AvailableNavigationTasks.Add(new Task("Back", new RelayCommand(o => HandleBack()), "Return to main"));

            LoadActiveClients();
        }

        public ObservableCollection<ActiveClientInfo> ActiveClients {
            get { return _activeClients; }
        }

        public ObservableCollection<ActiveClientFilterItem> FilterCriteria {
            get { return _filterCriteria; }
        }

        public ActiveClientFilterItem SelectedFilterCriteria {
            get {
                return _selectedFilterCriteria;
            }

            // The key is stored separately so the selection can be matched by value after
            // LoadActiveClients replaces every filter item.
            set {
                //Finds product being worked with
                _selectedFilterCriteria = value;

                //Stores the Key of product
                _selectedFilterCriteriaKey = value != null ? value.Key : null;

                //Notifies that this 'SelectedFilterCriteria' has been changed
                OnPropertyChanged("SelectedFilterCriteria");

                //Sets Filter on only one product will be displayed on Register Active Client ui
                FilterActiveClients(value);

                //Notifies that this value has been changed
                OnPropertyChanged("ActiveClients");
            }
        }

        /// <summary>
        /// Both collections are replaced rather than cleared, so bound views only update through
        /// the PropertyChanged calls below.
        /// </summary>
        private void LoadActiveClients() {
            //Saves the name of current filter just in case the user has filtered a specific product
            string previousSearchFilter = _selectedFilterCriteriaKey;

            //Finds all active clients
            ActiveClientInfo[] clients = RemoteLicenseServer.Current.ListActiveClients();
            if (clients == null || clients.Length == 0) {
                _activeClients = new ObservableCollection<ActiveClientInfo>();
            } else {
                _activeClients = new ObservableCollection<ActiveClientInfo>(clients);
            }
            //Finds all unique product/version combos
            var uniqueItems = _activeClients.Where(item => !string.IsNullOrEmpty(item.ProductName) && !string.IsNullOrEmpty(item.ProductVersion)).OrderBy(item => item.ProductName).ThenBy(item => item.ProductVersion).Select(item => new { item.ProductName, item.ProductVersion }).Distinct();

            //Resets _filterCriteria
            _filterCriteria = new ObservableCollection<ActiveClientFilterItem>();

            //Adds an 'All' option to _filterCriteria
            _filterCriteria.Add(new ActiveClientFilterItem(allProductsFilter, null));

            //Goes through unique product/version combos
            foreach (var combo in uniqueItems) {
                //Adds those unique combos to _filterCriteria
                _filterCriteria.Add(new ActiveClientFilterItem(combo.ProductName, combo.ProductVersion));
            }

            //Notifies that these values have been changed
            OnPropertyChanged("ActiveClients");
            // The filter lives on the default view of the old collection. Reselecting below is
            // what applies it to the new one.
            OnPropertyChanged("FilterCriteria");

            //If the user was searching for a specifc product after refreshing the ui
            if (!string.IsNullOrEmpty(previousSearchFilter)) {

                //Searches to make sure product they searched for still exsits after new data
                if (_filterCriteria.Where(f => f.Key == previousSearchFilter).Count() > 0) {
                    //If product was found, set the filter again
                    SelectedFilterCriteria = _filterCriteria.Where(i => i.Key == previousSearchFilter).First();
                } else {
                    //If the product was not found, clear the selected filter
                    _selectedFilterCriteriaKey = null;
                    // The selection is cleared without calling FilterActiveClients. The new
                    // collection's view has no filter, so all clients are shown.
                    this._selectedFilterCriteria = null;
                    this.OnPropertyChanged("SelectedFilterCriteria");

                }
            }
        }

        /// <summary>
        /// GetDefaultView returns one view per collection instance, so the filter must be set again
        /// each time _activeClients is replaced.
        /// </summary>
        private void FilterActiveClients(ActiveClientFilterItem filterItem) {
            //Finds Active Clients in ui
            ICollectionView clientView = CollectionViewSource.GetDefaultView(_activeClients);

            //If there is no filter or user has selected all
             if(filterItem == null || filterItem.ProductName == allProductsFilter) {
                //Any filter will be set to null
                clientView.Filter = null;

                //no filtering needed return
                return;
            }

            //Sets filter to only show Searched Product Name and Version
            clientView.Filter = obj => (obj as ActiveClientInfo).ProductName == filterItem.ProductName && (obj as ActiveClientInfo).ProductVersion == filterItem.ProductVersion;
        }

        private void Refresh() {
            //Simply Refreshes the ui
            LoadActiveClients();
        }

        private void HandleBack() {
            //Returns to main menu
            this.Controller.NavigateToMain();
        }
    }
}
