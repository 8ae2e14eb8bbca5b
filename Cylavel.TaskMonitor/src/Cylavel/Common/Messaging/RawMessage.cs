using System;
using System.IO;

namespace Cylavel.Common.Messaging
{
    /// <summary>
    /// One frame on the wire: message id, source, and the content bytes with their length.
    /// </summary>
    public class RawMessage
    {
        public const byte UnknownId = 0;
        public const byte UnknownSource = 0;
        public const byte ServerSource = 255;

        public readonly byte Id;
        public readonly byte Source;
        public readonly byte[] Content;

        public RawMessage(byte id, byte source, byte[] content)
        {
            Id = id;
            Source = source;
            Content = content;
        }

        public void Write(Stream stream)
        {
            byte[] frame = new byte[6 + Content.Length];
            frame[0] = Id;
            frame[1] = Source;
            BitConverter.GetBytes(Content.Length).CopyTo(frame, 2);
            Content.CopyTo(frame, 6);
            stream.Write(frame, 0, frame.Length);
        }

        /// <summary>
        /// Returns null when the stream ends.
        /// </summary>
        public static RawMessage Read(BinaryReader reader)
        {
            byte[] head = reader.ReadBytes(6);
            if (head.Length < 6)
                return null;
            byte[] content = reader.ReadBytes(BitConverter.ToInt32(head, 2));
            return new RawMessage(head[0], head[1], content);
        }
    }
}
