/*
 * Static numeric helpers: angle conversions, sinc, a non-negative modulo, Euclid's gcd, symbolic
 * pi parsing, a moon-phase estimate, an adaptive Simpson integrator, a trapezoid pi approximation
 * and truncated Fourier series for triangle, sawtooth and square waves. BerechneMondphase folds
 * the day count through ModD, and its 0..1 result is what ConvertMondphase buckets into a
 * Mondphase. SimpsonIntegrate always integrates IntegrationFunc.
 */
using System;
using System.Linq;

namespace Dorvilin
{
    public static class DorvilinMath
    {
        //Mondphasen
        public enum Mondphase { Vollmond, abnehmenderVollmond, abnehmenderMond, letztesViertel, abnehmendeMondsichel, Altlicht, Neumond, Neulicht, zunehmendeMondsichel, erstesViertel, zunehmenderMond, zunehmenderVollmond };

        public const double Pi = Math.PI;               /* Pi */
        public const double Pid = Pi * 2;                /* 2 * Pi */
        public const double Pih = Pi / 2;                /* 1/2 * Pi */
        public const double Piq = Pi / 4;                /* 1/4 * Pi */
        public const double Pisq = Pi * Pi;               /* Pi^2 */
        public const double cl = 2.99792458E+08;     /* m/s, Lichtgeschwindigkeit */
        public const double cs = 344.4;              /* m/s, Schallgeschwindigkeit */
        public const double P0 = 1.205;              /* kg/m3 (20°C) Luftdichte */
        public const double Ut = 25.5E-3;              /* V bei 20°C */
        public const double ISperrGe = 1E-7;             /* Sperrstrom Ge Diode */
        public const double ISperrSi = 1E-11;             /* Sperrstrom Si Diode */
        public const double Uy = 120;                    /* Diodenkonstante */
        /// <summary>
        /// A day number on the DateTime.ToOADate() scale; on this day and every synodMond days
        /// later BerechneMondphase returns 0.
        /// </summary>
        public const double firstMond = 105.64;          /* Referenzdatum fuer Neumond (OLE-Datum) */
        public const double synodMond = 29.53059;        /* Durchschnittlicher synodischer Monat */
        public const double PtA = 3.9083E-3;            /* PT200, PT500, PT1000 */
        public const double PtB = -5.775E-7;
        public const double PtC = -4.183E-12;
        public const double NiFeA = 3.83E-3;            /* NiFe */
        public const double NiFeB = 4.64E-6;
        public const double KtyA = 7.88E-3;              /* KTY */
        public const double KtyB = 1.937E-5;

        public static double Deg(double rads) { return rads * 180 / Math.PI; }

        public static double Gra(double rads) { return rads * 200 / Math.PI; }

        public static double Rad(double degs) { return degs * Math.PI / 180; }

        /// <summary>
        /// Returns 1 at exactly zero, the limit of sin(x)/x, instead of computing 0/0.
        /// </summary>
        public static double Si(double value) { return (Equals(value, 0.0)) ? 1 : Math.Sin(value) / value; }

        /// <summary>
        /// Double.Epsilon is the smallest positive double, so only zero passes.
        /// </summary>
        public static bool IsNearZero(double value) { return (Math.Abs(value) < Double.Epsilon); }


        /// <summary>
        /// Double-Modulo-Berechnung. Das Vorzeichen des Resultats (ergaenzte Kongruenzklasse) ist immer positiv.
        /// </summary>
        public static double ModD(double fValue,double fdiv)
        {
            // The divisor's sign is ignored, and a negative value is reflected up to the next
            // multiple: ModD(-7,3) = 3*3 - 7 = 2, while ModD(7,3) = 7 - 2*3 = 1. A zero divisor
            // yields NaN.
            double fRetNum = Math.Abs(fValue);
            double fDiv=Math.Abs(fdiv);
            double a=Math.Floor(fRetNum/fDiv);

            return (fValue<0)?Math.Ceiling(fRetNum/fDiv)*fDiv-fRetNum:fRetNum-a*fDiv;
        }

        /// <summary>
        /// Groesster gemeinsamer Teiler nach Euklid
        /// </summary>
        /// <param name="z">Zaehler</param>
        /// <param name="n">Nenner</param>
        /// <returns>ggt(z,n)</returns>
        public static int Ggt(int z,int n)
        {
            // z - (z/n)*n is the remainder, so (12,8) steps to (8,4), then (4,0), returning 4;
            // with n = 0, z comes back unchanged, and Ggt(-12,8) gives -4.
            int rest=z;

            while(Math.Abs(n)>0)
            {
                rest=n;
                int ganzzn=z/n;
                n=z-ganzzn*n;
                z=rest;
            }

            return rest;
        }

