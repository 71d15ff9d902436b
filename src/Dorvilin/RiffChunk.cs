/*
 * Holds the RIFF file header: "RIFF" id, size and "WAVE" form type.
 */
using System;

namespace Dorvilin
{
    class RiffChunk
    {
        public String id = "RIFF";
        public int size;
        public String waveId = "WAVE";
        public int formatSize = 12; 
    }
}
