// Stand-in for the device SDK: the scripting entry point.
using System;
using SolmeLix.Pipelines;

namespace Aero
{
    /// <summary>
    /// Key check and SHPF loading for scripted use.
    /// </summary>
    public class AeroPy
    {
        /// <summary>
        /// The stand-in holds no valid key, so every key and licence is refused.
        /// </summary>
        public bool ValidateBase(string key, string license, string baseType)
        {
            return false;
        }

        /// <summary>
        /// Would append a replay pipeline for the file once the base was validated (tests create
        /// one directly with new Pipeline(shpfPath)); no key validates here, so loading throws.
        /// </summary>
        public void LoadSensorFromShpf(string shpfPath)
        {
            // ValidateBase never succeeds here, so no replay pipeline is added.
            throw new InvalidOperationException("The base was not validated: no valid key or licence.");
        }
    }
}
