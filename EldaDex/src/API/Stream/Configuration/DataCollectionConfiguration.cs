using SolmeLix.Pipelines;
using EldaDex.API.EventArguments;
using EldaDex.API.Stream.Configuration.Abstract;
using EldaDex.API.Stream.Controllers;
using EldaDex.API.Stream.Controllers.Abstract;
using EldaDex.Utility;
using System;
using System.Threading.Tasks;

namespace EldaDex.API.Stream.Configuration
{
    /// <summary>
    /// Wrapper class to interact with object-level <see cref="DataCollectionController"/>.
    /// </summary>
    /// <remarks>
    /// This is not meant to be consumed by other objects, but rather a technical
    /// necessity to keep the initializing API code in parallel to the
    /// method signature respresentation.
    /// </remarks>
    public class DataCollectionConfiguration : StreamConfiguration
    {
        /// <summary>
        /// Instantiates a new <see cref="DataCollectionConfiguration"/>.
        /// </summary>
        public DataCollectionConfiguration() { }

        /// <summary>
        /// Returns a new <see cref="DataCollectionController"/>.
        /// </summary>
        /// <param name="pipeline"></param>
        /// <param name="modules"></param>
        /// <param name="addChannel"></param>
        /// <returns></returns>
        internal override async Task<StreamController> GetStreamControllerAsync(Pipeline pipeline, ModuleCollection modules, Action<ChannelAddedEventArgs> addChannel)
        {
            // Nothing is awaited; the method is async only to match the abstract signature.
            await Task.CompletedTask;

            // A new controller is returned on every call, so preview state and the handler do not
            // carry over; RfPipelineController copies the preview flag afterwards.
            return new DataCollectionController(pipeline, modules, addChannel);
        }
    }
}
