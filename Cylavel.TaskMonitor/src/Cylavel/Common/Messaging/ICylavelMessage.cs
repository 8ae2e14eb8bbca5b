namespace Cylavel.Common.Messaging
{
    public interface ICylavelMessage
    {
        byte Id { get; }
        byte Source { get; }
        RawMessage ToRawMessage();

        /// <summary>
        /// Called on a registered template with an incoming frame of its id.
        /// </summary>
        void Receive(RawMessage raw);
    }
}
