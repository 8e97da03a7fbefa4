/*
 * Binds the collection tab's controls to collection settings that are held elsewhere: trigger and
 * timed-collection flags and the collection length live on the API's RfPipeline, stream delay
 * lives in StreamingInfoModel, and trial name and number live in DelsysParameters.ProjectInfo.
 * Each setter writes straight through to that shared object and then raises change notifications
 * for itself and for any dependent CanClick or trial properties, so the view re-reads them.
 * Start/stop and preview commands are taken from the API unchanged. Changes to the project/subject
 * selection and tab refreshes only re-announce the trial number.
 */
using System;
using System.Windows.Input;
using SolmeLix.Bridge;
using DelsysWPFToolkit.Commands;
using Plot_and_Store.Model;
using Plot_and_Store.Service;
using Plot_and_Store.ViewModel.Overlay.OverlayContent;

namespace Plot_and_Store.ViewModel.MainViewTab
{
    /// <summary>
    /// Tab that handles collecting data from the Taltarex System(s)
    /// </summary>
    internal class CollectionTabViewModel : Abstract.CollectionTabViewModelBase
    {
        /// <summary>
        /// Upper bound used by the CollectionTime setter: 1 * 60 * 60 * 24 = 86400 seconds.
        /// </summary>
        private const int MAX_TIMED_COLLECTION_LENGTH_SECONDS = 1 * 60 * 60 * 24; // 24 hours
        private const int MIN_TIMED_COLLECTION_LENGTH_SECONDS = 1; // 1 second

        private readonly SolmeLixService _api;
        private readonly DelsysParameters _delsysParameters;
        private readonly StreamingInfoModel _streamingInfo;

        public CollectionTabViewModel(SolmeLixService api, DelsysParameters delsysParameters, ProjectSubjectSelectorViewModel projectSubjectSelectorViewModel, StreamingInfoModel streamingInfo)
        {
            _api = api;
            _delsysParameters = delsysParameters;
            _streamingInfo = streamingInfo;
            ProjectSubjectSelectorViewModel = projectSubjectSelectorViewModel;
            // The selection can change which trial number ProjectInfo reports, so the handler
            // below re-announces TrialNumber.
            ProjectSubjectSelectorViewModel.SelectionChanged += OnProjectSubjectSelectorViewModelSelectionChanged;
        }

        /// <summary>
        /// These four rules make timed collection exclusive with both triggers, and delay stream
        /// exclusive with the start trigger; every flag setter below raises the CanClick properties
        /// that read its flag.
        /// </summary>
        public bool CanClickStartTriggerCheckbox => !IsTimedCollectionEnabled && !DoDelayStream;

        public bool CanClickStopTriggerCheckbox => !IsTimedCollectionEnabled;

        public bool CanClickTimedCollectionCheckbox => !IsStartTriggerEnabled && !IsStopTriggerEnabled;

        public bool CanClickDelayStreamCheckbox => !IsStartTriggerEnabled;

        public bool DoAutoIncrementTrialNumber
        {
            get => _delsysParameters.ProjectInfo.DoAutoIncrementTrialNumber;
            set
            {
                // The setter notifies TrialNumber rather than its own name, so a view bound to
                // this flag sees the change only when TrialNumber's setter raises it.
                if (_delsysParameters.ProjectInfo.DoAutoIncrementTrialNumber != value)
                {
                    _delsysParameters.ProjectInfo.DoAutoIncrementTrialNumber = value;
                    RaisePropertyChanged(nameof(TrialNumber));
                }
            }
        }

        public bool DoDelayStream
        {
            get => _streamingInfo.DoDelayStream;
            set
            {
                if (_streamingInfo.DoDelayStream != value)
                {
                    _streamingInfo.DoDelayStream = value;
                    RaisePropertyChanged(nameof(DoDelayStream));
                    RaisePropertyChanged(nameof(CanClickStartTriggerCheckbox));
                }
            }
        }

        public bool IsStartTriggerEnabled
        {
            // The trigger flags have no backing field here; the pipeline object is the only store,
            // so other holders of the same RfPipeline see the same values.
            get => _api.RfPipeline.StartTrigger;
            set
            {
                if (_api.RfPipeline.StartTrigger != value)
                {
                    _api.RfPipeline.StartTrigger = value;
                    RaisePropertyChanged(nameof(IsStartTriggerEnabled));
                    RaisePropertyChanged(nameof(CanClickTimedCollectionCheckbox));
                    RaisePropertyChanged(nameof(CanClickDelayStreamCheckbox));
                }
            }
        }

