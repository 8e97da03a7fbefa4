/*
 * Lets the user pick stored .shpf trials and either plot one of them or export the selected ones
 * to CSV. The project/subject selector feeds ShpfFileSelector, which is reloaded on selection
 * changes and tab refreshes when both a project and a subject are chosen. Load and export commands
 * are enabled by the shared application state plus the selector's current selection, and are
 * re-queried whenever the state or the selection changes. Loading hands the names to the plotter
 * and moves the application into the Shpf state; export runs the CSV writer once per selected file
 * on a background thread, asking before overwriting an existing file.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using SolmeLix.Bridge;
using EldaDex.FileWriter;
using EldaDex.Plotter;
using DelsysWPFToolkit.Commands;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Overlay.OverlayContent;
using Plot_and_Store.ViewModel.TabbedSelector;

namespace Plot_and_Store.ViewModel.MainViewTab
{
    /// <summary>
    /// Tab that allows user to look at various data collections and optionally export to CSV
    /// </summary>
    internal class ReviewTabViewModel : Abstract.MainViewTabViewModel
    {
        private readonly ApplicationStateViewModel _applicationState;
        private readonly OverlayViewModel _overlay;
        private readonly PlotterBridge _plotter;
        private readonly CSVWriter _csvWriter;

        private readonly DelegateCommand _loadTrialDataCommand;
        private readonly DelegateCommand _exportTrialCSVCommand;

        /// <summary>
        /// Set as a side effect of CanLoadTrialData, so it updates each time the load command is
        /// re-queried.
        /// </summary>
        private string _reviewButtonToolTip;

        public ReviewTabViewModel(ApplicationStateViewModel applicationState, ProjectSubjectSelectorViewModel projectSubjectSelectorViewModel, PlotterBridge plotter, DelsysParameters delsysParameters, OverlayViewModel overlay, CSVWriter csvWriter) : base("Review")
        {
            _applicationState = applicationState;
            _applicationState.PropertyChanged += OnApplicationStatePropertyChanged;

            _overlay = overlay;

            _plotter = plotter;

            _csvWriter = csvWriter;

            _loadTrialDataCommand = new DelegateCommand(OnLoadTrialData, CanLoadTrialData);

            _exportTrialCSVCommand = new DelegateCommand(OnExportCSV, CanExportCSV);

            ProjectSubjectSelectorViewModel = projectSubjectSelectorViewModel;
            ProjectSubjectSelectorViewModel.SelectionChanged += OnProjectSubjectSelectorViewModelSelectionChanged;

            // The selector's SelectedItem and SelectedItems changes drive re-querying of both
            // commands.
            ShpfFileSelector = new ShpfFileSelector(delsysParameters);
            ShpfFileSelector.PropertyChanged += OnShpfFileSelectorPropertyChanged;
        }


        public ProjectSubjectSelectorViewModel ProjectSubjectSelectorViewModel { get; }

        public string ReviewButtonToolTip
        {
            get => _reviewButtonToolTip;
            set => SetProperty(ref _reviewButtonToolTip, value);
        }

        /// <summary>
        /// Selector that allows user to select a Project, Subject, and a .shpf file
        /// </summary>
        public ShpfFileSelector ShpfFileSelector { get; }

        /// <summary>
        /// When true, export asks for a folder first and builds each output path from it; otherwise
        /// the existence check uses the writer's trial directory.
        /// </summary>
        public bool ShouldChooseCSVFilePath { get; set; }

        public ICommand LoadTrialDataCommand => _loadTrialDataCommand;

        public ICommand ExportTrialCSVCommand => _exportTrialCSVCommand;

        /// <summary>
        /// Refreshes content for tab
        /// </summary>
        /// <remarks>
        /// A .shpf should be loaded if we're just switching to this tab. Otherwise if we just completed a trial, the .shpf 
        /// file should be listed in the selector as well as in the plot space.
        /// </remarks>
        public override void RefreshContent()
        {
            base.RefreshContent();
            ReloadFileSelector();
        }

        private void ReloadFileSelector()
        {
            // Both combo boxes must have a selection because ReloadTabs needs a project and a
            // subject; otherwise the selector keeps its current tabs.
            if (ProjectSubjectSelectorViewModel.ProjectComboBox.SelectedItem != null && ProjectSubjectSelectorViewModel.SubjectComboBox.SelectedItem != null)
            {
                ShpfFileSelector.ReloadTabs(ProjectSubjectSelectorViewModel.ProjectComboBox.SelectedItem, ProjectSubjectSelectorViewModel.SubjectComboBox.SelectedItem);
            }
        }

        private bool CanLoadTrialData(object commandParameter)
        {
            // The tooltip explains why loading is disabled only for the multi-selection case; for
            // one or no selection it is cleared.
            ReviewButtonToolTip = ShpfFileSelector.SelectedItems.Count > 1 ? "Cannot review multiple files at one time" : null;
            // Export below accepts several files, but loading plots exactly one.
            return _applicationState.CanLoadShpfFile && ShpfFileSelector.SelectedItem != null && ShpfFileSelector.SelectedItems.Count == 1;
        }

        private bool CanExportCSV(object commandParameter)
        {
            return _applicationState.CanLoadShpfFile && ShpfFileSelector.SelectedItem != null;
        }

        private async void OnLoadTrialData(object commandParameter)
        {
            LoadingOverlayViewModel loadingOverlay = new LoadingOverlayViewModel()
            {
                LoadingMessage = "Loading Data"
            };
            _overlay.Show(loadingOverlay);

            // The plotter receives project, subject, the selected tab's name and the file name;
            // the boolean result chooses between entering the Shpf state and showing an error box.
            if (await _plotter.PlotShpf(ProjectSubjectSelectorViewModel.ProjectComboBox.SelectedItem, ProjectSubjectSelectorViewModel.SubjectComboBox.SelectedItem, ShpfFileSelector.SelectedTab.Name, ShpfFileSelector.SelectedItem.Name))
            {
                _plotter.SetCurrentFrameIndicator(5);
                // Changing the state notifies the plot control bar and re-queries this tab's
                // commands through the state's PropertyChanged event.
                _applicationState.State = ApplicationState.Shpf;
            }
            else
            {
                loadingOverlay.HideLoadingMessage();
                // On failure the loading message gives way to a message box.
                MessageBox.Show("Could not load the selected file");
            }
            loadingOverlay.HideLoadingMessage();
        }

        private async void OnExportCSV(object commandParameter)
        {
            string saveFolder = "";
            if (ShouldChooseCSVFilePath)
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog()
                {
                    Description = "Choose CSV Export Location...",
                    UseDescriptionForTitle = true
                };
                // Cancelling the folder dialog leaves the method before any overlay is shown, so
                // there is nothing to hide.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    saveFolder = dialog.SelectedPath;
                }
                else
                {
                    return;
                }
            }

            LoadingOverlayViewModel loadingOverlay = new LoadingOverlayViewModel();
            _overlay.Show(loadingOverlay);
            // The same overlay stays up for the whole batch and only its message changes per file.
            foreach (TabbedSelectorItemViewModel item in ShpfFileSelector.SelectedItems)
            {
                string savePath = "";
                // Stays None unless an existing file prompted a question, so a file is written
                // when it does not exist yet or when the user answers Yes.
                DialogResult dialogResult = DialogResult.None;
                if (ShouldChooseCSVFilePath)
                {
                    savePath = saveFolder + "//" + item.Name + ".csv";
                    //Show confirm if file already existent and ShouldChooseCSVFilePath is true
                    if (File.Exists(savePath))
                    {
                        dialogResult = MessageBox.Show($"Would you like to overwrite {item.Name}?", "File Exists", MessageBoxButtons.YesNo);
                    }
                }
                //Else Check if CSV file in this location exists
                else if (File.Exists(_csvWriter.GetTrialDirectoryPath(ProjectSubjectSelectorViewModel.ProjectComboBox.SelectedItem, ProjectSubjectSelectorViewModel.SubjectComboBox.SelectedItem, ShpfFileSelector.SelectedTab.Name, item.Name) + "//" + item.Name + ".csv"))
                {
                    //Show confirm if file already existent
                    dialogResult = MessageBox.Show($"Would you like to overwrite {item.Name}?", "File Exists", MessageBoxButtons.YesNo);
                }

                // Only an explicit No skips a file; the loop then continues with the next selected
                // item.
                if (dialogResult != DialogResult.No)
                {
                    loadingOverlay.LoadingMessage = "Exporting " + item.Name;
                    // Files are written one after another, each awaited on a background thread, so
                    // the overlay message matches the file in progress.
                    await Task.Run(() =>
                    {
                        _csvWriter.WriteCSVFromSHPF(ProjectSubjectSelectorViewModel.ProjectComboBox.SelectedItem, ProjectSubjectSelectorViewModel.SubjectComboBox.SelectedItem, ShpfFileSelector.SelectedTab.Name, item.Name, savePath);
                    });
                }
            }
            _overlay.Hide();
        }

        private void OnApplicationStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The command availability reads CanLoadShpfFile from the application state, so any
            // State change can flip it.
            if (e.PropertyName == nameof(ApplicationStateViewModel.State))
            {
                _loadTrialDataCommand?.InvokeCanExecuteChanged();
                _exportTrialCSVCommand?.InvokeCanExecuteChanged();
            }
        }

        private void OnProjectSubjectSelectorViewModelSelectionChanged(object sender, EventArgs e)
        {
            ReloadFileSelector();
        }

        private void OnShpfFileSelectorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both single and multiple selection changes matter because the load check requires
            // exactly one item.
            if (e.PropertyName == nameof(ShpfFileSelector.SelectedItem) || e.PropertyName == nameof(ShpfFileSelector.SelectedItems))
            {
                _loadTrialDataCommand?.InvokeCanExecuteChanged();
                _exportTrialCSVCommand?.InvokeCanExecuteChanged();
            }
        }

        public override void OnTabOpened()
        {
            base.OnTabOpened();
            // Unlike the collection tab, review only reads existing data, so editing and structure
            // changes in both selectors are switched off.
            ProjectSubjectSelectorViewModel.ProjectComboBox.IsEditingEnabled = false;
            ProjectSubjectSelectorViewModel.ProjectComboBox.CanUpdateStructure = false;
            ProjectSubjectSelectorViewModel.SubjectComboBox.IsEditingEnabled = false;
            ProjectSubjectSelectorViewModel.SubjectComboBox.CanUpdateStructure = false;
        }
    }
}