        /// <summary>
        /// Later matches override earlier ones, so "pi2" yields Pi/2 even though it contains "pi".
        /// A "-" negates the symbol; with no symbol, Double.Parse with the current culture takes
        /// over, and "-3.5" still parses because the negation acted on 0. Matching is
        /// case-sensitive, and unparsable text throws.
        /// </summary>
        public static double ParseSymbolic(this string strValue)
        {
            double value=0;
            if(strValue.Contains("pi")) value=DorvilinMath.Pi;
            if(strValue.Contains("pi2")) value=DorvilinMath.Pih;
            if(strValue.Contains("2pi")) value=DorvilinMath.Pid;
            if(strValue.Contains("pi4")) value=DorvilinMath.Piq;
            if(strValue.Contains("4pi")) value=4*DorvilinMath.Pi;
            if(strValue.Contains("-")) value*=-1.0;
            if(value==0) value=Double.Parse(strValue);
            return value;
        }

        #region Mondphasen

        public static double BerechneMondphase(DateTime datum)
        {
            double lRest;
            float fPhase;
            double fTage=datum.ToOADate();
            double mondRest;

            // Days since the reference full moon, reduced to one synodic month; ModD keeps lRest
            // in 0..1 for dates before the reference too.
            mondRest=ModD(fTage-firstMond,synodMond);
            lRest = mondRest/synodMond;

            // With s = cos(2*pi*lRest), the two halves give (1-s)/4 and (3+s)/4, rising smoothly
            // from 0 to 1: lRest 0.25 and 0.75 map to themselves, and 0.125 maps to about 0.073.
            fPhase = (lRest<0.5)?1f-(0.5f+(float)((Math.Sin(lRest*DorvilinMath.Pid+DorvilinMath.Pih)+1)/4)):0.5f+(float)((Math.Sin(lRest*DorvilinMath.Pid+DorvilinMath.Pih)+1)/4);

            return fPhase;
        }


        public static Mondphase ConvertMondphase(double phase)
        {
            // Every test overwrites the result. The last test catches values below 0.02 or from
            // 0.98 up, including input outside 0..1, and NaN stays Vollmond. Example: 0.5 gives
            // Neumond.
            Mondphase fMondIndex=Mondphase.Vollmond;
                
            if(phase>=0.02 && phase< 0.1) fMondIndex=Mondphase.abnehmenderVollmond;
            if(phase>=0.1  && phase< 0.18) fMondIndex=Mondphase.abnehmenderMond;	
            if(phase>=0.18  && phase< 0.3) fMondIndex=Mondphase.letztesViertel;	
            if(phase>=0.3  && phase< 0.42) fMondIndex=Mondphase.abnehmendeMondsichel;	
            if(phase>=0.42  && phase< 0.48) fMondIndex=Mondphase.Altlicht;	
            if(phase>=0.48  && phase< 0.52) fMondIndex=Mondphase.Neumond;	
            if(phase>=0.52  && phase< 0.58) fMondIndex=Mondphase.Neulicht;	
            if(phase>=0.58  && phase< 0.7) fMondIndex=Mondphase.zunehmendeMondsichel;	
            if(phase>=0.7  && phase< 0.82) fMondIndex=Mondphase.erstesViertel;	
            if(phase>=0.82  && phase< 0.90) fMondIndex=Mondphase.zunehmenderMond;	
            if(phase>=0.90  && phase< 0.98) fMondIndex=Mondphase.zunehmenderVollmond;	
            if(phase>=0.98 || phase<0.02) fMondIndex=Mondphase.Vollmond;	
            
            return fMondIndex;
        }

        #endregion Mondphasen

        #region Simpson

        public static double IntegrationFunc(double x)
        {
            return 1/x;
        }


        public static double SimpsonIntegrate(double a,double b,double n)
        {
            // additionSimpson is a midpoint sum M and additionTrapez a trapezoid sum T; (2M + T)/3
            // is Simpson's rule. Over 1..2 with n = 1: M = 0.6667, T = 0.75, result 0.6944 against
            // ln 2 = 0.6931.
            double h = (b - a) / n;
            double additionSimpson = 0,additionTrapez=0;
            double z = IntegrationFunc(a);
            double zNext=0,x=0;
            double fluss = 1.0;

            for (int i = 0; i < n; ++i)
            {
                x=a+i*h;
                zNext = IntegrationFunc(x + h);

                // A zero endpoint would divide by zero, so that strip counts as flat.
                if (IsNearZero(z) || IsNearZero(zNext))
                {
                    fluss = 1.0;
                }
                else
                {
                        fluss=Math.Abs(zNext/z);
                }
                // A strip where the integrand changes by more than a factor of two is split into n
                // sub-strips. Adding that result to both sums passes it through (2R + R)/3
                // unchanged.
                if(fluss > 2 || fluss < 0.5)
                {
                        double rekuAdd=SimpsonIntegrate(x, x + h, n);	//Intervall im Flussbereich weiter unterteilen
                        additionSimpson+=rekuAdd;
                        additionTrapez+=rekuAdd;
                }
                else
                {
                                additionSimpson += h * IntegrationFunc(x + h * 0.5f);
                                additionTrapez += h * (z + zNext) * 0.5f;
                }

                z = zNext;
            }//for

            return (2.0 * additionSimpson + additionTrapez) / 3.0;
        }

