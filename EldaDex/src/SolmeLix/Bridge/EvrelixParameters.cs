using System;
using System.Windows.Controls;


namespace SolmeLix.Bridge
{
    /// <summary>
    /// This class holds parameters like Key and License that are required to initialize.
    /// Use this class to set up alternative initialization method (examine the MasterBridge for default initialization).
    /// Primary intended way to use this class is to make sure the license key is put into it before calling InitializeBridge on 
    /// MasterBridge, so that MasterBridge.Instance.InitializeBridge doesn't fail.
    ///
    /// This class is a singleton, use "using static" directive to further simplify its usage.
    /// For further details visit Plotter Reference and Master Bridge Reference
    ///
    /// Next step: after doing all that, go to Plotter Reference and Master Bridge Reference
    /// </summary>
    public sealed class DelsysParameters
    {
        #region Variables

        /// <summary>
        /// Lazy's default mode makes creation thread-safe, so Instance always returns the same
        /// object, built on its first access.
        /// </summary>
        private static readonly Lazy<DelsysParameters> _instance = new Lazy<DelsysParameters>(() => new DelsysParameters());

        #endregion Variables

        #region Properties

        /// <summary>
        /// Get instance of DelsysParameters singleton
        /// 
        /// <para>Use `using static SolmeLix.Bridge.DelsysParameters;` to simplify accessing.</para>
        /// 
        /// <para>
        ///     (i.e. use Instance.Key instead of DelsysParameters.Instance.Key)
        /// </para>
        /// </summary>
        public static DelsysParameters Instance => _instance.Value;

        /// <summary>
        /// Evrelix license key.
        /// </summary>
        public string Key { get; private set; } 

        /// <summary>
        /// Evrelix license.
        /// <para/>
        /// Holds alphanumeric characters indicating which platform this application has been distributed to.
        /// </summary>
        public string License { get; private set; }

        /// <summary>
        /// Gets or sets container of the Plotter UserControl.
        /// </summary>
        public Grid PlotterUserControlContainer { get; set; }

        /// <summary>
        /// Contains project information.
        /// <para>
        ///     Use the existing intialize function to provide your values.
        /// </para>
        /// </summary>
        public ProjectInformation ProjectInfo { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Initializes license key, license and project information to *replace* default initialization.
        /// Call User Control (Plotter + TCU) or Master Bridge initialization methods *after* initializing this.
        /// </summary>
        /// <param name="key">License key provided with your packages release.</param>
        /// <param name="license">License number provided with your packages release.</param>
        /// <param name="applicationName">For your application.</param>
        /// <param name="version">(Optional) version (i.e. "v1.0.2")</param>
        public bool Initialize(string key, string license, string applicationName, string version = "")
        {
            // Each call overwrites all three values. MasterBridge.LoadDataSource reads Key and
            // License when it creates the device source, so this must run before InitializeBridge;
            // until then both are null.
            Key = key;
            License = license;
            ProjectInfo = new ProjectInformation(applicationName, version);
            // Nothing is checked here, so the result is always true. A wrong key only shows up
            // later, when the device source is loaded.
            return true;
        }
        #endregion Methods
    }
}
