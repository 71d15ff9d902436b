/*
 * Six waveform shape options for a single tone, numbered explicitly from 0 through 5.
 */
namespace WaveStreaming
{
    public enum SingleToneShapeEnum
    { Sine = 0, Square = 1, Triangle = 2, Dirac = 3, Sawtooth1 = 4, Sawtooth2 = 5 }
}
