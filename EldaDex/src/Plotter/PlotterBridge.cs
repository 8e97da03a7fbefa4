/*
 * Builds and drives a plotter view model from a list of sensor components, either live from a
 * pipeline or in post mode from a recorded shpf file. ConfigurePlotter first clears earlier state
 * and registers the components. Live packets arriving through CollectionDataReadyDelegate are then
 * turned into one list per channel and pushed to the view model. CreatePlots lays every displayed
 * channel out as charts inside plots, grouping plot ids into one Avanti collection plus one Maize
 * collection per 16-channel type 29 component, and AddPlotsToView places those collections into a
 * Grid. Channel ids are flat indices counted across all components in list order, so
 * getChannelByID, getChannelID and CreatePlots must walk the components the same way.
 */
using SolmeLix.Channels.Simulated;
using SolmeLix.Components.Simulated;
using SolmeLix.Components.TaltarexRf;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using SolmeLix.Bridge;
using EldaDex.Exceptions;
using EldaDex.FileWriter;
using EldaDex.FileWriter.Utility;
using EldaDex.Utility;
using Plotter.Events;
using Plotter.Model;
using System.IO;
using EldaDex.Plotter.Utility;
using EldaDex.Plotter.ViewModel;
using EldaDex.Plotter.ViewModel.Abstract;
using Plotter.View.Plots;
using Plotter.ViewModel;

namespace EldaDex.Plotter
{
    /// <summary>
    /// Contains all the necessary logic to generate plots from data pulled from
    /// a single Delsys pipeline. Call ConfigurePlotter with all the different
    /// components registered in the pipeline in order to configure the PlotterViewModel.
    /// Use the offered properties to bind directly to the viewmodel and update the model using the PlotterViewModel
    /// property to send additional commands such as settings changes and whatnot.
    /// </summary>
    public class PlotterBridge : IPlotterModel
    {
        /// <summary>
        /// Default rolling window size passed to CreateCustomStackedPlot when a caller gives none.
        /// </summary>
        private const int INITIAL_WINDOW_SIZE = 10;
        
        public Grid AllPlots;
        
        public PlotMode Mode { get; set; }
        public PlotterViewModel PlotterViewModel { get; set; }
        public PlotterDataSource DataSource { get; set; }

        /// <summary>
        /// Set to true only by ConfigurePlotter and to false only by CleanUp; the setter throws
        /// InvalidStateTransitionException when the value would not change, so transitions must
        /// alternate.
        /// </summary>
        public bool IsConfigured
        {
            get => _isConfigured;
            private set
            {
                if (_isConfigured == value) throw new InvalidStateTransitionException($"Plotter was already {(_isConfigured ? "configured" : "unconfigured")}, could not change configuration state");
                _isConfigured = value;
            }
        }
        
        private bool _isConfigured = false;
        
        /// <summary>
        /// Colours for single charts and generic groups, picked by chart index or by position
        /// within a row; the same four strings repeat so neighbouring charts differ while indices
        /// stay in range for larger layouts.
        /// </summary>
        public string[] emgColors = new string[] { "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667", "#67ff90", "#67c7ff", "#c267ff", "#ffa667"};
        /// <summary>
        /// Applied in order to the channels of any group holding exactly three channels.
        /// </summary>
        public string[] triAxialColors = new string[] { "#ff0000", "#e1ff00", "#002aff" };
        
        /// <summary>
        /// Creates a fresh view model and subscribes to its full-screen event; Clear repeats this
        /// subscription whenever the view model is replaced.
        /// </summary>
        public PlotterBridge(PlotterDataSource ds)
        {
            PlotterViewModel = new PlotterViewModel();

            PlotterViewModel.OnFullScreenEvent += PlotterViewModel_OnFullScreenEvent;
            this.DataSource = ds;
        }

        /// <summary>
        /// Plot-id collections from the last CreatePlots call, needed again by ResetFromFullScreen
        /// and the public EnterPostMode to rebuild the view; null after CleanUp.
        /// </summary>
        private List<PlotCollection> _plotCollections;
        /// <summary>
        /// Grid that receives all plot collections; it is set at the end of ConfigurePlotter, so
        /// DefaultPlotConfiguration and full-screen switching need a prior configuration.
        /// </summary>
        private Grid _currentPlotContainer;
        /// <summary>
        /// Collection view model currently shown in _currentPlotContainer; it is cleared before the
        /// grid is reused.
        /// </summary>
        private AllPlotCollectionsViewModel _allPlotCollectionsViewModel;
        
        /// <summary>
        /// Leaving full screen rebuilds all collections, entering it shows one plot, and in _2DPlot
        /// mode the overview is also linked to that plot's x axis.
        /// </summary>
        public void PlotterViewModel_OnFullScreenEvent(object sender, FullScreenEvent e)
        {
            if (!e.isFullScreen)
            {
                ResetFromFullScreen();
            }
            else
            {
                GoFullScreen(e.fullscreenplot);

                if (this.Mode == PlotMode._2DPlot)
                {
                    PlotterViewModel.SetFullScreenChartOverview(e.SingleSurfacePlotViewModel.View.XAxis);
                }
            }
        }

