/*
 * Checks DorvilinMath against known results: moon phases of fixed moments, numeric integration,
 * parsing of symbolic numbers, Ggt and a remainder that stays non-negative, and the peaks and mean
 * of the Fourier-series waveforms.
 */
using System;
using Dorvilin;
using Xunit;

namespace WaveStreaming.Tests
{
    public class MathTests
    {
        [Theory]
        [InlineData(2000, 1, 6, 18, 14, DorvilinMath.Mondphase.Neumond)]
        [InlineData(2000, 1, 21, 4, 40, DorvilinMath.Mondphase.Vollmond)]
        [InlineData(2000, 1, 14, 13, 34, DorvilinMath.Mondphase.erstesViertel)]
        [InlineData(1900, 4, 8, 0, 0, DorvilinMath.Mondphase.erstesViertel)]
        public void MoonPhaseOfKnownDates(int year, int month, int day, int hour, int minute, DorvilinMath.Mondphase expected)
        {
            // BerechneMondphase yields a number that ConvertMondphase maps to the enum; each row
            // pairs a moment with the phase expected then.
            double phase = DorvilinMath.BerechneMondphase(new DateTime(year, month, day, hour, minute, 0));

            Assert.Equal(expected, DorvilinMath.ConvertMondphase(phase));
        }

        [Fact]
        public void IntegrationApproachesTheKnownValues()
        {
            // A larger CalcPi argument gives a closer value. The Simpson results equal the
            // integrals of 1/x: ln 2 over [1, 2] and ln 100 over [0.01, 1], where the steep curve
            // near 0.01 gets the looser tolerance.
            Assert.Equal(Math.PI, DorvilinMath.CalcPi(3), 4);
            Assert.InRange(DorvilinMath.CalcPi(1), 3.10, 3.11);
            Assert.InRange(DorvilinMath.SimpsonIntegrate(1, 2, 10), Math.Log(2) - 1e-5, Math.Log(2) + 1e-5);
            Assert.InRange(DorvilinMath.SimpsonIntegrate(0.01, 1, 10), Math.Log(100) - 0.01, Math.Log(100) + 0.01);
        }

        [Fact]
        public void SymbolicValuesAreParsed()
        {
            Assert.Equal(Math.PI, "pi".ParseSymbolic());
            Assert.Equal(2 * Math.PI, "2pi".ParseSymbolic());
            // A number after pi divides (pi2 is π/2), and a number before it multiplies.
            Assert.Equal(Math.PI / 2, "pi2".ParseSymbolic());
            Assert.Equal(Math.PI / 4, "pi4".ParseSymbolic());
            Assert.Equal(4 * Math.PI, "4pi".ParseSymbolic());
            Assert.Equal(-Math.PI, "-pi".ParseSymbolic());
            Assert.Equal(1.5, "1.5".ParseSymbolic());
            Assert.Throws<FormatException>(() => "tau".ParseSymbolic());
        }

        [Fact]
        public void DivisorAndRemainderAreWhole()
        {
            Assert.Equal(15, DorvilinMath.Ggt(441000, 10005));
            Assert.Equal(1, DorvilinMath.ModD(7, 3), 9);
            // ModD keeps the result in [0, 3) for negative input: -1 gives 2, where C#'s %
            // operator would give -1.
            Assert.Equal(2, DorvilinMath.ModD(-1, 3), 9);
            Assert.Equal(0, DorvilinMath.ModD(-6, 3), 9);
        }

        [Fact]
        public void FourierSeriesReachTheirPeaks()
        {
            Assert.InRange(DorvilinMath.Tri(Math.PI / 2, 10), 0.97, 1.01);
            Assert.InRange(DorvilinMath.Tri(-Math.PI / 2, 10), -1.01, -0.97);
            Assert.InRange(DorvilinMath.Square(Math.PI / 2, 11), 0.95, 1.05);

            double sum = 0, saw1Peak = 0, saw2Peak = 0;
            for (int i = 0; i < 1000; i++)
            {
                // Over 1000 steps of one period, a 25 % duty square of ±1 averages 0.25 − 0.75 =
                // −0.5.
                sum += DorvilinMath.SquareDutyCycle(2 * Math.PI * i / 1000, 25, 22);
                saw1Peak = Math.Max(saw1Peak, DorvilinMath.Saw1(2 * Math.PI * i / 1000, 22));
                saw2Peak = Math.Min(saw2Peak, DorvilinMath.Saw2(2 * Math.PI * i / 1000, 22));
            }
            Assert.Equal(-0.5, sum / 1000, 3);
            // The saw peak ranges reach past 1 to admit the overshoot a truncated series shows
            // near its jump.
            Assert.InRange(saw1Peak, 0.95, 1.2);
            Assert.InRange(saw2Peak, -1.2, -0.95);
        }
    }
}
