using Cylavel.Common;

namespace Cylavel.Platform
{
    /// <summary>
    /// The desktop platform a remote HMI runs on.
    /// </summary>
    public class Win32 : IPlatform
    {
    }
}