        public void GoFullScreen(CustomStackedPlot plot)
        {
            // Both the collection view model and the grid are emptied so the chosen plot becomes
            // the grid's only child.
            _allPlotCollectionsViewModel.Clear();
            
            _currentPlotContainer.Children.Clear();
            _currentPlotContainer.Children.Add(plot);
        }

        /// <summary>
        /// Rebuilds the collections from the stored _plotCollections, using post charts in _2DPlot
        /// mode and live charts in _3DPlot mode, matching what EnterPostMode and
        /// DefaultPlotConfiguration created; any other mode leaves the grid as it is.
        /// </summary>
        public void ResetFromFullScreen()
        {
            if (Mode == PlotMode._2DPlot)
            {
                _allPlotCollectionsViewModel = AddPlotsToView(
                    plotId => GetCustomPostChart(plotId) as CustomStackedPlot, _plotCollections, _currentPlotContainer);
            }
            if (Mode == PlotMode._3DPlot)
            {
                _allPlotCollectionsViewModel = AddPlotsToView(
                    plotId => GetCustomChart(plotId) as CustomStackedPlot, _plotCollections, _currentPlotContainer);
            }
        }

        /// <summary>
        /// Maps 2 to _3DPlot, used for live plotting by ConfigurePlotter, and 3 to _2DPlot, used by
        /// EnterPostMode; any other value keeps the current Mode but still pushes it to the view
        /// model.
        /// </summary>
        public void SetPlotMode(int mode)
        {
            switch (mode) {
                case 2:
                    this.Mode = PlotMode._3DPlot;
                    break;
                case 3:
                    this.Mode = PlotMode._2DPlot;
                    break;
            }
            PlotterViewModel.PlotMode = Mode;
        }

        /// <summary>
        /// Pipeline data handler: packets arriving before ConfigurePlotter are dropped, after that
        /// each packet is masked for lost samples and handed to the view model as one list per
        /// channel.
        /// </summary>
        public void CollectionDataReadyDelegate(object sender, ComponentDataReadyEventArgs e)
        {
            if (!IsConfigured) return;
            
            List<double>[] newData = ParseSensorData(e.Data);

            if (newData != null) PlotterViewModel.Update(newData);
        }
        
        /// <summary>
        /// Pushes prepared per-channel lists straight to the view model, with neither the
        /// lost-sample masking nor the configured check.
        /// </summary>
        public void TestDataReady(List<double>[] data)
        {
            PlotterViewModel.Update(data);
        }

        private void AddComponent(SensorTaltarexRf component)
        {
            PlotterViewModel.components.Add(new PlotterTaltarexComponent(component));
        }

        private void AddComponent(IPlotterComponent component)
        {
            PlotterViewModel.components.Add(component);
        }

#region Instant functions

        /// <summary>
        /// Replays data in post mode using the layout from the last CreatePlots call, so
        /// DefaultPlotConfiguration or a shpf load must run first.
        /// </summary>
        public void EnterPostMode(List<double>[] data)
        {
            EnterPostMode(data, _plotCollections);
        }
        
        /// <summary>
        /// Default plot configuration using all functions but where you need application-specific size.
        /// </summary>
        public void ConfigurePlotter(List<SensorTaltarexRf> components)
        {
            ConfigurePlotter(ConvertToPlotterComponents(components));
        }

        public void ConfigurePlotter(List<SensorTaltarexRf> components, Grid plotGrid)
        {
            ConfigurePlotter(ConvertToPlotterComponents(components), plotGrid);
        }
        
        public void ConfigurePlotter(List<SimulatedComponent> components)
        {
            ConfigurePlotter(ConvertToPlotterComponents(components));
        }
        
        public void ConfigurePlotter(List<SimulatedComponent> components, Grid plotGrid)
        {
            ConfigurePlotter(ConvertToPlotterComponents(components), plotGrid);
        }

        public void ConfigurePlotter(List<IPlotterComponent> components)
        {
            // Uses the shared default plot container held by the parameters singleton.
            ConfigurePlotter(components, DelsysParameters.Instance.PlotterUserControlContainer);
        }
        
        public void ConfigurePlotter(List<IPlotterComponent> components, Grid plotGrid)
        {
            // CleanUp sets IsConfigured back to false, which the setter requires before it can be
            // set true again; reconfiguring without it would throw.
            CleanUp(plotGrid);
            // Every configuration starts live; only EnterPostMode switches to post mode.
            SetPlotMode(2);
            
            foreach (var component in components) {
                AddComponent(component);
            }
            
            // Configure runs after every component is added so the view model sees the full
            // channel list.
            PlotterViewModel.Configure();
            IsConfigured = true;
            // The container is stored only once configuration has gone through.
            _currentPlotContainer = plotGrid;
        }

        /// <summary>
        /// Creates an empty stacked plot keyed by id; SetNumberofCharts and the ApplyChannel and
        /// colour calls then fill it through that same id.
        /// </summary>
        public void CreateCustomPlot(string id, string plotName, int initialWindowSize = INITIAL_WINDOW_SIZE)
        {
            PlotterViewModel.CreateCustomStackedPlot(id, plotName, initialWindowSize);
        }

        public void SetNumberofCharts(string plotName, int charts)
        {
            PlotterViewModel.SetNumberofCharts(plotName, charts);
        }

        public void SetCurrentFrameIndicator(double frame)
        {
            PlotterViewModel.SetCurrentFrameIndicator(frame);
        }

