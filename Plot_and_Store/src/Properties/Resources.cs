/*
 * Holds each library's licence note as a compile-time constant: the library name, a blank line
 * from the two newlines, then the licence it is used under.
 */
namespace Plot_and_Store.Properties
{
    /// <summary>
    /// Licence texts of the open-source libraries the application uses.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Being const, these strings are copied into calling code when it is compiled.
        /// </summary>
        public const string StatelessLicenseText = "Stateless\n\nUsed under the Apache License, Version 2.0 (https://www.apache.org/licenses/LICENSE-2.0).";

        public const string MathNETLicenseText = "Math.NET Numerics\n\nUsed under the MIT License (https://opensource.org/licenses/MIT).";

        public const string PluginBLELicenseText = "Plugin.BLE\n\nUsed under the Apache License, Version 2.0 (https://www.apache.org/licenses/LICENSE-2.0).";

        public const string CoreCompatLicenseText = "CoreCompat.System.Drawing\n\nUsed under the MIT License (https://opensource.org/licenses/MIT).";
    }
}
