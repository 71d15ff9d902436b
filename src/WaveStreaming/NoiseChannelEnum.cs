/*
 * Four channel options for noise output, numbered explicitly from 0 through 3.
 */
namespace WaveStreaming
{
    public enum NoiseChannelEnum
    { Left = 0, Right = 1, Mono = 2, StereoSpartial = 3 }
}