        #endregion Simpson

        public static double CalcPi(int streifenPotenz)
        {
            double retValue = 0;
            // Trapezoids under a quarter of the unit circle with 10^streifenPotenz strips, times
            // 4; exponents of 21 or more return 0. Chords stay inside the arc, so pi is approached
            // from below: exponent 0 gives 2.0.
            if (streifenPotenz < 21)
            {
                double noc = Math.Pow(10, streifenPotenz);
                double radius = 1, altY = radius, addSum = 0;
                double width=radius / noc;
                for (double percount = 1; percount <= noc; percount++)
                {
                    double curX = percount * width;
                    double curY = System.Math.Sqrt(radius * radius - curX * curX);
                    addSum += width * (curY + altY) / 2;
                    altY = curY;
                }
                retValue = addSum * 4 / radius * radius;
            }
            return retValue;
        }

        public static double Tri(double argument,int noc)
        {
            // Sums noc+1 odd harmonics with alternating sign and 1/k^2 weight. At pi/2 every term
            // is positive and the weights sum to pi^2/8, so the factor 8/pi^2 makes the peak 1;
            // with noc = 0 the peak is about 0.81.
            double sum=0;
            int sgn=-1;

            for(int i=0;i<=noc;i++)
            {
                sgn*=-1;
                double ungerade=i*2+1;
                sum+=(sgn*Math.Sin(ungerade*argument))/(ungerade*ungerade);
            }

            return sum*8/Pisq;
        }

        public static double TriDutyCycle(double argument, double dutycycle, int noc)
        {
            double sum = 0;
            // The duty cycle is in percent, and the 1E-6 keeps k(1-k) nonzero at 0 and 100. At 50
            // percent the even harmonics vanish and the factor becomes about 8/pi^2, matching Tri,
            // but noc here counts all harmonics.
            double k = (dutycycle + 1E-6) / 100.0;
            double ro = k * Math.PI;

            for (int i = 1; i <= noc; i++)
            {
                sum += (Math.Sin(i * ro) * Math.Sin(i * argument) / (i * i));
            }
            return 2.0 * sum / ((1.0 - k) * k * Pisq);
        }

        public static double Saw1(double argument, int noc)
        {
            // sgn flips before its first use, so the fundamental is positive.
            double sum = 0;
            int sgn = -1;

            for (int i = 1; i <= noc; i++)
            {
                sgn *= -1;
                sum += (sgn * Math.Sin(i * argument) / i);
            }

            return sum * 2 / Math.PI;
        }

        public static double Saw2(double argument,int noc)
        {
            // sgn starts at +1, so every term, and the result, is the negation of Saw1.
            double sum=0;
            int sgn=1;

            for(int i=1;i<=noc;i++)
            {
                sgn*=-1;
                sum+=(sgn*Math.Sin(i*argument)/i);
            }

            return sum*2/Math.PI;
        }

        public static double Square(double argument,int noc)
        {
            double sum=0;

            for(int i=1;i<=noc;i++)
            {
                // noc counts the odd harmonics 1..2noc-1, not all harmonics as in Saw1.
                double ungerade=2*i-1;
                sum+=Math.Sin(ungerade*argument)/ungerade;
            }

            return sum*4/Math.PI;
        }

        public static double SquareDutyCycle(double argument,double dutycycle,int noc)
        {
            double sum = 0;
            // The duty cycle is in percent. 2k-1 is the mean of a wave at +1 for fraction k and -1
            // otherwise, so 25 percent gives -0.5; at 50 percent the sum reduces to Square.
            double k = dutycycle / 100.0;
            double ro = k * Math.PI;

            for (int i = 1; i <= noc; i++)
            {
                sum += (Math.Sin(i * ro) * Math.Cos(i * (argument - ro))/ i);
            }

            return sum * 4.0 / Math.PI + 2.0 * k - 1;
        }
    }
}
