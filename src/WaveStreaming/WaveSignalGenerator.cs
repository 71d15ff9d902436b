/*
 * Synthesizes test signals into the channel sample arrays of one DorvilinWav and then has that
 * object build its wave data. The constructor fixes the format. Each SetLoop method first sizes
 * the buffer with InitByDuration or InitByLength, then fills it through a Generate method, then
 * calls GenerateWaveData, and that order has to hold. Periodic loops get their length from
 * SetLoopSamples, which takes the frequency in tenths of a hertz and returns the frequency
 * actually produced. Sweeps take a separate path: Initialize stores clamped settings and a level,
 * and the parameterless GenerateSweepSine sizes, fills and publishes the result through Stream.
 */
using System;
using System.IO;
using Dorvilin;

namespace WaveStreaming
{
    /// <summary>
    /// Every Generate method that takes a channel argument uses the same routing: a mono wave, or
    /// any channel of zero or more, writes one channel, where a negative value means channel 0. A
    /// negative channel on a wave with more than one channel writes channels 0 and 1. Sine, sweep
    /// and the periodic shapes copy left into right, while the noise generators compute right
    /// separately.
    /// </summary>
    public class WaveSignalGenerator
    {
        /// <summary>
        /// Threshold in hertz used by the triangle, square and sawtooth loop methods. Below it they
        /// call the Geometric builders, which draw the shape sample by sample. At or above it they
        /// call the DorvilinMath series functions.
        /// </summary>
        const int minFrequencyForFourier = 50;
        /// <summary>
        /// Level in dB stored by Initialize and read only by the parameterless GenerateSweepSine.
        /// </summary>
        double _dB;
        /// <summary>
        /// Private copy of the caller's sweep settings, with both frequencies clamped. It stays
        /// null until Initialize runs, so the parameterless GenerateSweepSine needs Initialize
        /// first.
        /// </summary>
        SweepData _sweepData;

        /// <summary>
        /// Assigned only by the parameterless GenerateSweepSine. The loop methods leave it
        /// untouched, so it is null or stale for them.
        /// </summary>
        Stream _stream;
        public Stream Stream { get { return _stream; } }

        DorvilinWav _wav;
        public DorvilinWav Wave { get { return _wav; } }
        
        /// <summary>
        /// Only sets the format on a new DorvilinWav. No buffer is sized here: the SetLoop methods
        /// and the parameterless sweep call InitByDuration or InitByLength before filling.
        /// </summary>
        public WaveSignalGenerator(DorvilinWav.BitsPerSampleEnum bitsPerSample, DorvilinWav.SampleRateEnum sampleRate, DorvilinWav.ChannelsEnum numberOfChannels)
        {
            _wav = new DorvilinWav();
            _wav.BitsPerSample = bitsPerSample;
            _wav.SampleRate = sampleRate;
            _wav.NumberOfChannels = numberOfChannels;
        }

        /// <summary>
        /// Stores a copy of the sweep settings rather than the caller's object, so later changes to
        /// sweepdata do not affect the next sweep. The level is kept separately in _dB.
        /// </summary>
        public void Initialize(SweepData sweepdata, double dB)
        {
            _sweepData = new SweepData();
            _sweepData.duration = sweepdata.duration;
            _sweepData.isLogSweep = sweepdata.isLogSweep;
            // LimitFrequency depends on the sample rate chosen in the constructor. At 48000 Hz, a
            // start of 0 becomes 1 and a stop of 30000 becomes 24000.
            _sweepData.startFrequency = LimitFrequency(sweepdata.startFrequency);
            _sweepData.stopFrequency = LimitFrequency(sweepdata.stopFrequency);
            _dB = dB;
        }

