/*
 * Holds a RIFF "data" chunk: its id, byte size, content and pad byte.
 */
namespace Dorvilin
{
    class DataChunk
    {
        public string id = "data";
        public int size=0;
        public int formatSize = 8;
        public byte[] content ;
        public string PadByte = "";
    }
}