        public void ApplyChanneltoChart(string plotName, int rowIndex, int channelID)
        {
            PlotterViewModel.ApplyChanneltoChart(plotName, rowIndex, channelID);
        }

        public void ApplyChannelstoChart(string plotName, int rowIndex, int[] channelIDs)
        {
            PlotterViewModel.ApplyChannelstoChart(plotName, rowIndex, channelIDs);
        }

        public void ApplyColortoChannel(string plotName, int channelID, string color)
        {
            PlotterViewModel.SetChannelColor(plotName, channelID, color);
        }

        public void ApplyColorstoChannels(string plotName, int[] channelIDs, string[] colors)
        {
            PlotterViewModel.SetChannelColors(plotName, channelIDs, colors);
        }

        public void AddVerticalLineAnnotation()
        {
            PlotterViewModel.AddVerticalLineAnnotation();
        }

        public UserControl GetPlotControlPanel()
        {
            return this.PlotterViewModel.GetPlotControlPanel();
        }

        public UserControl GetCustomChart(string plotName)
        {
            return PlotterViewModel.GetCustomChart(plotName);
        }

        public UserControl GetCustomPostChart(string plotName)
        {
            return this.PlotterViewModel.GetCustomPostChart(plotName);
        }

        public Control GetChartOverview(int channelId)
        {
            return PlotterViewModel.GetChartOverview(channelId);
        }

        public void ClearAllCustomChartData()
        {
            PlotterViewModel.ClearAllCustomChartData();
        }
        
        /// <summary>
        /// Replaces the view model: the old one drops its references and the full-screen handler is
        /// attached to the new one, so anything bound to PlotterViewModel must read the property
        /// again afterwards.
        /// </summary>
        public void Clear()
        {
            this.PlotterViewModel.ClearReferences();
            this.PlotterViewModel = new PlotterViewModel();
            PlotterViewModel.OnFullScreenEvent += PlotterViewModel_OnFullScreenEvent;
        }

        /// <summary>
        /// Reset model for next trial. File name and components list cleared here.
        /// SciChart component clears the rolling window and need clear on collection on pipeline level.
        /// </summary>
        public void CleanUp()
        {
            // Cleans up the shared default plot container.
            CleanUp(DelsysParameters.Instance.PlotterUserControlContainer);
        }

        public void CleanUp(Grid plotGrid)
        {
            // Components are cleared on the current view model before Clear discards it.
            PlotterViewModel.components.Clear();
            _plotCollections = null;
            _allPlotCollectionsViewModel?.Clear();
            _allPlotCollectionsViewModel = null;
            ClearAllCustomChartData();
            Clear();

            plotGrid.Children.Clear();

            // The flag is only flipped when configured, because setting the same value throws; an
            // unconfigured cleanup is logged instead.
            if (IsConfigured) IsConfigured = false;
            else
                DebugLog.Write("WARNING: Cleaned up unconfigured plotter.");
        }
#endregion

        /// <summary>
        /// Walks channels in component order with a running counter, so id is a flat index.
        /// Example: with components of 4 and 3 channels, id 5 returns the second component's
        /// channel at position 1. A negative id or one past the total gives null.
        /// </summary>
        public IPlotterChannel getChannelByID(int id)
        {
            int i = 0;
            foreach (IPlotterComponent comp in PlotterViewModel.components)
            {
                foreach (IPlotterChannel chan in comp.Channels)
                {
                    if (i == id)
                    {
                        return chan;
                    }
                    i++;
                }
            }
            return null;
        }

        /// <summary>
        /// Inverse of getChannelByID using reference equality; when the channel is not found, the
        /// total number of channels is returned.
        /// </summary>
        public int getChannelID(IPlotterChannel channel)
        {
            int i = 0;
            foreach (IPlotterComponent comp in PlotterViewModel.components)
            {
                foreach (IPlotterChannel chan in comp.Channels)
                {
                    if (chan == channel)
                    {
                        return i;
                    }
                    i++;
                }
            }
            return i;
        } 

        /// <summary>
        /// Retrieves simulated data from the single shpf of the trial then
        /// calls function to plot the collected shpf data. No additional
        /// functions should need implemented outside of changing window size.
        /// </summary>
        public async Task<bool> PlotShpf(string projectName, string subjectName, string day, string trialName)
        {
            var fileManager = DelsysParameters.Instance.ProjectInfo.DelsysFileSystemManager;
            var projectInfo = DelsysParameters.Instance.ProjectInfo;
            // Looks up files with the .shpf extension for that trial; anything other than exactly
            // one match returns false without touching the plots.
            var shpfPaths = fileManager.GetFiles(projectInfo, projectName, subjectName, day, trialName, ".shpf");
            
            if (shpfPaths.Length != 1) return false;
            var shpfPath = shpfPaths[0];

            // Components are read from the file first, then the private overload reconfigures the
            // plotter on the default container.
            return await PlotShpf(shpfPath, await GetPlotterComponents(shpfPath));
        }
        