        #region Signal Generation
        /// <summary>
        /// Writes a constant-frequency sine starting at phase 0 across the whole channel buffer. It
        /// does not call GenerateWaveData; SetLoopSineStream does that afterwards.
        /// </summary>
        public void GenerateSine(double frequency, double dB, int channel)
        {
            // dB is relative to full scale. 0 dB gives a peak of MaxWaveFormValue, and -6 dB
            // multiplies it by about 0.501.
            double sinAmplitude = _wav.MaxWaveFormValue * Math.Pow(10, dB / 20);
            // Phase step per sample in radians. For 1000 Hz at 48000 Hz it is about 0.1309, which
            // is 48 samples per cycle.
            double argument = 2 * Math.PI * frequency / _wav.SampleRateValue;
            double t;
            Channel leftChannel;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = sinAmplitude * Math.Sin(argument * i);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                }
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = sinAmplitude * Math.Sin(argument * i);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));

                    // The right channel takes the already rounded left sample, so both channels
                    // are identical.
                    rightChannel.samples[i] = leftChannel.samples[i];
                }
            }
        }

        /// <summary>
        /// Fills the buffer with values from Noise.GetNextWhite scaled by writeAmplitude, then
        /// fades the edges over a fade time of 7 passed to ProcessFadeInOut.
        /// </summary>
        public void GenerateWhiteNoise(double dB, int channel)
        {
            int fadeTime = 7;
            // The scale is twice the peak that the sine generator uses at the same dB. At 0 dB
            // each generator value is multiplied by 2 * MaxWaveFormValue.
            double writeAmplitude = 2 * _wav.MaxWaveFormValue * Math.Pow(10, dB / 20);
            Noise rand = new Noise();
            Channel leftChannel;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(writeAmplitude * rand.GetNextWhite()));
                }
                // The fade runs after the whole fill, so it shapes finished samples. It receives
                // the caller's channel argument as given.
                _wav.ProcessFadeInOut(fadeTime, channel);
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(writeAmplitude * rand.GetNextWhite()));
                    // Right takes the next draw from the same Noise instance rather than a copy of
                    // left, so the two channels carry different noise.
                    rightChannel.samples[i] = Convert.ToInt32(Math.Round(writeAmplitude * rand.GetNextWhite()));
                }
                // In the two-channel case both channels are faded separately, each with the same
                // fade time.
                _wav.ProcessFadeInOut(fadeTime, 0);
                _wav.ProcessFadeInOut(fadeTime, 1);
            }
        }

        /// <summary>
        /// Same structure as the white-noise generator, but it uses the pink sources and a fade
        /// time of 15.
        /// </summary>
        public void GeneratePinkNoise(double dB, int channel)
        {
            Noise rand = new Noise();
            int fadeTime = 15;
            double writeAmplitude = 2 * _wav.MaxWaveFormValue * Math.Pow(10, dB / 20);
            Channel leftChannel;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(writeAmplitude * rand.GetNextPink0()));
                }
                _wav.ProcessFadeInOut(fadeTime, channel);
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(writeAmplitude * rand.GetNextPink0()));
                    // The left channel uses GetNextPink0 and the right uses GetNextPink1, so each
                    // channel has its own generator method.
                    rightChannel.samples[i] = Convert.ToInt32(Math.Round(writeAmplitude * rand.GetNextPink1()));
                }
                _wav.ProcessFadeInOut(fadeTime, 0);
                _wav.ProcessFadeInOut(fadeTime, 1);
            }
        }

        /// <summary>
        /// Same structure as the pink-noise generator, using GetNextBrown0 and GetNextBrown1 with a
        /// fade time of 15.
        /// </summary>
        public void GenerateBrownNoise(double dB, int channel)
        {
            Noise rand = new Noise();
            int fadeTime = 15;
            double writeAmplitude = 2 * _wav.MaxWaveFormValue * Math.Pow(10, dB / 20);
            Channel leftChannel;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(writeAmplitude * rand.GetNextBrown0()));
                }
                _wav.ProcessFadeInOut(fadeTime, channel);
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(writeAmplitude * rand.GetNextBrown0()));
                    rightChannel.samples[i] = Convert.ToInt32(Math.Round(writeAmplitude * rand.GetNextBrown1()));
                }
                _wav.ProcessFadeInOut(fadeTime, 0);
                _wav.ProcessFadeInOut(fadeTime, 1);
            }
        }

        /// <summary>
        /// Builds band noise around frequency as a sum of n sines. Their frequencies are spaced
        /// evenly across a band from frequency / 2^(1/6) to frequency * 2^(1/6), and each sine has
        /// a random phase. The result is faded with a fade time of 1000.
        /// </summary>
        public void GenerateTerzNoise(double frequency, double dB, int channel)
        {
            int fadeTime = 1000;
            // The number of components grows with the square root of the centre frequency. At 1000
            // Hz, n = round(31.62) = 32, and at 100 Hz, n = 10.
            int n = Convert.ToInt32(Math.Sqrt(frequency));
            double twoPi = 2 * Math.PI;
            // The peak is divided by 2 * sqrt(n) to scale the sum of n unit sines. At 1000 Hz the
            // divisor is 2 * sqrt(32), about 11.3.
            double amplitude = _wav.MaxWaveFormValue * Math.Pow(10, dB / 20) / (2 * Math.Sqrt(n));
            double alpha = twoPi / _wav.SampleRateValue;
            // f_u and f_o sit a sixth of an octave below and above the centre, so the band spans
            // one third of an octave. At 1000 Hz they are about 890.9 and 1122.5 Hz.
            double f_u = frequency / Math.Pow(2, (1d / 6d));
            double f_o = frequency * Math.Pow(2, (1d / 6d));
            // Component j runs at f_u + j * delta_f, so the last one is at f_o - delta_f. At 1000
            // Hz, delta_f is about 231.6 / 32, or 7.24 Hz.
            double delta_f = (f_o - f_u) / n;
            System.Random rand = new System.Random();
            double[] shift1 = new double[n];
            double[] shift2 = new double[n];
            double x, xf;
            double t1, t2;

            for (int i = 0; i < n; i++)
            {
                // Phases fall in [0, 2 * pi).
                // Separate phase sets make the left and right channels differ while keeping the
                // same spectrum.
                shift1[i] = rand.NextDouble() * twoPi;
                shift2[i] = rand.NextDouble() * twoPi;
            }

            Channel leftChannel;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    x = 0;
                    xf = f_u;
                    // Each output sample costs n sine evaluations, so time grows with the buffer
                    // length times sqrt(frequency).
                    for (int j = 0; j < n; j++)
                    {
                        x += Math.Sin(alpha * xf * i + shift1[j]);
                        xf += delta_f;
                    }
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(x * amplitude));
                }
                _wav.ProcessFadeInOut(fadeTime, channel);
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t1 = 0;
                    t2 = 0;
                    xf = f_u;
                    for (int j = 0; j < n; j++)
                    {
                        // The frequency term is shared by both channels. Only the phase sets
                        // differ, which gives two different signals with the same component
                        // frequencies.
                        x = alpha * xf * i;
                        t1 += Math.Sin(x + shift1[j]);
                        t2 += Math.Sin(x + shift2[j]);
                        xf += delta_f;
                    }

                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t1 * amplitude));
                    rightChannel.samples[i] = Convert.ToInt32(Math.Round(t2 * amplitude));
                }
                _wav.ProcessFadeInOut(fadeTime, 0);
                _wav.ProcessFadeInOut(fadeTime, 1);
            }
        }
        
        /// <summary>
        /// Sums several tones into channels 0 and 1. Each tone has its own level, phase and
        /// routing. Channel 1 is read unconditionally, so the wave needs at least two channels.
        /// </summary>
        public void GenerateMultiSine(MultiTone multiTone)
        {
            double[] sinAmplitude = new double[multiTone.Items.Count];
            double[] argument = new double[multiTone.Items.Count];
            double[] shift = new double[multiTone.Items.Count];
            int[] channels = new int[multiTone.Items.Count];
            int count = -1;

            foreach (ToneData td in multiTone.Items)
            {
                count++;
                // Damping is in dB below full scale, so a Damping of 6 gives about 0.501 *
                // MaxWaveFormValue. A tone whose Frequency is zero or negative gets amplitude 0
                // and adds nothing.
                sinAmplitude[count] = td.Frequency > 0 ? _wav.MaxWaveFormValue * Math.Pow(10, -td.Damping / 20) : 0;
                // The phase step comes from DecimalFrequency, while the on/off test above and the
                // phase below use Frequency.
                argument[count] = 2 * Math.PI * td.DecimalFrequency / _wav.SampleRateValue;
                // Phase is given in degrees and converted to radians, so 90 becomes pi/2.
                shift[count] = td.Frequency > 0 ? 2 * Math.PI * td.Phase / 360 : 0;
                channels[count] = td.Channel;
            }

            Channel leftChannel = _wav.GetChannel(0);
            Channel rightChannel = _wav.GetChannel(1);
            for (int sample = 0; sample < _wav.ChannelSize; sample++)
            {
                double t = 0;
                double tr = 0;
                for (int i = 0; i < multiTone.Items.Count; i++)
                {
                    double u = sinAmplitude[i] * Math.Sin(argument[i] * sample + shift[i]);
                    // Routing by the tone's Channel value: 0 adds the tone to both outputs, 1 adds
                    // it to the left (t) only, and any other value adds it to the right (tr) only.
                    if (channels[i] == 0)
                    {
                        t += u;
                        tr += u;
                    }
                    else if (channels[i] == 1)
                    {
                        t += u;
                    }
                    else
                    {
                        tr += u;
                    }
                }
                leftChannel.samples[sample] = Convert.ToInt32(Math.Round(t));
                rightChannel.samples[sample] = Convert.ToInt32(Math.Round(tr));
            }
        }

        /// <summary>
        /// Triangle with 50% symmetry from DorvilinMath.Tri. The frequency is rounded to an int to
        /// derive n, so it must round to at least 1 or the integer division throws.
        /// </summary>
        public void GenerateTriangle(double frequency, double dB, int channel)
        {
            double amplitude = _wav.MaxWaveFormValue * Math.Pow(10, dB / 20);
            double argument = 2.0 * Math.PI * frequency / _wav.SampleRateValue;
            // Integer arithmetic throughout. At 48000 Hz and 1000 Hz: 48000 / 2 / 1000 = 24, and
            // (24 - 1) / 2 = 11.
            int n = (_wav.SampleRateValue / 2 / Convert.ToInt32(frequency) - 1) / 2;

            Channel leftChannel;
            double t;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = amplitude * DorvilinMath.Tri(argument * i, n);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                }
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = amplitude * DorvilinMath.Tri(argument * i, n);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));

                    rightChannel.samples[i] = leftChannel.samples[i];
                }
            }
        }

        /// <summary>
        /// Duty-cycle triangle from DorvilinMath.TriDutyCycle. It has the same rounding
        /// precondition on frequency as the symmetric overload.
        /// </summary>
        public void GenerateTriangle(double frequency, double duty, double dB, int channel)
        {
            double amplitude = _wav.MaxWaveFormValue * Math.Pow(10, dB / 20);
            double argument = 2.0 * Math.PI * frequency / _wav.SampleRateValue;
            // Here n is the plain ratio of Nyquist to frequency: 24 at 48000 Hz and 1000 Hz.
            int n = _wav.SampleRateValue / 2 / Convert.ToInt32(frequency);

            Channel leftChannel;
            double t;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = amplitude * DorvilinMath.TriDutyCycle(argument * i, duty, n);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                }
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = amplitude * DorvilinMath.TriDutyCycle(argument * i, duty, n);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));

                    rightChannel.samples[i] = leftChannel.samples[i];
                }
            }
        }

        /// <summary>
        /// Draws a triangle from straight line segments, with no series. One period rises from 0 to
        /// +amplitude, falls through 0 to -amplitude, then rises back to 0. Duty sets the share of
        /// the period spent on the rising parts. Duty must lie strictly between 0 and 100, since td
        /// and 1 - td are divisors.
        /// </summary>
        public void GenerateTriangleGeometric(double frequency, double duty, double dB, int channel)
        {
            double amplitude = _wav.MaxWaveFormValue * Math.Pow(10, dB / 20);
            double td = duty / 100d;
            // n is the period in samples and may be fractional. At 48000 Hz and 10 Hz with duty
            // 50: n = 4800, ahigh = 1200, alow = 1200, half = 2400, whole = 3600.
            double n = _wav.SampleRateValue / frequency;
            double ahigh = n * td / 2;
            double alow = n * (1 - td) / 2;
            double half = n / 2;
            double whole = ahigh+ 2 * alow;
            double period = _wav.SampleRateValue / frequency;
            double incr = amplitude / ahigh;
            double decr = -amplitude / alow;
            double increment = incr;

            double value = 0;
            // part counts samples since the current period began. Starting at -1 makes the first
            // sample use part 0.
            int part = -1;
            int section = 0;
            int currentperiod = 0;

            Channel leftChannel;
            double t;
            int r;
            double p;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    // r is the index of the period that sample i falls in, and p is the fractional
                    // position inside it. Section switches compare against p, while t uses the
                    // integer counter part.
                    r = (int)(i / period);
                    p = i - r * period;
                    part++;
                    // Entering a new period restarts the first rising segment from 0.
                    if (r > currentperiod)
                    {
                        currentperiod = r;
                        part = 0;
                        section = 0;
                        increment = incr;
                        value = 0;
                    }
                    // The checks run from the last section back to the first. A section raised in
                    // one check is not tested again until the next sample, so at most one
                    // transition happens per sample.
                    if (p > whole && section == 2)
                    {
                        section = 3;
                        increment = incr;
                        // This value keeps the final rising segment continuous. At part = whole,
                        // -2A/td + whole * 2A/(n*td) = -A, and at part = n it reaches 0.
                        value = -2*amplitude/td;
                    }
                    if (p > half && section == 1)
                    {
                        section = 2;
                        increment = decr;
                        // Section 2 sets the same value and slope as section 1, so the falling
                        // line continues through zero at half without a jump. Only the section
                        // number changes.
                        value = amplitude/(1 - td);
                    }
                    if (p > ahigh && section == 0)
                    {
                        section = 1;
                        increment = decr;
                        // This value makes the falling line meet the peak. With slope -2A/(n(1 -
                        // td)), at part = ahigh, A/(1 - td) - td*A/(1 - td) = A.
                        value = amplitude/(1 - td);
                    }
                    // Each segment is stored as an offset plus a slope times the samples since the
                    // period began, so no running sum builds up error.
                    t = value + part * increment;
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                }
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    // The two-channel branch repeats the single-channel state machine exactly and
                    // copies left into right.
                    r = (int)(i / period);
                    p = i - r * period;
                    part++;
                    if (r > currentperiod)
                    {
                        currentperiod = r;
                        part = 0;
                        section = 0;
                        increment = incr;
                        value = 0;
                    }
                    if (p > whole && section == 2)
                    {
                        section = 3;
                        increment = incr;
                        value = -2 * amplitude / td;
                    }
                    if (p > half && section == 1)
                    {
                        section = 2;
                        increment = decr;
                        value = amplitude / (1 - td);
                    }
                    if (p > ahigh && section == 0)
                    {
                        section = 1;
                        increment = decr;
                        value = amplitude / (1 - td);
                    }
                    t = value + part * increment;

                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                    rightChannel.samples[i] = leftChannel.samples[i];
                }
            }
        }

        /// <summary>
        /// Square from DorvilinMath.Square. It has the same frequency-rounding precondition as the
        /// series triangle.
        /// </summary>
        public void GenerateSquare(double frequency, double dB, int channel)
        {
            double amplitude = _wav.MaxWaveFormValue * Math.Pow(10, dB / 20);
            double argument = 2.0 * Math.PI * frequency / _wav.SampleRateValue;
            // At 48000 Hz and 1000 Hz: (1 + 24) / 2 = 12.
            int n = (1 + _wav.SampleRateValue / 2 / Convert.ToInt32(frequency)) / 2;

            Channel leftChannel;
            double t;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = amplitude * DorvilinMath.Square(argument * i, n);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                }
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = amplitude * DorvilinMath.Square(argument * i, n);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                    rightChannel.samples[i] = leftChannel.samples[i];
                }
            }
        }

        /// <summary>
        /// Duty-cycle square from DorvilinMath.SquareDutyCycle, with n = 24 at 48000 Hz and 1000
        /// Hz.
        /// </summary>
        public void GenerateSquare(double frequency, double duty, double dB, int channel)
        {
            double amplitude = _wav.MaxWaveFormValue * Math.Pow(10, dB / 20);
            double argument = 2.0 * Math.PI * frequency / _wav.SampleRateValue;
            int n = _wav.SampleRateValue / 2 / Convert.ToInt32(frequency);

            Channel leftChannel;
            double t;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = amplitude * DorvilinMath.SquareDutyCycle(argument * i, duty, n);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                }
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = amplitude * DorvilinMath.SquareDutyCycle(argument * i, duty, n);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                    rightChannel.samples[i] = leftChannel.samples[i];
                }
            }
        }

        /// <summary>
        /// Square drawn as a two-state switch between +amplitude and -amplitude, starting high. At
        /// 48000 Hz, 10 Hz and duty 25: samples 0 to 1199 are high, 1200 to 4799 are low, and 4800
        /// starts high again.
        /// </summary>
        public void GenerateSquareGeometric(double frequency, double duty, double dB, int channel)
        {
            int amplitude = Convert.ToInt32(Math.Round(_wav.MaxWaveFormValue * Math.Pow(10, dB / 20)));
            double period = _wav.SampleRateValue / frequency;
            double dpart = duty / 100d;
            // Length in samples of the high part of each period. It may be fractional, and the >=
            // tests below round the edge up to the next whole sample.
            double part = period * dpart;
            int count = 0;
            int on = 0;
            Channel leftChannel;
            
            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    // At the end of the high part, count advances so that count * period now
                    // points to the start of the next period, and the level flips low.
                    if (i >= count * period + part && on == 0)
                    {
                        count++;
                        on = 1;
                        amplitude = amplitude * -1;
                    }
                    // Back high once the next period starts. Because count was raised first, this
                    // test rarely fires on the same sample as the one above.
                    if (i >= count * period && on == 1)
                    {
                        on = 0;
                        amplitude = amplitude * -1;
                    }
                    leftChannel.samples[i] = amplitude;
                }
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    if (i >= count * period + part && on == 0)
                    {
                        count++;
                        on = 1;
                        amplitude = amplitude * -1;
                    }
                    if (i >= count * period && on == 1)
                    {
                        on = 0;
                        amplitude = amplitude * -1;
                    }

                    leftChannel.samples[i] = amplitude;
                    rightChannel.samples[i] = leftChannel.samples[i];
                }
            }
        }

        /// <summary>
        /// Sawtooth from DorvilinMath.Saw1, with n = Nyquist / rounded frequency in integer
        /// arithmetic.
        /// </summary>
        public void GenerateSawTooth1(double frequency, double dB, int channel)
        {
            double amplitude = _wav.MaxWaveFormValue * Math.Pow(10, dB / 20);
            double argument = 2.0 * Math.PI * frequency / _wav.SampleRateValue;
            int n = _wav.SampleRateValue / 2 / Convert.ToInt32(frequency);

            Channel leftChannel;
            double t;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = amplitude * DorvilinMath.Saw1(argument * i, n);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                }
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = amplitude * DorvilinMath.Saw1(argument * i, n);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                    rightChannel.samples[i] = leftChannel.samples[i];
                }
            }
        }

        /// <summary>
        /// Rising ramp drawn per sample. It starts at 0, reaches about +amplitude after half a
        /// period, drops to -amplitude, then rises 2 * amplitude over each full period. At 48000 Hz
        /// and 10 Hz the drops happen at samples 2400, 7200, 12000 and so on.
        /// </summary>
        public void GenerateSawTooth1Geometric(double frequency, double dB, int channel)
        {
            int amplitude = Convert.ToInt32(Math.Round(_wav.MaxWaveFormValue * Math.Pow(10, dB / 20)));
            double period = _wav.SampleRateValue / frequency;
            double half = period / 2d;
            // Slope per sample: amplitude over half a period, so a full period climbs 2 *
            // amplitude.
            double part = amplitude / half;
            int count = 0;
            int value = -1;
            int on = 0;
            Channel leftChannel;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    value++;
                    // Drops happen half a period after each period start. The offset switches from
                    // 0 to -amplitude at the first drop and stays there.
                    if (i >= count * period + half)
                    {
                        count++;
                        value = 0;
                        on = -amplitude;
                    }
                    // value counts samples since the last drop, so the ramp is rebuilt from
                    // integers rather than accumulated.
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(value*part + on));
                }
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    value++;
                    if (i >= count * period + half)
                    {
                        count++;
                        value = 0;
                        on = -amplitude;
                    }
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(value * part + on));
                    rightChannel.samples[i] = leftChannel.samples[i];
                }
            }
        }

        /// <summary>
        /// Sawtooth from DorvilinMath.Saw2, with the same n derivation as GenerateSawTooth1.
        /// </summary>
        public void GenerateSawTooth2(double frequency, double dB, int channel)
        {
            double amplitude = _wav.MaxWaveFormValue * Math.Pow(10, dB / 20);
            double argument = 2.0 * Math.PI * frequency / _wav.SampleRateValue;
            int n = _wav.SampleRateValue / 2 / Convert.ToInt32(frequency);

            Channel leftChannel;
            double t;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = amplitude * DorvilinMath.Saw2(argument * i, n);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                }
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    t = amplitude * DorvilinMath.Saw2(argument * i, n);
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                    rightChannel.samples[i] = leftChannel.samples[i];
                }
            }
        }

        /// <summary>
        /// Mirror image of the Saw1 geometric ramp. It falls from 0 to about -amplitude over the
        /// first half period, jumps to +amplitude, then falls 2 * amplitude per period.
        /// </summary>
        public void GenerateSawTooth2Geometric(double frequency, double dB, int channel)
        {
            int amplitude = Convert.ToInt32(Math.Round(_wav.MaxWaveFormValue * Math.Pow(10, dB / 20)));
            double period = _wav.SampleRateValue / frequency;
            double half = period / 2d;
            double part = amplitude / half;
            int count = 0;
            int value = -1;
            int on = 0;
            Channel leftChannel;
            
            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    value++;
                    if (i >= count * period + half)
                    {
                        count++;
                        value = 0;
                        on = amplitude;
                    }
                    // on is 0 before the first jump and +amplitude after it, with the slope
                    // subtracted.
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(on - value * part));
                }
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                for (int i = 0; i < _wav.ChannelSize; i++)
                {
                    value++;
                    if (i >= count * period + half)
                    {
                        count++;
                        value = 0;
                        on = amplitude;
                    }
                    leftChannel.samples[i] = Convert.ToInt32(Math.Round(on - value * part));
                    rightChannel.samples[i] = leftChannel.samples[i];
                }
            }
        }

        /// <summary>
        /// Writes one positive and one negative impulse. Every other sample keeps what the buffer
        /// already holds, so the buffer must be initialised first, as SetLoopDiracStream does.
        /// </summary>
        public void GenerateDiracGeometric(double dB, int channel)
        {
            int amplitude = Convert.ToInt32(Math.Round(_wav.MaxWaveFormValue * Math.Pow(10, dB / 20)));
            // Integer quarter positions: with a 4800-sample buffer the impulses land at 1200 and
            // 3600. With fewer than 4 samples both land at index 0, and the negative value
            // overwrites the positive.
            int positiveIndex = _wav.ChannelSize / 4;
            int negativeIndex = 3 * positiveIndex;
            Channel leftChannel;

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                leftChannel = channel < 0 ? _wav.GetChannel(0) : _wav.GetChannel(channel);
                leftChannel.samples[positiveIndex] = amplitude;
                leftChannel.samples[negativeIndex] = -amplitude;
            }
            else
            {
                Channel rightChannel;

                leftChannel = _wav.GetChannel(0);
                rightChannel = _wav.GetChannel(1);

                leftChannel.samples[positiveIndex] = amplitude;
                leftChannel.samples[negativeIndex] = -amplitude;
                rightChannel.samples[positiveIndex] = amplitude;
                rightChannel.samples[negativeIndex] = -amplitude;
            }
        }

        /// <summary>
        /// Requires Initialize first. It sizes the buffer from the stored duration, fills every
        /// channel using channel -1, and then exposes the result.
        /// </summary>
        public void GenerateSweepSine()
        {
            Wave.InitByDuration(_sweepData.duration);
            GenerateSweepSine(_sweepData, _dB, -1);
            // The stream is read only after the three-argument overload has already called
            // GenerateWaveData.
            _stream = Wave.GetStreamFromWaveData();
        }

        /// <summary>
        /// Linear or exponential sine sweep over the whole buffer from start to stop frequency.
        /// Unlike the other generators, it calls GenerateWaveData itself at the end.
        /// </summary>
        public void GenerateSweepSine(SweepData sweepData, double dB, int channel)
        {
            double argumentPerHertz = 2 * Math.PI / _wav.SampleRateValue;
            double amplitude = _wav.MaxWaveFormValue * Math.Pow(10, dB / 20);
            // Half the per-sample change is used because the phase is frequency(i) * i. Its
            // derivative gives an instantaneous frequency of start + 2 * delta * i, which reaches
            // stop at the last sample. For 20 to 20000 Hz over 480000 samples, delta is about
            // 0.0208.
            double deltaFrequency = Convert.ToDouble(sweepData.stopFrequency - sweepData.startFrequency) / Convert.ToDouble(2 * _wav.ChannelSize);
            // k, in octaves per sample, makes 2^(k*N) equal (stop + 0.1)/start. The +0.1 keeps the
            // ratio above 1, so k and logRatePerSample stay nonzero even when start equals stop.
            // For 20 to 20000 Hz over 480000 samples, k is about 2.076e-5.
            double octavesPerSample = Math.Log((sweepData.stopFrequency+0.1) / sweepData.startFrequency) / (Math.Log(2) * _wav.ChannelSize);
            double logRatePerSample = octavesPerSample * Math.Log(2);

            if (Wave.NumberOfChannels == DorvilinWav.ChannelsEnum.oneChannel || channel >= 0)
            {
                Channel leftChannel = channel<0?_wav.GetChannel(0):_wav.GetChannel(channel);
                if (!sweepData.isLogSweep)
                {
                    for (int i = 0; i < _wav.ChannelSize; i++)
                    {
                        // This term is multiplied by i in the phase, so it is not the
                        // instantaneous frequency; see the note on deltaFrequency.
                        double frequency = sweepData.startFrequency + deltaFrequency * i;
                        double t = amplitude * Math.Sin(argumentPerHertz * frequency * i);
                        leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                    }
                }
                else
                {
                    for (int i = 0; i < _wav.ChannelSize; i++)
                    {
                        // This is the phase integral of an exponential sweep, f0 * (2^(k*i) - 1),
                        // not the instantaneous frequency. Dividing by logRatePerSample (k * ln 2)
                        // below completes 2 * pi * f0 * (2^(k*i) - 1) / (fs * k * ln 2), so the
                        // phase starts at 0.
                        double frequency = sweepData.startFrequency * ((-1) + Math.Pow(2, octavesPerSample * i));
                        double t = amplitude * Math.Sin((argumentPerHertz * frequency) / (logRatePerSample));
                        leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                    }
                }
            }
            else
            {
                Channel leftChannel = _wav.GetChannel(0), rightChannel = _wav.GetChannel(1);
                if (!sweepData.isLogSweep)
                {
                    for (int i = 0; i < _wav.ChannelSize; i++)
                    {
                        double frequency = sweepData.startFrequency + deltaFrequency * i;
                        double t = amplitude * Math.Sin(argumentPerHertz * frequency * i);
                        leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                        rightChannel.samples[i] = leftChannel.samples[i];
                    }
                }
                else
                {
                    // Same exponential phase as the single-channel branch, computed once and
                    // copied to the right channel.
                    for (int i = 0; i < _wav.ChannelSize; i++)
                    {
                        double frequency = sweepData.startFrequency * ((-1) + Math.Pow(2, octavesPerSample * i));
                        double t = amplitude * Math.Sin((argumentPerHertz * frequency) / logRatePerSample);
                        leftChannel.samples[i] = Convert.ToInt32(Math.Round(t));
                        rightChannel.samples[i] = leftChannel.samples[i];
                    }
                }
            }
            Wave.GenerateWaveData();
        }

        /// <summary>
        /// Two-second white-noise buffer: size, fill, then GenerateWaveData. The two periodic-noise
        /// variants below follow the same pattern.
        /// </summary>
        public void SetLoopWhiteNoiseStream(double dB, int channel)
        {
            _wav.InitByDuration(2);
            GenerateWhiteNoise(dB, channel);
            Wave.GenerateWaveData();
        }

        public void SetLoopPinkNoiseStream(double dB, int channel)
        {
            _wav.InitByDuration(2);
            GeneratePinkNoise(dB, channel);
            Wave.GenerateWaveData();
        }

        public void SetLoopBrownNoiseStream(double dB, int channel)
        {
            _wav.InitByDuration(2);
            GenerateBrownNoise(dB, channel);
            Wave.GenerateWaveData();
        }
        
        /// <summary>
        /// Buffer length depends on the band centre: 6 s up to 10 Hz, 4 s up to 100 Hz, 2 s up to
        /// 2000 Hz, 1 s up to 7000 Hz, a fifth of a second up to 10000 Hz, and a seventh above
        /// that. Higher bands also sum more sines per sample.
        /// </summary>
        public void SetLoopTerzNoiseStream(double f, double dB, int channel)
        {
            int samples = f <= 10 ? _wav.SampleRateValue * 6 : f <= 100 ? _wav.SampleRateValue * 4 :f <= 2000 ? _wav.SampleRateValue * 2 : f <= 7000 ? _wav.SampleRateValue : f <= 10000 ? _wav.SampleRateValue / 5 : _wav.SampleRateValue / 7;
            _wav.InitByLength(samples);
            GenerateTerzNoise(f, dB, channel);
            Wave.GenerateWaveData();
        }        

        /// <summary>
        /// Uses the exact path of SetLoopSamples with the value returned by GetGgtFromFrequencies.
        /// Whatever frequency it returns is not passed on.
        /// </summary>
        public void SetLoopMultiSineStream(MultiTone multitone)
        {
            SetLoopSamples(multitone.GetGgtFromFrequencies(), false);
            GenerateMultiSine(multitone);
            Wave.GenerateWaveData();
        }

        /// <summary>
        /// dfrequency is in tenths of a hertz, so 4410 means 441.0 Hz. The returned value is the
        /// frequency actually written, which may differ slightly when notExactFrequencyAllowed is
        /// set.
        /// </summary>
        public double SetLoopSineStream(int dfrequency, double dB, int channel, bool notExactFrequencyAllowed)
        {
            double frequency = SetLoopSamples(dfrequency, notExactFrequencyAllowed);
            GenerateSine(frequency, dB, channel);
            Wave.GenerateWaveData();
            return frequency;
        }

        /// <summary>
        /// The duty window from 49.9 to 50.1 picks the symmetric series overload. Below 50 Hz the
        /// geometric builder handles every duty value.
        /// </summary>
        public double SetLoopTriangleStream(int dfrequency, double duty, double dB, int channel, bool notExactFrequencyAllowed)
        {
            double frequency = SetLoopSamples(dfrequency, notExactFrequencyAllowed);
            if (frequency < minFrequencyForFourier)
            {
                GenerateTriangleGeometric(frequency, duty, dB, channel);
            }
            else
            {
                if (duty > 49.9 && duty < 50.1)
                {
                    GenerateTriangle(frequency, dB, channel);
                }
                else
                {
                    GenerateTriangle(frequency, duty, dB, channel);
                }
            }
            Wave.GenerateWaveData();
            return frequency;
        }

        /// <summary>
        /// Same dispatch as the triangle loop: geometric below 50 Hz, otherwise the symmetric or
        /// duty-cycle series depending on the duty window.
        /// </summary>
        public double SetLoopSquareStream(int dfrequency, double duty, double dB, int channel, bool notExactFrequencyAllowed)
        {
            double frequency = SetLoopSamples(dfrequency, notExactFrequencyAllowed);
            if (frequency < minFrequencyForFourier)
            {
                GenerateSquareGeometric(frequency, duty, dB, channel);
            }
            else
            {
                if (duty > 49.9 && duty < 50.1)
                {
                    GenerateSquare(frequency, dB, channel);
                }
                else
                {
                    GenerateSquare(frequency, duty, dB, channel);
                }
            }
            Wave.GenerateWaveData();
            return frequency;
        }

        /// <summary>
        /// Geometric below 50 Hz, otherwise series. Either way the shape is built at the frequency
        /// adjusted by SetLoopSamples.
        /// </summary>
        public double SetLoopSawtooth1Stream(int dfrequency, double dB, int channel, bool notExactFrequencyAllowed)
        {
            double frequency = SetLoopSamples(dfrequency, notExactFrequencyAllowed);
            if (frequency < minFrequencyForFourier)
            {
                GenerateSawTooth1Geometric(frequency, dB, channel);
            }
            else
            {
                GenerateSawTooth1(frequency, dB, channel);
            }
            Wave.GenerateWaveData();
            return frequency;
        }

        /// <summary>
        /// Same dispatch as SetLoopSawtooth1Stream, for the falling sawtooth.
        /// </summary>
        public double SetLoopSawtooth2Stream(int dfrequency, double dB, int channel, bool notExactFrequencyAllowed)
        {
            double frequency = SetLoopSamples(dfrequency, notExactFrequencyAllowed);
            if (frequency < minFrequencyForFourier)
            {
                GenerateSawTooth2Geometric(frequency, dB, channel);
            }
            else
            {
                GenerateSawTooth2(frequency, dB, channel);
            }
            Wave.GenerateWaveData();
            return frequency;
        }

        /// <summary>
        /// No period search here. The buffer is 10 * sampleRate / dfrequency samples in integer
        /// division, so dfrequency must be positive.
        /// </summary>
        public double SetLoopDiracStream(int dfrequency, double dB, int channel)
        {
            // At 48000 Hz and dfrequency 100 (10.0 Hz) this gives 4800 samples, one period holding
            // one impulse pair.
            int samples = 10 * Wave.SampleRateValue / dfrequency;
            _wav.InitByLength(samples);
            GenerateDiracGeometric(dB, channel);
            Wave.GenerateWaveData();
            return dfrequency / 10d;
        }

        /// <summary>
        /// Sizes the buffer so that it holds whole periods, and returns the frequency in Hz that
        /// those periods give.
        /// </summary>
        double SetLoopSamples(int dfrequency, bool notExactFrequencyAllowed)
        {
            double frequency = dfrequency / 10d;
            // The approximate search runs only below 1500 Hz (dfrequency < 15000). At 1500 Hz and
            // above, the exact gcd-based length is always used.
            if (notExactFrequencyAllowed && dfrequency < 15000)
            {
                double tempSampleRate = Convert.ToDouble(Wave.SampleRateValue);
                double samplesPerPeriod = tempSampleRate * 10d / dfrequency;
                int count = 0;
                int samples = 0;
                double tempfrequency = 0d;
                // Tries 1, 2, 3 and more periods, rounds each span to whole samples, and measures
                // the frequency that span really gives. At 48000 Hz and 441.0 Hz, one period is
                // 108.84 samples; count 13 gives 1415 samples and 440.989 Hz, the first within
                // 0.025 Hz.
                do
                {
                    count++;
                    samples = Convert.ToInt32(Math.Round(count * samplesPerPeriod));
                    tempfrequency = tempSampleRate / samples * count;
                }
                while (count <= 300 && Math.Abs(tempfrequency - frequency) > 0.025);
                frequency = tempfrequency;
                _wav.InitByLength(samples);
            }
            else
            {
                // The exact length is the smallest whole number of samples holding a whole number
                // of periods. For 441.0 Hz at 48000 Hz, gcd(480000, 4410) = 30, giving 16000
                // samples, which is 147 periods. For 1000 Hz it is 48 samples.
                int sratetimesten = Wave.SampleRateValue * 10;
                int ggt = DorvilinMath.Ggt(sratetimesten, dfrequency);
                int samples = sratetimesten / ggt;
                _wav.InitByLength(samples);
            }
            return frequency;
        }
        #endregion

        /// <summary>
        /// Clamps to the range from 1 Hz to the Nyquist frequency, sample rate / 2 in integer
        /// division. At 44100 Hz the upper bound is 22050.
        /// </summary>
        int LimitFrequency(int frequency)
        {
            int limitedFrequency = frequency;
            if (limitedFrequency < 1) limitedFrequency = 1;
            if (limitedFrequency > Wave.SampleRateValue / 2) limitedFrequency = Wave.SampleRateValue / 2;
            return limitedFrequency;
        }
    }
}
