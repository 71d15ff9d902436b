using System;

namespace Dorvilin
{
    /// <summary>
    /// Random source of the noise generators. White noise is uniform within +-0.5; pink (-3 dB per
    /// octave) and brown (-6 dB per octave) noise are filtered white noise scaled to about the
    /// same range. Pink and brown each have two streams with their own filter state, so the two
    /// stereo channels differ.
    /// </summary>
    public class Noise
    {
        Random _random = new Random(Guid.NewGuid().GetHashCode());
        double[] _pink0 = new double[3];
        double[] _pink1 = new double[3];
        double _brown0;
        double _brown1;

        public double GetNextWhite()
        {
            return _random.NextDouble() - 0.5;
        }

        public double GetNextPink0()
        {
            return NextPink(_pink0);
        }

        public double GetNextPink1()
        {
            return NextPink(_pink1);
        }

        public double GetNextBrown0()
        {
            _brown0 = NextBrown(_brown0);
            return _brown0;
        }

        public double GetNextBrown1()
        {
            _brown1 = NextBrown(_brown1);
            return _brown1;
        }

        /// <summary>
        /// Three first-order low-passes in parallel approximate the -3 dB per octave slope across
        /// the audio band.
        /// </summary>
        double NextPink(double[] state)
        {
            double white = GetNextWhite();
            state[0] = 0.99765 * state[0] + white * 0.0990460;
            state[1] = 0.96300 * state[1] + white * 0.2965164;
            state[2] = 0.57000 * state[2] + white * 1.0526913;
            return (state[0] + state[1] + state[2] + white * 0.1848) * 0.125;
        }

        /// <summary>
        /// Leaky integrator: -6 dB per octave above a few ten hertz, without drifting away.
        /// </summary>
        double NextBrown(double last)
        {
            return 0.995 * last + GetNextWhite() * 0.04;
        }
    }
}
