namespace WaveStreaming
{
    /// <summary>
    /// Settings of a sine sweep: duration in seconds, start and stop frequency in Hz, and whether
    /// the sweep runs exponentially instead of linearly.
    /// </summary>
    public class SweepData
    {
        public int duration;
        public bool isLogSweep;
        public int startFrequency;
        public int stopFrequency;
    }
}
