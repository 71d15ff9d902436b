/*
 * Generates a 1000 Hz sine at -6 dB on both stereo channels as a loop, saves it as a 16-bit 44.1
 * kHz WAV file, and hands the same file image to the Win32 player to repeat until Enter is
 * pressed.
 */
using System;
using Dorvilin;
using WaveStreaming;

namespace Example
{
    /// <summary>
    /// Makes a 1 kHz sine loop, saves it and plays it as a loop until Enter is pressed.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            WaveSignalGenerator generator = new WaveSignalGenerator(DorvilinWav.BitsPerSampleEnum.bd16, DorvilinWav.SampleRateEnum.sr44100, DorvilinWav.ChannelsEnum.twoChannels);
            // 10000 is in tenths of a hertz and channel -1 sends the tone to both outputs; the
            // returned value is the frequency actually generated.
            double frequency = generator.SetLoopSineStream(10000, -6, -1, false);
            Console.WriteLine("Sine loop of {0} Hz at -6 dB: {1} samples per channel.", frequency, generator.Wave.ChannelSize);

            generator.Wave.SaveStream("sine-1kHz.wav");
            Console.WriteLine("Saved as sine-1kHz.wav.");

            WavPlayerWin32 player = new WavPlayerWin32();
            player.LoopStream(generator.Wave.GetBytesFromWaveData());
            Console.WriteLine("Playing the loop; press Enter to stop.");
            Console.ReadLine();
            player.StopStream();
            Console.WriteLine("Stopped.");
        }
    }
}
