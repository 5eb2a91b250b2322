using System;
using Microsoft.Win32;

namespace satin_startup
{
    /// <summary>
    /// The operating system as Windows records it under HKEY_LOCAL_MACHINE.
    /// </summary>
    public static class OSInfo
    {
        private const string CurrentVersion = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";

        public static string Name
        {
            get { return getValue("ProductName"); }
        }

        public static string Edition
        {
            get { return getValue("EditionID"); }
        }

        public static string ServicePack
        {
            get { return getValue("CSDVersion"); }
        }

        public static string VersionString
        {
            get { return Environment.OSVersion.Version.ToString(); }
        }

        public static int MajorVersion
        {
            get { return Environment.OSVersion.Version.Major; }
        }

        public static bool IsOS64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }

        // "" where the value is absent; Windows returns null when the key itself is absent.
        private static string getValue(string name)
        {
            return Convert.ToString(Registry.GetValue(CurrentVersion, name, ""));
        }
    }
}
