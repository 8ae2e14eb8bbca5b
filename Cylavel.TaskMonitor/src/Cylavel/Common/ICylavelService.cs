namespace Cylavel.Common
{
    /// <summary>
    /// Services a host hands to every worker and monitor.
    /// </summary>
    public interface ICylavelService
    {
        ILogger Logger { get; }
    }

    public interface ILogger
    {
        void Debug(string message);
        void Info(string message);
        void Error(string message);
    }
}
