using SolmeLix.Pipelines;
using EldaDex.API.Stream.Controllers.Abstract;
using EldaDex.Utility;
using System;
using System.Threading.Tasks;
using EldaDex.API.EventArguments;

namespace EldaDex.API.Stream.Configuration.Abstract
{
    /// <summary>
    /// Abstract class for streaming configuration, used on
    /// api-level to initialize and configure a 
    /// <see cref="StreamController"/>.
    /// </summary>
    public abstract class StreamConfiguration
    {
        /// <summary>
        /// Derivatives must implement a method to return proper 
        /// <see cref="StreamController"/> type
        /// <paramref name="pipeline">
        /// Initializing controller's <see cref="Pipeline"/>.
        /// </paramref>
        /// <paramref name="modules">
        /// Initializing controller's <see cref="ModuleCollection"/>.
        /// </paramref>
        /// <paramref name="addChannel">
        /// An action to trigger an anonymous delegate for user component
        /// control insertion.
        /// </paramref>
        /// </summary>
        internal abstract Task<StreamController> GetStreamControllerAsync(Pipeline pipeline, ModuleCollection modules, Action<ChannelAddedEventArgs> addChannel);
    
        /// <summary>
        /// Protected constructor.
        /// </summary>
        protected StreamConfiguration() { }
    }
}
