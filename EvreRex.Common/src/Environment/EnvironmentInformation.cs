namespace EvreRex.Common.Environment
{
    /// <summary>
    /// Facts about the running application
    /// </summary>
    public static class EnvironmentInformation
    {
        /// <summary>
        /// The folder the application runs from, without a trailing separator
        /// </summary>
        public static string GetAppPath()
        {
            return System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
        }
    }
}
