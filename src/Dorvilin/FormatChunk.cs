/*
 * Holds the WAVE "fmt " chunk fields, defaulting to 16-bit stereo at 44100 Hz, and derives
 * BytesPerSample, BlockAlign and ByteRate from them.
 */
using System;


namespace Dorvilin
{
    class FormatChunk
    {
        public String id = "fmt ";
        public int size = 16;
        public int waveFormat =1; //1=Wave,2=ADPCM,3=IEEE Float,65534=Extended Wave

        public int numChannels = 2;
        public int sampleRate = 44100;
        public int bitsPerSample = 16;
        public int formatSize = 24;

        /// <summary>
        /// With the defaults, 2 bytes times 2 channels gives 4-byte frames, and times 44100 gives
        /// 176400 bytes per second.
        /// </summary>
        public int ByteRate
        {
            get { return sampleRate * BlockAlign; }
        }
        
        public int BlockAlign
        {
            get { return numChannels * BytesPerSample; }
        }
        
        public int BytesPerSample
        {
            get { return bitsPerSample / 8; }
        }
    }
}