        public bool IsStopTriggerEnabled
        {
            get => _api.RfPipeline.StopTrigger;
            set
            {
                if (_api.RfPipeline.StopTrigger != value)
                {
                    _api.RfPipeline.StopTrigger = value;
                    RaisePropertyChanged(nameof(IsStopTriggerEnabled));
                    RaisePropertyChanged(nameof(CanClickTimedCollectionCheckbox));
                }
            }
        }

        public bool IsTimedCollectionEnabled
        {
            get => _api.RfPipeline.TimedCollection;
            set
            {
                if (_api.RfPipeline.TimedCollection != value)
                {
                    _api.RfPipeline.TimedCollection = value;
                    RaisePropertyChanged(nameof(IsTimedCollectionEnabled));
                    RaisePropertyChanged(nameof(CanClickStartTriggerCheckbox));
                    RaisePropertyChanged(nameof(CanClickStopTriggerCheckbox));
                }
            }
        }

        public int MinimumStreamDelay => _streamingInfo.MinStreamDelay;

        public ProjectSubjectSelectorViewModel ProjectSubjectSelectorViewModel { get; }

        public int StreamDelayAmount
        {
            get => _streamingInfo.StreamDelayAmount;
            set
            {
                if (_streamingInfo.StreamDelayAmount != value)
                {
                    // A value below the minimum is dropped, yet the notification below still fires
                    // so the bound control re-reads and shows the kept value; e.g. with a minimum
                    // of 3, typing 1 leaves the old amount in place.
                    if (value >= _streamingInfo.MinStreamDelay)
                    {
                        _streamingInfo.StreamDelayAmount = value;
                    }
                    RaisePropertyChanged(nameof(StreamDelayAmount));
                }
            }
        }

        public string TrialName
        {
            get => _delsysParameters.ProjectInfo.TrialName;
            set
            {
                // No equality check here, so every assignment raises the TrialNumber notification.
                _delsysParameters.ProjectInfo.TrialName = value;
                RaisePropertyChanged(nameof(TrialNumber));
            }
        }

        public int TrialNumber
        {
            get => _delsysParameters.ProjectInfo.TrialNumber;
            set
            {
                _delsysParameters.ProjectInfo.TrialNumber = value;
                // Setting a number by hand turns auto-increment off; since that flag's setter only
                // raises TrialNumber, DoAutoIncrementTrialNumber is raised explicitly after it.
                DoAutoIncrementTrialNumber = false;
                RaisePropertyChanged(nameof(DoAutoIncrementTrialNumber));
            }
        }

        public TimeSpan CollectionTime
        {
            get => TimeSpan.FromSeconds(_api.RfPipeline.CollectionTimeValue);
            set
            {
                // Fractional seconds are truncated, then bounded to 1..86400; e.g. 0.5 s becomes 0
                // then 1, and 25 hours (90000 s) becomes 86400.
                int timeInSeconds = Math.Clamp((int)value.TotalSeconds, MIN_TIMED_COLLECTION_LENGTH_SECONDS, MAX_TIMED_COLLECTION_LENGTH_SECONDS);
                if (_api.RfPipeline.CollectionTimeValue != timeInSeconds)
                {
                    _api.RfPipeline.CollectionTimeValue = timeInSeconds;
                    RaisePropertyChanged(nameof(CollectionTime));
                }
            }
        }

        public ICommand SignalPreviewCommand => _api.SignalPreviewCommand;

        public ICommand StartStopCommand => _api.StartStopCommand;

        public override void RefreshContent()
        {
            base.RefreshContent();
            // After the base refresh, the trial number is re-read because ProjectInfo may have
            // been changed while the tab was hidden.
            RaisePropertyChanged(nameof(TrialNumber));
        }

        private void OnProjectSubjectSelectorViewModelSelectionChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(TrialNumber));
        }

        public override void OnTabOpened()
        {
            base.OnTabOpened();
            // Allows the selector combo boxes to change the project/subject structure; the Review
            // tab sets both flags back to false when it opens.
            ProjectSubjectSelectorViewModel.ProjectComboBox.CanUpdateStructure = true;
            ProjectSubjectSelectorViewModel.SubjectComboBox.CanUpdateStructure = true;
        }
    }
}
