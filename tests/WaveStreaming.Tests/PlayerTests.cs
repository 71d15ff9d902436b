/*
 * Points WINMM_STANDIN_WAV at a temporary path and checks that what LoopStream, PlayStream and
 * Play receive, a byte image or a saved file, turns up unchanged in that file.
 */
using System;
using System.IO;
using Dorvilin;
using Xunit;

namespace WaveStreaming.Tests
{
    public class PlayerTests
    {
        [Fact]
        public void PlayedLoopArrivesAtTheStandIn()
        {
            string played = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
            string saved = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
            Environment.SetEnvironmentVariable("WINMM_STANDIN_WAV", played);
            WaveSignalGenerator generator = new WaveSignalGenerator(DorvilinWav.BitsPerSampleEnum.bd16, DorvilinWav.SampleRateEnum.sr44100, DorvilinWav.ChannelsEnum.twoChannels);
            generator.SetLoopSineStream(10000, -6, -1, false);
            byte[] image = generator.Wave.GetBytesFromWaveData();
            WavPlayerWin32 player = new WavPlayerWin32();

            player.LoopStream(image);
            Assert.Equal(image, File.ReadAllBytes(played));
            player.StopStream();
            // Each check deletes the played file so the next assertion cannot pass on bytes left
            // by the previous call.
            File.Delete(played);

            player.PlayStream(image);
            Assert.Equal(image, File.ReadAllBytes(played));
            File.Delete(played);

            generator.SetLoopSquareStream(5000, 50, -6, -1, false);
            generator.Wave.SaveStream(saved);
            // Play takes a path, so its output is compared with the saved file's bytes rather than
            // with an in-memory image.
            player.Play(saved);
            Assert.Equal(File.ReadAllBytes(saved), File.ReadAllBytes(played));
            File.Delete(played);
            File.Delete(saved);
        }
    }
}
