using System.IO;
using Microsoft.Win32;
using torneTec.Veos.Common.Components.BuildManager.Messages;

namespace torneTec.Veos.Common.Components.BuildManager.Internal
{
    /// <summary>
    /// Looks up build tools in the registry.
    /// </summary>
    internal static class RegistryHelper
    {
        private const string WindowsSdkKey = @"SOFTWARE\Microsoft\Microsoft SDKs\Windows\v10.0";

        private const string InstallationFolderValue = "InstallationFolder";

        /// <summary>
        /// Searches the 32-bit registry view for the installation folder of the Windows SDK.
        /// </summary>
        /// <returns>The folder, or null when it is not registered or does not exist.</returns>
        public static string SearchRegistryForWindowsSdk()
        {
            string installationFolder;
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (RegistryKey sdkKey = baseKey.OpenSubKey(WindowsSdkKey))
            {
                installationFolder = sdkKey?.GetValue(InstallationFolderValue) as string;
            }

            if (installationFolder == null)
            {
                new WindowsSdkNotFoundMessage().Submit();
                return null;
            }

            if (!Directory.Exists(installationFolder))
            {
                new WindowsSdkDirectoryNotFoundMessage(installationFolder).Submit();
                return null;
            }

            return installationFolder;
        }
    }
}
