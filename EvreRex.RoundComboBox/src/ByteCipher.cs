/*
 * Masks or unmasks the gap bytes in place by XORing each one with buffer[1], the previous original
 * byte plus 3, and a mask byte from a linear congruential generator seeded from buffer[0],
 * buffer[2] and gap's length.
 */
using System;

internal static class ByteCipher
{
    public static byte[] XorTransform(byte[] buffer, byte[] gap)
    {
        byte uf = buffer[1];
        int gapSz = gap.Length;

        byte start = (byte)(gapSz + 11 ^ uf + 7);
        uint rlab = ((uint)(buffer[0] & 0xFF | (buffer[2]) << 8)) + (uint)((uint)(start) * 8);
        UInt16 msn = 0;

        for (int i = 0; i < gapSz; i++)
        {
            if ((i & 1) == 0)
            {
                // The generator steps only on even indexes, and each step yields two mask bytes:
                // the low byte of its upper 16 bits, then the high byte after the shift.
                rlab = rlab * 214013 + 2531011;
                msn = (UInt16)(rlab >> 16);
            }
            byte msn2 = (byte)msn;
            msn >>= 8;

            byte aasum = gap[i];
            gap[i] = (byte)(aasum ^ uf ^ (start + 3) ^ msn2);
            // Chaining on the original input byte makes each output depend on its predecessor, so
            // bytes must be processed in order from index 0.
            start = aasum;
        }

        return gap;
    }
}
