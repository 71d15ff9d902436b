/*
 * Builds 16-bit 44.1 kHz generators and checks the loops they produce: lengths that hold whole
 * periods, exact low-frequency shapes, level and channel routing, noise colour by neighbour
 * correlation, third-octave and multi-tone loops, and linear and exponential sweeps measured by
 * zero crossings. Left and Right read channels 0 and 1 of the generator's Wave as the last Set or
 * Generate call left them.
 */
using System;
using Dorvilin;
using Xunit;

namespace WaveStreaming.Tests
{
    public class SignalGeneratorTests
    {
        static WaveSignalGenerator NewGenerator(DorvilinWav.ChannelsEnum channels)
        {
            return new WaveSignalGenerator(DorvilinWav.BitsPerSampleEnum.bd16, DorvilinWav.SampleRateEnum.sr44100, channels);
        }

        static int[] Left(WaveSignalGenerator generator)
        {
            return generator.Wave.GetChannel(0).samples;
        }

        static int[] Right(WaveSignalGenerator generator)
        {
            return generator.Wave.GetChannel(1).samples;
        }

        static int Peak(int[] samples)
        {
            int peak = 0;
            foreach (int sample in samples)
            {
                peak = Math.Max(peak, Math.Abs(sample));
            }
            return peak;
        }

        /// <summary>
        /// Neighbour products over squares, without removing the mean: near 0 for white noise, near
        /// 1 for slowly changing signals, NaN (0/0) if every sample is zero.
        /// </summary>
        static double Lag1Correlation(int[] samples)
        {
            double sum = 0, sumSquares = 0;
            for (int i = 1; i < samples.Length; i++)
            {
                sum += (double)samples[i] * samples[i - 1];
                sumSquares += (double)samples[i] * samples[i];
            }
            return sum / sumSquares;
        }

        /// <summary>
        /// A sine changes sign twice per period, so crossings within count samples, which last
        /// count/44100 seconds, give crossings × 44100 / (2 × count); 200 crossings in 4410 samples
        /// give 1000 Hz. Zero counts as positive.
        /// </summary>
        static double FrequencyByZeroCrossings(int[] samples, int start, int count)
        {
            int crossings = 0;
            for (int i = start + 1; i < start + count; i++)
            {
                if ((samples[i - 1] < 0) != (samples[i] < 0))
                {
                    crossings++;
                }
            }
            return crossings * 44100d / (2 * count);
        }

        [Fact]
        public void SingleToneLoopsHoldWholePeriodsOnTheExactPath()
        {
            WaveSignalGenerator generator = NewGenerator(DorvilinWav.ChannelsEnum.twoChannels);

            // Frequencies are in tenths of a hertz. The expected lengths equal 441000 /
            // Ggt(441000, tenths): Ggt(441000, 10005) is 15, giving 29400 samples, exactly 667
            // periods of 1000.5 Hz.
            Assert.Equal(1000.5, generator.SetLoopSineStream(10005, 0, -1, false));
            Assert.Equal(29400, generator.Wave.ChannelSize);
            Assert.Equal(1000.5, generator.SetLoopSquareStream(10005, 50, 0, -1, false));
            Assert.Equal(29400, generator.Wave.ChannelSize);
            Assert.Equal(1000.5, generator.SetLoopTriangleStream(10005, 30, 0, -1, false));
            Assert.Equal(29400, generator.Wave.ChannelSize);
            Assert.Equal(1000.5, generator.SetLoopSawtooth1Stream(10005, 0, -1, false));
            Assert.Equal(29400, generator.Wave.ChannelSize);
            Assert.Equal(1000.5, generator.SetLoopSawtooth2Stream(10005, 0, -1, false));
            Assert.Equal(29400, generator.Wave.ChannelSize);
            // 44 header bytes plus 29400 frames of two 16-bit channels, 4 bytes each.
            Assert.Equal(44 + 29400 * 4, generator.Wave.GetBytesFromWaveData().Length);

            // 100 tenths is 10 Hz, one period of 4410 samples; the full-scale pulse sits near a
            // quarter period on the left and a negative one near three quarters on the right.
            Assert.Equal(10.0, generator.SetLoopDiracStream(100, 0, -1));
            Assert.Equal(4410, generator.Wave.ChannelSize);
            Assert.Equal(32767, Left(generator)[1102]);
            Assert.Equal(-32767, Right(generator)[3306]);
        }

