using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DelsysWPFToolkit.BaseClasses;
using DelsysWPFToolkit.Commands;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Overlay.OverlayContent;

namespace Plot_and_Store.ViewModel.FileSystem
{
    /// <summary>
    /// A combo box of projects or subjects. While editing is enabled, the typed name can be added,
    /// or given to the selected item; the selected item can be deleted. A refusal is shown in the
    /// overlay for a moment.
    /// </summary>
    internal class FileSystemComboBoxViewModel : PropertyChangedBase
    {
        private const int MESSAGE_DURATION_MS = 2000;

        private readonly FileSystemItemRepository _repository;
        private readonly OverlayViewModel _overlay;

        private string _selectedItem;
        private string _itemName;
        private bool _canUpdateStructure;
        private bool _isEditingEnabled;

        public FileSystemComboBoxViewModel(FileSystemItemRepository repository, OverlayViewModel overlay)
        {
            _repository = repository;
            _overlay = overlay;
            AddItemCommand = new DelegateCommand(OnAddItem);
            RenameItemCommand = new DelegateCommand(OnRenameItem);
            DeleteItemCommand = new DelegateCommand(OnDeleteItem);
            Reload();
        }

        public string ItemKind => _repository.ItemKind;

        public ObservableCollection<string> Items { get; } = new ObservableCollection<string>();

        public string SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        /// <summary>
        /// The name typed for a new or renamed item.
        /// </summary>
        public string ItemName
        {
            get => _itemName;
            set => SetProperty(ref _itemName, value);
        }

        /// <summary>
        /// Whether items may be added, renamed or deleted here.
        /// </summary>
        public bool CanUpdateStructure
        {
            get => _canUpdateStructure;
            set => SetProperty(ref _canUpdateStructure, value);
        }

        /// <summary>
        /// Whether the name field and its buttons are shown.
        /// </summary>
        public bool IsEditingEnabled
        {
            get => _isEditingEnabled;
            set => SetProperty(ref _isEditingEnabled, value);
        }

        public ICommand AddItemCommand { get; }

        public ICommand RenameItemCommand { get; }

        public ICommand DeleteItemCommand { get; }

        /// <summary>
        /// Lists the items again, keeping the selection when it still exists, else the first item.
        /// SelectedItem is raised even when its name stays, since the items below it may have
        /// changed (another project's subject of the same name, a new trial).
        /// </summary>
        public void Reload()
        {
            var previousItem = SelectedItem;
            Items.Clear();
            foreach (var item in _repository.GetItems())
            {
                Items.Add(item);
            }
            _selectedItem = Items.Contains(previousItem) ? previousItem : Items.FirstOrDefault();
            RaisePropertyChanged(nameof(SelectedItem));
        }

        private void OnAddItem(object commandParameter)
        {
            var name = ItemName;
            if (_repository.Add(name, out string errorMessage))
                SelectAfterReload(name);
            else
                ShowMessage(errorMessage);
        }

        private void OnRenameItem(object commandParameter)
        {
            var name = ItemName;
            if (_repository.Rename(SelectedItem, name, out string errorMessage))
                SelectAfterReload(name);
            else
                ShowMessage(errorMessage);
        }

        private void OnDeleteItem(object commandParameter)
        {
            if (_repository.Delete(SelectedItem, out string errorMessage))
                Reload();
            else
                ShowMessage(errorMessage);
        }

        private void SelectAfterReload(string name)
        {
            Reload();
            SelectedItem = name;
            ItemName = null;
        }

        private async void ShowMessage(string message)
        {
            var messageOverlay = new LoadingOverlayViewModel { LoadingMessage = message, ShowBackground = true };
            _overlay.Show(messageOverlay);
            await Task.Delay(MESSAGE_DURATION_MS);
            messageOverlay.HideLoadingMessage();
        }
    }
}