        /// <summary>
        /// Loads a just-recorded file while keeping the live display choices: each live channel's
        /// DisplayChannel flag is copied to the file channel with the same sensor id and internal
        /// name before replotting into the current container.
        /// </summary>
        public async Task<bool> PlotShpfPostCollection(string shpfPath)
        {
            var components = await GetPlotterComponents(shpfPath);
            if (components == null) return false;

            // This has to happen before PlotShpf, because ConfigurePlotter inside it clears the
            // live components.
            foreach (var livePlotterComp in PlotterViewModel.components)
            {
                // First throws if the file has no component with this live component's sensor id.
                var postPlotterComp = components.First(comp => comp.SensorId == livePlotterComp.SensorId);
                foreach (var livePlotterChan in livePlotterComp.Channels)
                {
                    var postPlotterChan = postPlotterComp.Channels.FirstOrDefault(chan => chan.InternalName == livePlotterChan.InternalName);
                    // Channels missing from the file keep the flag they were loaded with.
                    if (postPlotterChan == null) continue;
                    postPlotterChan.DisplayChannel = livePlotterChan.DisplayChannel;
                }
            }

            return await PlotShpf(shpfPath, components, _currentPlotContainer);
        }

        /// <summary>
        /// Builds live plots for the configured components and places them in the current
        /// container; needs a prior ConfigurePlotter call.
        /// </summary>
        public void DefaultPlotConfiguration(int initialWindowSize = INITIAL_WINDOW_SIZE)
        {
            _plotCollections = CreatePlots(PlotterViewModel.components, initialWindowSize);
            _allPlotCollectionsViewModel = AddPlotsToView(plotId => GetCustomChart(plotId) as CustomStackedPlot, _plotCollections, _currentPlotContainer);
        }


#region RandomShit
        /// <summary>
        /// Keyboard shortcuts for the plot panel: F2, F3 and F4 call the live trace and layout
        /// commands, Ctrl+Z and Ctrl+Y undo and redo; each command gets a new object as its
        /// parameter.
        /// </summary>
        public void CustomPlotsControlPanel_KeyDown(object sender, KeyEventArgs e)
        {
            //test stuff
            if (e.Key.Equals(Key.F2))
            {
                object obj = new object();
                PlotterViewModel.OnLiveTrace(obj);
            }
            if (e.Key.Equals(Key.F3))
            {
                object obj = new object();
                PlotterViewModel.OnF3X1Command(obj);
            }
            if (e.Key.Equals(Key.F4))
            {
                object obj = new object();
                PlotterViewModel.OnF4X2Command(obj);
            }
            // Control is tested through the modifier flags, so other held modifiers still allow
            // the shortcut.
            if (e.Key.Equals(Key.Z) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                object obj = new object();
                PlotterViewModel.OnCtrlZUndoCommand(obj);
            }
            if (e.Key.Equals(Key.Y) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                object obj = new object();
                PlotterViewModel.OnCtrlYRedoCommand(obj);
            }
        }
#endregion
        
        /// <summary>
        /// A displayed channel joins the first grouping with the same ChannelType whose isSingle
        /// flag is false; otherwise it starts a new grouping. Because isSingle is true for types
        /// containing "EMG", each such channel stays alone. Example: types EMG, ACC, ACC, EMG give
        /// three groupings: EMG, ACC with two ids, EMG.
        /// </summary>
        private static void AddChannelToGroups(List<ChannelGrouping> groups, IPlotterChannel channel, int channelIndex)
        {
            if (groups.Count == 0)
            {
                groups.Add(CreateNewChannelGrouping(channelIndex, channel));
            }
            else
            {
                // Stays true until a matching grouping takes the channel, in which case no new
                // grouping is created.
                var channelAdded = true;
                foreach (var group in groups) {
                    if (channel.ChannelType == group.ChannelType && !group.isSingle)
                    {
                        group.AddChannelID(channelIndex);
                        channelAdded = false;
                        break;
                    }
                }
                if (channelAdded) groups.Add(CreateNewChannelGrouping(channelIndex, channel));
            }
        }
        
        /// <summary>
        /// Builds the collection view model for a grid: the Avanti collection goes in first, then
        /// each Maize collection in CreatePlots order; getPlotById decides whether live or post
        /// charts are fetched.
        /// </summary>
        private static AllPlotCollectionsViewModel AddPlotsToView(
            Func<string, CustomStackedPlot> getPlotById,
            List<PlotCollection> plotCollections, 
            Grid plotGrid)
        {
            var allPlotCollections = new AllPlotCollectionsViewModel(plotGrid);

            // Add all avanti plot collections
            var aPlotCollections = plotCollections.Where(collection => collection.Type == PlotCollectionType.Avanti).ToList();
            var aPlotCollectionViewModels = GetPlotCollectionViewModels(
                getPlotById,
                numPlots => new AvantiPlotCollectionViewModel(numPlots),
                aPlotCollections);

            // More than one Avanti collection is rejected before anything is added to the grid
            // view model.
            if (aPlotCollectionViewModels.Count > 1) throw new Exception("Multiple (>1) avanti plot collections detected, at most only one collection is supported.");
            
            foreach (var avantiCollection in aPlotCollectionViewModels) {
                allPlotCollections.AddPlotCollection(avantiCollection);
            }

            // Add all maize plot collections
            var mPlotCollections = plotCollections.Where(collection => collection.Type == PlotCollectionType.Maize).ToList();
            var mPlotCollectionViewModels = GetPlotCollectionViewModels(
                getPlotById,
                numPlots => new MaizePlotCollectionViewModel(numPlots),
                mPlotCollections);

            foreach (var maizeCollection in mPlotCollectionViewModels) {
                allPlotCollections.AddPlotCollection(maizeCollection);
            }

            return allPlotCollections;
        }
        
