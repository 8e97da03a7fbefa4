/*
 * Tests of the app's view models, services and file-system classes, run against the simulated SDK:
 * the licence gate, project and subject folders in a temporary root, numeric string ordering,
 * command enabling by application state, overlay stacking, and a settings tab built from a
 * pipeline's DataSourceInfo. Each test builds its own objects; only the second changes process
 * state (XDG_CONFIG_HOME and a temporary folder), and it puts the variable back and deletes the
 * folder at its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using SolmeLix.Pipelines;
using SolmeLix.Bridge;
using Plot_and_Store.Model;
using Plot_and_Store.Service;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel;
using Plot_and_Store.ViewModel.FileSystem;
using Plot_and_Store.ViewModel.FileSystem.FileSystemInterface;
using Plot_and_Store.ViewModel.FileSystem.Validation;
using Plot_and_Store.ViewModel.Licensing;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Overlay.OverlayContent;
using Plot_and_Store.ViewModel.Settings.TaltarexSystems;
using Xunit;

namespace TaltarexDiscover.Tests
{
    public class AppTests
    {
        [Fact]
        public void LicenceGateRefusesCheckLoginAndTrial()
        {
            // All three licence paths are expected to refuse: the check returns false, and login
            // and trial report through ErrorText with a fixed prefix.
            Assert.False(new DelsysLicenseManager().CheckLicense());

            var login = new UserLoginControlViewModel { Email = "user@example.com", Password = "secret" };
            login.LoginCommand.Execute(null);
            Assert.StartsWith("Login refused", login.ErrorText);

            var trial = new StartTrialControlViewModel { Email = "user@example.com" };
            trial.StartTrialCommand.Execute(null);
            Assert.StartsWith("Trial refused", trial.ErrorText);
        }

        /// <summary>
        /// Folder names are read back by splitting on '\' (the program targets Windows), so only
        /// counts are compared here; delete goes to the Windows recycle bin and is not run here.
        /// </summary>
        [Fact]
        public void ProjectAndSubjectRepositoriesListAddAndRenameFolders()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var configHome = System.Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // The previous value, possibly null, is kept so that the variable can be restored
            // before the root is deleted; setting it back to null removes it.
            System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);
            var parameters = DelsysParameters.Instance;
            parameters.Initialize("key", "licence", "AppTests");
            parameters.ProjectInfo.CustomDelsysFileSystemLocation = root;
            var validator = new FileSystemItemValidator();
            var projects = new FileSystemItemRepository(new ProjectFileSystemInterface(parameters), validator, "Project");
            var subjects = new FileSystemItemRepository(new SubjectFileSystemInterface(parameters, () => "Walk"), validator, "Subject");

            // One project is listed before any Add, so after adding Walk the count is two.
            Assert.Single(projects.GetItems());
            // A name containing '/' is refused, and the error starts with the label given as the
            // repository's third argument.
            Assert.False(projects.Add("Walk/Run", out string error));
            Assert.StartsWith("Project: ", error);
            Assert.True(projects.Add("Walk", out _));
            Assert.Equal(2, projects.GetItems().Count);
            Assert.True(subjects.Add("Ann", out _));
            Assert.True(subjects.Rename("Ann", "Bea", out _));
            // Subjects live under the root, then the name passed to Initialize, then the project
            // returned by the delegate ("Walk").
            Assert.True(Directory.Exists(Path.Combine(root, "AppTests", "Walk", "Bea")));
            // The root folder's write-access probe leaves a "test" folder of the user's alone.
            Directory.CreateDirectory(Path.Combine(root, "test", "notes"));
            var probe = typeof(ProjectSubjectSelectorViewModel).GetMethod("CheckDirectoryAccess", BindingFlags.NonPublic | BindingFlags.Instance);
            // The private probe is called by reflection on an uninitialized instance, so no
            // constructor runs and the probe may rely only on its path argument.
            Assert.True((bool)probe.Invoke(RuntimeHelpers.GetUninitializedObject(typeof(ProjectSubjectSelectorViewModel)), new object[] { root }));
            Assert.True(Directory.Exists(Path.Combine(root, "test", "notes")));
            System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            Directory.Delete(root, true);
        }

        [Fact]
        public void NumericStringComparerOrdersTrialsByNumberAndDaysNewestFirst()
        {
            var comparer = new NumericStringComparer();
            // With the flag false, digit runs compare as numbers, so 2 sorts before 10, where a
            // character comparison would put "1" first.
            Assert.True(comparer.Compare("Trial_2", "Trial_10", false) < 0);
            // With the flag true, the earlier day compares greater, so the newest days sort first.
            Assert.True(comparer.Compare("2024-03-02", "2024-10-01", true) > 0);
        }

        [Fact]
        public void StreamingServicePreviewsOnlyWhenNothingStreamsAndTheSensorListIsIdle()
        {
            var state = new ApplicationStateViewModel();
            // Three dependencies are null; the CanExecute checks below read only the state object.
            var service = new SolmeLixService(state, null, null, null, new OverlayViewModel(), new StreamingInfoModel());
            Assert.True(service.SignalPreviewCommand.CanExecute(null));

            // Armed for a trigger, preview is off but start/stop stays available.
            state.State = ApplicationState.TriggerArmed;
            Assert.False(service.SignalPreviewCommand.CanExecute(null));
            Assert.True(service.StartStopCommand.CanExecute(null));

            state.State = ApplicationState.Shpf;
            Assert.False(service.StartStopCommand.CanExecute(null));

            // A busy sensor list blocks both commands in PostStream, yet start/stop is allowed in
            // Preview even while the list is busy.
            state.State = ApplicationState.PostStream;
            state.IsSensorListIdle = false;
            Assert.False(service.SignalPreviewCommand.CanExecute(null));
            Assert.False(service.StartStopCommand.CanExecute(null));
            state.State = ApplicationState.Preview;
            Assert.True(service.StartStopCommand.CanExecute(null));

            var requeried = 0;
            service.SignalPreviewCommand.CanExecuteChanged += (sender, e) => requeried++;
            state.State = ApplicationState.Idle;
            state.IsSensorListIdle = true;
            // Each of the two property changes raises CanExecuteChanged once.
            Assert.Equal(2, requeried);
            Assert.True(service.SignalPreviewCommand.CanExecute(null));
        }

        [Fact]
        public void OverlayShowsTheNewestContentUntilThatContentAsksToClose()
        {
            var overlay = new OverlayViewModel();
            var first = new Content();
            var second = new Content();
            overlay.Show(first);
            overlay.Show(second);
            // Closing the older content leaves the newer one shown.
            first.Close();
            Assert.Same(second, overlay.Content);
            second.Close();
            Assert.False(overlay.IsVisible);
        }

        [Fact]
        public void SettingsShowADongleThatReportsNoFirmware()
        {
            // A simulated pipeline starts with an empty DataSourceInfo, so the added entry is the
            // only one; it has a "Dongle ID" and no "Firmware Version", and the tab is expected to
            // name a dongle system and leave the firmware null.
            var pipeline = new Pipeline(SourceType.Simulated);
            pipeline.DataSourceInfo.Add(new Dictionary<string, string> { { "Dongle ID", "77" } });
            var tab = new TaltarexSystemTabViewModel(pipeline);
            Assert.Equal("Taltarex Lite Dongle", tab.SystemName);
            Assert.Null(tab.FirmwareVersion);
        }

        private class Content : IOverlayContent
        {
            public event EventHandler CloseRequested;

            /// <summary>
            /// Raising CloseRequested is how the content asks the overlay to close it.
            /// </summary>
            public void Close() => CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
