namespace Cylavel.Common
{
    /// <summary>
    /// The machine a Cylavel program runs on; Cylavel.Platform.Win32 is the desktop one.
    /// </summary>
    public interface IPlatform
    {
    }
}
