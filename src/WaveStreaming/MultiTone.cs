using System.Collections.Generic;
using Dorvilin;

namespace WaveStreaming
{
    /// <summary>
    /// The tones that GenerateMultiSine adds up.
    /// </summary>
    public class MultiTone
    {
        List<ToneData> _items = new List<ToneData>();

        public List<ToneData> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Greatest common divisor of the frequencies of all sounding tones, in tenths of a hertz.
        /// Example: 1000 Hz and 1500 Hz give 5000.
        /// </summary>
        public int GetGgtFromFrequencies()
        {
            int ggt = 0;
            foreach (ToneData td in _items)
            {
                if (td.Frequency > 0)
                {
                    ggt = DorvilinMath.Ggt(ggt, td.Frequency);
                }
            }
            return ggt;
        }
    }
}
