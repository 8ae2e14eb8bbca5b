namespace EvreRex.Common.Tools
{
    /// <summary>
    /// Names of types for captions and messages
    /// </summary>
    public static class AssemblyHelper
    {
        /// <summary>
        /// The name of the object's type, e.g. "TVistaButton"
        /// </summary>
        public static string NameOf(object value)
        {
            return value.GetType().Name;
        }
    }
}
