/*
 * Resolves integer ids to strings stored encrypted in a manifest resource of this assembly.
 * ResolveString maps each id to a byte offset, reads a per-entry or shared key, a flag-and-length
 * header and the payload. It then unmasks the payload with ByteCipher.XorTransform and the public
 * key token, expands it with Decompress if it is flagged, and builds the string. Results are
 * cached, and the shared reader, key and token are released once all EntryCount strings are
 * cached.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class StringDecoder
{
    private const int Seed = -747483639 ^ 122294032;
    private const int EntryCount = 37;

    private static BinaryReader reader;
    private static byte[] sharedKey;
    private static short fixedKeyLength;
    private static byte[] publicKeyToken;
    /// <summary>
    /// Sized to EntryCount, because filling it to that count is the signal to release the reader.
    /// </summary>
    private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(EntryCount);

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string ResolveString(int id)
    {
        // The lock serializes all access, since the reader's stream position and the static key
        // fields are shared across calls.
        lock (cache)
        {
            string value;
            int position;
            byte[] key;
            int header;

            // The loop repeats only when an entry redirects to another id; a cache hit returns at
            // once.
            while (true)
            {
                if (cache.TryGetValue(id, out value))
                {
                    return value;
                }

                // The reader is opened lazily, and reopened if it was released earlier and an
                // uncached id is requested.
                if (reader == null)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    Stream stream = assembly.GetManifestResourceStream("\u200B\u2008\u2004\u2007\u2000\u2000\u2006\u2007\u2008\u2001\u200B\u2003\u2000");
                    reader = new BinaryReader(stream);

                    // A nonzero first value means one shared key of that length serves every
                    // entry. Zero means the next value gives a fixed per-entry key length, where
                    // -1 means each entry stores its own length.
                    short keyLength = (short)(reader.ReadInt16() ^ -26166);
                    if (keyLength == 0)
                    {
                        fixedKeyLength = (short)(reader.ReadInt16() ^ -13906);
                    }
                    else
                    {
                        sharedKey = reader.ReadBytes(keyLength);
                    }

                    // For a strong-named assembly the 8-byte public key token is mixed into every
                    // payload. An empty token is treated as no token.
                    publicKeyToken = assembly.GetName().GetPublicKeyToken();
                    if (publicKeyToken != null && publicKeyToken.Length == 0)
                    {
                        publicKeyToken = null;
                    }
                }

                // Each id maps to the absolute stream offset of its entry.
                position = id ^ -1838435719 ^ Seed;
                reader.BaseStream.Position = position;

                if (sharedKey != null)
                {
                    key = sharedKey;
                }
                else
                {
                    short keyLength;
                    if (fixedKeyLength == -1)
                    {
                        keyLength = (short)(reader.ReadInt16() ^ -7358 ^ position);
                    }
                    else
                    {
                        keyLength = fixedKeyLength;
                    }

                    if (keyLength == 0)
                    {
                        key = null;
                    }
                    else
                    {
                        key = reader.ReadBytes(keyLength);
                        for (int k = 0; k != key.Length; k++)
                        {
                            // Key byte k is XORed with byte (k mod 4) of Seed, lowest first. For k
                            // = 5 the shift is (5 & 3) << 3 = 8, so the second-lowest byte is
                            // used.
                            key[k] ^= (byte)(Seed >> ((k & 3) << 3));
                        }
                    }
                }

                // A header of -2 marks a redirect entry rather than string data.
                header = reader.ReadInt32() ^ position ^ -825702980 ^ Seed;
                if (header != -2)
                {
                    break;
                }

                // The entry redirects to another id.
                byte[] redirect = reader.ReadBytes(4);
                // The four id bytes are stored out of order: bytes 2, 0, 3 and 1 supply bits 0, 8,
                // 16 and 24 of the target id.
                id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -(-825702980 ^ Seed);
            }

            // The top three header bits are flags: one byte per character, compressed, and
            // do-not-cache. The low 29 bits give the payload length.
            bool isSingleByte = (header & int.MinValue) != 0;
            bool isCompressed = (header & 0x40000000) != 0;
            bool skipCache = (header & 0x20000000) != 0;
            header &= 0x1FFFFFFF;

            byte[] data = ByteCipher.XorTransform(key, reader.ReadBytes(header));
            if (publicKeyToken != null)
            {
                for (int n = 0; n < header; n++)
                {
                    // Token bytes repeat every 8 positions, each rotated left by 3 bits before the
                    // XOR.
                    byte tokenByte = publicKeyToken[n & 7];
                    tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
                    data[n] ^= tokenByte;
                }
            }

            byte[] bytes;
            int length;
            if (!isCompressed)
            {
                bytes = data;
                length = header;
            }
            else
            {
                // A compressed payload starts with its expanded length, bytes 2, 3, 0 and 1 giving
                // bits 0 to 31. Decompression reads from offset 4.
                length = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
                bytes = new byte[length];
                Decompress(data, 4, bytes);
            }

            if (isSingleByte)
            {
                char[] chars = new char[length];
                for (int n = 0; n < length; n++)
                {
                    // Each byte becomes the char with the same code, so only code points 0 to 255
                    // are possible.
                    chars[n] = (char)bytes[n];
                }
                value = new string(chars);
            }
            else
            {
                // Otherwise the bytes are UTF-16 little-endian.
                value = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
            }

            // Entries flagged do-not-cache are decoded again on every call, and they never count
            // toward EntryCount.
            if (!skipCache)
            {
                value = string.Intern(value);
                cache.Add(id, value);
                // Once every cacheable entry is held, the stream and key material are no longer
                // needed and are dropped.
                if (cache.Count == EntryCount)
                {
                    reader.Close();
                    reader = null;
                    publicKeyToken = null;
                    sharedKey = null;
                }
            }

            return value;
        }
    }

    /// <summary>
    /// Expands an LZ-style stream into target until target is full. A flag byte governs the next
    /// eight items: a clear bit copies one literal byte, and a set bit reads a two-byte
    /// back-reference.
    /// </summary>
    private static void Decompress(byte[] source, int offset, byte[] target)
    {
        int written = 0;
        int flags = 0;
        int mask = 128;
        int length = target.Length;

        while (written < length)
        {
            // Starting mask at 128 makes the first shift reach 256, which forces a flag byte to be
            // read before the first item.
            mask <<= 1;
            if (mask == 256)
            {
                mask = 1;
                flags = source[offset++];
            }

            if ((flags & mask) != 0)
            {
                // Count is the first byte's top six bits plus 3 (3 to 66). Distance is the first
                // byte's low two bits together with the second byte (0 to 1023). For bytes 0x0D
                // 0x05, count = 3 + 3 = 6 and distance = 0x0D05 & 1023 = 261.
                int count = (source[offset] >> 2) + 3;
                int distance = (source[offset] << 8 | source[offset + 1]) & 1023;
                offset += 2;

                int from = written - distance;
                // A reference before the start of the output ends decompression early, and the
                // rest of target stays zero.
                if (from < 0)
                {
                    return;
                }

                // Copying byte by byte lets a distance shorter than count repeat a pattern. The
                // copy also stops when target is full.
                while (--count >= 0 && written < length)
                {
                    target[written++] = target[from++];
                }
            }
            else
            {
                target[written++] = source[offset++];
            }
        }
    }
}