        /// <summary>
        /// Creates a plot per active component, fills it with charts and returns the plot-id
        /// collections. channelIndex advances over every channel, shown or hidden, so ids match
        /// getChannelByID; componentIndex advances only for plotted components, so plot ids have no
        /// gaps. Example: component A with 3 hidden channels and component B with 2 shown channels
        /// yield plot "0" holding channels 3 and 4.
        /// </summary>
        private List<PlotCollection> CreatePlots(List<IPlotterComponent> components, int initialWindowSize)
        {
            var result = new List<PlotCollection>();
            var aPlotCollection = new PlotCollection(PlotCollectionType.Avanti);
            var componentIndex = 0;
            var channelIndex = 0;
            var maizeIndex = 0;
            
            foreach (var component in components)
            {
                // Skip this component if it isn't active
                if (component.Channels.All(chan => !chan.DisplayChannel)) {
                    // Hidden components still use up their channel ids.
                    channelIndex += component.Channels.Count;
                    continue;
                }
                
                // Special case: this is a maize component with 16 channels
                if (component.Type == 29 && component.Channels.Count == 16)
                {
                    // Each type 29 component with 16 channels gets its own Maize collection of up
                    // to four plots, one per row of four channels.
                    var mPlotCollection = new PlotCollection(PlotCollectionType.Maize);
                    
                    var chansPerRow = 4;
                    // Rows are visited last to first, so plot ids enter the collection as "n-4",
                    // "n-3", "n-2", "n-1"; a row with no displayed channel gets no plot.
                    for (var i = chansPerRow - 1; i >= 0; i--)
                    {
                        var plotName = $"{componentIndex}-{i + 1}";
                        var numCharts = 0;

                        for (var j = 0; j < chansPerRow; j++)
                        {
                            // Row i holds channels i*4 to i*4+3; this pass only counts how many
                            // charts the row's plot needs.
                            var channelRow = i * chansPerRow + j;
                            if (component.Channels[channelRow].DisplayChannel) numCharts++;
                        }
                        
                        if (numCharts == 0) continue;
                        
                        mPlotCollection.PlotIds.Add(plotName);
                        
                        CreateCustomPlot(plotName, component.Name, initialWindowSize);
                        SetNumberofCharts(plotName, numCharts);
                    }
                    
                    // Second pass fills the same rows; a row skipped above has no shown channel,
                    // so no apply call reaches a plot that was never created.
                    for (var i = 0; i < chansPerRow; i++)
                    {
                        var plotName = $"{componentIndex}-{i + 1}";
                        var numCharts = 0;
                        
                        for (var j = 0; j < chansPerRow; j++)
                        {
                            // Odd rows are read in reverse, giving a serpentine order. Example:
                            // row 1 visits channels 7, 6, 5, 4, while row 2 visits 8, 9, 10, 11.
                            var channelRow = i * chansPerRow + (i % 2 == 1 ? chansPerRow  - 1 - j : j);

                            if (component.Channels[channelRow].DisplayChannel) {
                                var channelId = channelIndex + channelRow;
                                // numCharts here counts the hidden channels seen so far in the
                                // row, so shown channels pack into consecutive chart slots.
                                // Example: in row 0 with channel 1 hidden, channel 2 (j = 2) lands
                                // in chart 1.
                                ApplyChanneltoChart(plotName, j - numCharts, channelId);
                                // The colour follows the position j in the row, not the packed
                                // chart slot.
                                ApplyColortoChannel(plotName, channelId, emgColors[j]);
                            }
                            else
                            {
                                numCharts++;
                            }
                        }
                    }
                    
                    // The whole block of 16 ids is used up, hidden channels included.
                    channelIndex += 16;
                    maizeIndex++;
                    result.Add(mPlotCollection);
                    componentIndex++;
                    continue;
                }
                
                // Any other active component becomes one plot in the shared Avanti collection,
                // with its id equal to componentIndex.
                aPlotCollection.PlotIds.Add(componentIndex.ToString());
                CreateCustomPlot(componentIndex.ToString(), component.Name, initialWindowSize);

                #region groupChannels
                var groups = new List<ChannelGrouping>();
                var channelsAdded = 0;
                foreach (var channel in component.Channels)
                {
                    if (!channel.DisplayChannel)
                    {
                        // Hidden channels are not grouped but still take an id.
                        channelIndex++;
                        continue;
                    }

                    var initSize = groups.Count;
                    AddChannelToGroups(groups, channel, channelIndex);
                    if (groups.Count > initSize) channelsAdded++;
                    
                    channelIndex++;
                }
                #endregion groupChannels

                #region createChannelsChartsCombos
                // Each grouping becomes one chart of this component's plot.
                CreateChartsForChannels(groups, componentIndex);
                #endregion createChannelsChartsCombos

                componentIndex++;
            }

            // Add a plot collection that only has avanti plot ids, ignore if empty
            if (aPlotCollection.PlotIds.Count != 0) result.Add(aPlotCollection);
            
            return result;
        }
        
