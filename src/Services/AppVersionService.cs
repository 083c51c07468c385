/*
 * Returns the executing assembly's version as a four-part dotted string, such as 1.0.0.0.
 */
using System.Reflection;

namespace CheckManagementPelviTor.Services
{
    public static class AppVersionService
    {
        public static string GetCurrentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString(4);
        }
    }
}
