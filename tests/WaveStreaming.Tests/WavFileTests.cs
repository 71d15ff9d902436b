/*
 * Builds small DorvilinWav objects in memory and checks saving, loading and processing: round
 * trips at 8, 16 and 24 bits with clamping, reading a file with a longer fmt chunk and an extra
 * chunk, refusing non-WAV input, and sample values after amplify, mute, fades, distortion and
 * silence.
 */
using System;
using System.IO;
using Dorvilin;
using Xunit;

namespace WaveStreaming.Tests
{
    public class WavFileTests
    {
        /// <summary>
        /// Fills channel 0 with value and, for stereo only, channel 1 with its negation; further
        /// channels keep what InitByLength gave them.
        /// </summary>
        static DorvilinWav NewWav(DorvilinWav.BitsPerSampleEnum bits, DorvilinWav.ChannelsEnum channels, int samples, int value)
        {
            DorvilinWav wav = new DorvilinWav();
            wav.BitsPerSample = bits;
            wav.SampleRate = DorvilinWav.SampleRateEnum.sr44100;
            wav.NumberOfChannels = channels;
            wav.InitByLength(samples);
            for (int i = 0; i < samples; i++)
            {
                wav.GetChannel(0).samples[i] = value;
                if (channels == DorvilinWav.ChannelsEnum.twoChannels)
                {
                    wav.GetChannel(1).samples[i] = -value;
                }
            }
            return wav;
        }

        [Theory]
        [InlineData(DorvilinWav.BitsPerSampleEnum.bd16, DorvilinWav.ChannelsEnum.twoChannels, 32767, 16)]
        [InlineData(DorvilinWav.BitsPerSampleEnum.bd8, DorvilinWav.ChannelsEnum.oneChannel, 127, 16)]
        [InlineData(DorvilinWav.BitsPerSampleEnum.bd24, DorvilinWav.ChannelsEnum.oneChannel, 8388607, 40)]
        public void SavedLoopReadsBackWithItsFormatAndSamples(DorvilinWav.BitsPerSampleEnum bits, DorvilinWav.ChannelsEnum channels, int max, int formatSize)
        {
            // The last two values lie outside the range and read back clamped to max and -max-1,
            // as expected[7] and [8] state.
            int[] values = { 0, 1, -1, max / 3, -max / 2, max, -max - 1, max + 100, -max - 100 };
            DorvilinWav wav = NewWav(bits, channels, values.Length, 0);
            Array.Copy(values, wav.GetChannel(0).samples, values.Length);
            string path = Path.GetTempFileName();

            wav.SaveStream(path);
            byte[] file = File.ReadAllBytes(path);
            DorvilinWav read = new DorvilinWav();
            Assert.True(read.LoadStream(path));
            File.Delete(path);

            // Offset 16 holds the fmt chunk size and offset 20 the format tag: 16 and PCM (1) up
            // to 16 bits, 40 and WAVE_FORMAT_EXTENSIBLE (0xFFFE) at 24 bits.
            Assert.Equal(formatSize, BitConverter.ToInt32(file, 16));
            Assert.Equal(formatSize == 40 ? 0xFFFE : 1, BitConverter.ToUInt16(file, 20));
            Assert.Equal(bits, read.BitsPerSample);
            Assert.Equal(channels, read.NumberOfChannels);
            Assert.Equal(44100, read.SampleRateValue);
            Assert.Equal(values.Length, read.ChannelSize);
            int[] expected = (int[])values.Clone();
            expected[7] = max;
            expected[8] = -max - 1;
            Assert.Equal(expected, read.GetChannel(0).samples);
        }

        [Fact]
        public void FileFromElsewhereIsSavedWithItsFormatAndDataOnly()
        {
            string path = Path.GetTempFileName();
            NewWav(DorvilinWav.BitsPerSampleEnum.bd16, DorvilinWav.ChannelsEnum.twoChannels, 5, 1234).SaveStream(path);
            byte[] canonical = File.ReadAllBytes(path);
            // An 18-byte fmt chunk (cbSize 0) and a LIST chunk before the data, as other programs write them.
            byte[] list = { 0, 0, (byte)'L', (byte)'I', (byte)'S', (byte)'T', 4, 0, 0, 0, (byte)'I', (byte)'N', (byte)'F', (byte)'O' };
            byte[] file = new byte[canonical.Length + list.Length];
            // The first 36 bytes are the RIFF header and the 16-byte fmt chunk; the inserted bytes
            // go before the data chunk.
            Array.Copy(canonical, file, 36);
            Array.Copy(list, 0, file, 36, list.Length);
            Array.Copy(canonical, 36, file, 36 + list.Length, canonical.Length - 36);
            // Patching the low byte of the RIFF size suffices for 78 bytes: 78 − 8 = 70.
            file[4] = (byte)(file.Length - 8);
            file[16] = 18;
            File.WriteAllBytes(path, file);

            DorvilinWav read = new DorvilinWav();
            // Another handle keeps the file open with FileShare.Read, so LoadStream succeeds only
            // if it asks for read access alone.
            using (FileStream otherReader = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.True(read.LoadStream(path));
            }
            read.SaveStream(path);

            // Saving writes only the canonical header and data, dropping the extra fmt bytes and
            // the LIST chunk.
            Assert.Equal(canonical, File.ReadAllBytes(path));
            File.Delete(path);
        }

