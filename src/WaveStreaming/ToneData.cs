namespace WaveStreaming
{
    /// <summary>
    /// One tone of a MultiTone. Frequency is in tenths of a hertz; 0 or below is a silent tone.
    /// Damping is in dB below full scale, Phase in degrees. Channel 0 feeds both outputs, 1 the
    /// left and any other value the right.
    /// </summary>
    public class ToneData
    {
        int _frequency;
        double _damping;
        double _phase;
        int _channel;

        public int Frequency
        {
            get { return _frequency; }
            set { _frequency = value; }
        }

        public double DecimalFrequency
        {
            get { return _frequency / 10d; }
        }

        public double Damping
        {
            get { return _damping; }
            set { _damping = value; }
        }

        public double Phase
        {
            get { return _phase; }
            set { _phase = value; }
        }

        public int Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }
    }
}
