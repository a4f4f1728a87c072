/*
 * Settings of the designer read from its configuration file (SharcDesignerVDSP.exe.config).
 */
using System.Configuration;

namespace SharcDesignerVDSP
{
    public static class ConfigSettings
    {
        /// <summary>
        /// The class library folder set as ClassLibFolder in appSettings, or null.
        /// </summary>
        public static string GetClassLibFolder()
        {
            return ConfigurationManager.AppSettings["ClassLibFolder"];
        }
    }
}
