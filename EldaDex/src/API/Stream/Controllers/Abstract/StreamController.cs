using SolmeLix.Events;
using System;
using System.Threading.Tasks;

namespace EldaDex.API.Stream.Controllers.Abstract
{
    /// <summary>
    /// Base for stream controllers. The expected order is configure, start or timed start, stop,
    /// then disarm. IsDisarmed decides whether RfPipelineController may swap the controller.
    /// </summary>
    internal abstract class StreamController
    {
        /// <summary>
        /// Represents pipeline state.
        /// </summary>
        public bool IsDisarmed { get; protected set; } = true;

        /// <summary>
        /// Starts disarmed, so a newly created controller can always be replaced.
        /// </summary>
        protected StreamController() { }

        /// <summary>
        /// Triggers configuration of streaming object controller.
        /// </summary>
        /// <param name="startTrigger"></param>
        /// <param name="stopTrigger"></param>
        public abstract Task ConfigureAsync(bool startTrigger, bool stopTrigger);

        /// <summary>
        /// Begins collection, but stops after a set amount of time and a given delay.
        /// </summary>
        /// <param name="dataReadyEventHandler"></param>
        /// <param name="collectionLength">
        /// Amount of seconds to collect.
        /// </param>
        /// <param name="delayLength">
        /// Amount of seconds of delay before collection.
        /// </param>
        public abstract Task<bool> StartTimedAsync(EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler, int collectionLength, int delayLength);

        /// <summary>
        /// Begins collection.
        /// </summary>
        /// <param name="dataReadyEventHandler"></param>
        public abstract Task<bool> StartAsync(EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler);

        /// <summary>
        /// Stops streaming. 
        /// </summary>
        public abstract Task<bool> StopAsync();
        
        /// <summary>
        /// Disarms pipeline.
        /// </summary>
        public abstract Task DisarmAsync();
    }
}