        /// <summary>
        /// Collects channel ids that will share one chart. IsSingle reflects how many ids were
        /// added and drives chart colouring, while isSingle is fixed at construction and only stops
        /// AddChannelToGroups from adding more ids.
        /// </summary>
        private class ChannelGrouping
        {
            public ChannelGrouping(string channelType) 
            {
                ChannelType = channelType;
                channelIDs = new List<int>();
                // Any type string containing "EMG" keeps its grouping to one channel.
                isSingle = channelType.Contains("EMG");
            }
            
            public string ChannelType { get; }
            public List<int> channelIDs;
            public bool IsSingle => channelIDs.Count == 1;
            public bool isSingle;

            /// <summary>
            /// Add channel of the same type to grouping, determines whether or not it is its own single chart or combined chart
            /// </summary>
            /// <param name="id"> Channel index that's added to chart </param>
            public void AddChannelID(int id)
            {
                channelIDs.Add(id);
            }
        }
        
        private static List<IPlotterComponent> ConvertToPlotterComponents(List<SensorTaltarexRf> components)
        {
            var plotterComponents = new List<IPlotterComponent>();
            foreach (var component in components)
            {
                plotterComponents.Add(new PlotterTaltarexComponent(component));
            }
            return plotterComponents;
        }
        
        /// <summary>
        /// This does the logic to combine channels into single charts or grouped charts.
        /// </summary>
        private void CreateChartsForChannels(List<ChannelGrouping> groups, int componentIndex)
        {
            // One chart per grouping, in grouping order, with chartIndex advancing once per
            // grouping. Example: groupings EMG [0] and a three-id group [1,2,3] give chart 0 with
            // channel 0 in emgColors[0] and chart 1 with channels 1 to 3 in triAxialColors.
            SetNumberofCharts(componentIndex.ToString(), groups.Count);
            // create each chart using the defined channel groupings
            var chartIndex = 0;
            foreach (var p in groups)
            {
                // Hard-coded, specific to our channel groupings.
                // Priority:
                // 1. Single Channels
                // 2. Defined groupings of channels (Accel, Gyro, etc.)
                // 3. Random groupings
                if (p.IsSingle)
                {
                    ApplyChanneltoChart(componentIndex.ToString(), chartIndex, p.channelIDs[0]);
                    // A lone channel takes the EMG colour at its own chart index.
                    ApplyColortoChannel(componentIndex.ToString(), p.channelIDs[0], emgColors[chartIndex++]);
                }
                else
                {
                    // Everything else
                    ApplyChannelstoChart(componentIndex.ToString(), chartIndex++, p.channelIDs.ToArray());
                    // chartIndex has already advanced here, so colour choices below see the next
                    // chart's index.
                    if (p.channelIDs.Count == 3)
                    {
                        ApplyColorstoChannels(componentIndex.ToString(), p.channelIDs.ToArray(), this.triAxialColors);
                    }
                    else if (p.channelIDs.Count == 5)
                    {
                        // A five-channel group uses four fixed colours plus the next EMG colour.
                        ApplyColorstoChannels(componentIndex.ToString(), p.channelIDs.ToArray(),
                            new string[] {"#ff0000", "#00ff00", "#0000ff", "#ffffff", emgColors[chartIndex]});
                    }
                    // Production Case
                    else if (p.channelIDs.Count <= emgColors.Length)
                    {
                        // Groups of other sizes take the first emgColors entries in order; a group
                        // longer than emgColors gets no colours here.
                        ApplyColorstoChannels(componentIndex.ToString(), p.channelIDs.ToArray(),
                            emgColors.Take(p.channelIDs.Count).ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Starts a grouping with this channel's type and id.
        /// </summary>
        private static ChannelGrouping CreateNewChannelGrouping(int channelIndex, IPlotterChannel channel)
        {
            var cg = new ChannelGrouping(channel.ChannelType);
            cg.AddChannelID(channelIndex);
            return cg;
        }
        
        /// <summary>
        /// Each simulated component is added unchanged as an IPlotterComponent.
        /// </summary>
        private static List<IPlotterComponent> ConvertToPlotterComponents(List<SimulatedComponent> components)
        {
            var plotterComponents = new List<IPlotterComponent>();
            foreach (IPlotterComponent component in components) {
                plotterComponents.Add(component);
            }
            return plotterComponents;
        }
        
        /// <summary>
        /// Reader for shpf version 4 and later: one component per shpf sensor, ordered by sensor
        /// number, with mode text from the sensor's configuration; each channel's constants become
        /// its dataset of doubles.
        /// </summary>
        private static List<SimulatedComponent> GetSimulatedComponentsV4(Pipeline simPipeline)
        {
            List<SimulatedComponent> components = new List<SimulatedComponent>();
            foreach (var sensor in simPipeline.TaltarexSimulatedManager.ComponentsShpf.OrderBy(sensor => sensor.number).ToList())
            {
                // Mode and number are passed as 0; Mode is then set from the configuration on the
                // next line.
                SimulatedComponent component = new SimulatedComponent(sensor.name, sensor.sid, sensor.type, 0, 0);
                component.Mode = sensor.Configuration.GetModeString(sensor.mode);
                components.Add(component);
                
                foreach (var channel in sensor.SimChannels)
                {
                    var dataset = new List<double>();
                    for (int i = 0; i < channel.GetConstants().Count; i++)
                    {
                        dataset.Add((double)channel.GetConstants()[i]);
                    }
                    // Channels of type 29 components are built with the extra true argument.
                    if (component.Type == 29)
                    {
                        component.Channels.Add(new SimulatedChannel
                        (channel, dataset, true));
                    }
                    else
                    {
                        component.Channels.Add(new SimulatedChannel
                        (channel, dataset));
                    }
                }
            }
            return components;
        }

        /// <summary>
        /// Reader for shpf files older than version 4: channels are regrouped by their own
        /// SensorId, so several shpf entries can feed one component. A component takes its name,
        /// type, mode and number from the entry whose channel first brought in its sensor id.
        /// </summary>
        public List<SimulatedComponent> GetSimulatedComponents(Pipeline simPipeline)
        {
            List<SimulatedComponent> components = new List<SimulatedComponent>();
            for (int i = 0; i < simPipeline.TaltarexSimulatedManager.ComponentsShpf.Count; i++)
            {
                for (int k = 0; k < simPipeline.TaltarexSimulatedManager.ComponentsShpf[i].SimChannels.Count; k++)
                {
                    SimulatedComponent component = null;
                    // Components are unique by SensorId, so this finds at most one match.
                    for (int j = 0; j < components.Count; j++)
                    {
                        if (components[j].SensorId == simPipeline.TaltarexSimulatedManager.ComponentsShpf[i].SimChannels[k].SensorId)
                        {
                            component = components[j];
                        }
                    }
                    if (component == null)
                    {
                        component = new SimulatedComponent(simPipeline.TaltarexSimulatedManager.ComponentsShpf[i].name, simPipeline.TaltarexSimulatedManager.ComponentsShpf[i].SimChannels[k].SensorId, simPipeline.TaltarexSimulatedManager.ComponentsShpf[i].type, simPipeline.TaltarexSimulatedManager.ComponentsShpf[i].mode, simPipeline.TaltarexSimulatedManager.ComponentsShpf[i].number);
                        components.Add(component);
                    }
                    var dataset = new List<double>();
                    for (int i1 = 0; i1 < simPipeline.TaltarexSimulatedManager.ComponentsShpf[i].SimChannels[k].GetConstants().Count; i1++)
                    {
                        dataset.Add((double)simPipeline.TaltarexSimulatedManager.ComponentsShpf[i].SimChannels[k].GetConstants()[i1]);
                    }
                    component.Channels.Add(new SimulatedChannel
                    (simPipeline.TaltarexSimulatedManager.ComponentsShpf[i].SimChannels[k], dataset));
                    // Once a component reaches nine channels its Type becomes 29; CreatePlots
                    // still uses the Maize layout only when the component ends with exactly 16
                    // channels.
                    if (component.Channels.Count >= 9)
                    {
                        component.Type = 29;
                    }
                }
            }

            return components;
        }

        /// <summary>
        /// Loads a simulated data source, takes the newest pipeline and swaps its shpf sensors for
        /// those in shpfPath, then removes it from the controller while returning it for reading;
        /// returns null when the source fails to load.
        /// </summary>
        private static Pipeline GetSimulatedPipeline(string shpfPath)
        {
            if (!MasterBridge.Instance.LoadDataSource(SourceType.Simulated)) return null;
            // The pipeline just loaded is taken to be the last entry.
            int index = PipelineController.Instance.PipelineIds.Count - 1;
            Pipeline simulatedPipeline = PipelineController.Instance.PipelineIds[index];

            // Reset the shpf simulated sensors
            foreach (var shpfSensor in simulatedPipeline.TaltarexSimulatedManager.ComponentsShpf)
            {
                simulatedPipeline.TaltarexSimulatedManager.RemoveComponent(shpfSensor);
            }
            // Grab the new shpf simulated sensors
            try
            {
                simulatedPipeline.TaltarexSimulatedManager.AddShpfSensor(shpfPath);
            }
            catch
            {
                // On a failed read the pipeline is removed before the exception propagates, so no
                // half-loaded pipeline stays registered.
                PipelineController.Instance.RemovePipeline(index);
                throw;
            }

            // Remove the pipeline
            PipelineController.Instance.RemovePipeline(index);
            // The removed pipeline is still read afterwards by GetPlotterComponents.
            return simulatedPipeline;
        }
        
        /// <summary>
        /// Switches to _2DPlot mode, hands the whole dataset to the view model, then rebuilds the
        /// grid with post charts for the given collections.
        /// </summary>
        private void EnterPostMode(List<double>[] data, List<PlotCollection> plotCollections)
        {
            SetPlotMode(3);
            PlotterViewModel.EnterPostMode(data);

            _currentPlotContainer.Children.Clear();
            _allPlotCollectionsViewModel = AddPlotsToView(id => GetCustomPostChart(id) as CustomStackedPlot,
                plotCollections, _currentPlotContainer);
        }

        private static string GetActiveChannels(string modeString)
        {
            // Split the SensorMode string and extract the channels
            string[] modes = modeString.Split(", ");
            foreach (var mode in modes)
            {
                if (mode.StartsWith("ch") || mode.StartsWith("Ch"))
                {
                    // Chop and put into sorted order
                    string setup = mode.Substring(2, mode.Length - 2);
                    return setup switch
                    {
                        "1,2,3,6,7,8,9,10,11" => "9TopR",
                        "2,3,4,5,6,7,10,11,12" => "9BottomR",
                        "6,7,8,9,10,11,14,15,16" => "9TopL",
                        "5,6,7,10,11,12,13,14,15" => "9BottomL",
                        "1-8" => "8R",
                        "5-12" => "8M",
                        "9-16" => "8L",
                        "1-4" => "4R",
                        "5-8" => "4MR",
                        "9-12" => "4ML",
                        "13-16" => "4L",
                        null => "",
                        _ => setup
                    };
                }
            }
            return "auto";
        }

        /// <summary>
        /// For each collection, fetches its plots by id in PlotIds order and builds a collection
        /// view model sized to its plot count; a plot that is not a CustomStackedPlot arrives as
        /// null through the callers' as cast.
        /// </summary>
        private static List<T> GetPlotCollectionViewModels<T>(
            Func<string, CustomStackedPlot> getPlotById,
            Func<int, T> getNewCollectionViewModel,
            List<PlotCollection> plotCollections) where T : PlotCollectionViewModel {
            var result = new List<T>();
            foreach (var collection in plotCollections) {
                var plots = new List<CustomStackedPlot>();
                foreach (var plotId in collection.PlotIds) {
                    plots.Add(getPlotById(plotId));
                }

                var newCollectionViewModel = getNewCollectionViewModel(collection.PlotIds.Count);
                newCollectionViewModel.SetPlots(plots);
                result.Add(newCollectionViewModel);
            }

            return result;
        }
        
        private class PlotCollection
        {
            public PlotCollection(PlotCollectionType type)
            {
                PlotIds = new List<string>();
                Type = type;
            }
            
            public List<string> PlotIds { get; set; }
            public PlotCollectionType Type { get; }
        }

        private enum PlotCollectionType
        {
            Avanti,
            Maize
        }

        /// <summary>
        /// Converts packets into one list per channel, zeroing samples flagged as lost. Example:
        /// Data [1.5, 2.0, 3.0] with IsLostData [false, true, false] becomes [1.5, 0, 3.0]. Packets
        /// with no lost samples pass their Data list through unchanged.
        /// </summary>
        private static List<double>[] ParseSensorData(TransformData[] packetData)
        {
            var output = new List<double>[packetData.Length];

            for (var i = 0; i < packetData.Length; i++)
            {
                if (packetData[i].IsLostData.Contains(true))
                {
                    var packetMask = new List<double>();
                    // IsLostData is indexed in step with Data, so it must be at least as long.
                    for (var j = 0; j < packetData[i].Data.Count; j++)
                    {
                        if (packetData[i].IsLostData[j])
                        {
                            packetMask.Add(0);
                        }
                        else
                        {
                            packetMask.Add(packetData[i].Data[j]);
                        }
                    }

                    output[i] = packetMask;
                }
                else
                {
                    output[i] = packetData[i].Data;
                }
            }

            return output;
        }
        
        private async Task<bool> PlotShpf(
            string shpfPath,
            List<IPlotterComponent> plotterComponents,
            int initialWindowSize = INITIAL_WINDOW_SIZE) {
            // Plots into the shared default container.
            return await PlotShpf(shpfPath, plotterComponents, DelsysParameters.Instance.PlotterUserControlContainer, initialWindowSize);
        }
        
        private async Task<bool> PlotShpf(
            string shpfPath,
            List<IPlotterComponent> plotterComponents,
            Grid plotGrid,
            int initialWindowSize = INITIAL_WINDOW_SIZE)
        {
            // The grid is emptied even when the file check below fails.
            plotGrid?.Children.Clear();
            if (!File.Exists(shpfPath) || plotterComponents == null) return false;
            // The file data is read on a background thread while configuration and plot creation
            // go on in the calling thread.
            var shpfData = Task.Run(() => MasterBridge.Instance.GetShpfFileData(shpfPath, true));
            // ConfigurePlotter leaves Mode live; EnterPostMode switches it afterwards.
            ConfigurePlotter(plotterComponents, plotGrid);
            
            _plotCollections = CreatePlots(plotterComponents, initialWindowSize);
            // Awaiting here joins the background read before post mode starts.
            EnterPostMode(await shpfData, _plotCollections);
            return true;
        }

        /// <summary>
        /// Returns null for a missing file or a simulated source that will not load; otherwise it
        /// picks the component reader by shpf version and runs it on a background thread.
        /// </summary>
        private async Task<List<IPlotterComponent>> GetPlotterComponents(string shpfPath)
        {
            if (!File.Exists(shpfPath)) return null;
            var simPipeline = GetSimulatedPipeline(shpfPath);
            if (simPipeline == null) return null;

            List<SimulatedComponent> simulatedComponents;
            if (simPipeline.TaltarexSimulatedManager.GetShpfVersion() < 4)
            {
                 simulatedComponents = await Task.Run(() => GetSimulatedComponents(simPipeline));
            }
            else
            {
                simulatedComponents = await Task.Run(() => GetSimulatedComponentsV4(simPipeline));
            }

            return ConvertToPlotterComponents(simulatedComponents);
        }
    }
}
