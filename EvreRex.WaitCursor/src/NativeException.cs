using System;

namespace EvreRex.WaitCursor
{
    /// <summary>
    /// This class inherits from <see cref="Exception"/>.
    /// <para>Will be thrown when ever a native function responses with a return value that was unexpected.</para>
    /// </summary>
    public class NativeException : Exception
    {
        #region Public Contructors

        /// <summary>
        /// This function overloads the <see cref="Exception"/> object constructor, where the <paramref name="sMessage"/> will be "attached" to the <see cref="Exception"/> object.
        /// </summary>
        /// <param name="sMessage">
        /// A message that describes the error.
        /// </param>
        public NativeException(string sMessage)
            : base(sMessage)
        {
        }

        /// <summary>
        /// This function overloads the <see cref="Exception"/> object constructor, where a reference of an inner <see cref="Exception"/> object is specified.
        /// </summary>
        /// <param name="sMessage">
        /// A message that describes the error.
        /// </param>
        /// <param name="innerException">
        /// A reference of an inner exception object.
        /// </param>
        public NativeException(string sMessage, Exception innerException)
            : base(sMessage, innerException)
        {
        }

        /// <summary>
        /// This function overloads the <see cref="Exception"/> object constructor.
        /// </summary>
        public NativeException()
            : base()
        {
        }
        #endregion
    }
}
