/*
 * Holds the extensible-format extension of a WAVE fmt chunk: valid bits per sample, a channel mask
 * and a 16-byte sub-format identifier, defaulting to 24 valid bits.
 */
namespace Dorvilin
{
    class ExtFormatChunk
    {
        public int size=0;
        public int validBitsPerSample = 24;
        public int channelMask = 0x0003;
        public byte[] subFormat = new byte[] { 0x01, 0x00, 0x00, 0x00, 
                                                          0x00, 0x00, 0x10, 0x00,
                                                          0x80, 0x00, 0x00, 0xaa, 
                                                          0x00, 0x38, 0x9b, 0x71 };
        public int formatSize = 24;
    }
}