        [Fact]
        public void InexactSearchFindsAShortLoop()
        {
            WaveSignalGenerator generator = NewGenerator(DorvilinWav.ChannelsEnum.twoChannels);

            Assert.Equal(1000.0, generator.SetLoopSineStream(10000, 0, -1, true), 6);
            Assert.Equal(441, generator.Wave.ChannelSize);
            // From 1500 Hz on the exact path is taken even when an inexact frequency is allowed.
            Assert.Equal(1500.3, generator.SetLoopSineStream(15003, 0, -1, true));
            // 15003 tenths: Ggt with 441000 is 9, and 441000 / 9 = 49000.
            Assert.Equal(49000, generator.Wave.ChannelSize);
        }

        [Fact]
        public void GeometricGeneratorsRunBelowFiftyHertz()
        {
            WaveSignalGenerator generator = NewGenerator(DorvilinWav.ChannelsEnum.oneChannel);

            // 10 Hz gives 4410 samples per period; a 25 % duty covers 1102.5 of them, so the high
            // level ends after sample 1102 and the low level runs to the end, both exactly full
            // scale.
            generator.SetLoopSquareStream(100, 25, 0, -1, false);
            Assert.Equal(32767, Left(generator)[1102]);
            Assert.Equal(-32767, Left(generator)[1103]);
            Assert.Equal(-32767, Left(generator)[4409]);

            // The triangle starts at zero, peaks near a quarter period and bottoms near three
            // quarters.
            generator.SetLoopTriangleStream(100, 50, 0, -1, false);
            Assert.Equal(0, Left(generator)[0]);
            Assert.InRange(Left(generator)[1102], 32700, 32767);
            Assert.InRange(Left(generator)[3307], -32767, -32700);

            // Starting at zero, the rising saw jumps from top to bottom at half the period,
            // between samples 2204 and 2205; Sawtooth2 mirrors it.
            generator.SetLoopSawtooth1Stream(100, 0, -1, false);
            Assert.InRange(Left(generator)[2204], 32700, 32767);
            Assert.InRange(Left(generator)[2205], -32767, -32700);

            generator.SetLoopSawtooth2Stream(100, 0, -1, false);
            Assert.InRange(Left(generator)[2204], -32767, -32700);
            Assert.InRange(Left(generator)[2205], 32700, 32767);
        }

        [Fact]
        public void LevelAndChannelFollowTheArguments()
        {
            WaveSignalGenerator generator = NewGenerator(DorvilinWav.ChannelsEnum.twoChannels);

            generator.SetLoopSineStream(10000, 0, -1, false);
            Assert.Equal(32767, Peak(Left(generator)));
            Assert.Equal(Left(generator), Right(generator));

            // -6 dB scales 32767 by 10^(−6/20) ≈ 0.501, a peak near 16422; channel 0 feeds the
            // left only.
            generator.SetLoopSineStream(10000, -6, 0, false);
            Assert.InRange(Peak(Left(generator)), 16300, 16500);
            Assert.Equal(0, Peak(Right(generator)));

            generator.SetLoopSquareStream(10000, 50, 0, 1, false);
            Assert.Equal(0, Peak(Left(generator)));
            // The bound above 32767 admits values past full scale, which the int samples can hold.
            Assert.InRange(Peak(Right(generator)), 32767, 40000);
        }

        [Fact]
        public void NoiseLoopsHaveTheirColourAndDifferPerChannel()
        {
            WaveSignalGenerator generator = NewGenerator(DorvilinWav.ChannelsEnum.twoChannels);

            generator.SetLoopWhiteNoiseStream(-6, -1);
            // 88200 samples are two seconds at 44100 Hz.
            Assert.Equal(88200, generator.Wave.ChannelSize);
            Assert.NotEqual(Left(generator), Right(generator));
            Assert.InRange(Peak(Left(generator)), 15000, 16500);
            double white = Lag1Correlation(Left(generator));

            generator.SetLoopPinkNoiseStream(-6, -1);
            Assert.NotEqual(Left(generator), Right(generator));
            double pink = Lag1Correlation(Right(generator));

            generator.SetLoopBrownNoiseStream(-6, -1);
            Assert.NotEqual(Left(generator), Right(generator));
            double brown = Lag1Correlation(Right(generator));

            // Brown noise is a leaky integrator with factor 0.995, so neighbours correlate near
            // 0.995; pink falls between that and uncorrelated white.
            Assert.InRange(white, -0.05, 0.05);
            Assert.InRange(pink, 0.5, 0.95);
            Assert.InRange(brown, 0.98, 1.0);
        }