        [Fact]
        public void FilesThatAreNoWavAreRefused()
        {
            string path = Path.GetTempFileName();

            File.WriteAllText(path, "hello world");
            // Input not starting as RIFF gets this message; a RIFF file whose chunks hold no fmt
            // gets the second one below.
            NotSupportedException unknown = Assert.Throws<NotSupportedException>(() => new DorvilinWav().LoadStream(path));
            Assert.Equal("unbekanntes Datenformat.", unknown.Message);

            File.WriteAllText(path, "RIFF\x10\0\0\0WAVEdata\0\0\0\0");
            Assert.Throws<NotSupportedException>(() => new DorvilinWav().LoadStream(path));

            File.WriteAllText(path, "RIFF\x10\0\0\0AVI LIST\0\0\0\0");
            NotSupportedException noFormat = Assert.Throws<NotSupportedException>(() => new DorvilinWav().LoadStream(path));
            Assert.Equal("Keine Formatinformationen gefunden.", noFormat.Message);
            File.Delete(path);
        }

        [Fact]
        public void ProcessingChangesTheSamples()
        {
            DorvilinWav wav = NewWav(DorvilinWav.BitsPerSampleEnum.bd16, DorvilinWav.ChannelsEnum.twoChannels, 1000, 10000);

            wav.ProcessAmplify(6, 0);
            // +6 dB multiplies by 10^(6/20) ≈ 1.9953: 10000 becomes 19953, on channel 0 only.
            Assert.Equal(19953, wav.GetChannel(0).samples[0]);
            wav.ProcessMuteChannel(0);
            Assert.Equal(0, wav.GetChannel(0).samples[500]);
            Assert.Equal(-10000, wav.GetChannel(1).samples[500]);

            // Fade-in scales sample i by i/100 (50 gives -5000); fade-out over 200 scales by (1000
            // − i)/200, so 900 gives -5000 and 999 gives -50.
            wav.ProcessFadeIn(100, 1);
            wav.ProcessFadeOut(200, 1);
            Assert.Equal(new[] { 0, -100, -200 }, new[] { wav.GetChannel(1).samples[0], wav.GetChannel(1).samples[1], wav.GetChannel(1).samples[2] });
            Assert.Equal(-5000, wav.GetChannel(1).samples[50]);
            Assert.Equal(-10000, wav.GetChannel(1).samples[500]);
            Assert.Equal(-5000, wav.GetChannel(1).samples[900]);
            Assert.Equal(-50, wav.GetChannel(1).samples[999]);

            wav = NewWav(DorvilinWav.BitsPerSampleEnum.bd16, DorvilinWav.ChannelsEnum.twoChannels, 44100, 10000);
            // 10 yields a 441-sample ramp, 10 ms at 44100 Hz, at both ends of channel 0 only:
            // 220/441 × 10000 ≈ 4989, and 221 samples before the end gives ≈ 5011.
            wav.ProcessFadeInOut(10f, 0);
            Assert.Equal(4989, wav.GetChannel(0).samples[220]);
            Assert.Equal(10000, wav.GetChannel(0).samples[441]);
            Assert.Equal(5011, wav.GetChannel(0).samples[44100 - 221]);
            Assert.Equal(-10000, wav.GetChannel(1).samples[0]);
        }

        [Fact]
        public void DistortionAddsThePolynomialTerms()
        {
            DorvilinWav wav = NewWav(DorvilinWav.BitsPerSampleEnum.bd16, DorvilinWav.ChannelsEnum.twoChannels, 10, 16384);

            wav.ProcessDistortion(1, 0, 0, 0, 0);
            Assert.Equal(16384, wav.GetChannel(0).samples[0]);
            Assert.Equal(-16384, wav.GetChannel(1).samples[0]);

            // 16384 is half of full scale; adding the cube gives 0.5 + 0.5³ = 0.625, about 20480,
            // with the sign kept on the negative channel.
            wav.ProcessDistortion(1, 0, 1, 0, 0);
            Assert.InRange(wav.GetChannel(0).samples[0], 20479, 20481);
            Assert.InRange(wav.GetChannel(1).samples[9], -20481, -20479);

            DorvilinWav mono = NewWav(DorvilinWav.BitsPerSampleEnum.bd16, DorvilinWav.ChannelsEnum.oneChannel, 10, 1000);
            mono.ProcessDistortion(2, 0, 0, 0, 0);
            Assert.Equal(2000, mono.GetChannel(0).samples[0]);
            DorvilinWav four = NewWav(DorvilinWav.BitsPerSampleEnum.bd16, DorvilinWav.ChannelsEnum.fourChannels, 10, 0);
            four.GetChannel(3).samples[0] = 1000;
            // The linear factor 2 doubles the mono channel and the fourth of four channels alike.
            four.ProcessDistortion(2, 0, 0, 0, 0);
            Assert.Equal(2000, four.GetChannel(3).samples[0]);

            // Replaces the data with two seconds, 88200 zero samples per channel.
            wav.GenerateSilence(2);
            Assert.Equal(88200, wav.ChannelSize);
            Assert.All(wav.GetChannel(1).samples, sample => Assert.Equal(0, sample));
        }
    }
}