        [Fact]
        public void TerzNoiseLoopLengthFollowsTheBand()
        {
            WaveSignalGenerator generator = NewGenerator(DorvilinWav.ChannelsEnum.twoChannels);

            // This first argument is in hertz, not tenths: the 1000 Hz band measures 850–1150 Hz
            // over 0.1 s taken from the middle of the loop.
            generator.SetLoopTerzNoiseStream(1000, 0, -1);
            Assert.Equal(88200, generator.Wave.ChannelSize);
            Assert.NotEqual(Left(generator), Right(generator));
            Assert.InRange(FrequencyByZeroCrossings(Left(generator), 44100, 4410), 850, 1150);

            generator.SetLoopTerzNoiseStream(12000, 0, -1);
            Assert.Equal(6300, generator.Wave.ChannelSize);
        }

        [Fact]
        public void MultiToneLoopsOverTheCommonDivisorAndRoutesTones()
        {
            WaveSignalGenerator generator = NewGenerator(DorvilinWav.ChannelsEnum.twoChannels);
            MultiTone multiTone = new MultiTone();
            // Damping 6 here means the same level as -6 passed to SetLoopSineStream.
            multiTone.Items.Add(new ToneData { Frequency = 10000, Damping = 6, Channel = 0 });
            multiTone.Items.Add(new ToneData { Frequency = 15000, Damping = 6, Channel = 1, Phase = 90 });
            multiTone.Items.Add(new ToneData { Frequency = 0, Damping = 0, Channel = 2 });

            generator.SetLoopMultiSineStream(multiTone);

            // Ggt is 5000 tenths, 500 Hz; the expected 441 samples hold exactly 10 periods of 1000
            // Hz and 15 of 1500 Hz.
            Assert.Equal(441, generator.Wave.ChannelSize);
            // At sample 0 only the 90 degree tone on the left sounds; the silent tone adds nothing.
            Assert.InRange(Left(generator)[0], 16300, 16500);
            // Right carries only the 1000 Hz tone, which starts at sin 0 = 0.
            Assert.Equal(0, Right(generator)[0]);
            Assert.InRange(Peak(Right(generator)), 16300, 16500);
            Assert.InRange(Peak(Left(generator)), 25000, 32767);

            multiTone.Items[1].Channel = 2;
            generator.SetLoopMultiSineStream(multiTone);
            Assert.Equal(0, Left(generator)[0]);
            Assert.InRange(Right(generator)[0], 16300, 16500);
        }

        [Fact]
        public void SweepsRunFromStartToStopFrequency()
        {
            WaveSignalGenerator generator = NewGenerator(DorvilinWav.ChannelsEnum.twoChannels);
            SweepData sweep = new SweepData { duration = 2, startFrequency = 1000, stopFrequency = 16000 };

            // Initialize is called again after each change to the sweep settings, before
            // GenerateSweepSine.
            generator.Initialize(sweep, 0);
            generator.GenerateSweepSine();
            // 44 header bytes plus 2 s × 176400 bytes per second (44100 frames of two 16-bit
            // channels).
            Assert.Equal(44 + 2 * 176400, generator.Stream.Length);
            Assert.InRange(FrequencyByZeroCrossings(Left(generator), 0, 2205), 900, 1200);
            // A 50 ms window centred on the middle, where a linear sweep is at (1000 + 16000) / 2
            // = 8500 Hz.
            Assert.InRange(FrequencyByZeroCrossings(Left(generator), 44100 - 1102, 2205), 8000, 9000);
            Assert.InRange(FrequencyByZeroCrossings(Right(generator), 88200 - 2205, 2205), 15000, 16500);

            sweep.isLogSweep = true;
            generator.Initialize(sweep, 0);
            generator.GenerateSweepSine();
            Assert.Equal(44 + 2 * 176400, generator.Stream.Length);
            Assert.InRange(FrequencyByZeroCrossings(Left(generator), 0, 2205), 900, 1200);
            // An exponential sweep is at the geometric mean there, √(1000 × 16000) = 4000 Hz.
            Assert.InRange(FrequencyByZeroCrossings(Left(generator), 44100 - 1102, 2205), 3600, 4400);
            Assert.InRange(FrequencyByZeroCrossings(Right(generator), 88200 - 2205, 2205), 14500, 16500);
        }
    }
}
