/*
 * Computes summary statistics, smoothing and engineering-notation formatting for sampled signals,
 * and also holds serial-port command helpers and bit and host-name utilities. Samples arrive as
 * lists or arrays, and Stats fills a DoubleStats from the average, RMS, AC RMS and peak-to-peak
 * functions. DoubleStats then prints its values through Format, which picks a metric prefix from
 * the shared prefix table. EngineeringParse reads that same table, so Format's "value prefix"
 * output plus a one-character unit can be parsed back. All members are static, apart from the
 * RollingAverage state and the public static settings fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.IO.Ports;
using System.Net;

namespace PelsaLia
{
    /// <summary>
    /// Holds one set of signal statistics; Stats fills the numbers but not Unit, and a null Unit is
    /// concatenated as an empty string.
    /// </summary>
    public class DoubleStats
    {
        public double AVG;
        public double RMS;
        public double AC_RMS;
        public double PKPK;
        public string Unit;

        public DoubleStats() { }
        public DoubleStats(string unit)
        { this.Unit = unit; }

        /// <summary>
        /// Prints only AC RMS and peak-to-peak, joined by the caller's line break; the average is
        /// left out here.
        /// </summary>
        public string ToString(string linebreak)
        {
            return MathUtil.Format(this.AC_RMS) + Unit + "rms" + linebreak +
                   MathUtil.Format(this.PKPK) + Unit + "pkpk";
        }

        public string ToStringOneLine()
        {
            return MathUtil.Format(this.AVG) + Unit + "avg " +
                   MathUtil.Format(this.AC_RMS) + Unit + "ac " +
                   MathUtil.Format(this.PKPK) + Unit + "pkpk";
        }

        public override string ToString()
        {
            return MathUtil.Format(this.AVG) + Unit + "avg\r\n" +
                   MathUtil.Format(this.AC_RMS) + Unit + "ac\r\n" +
                   MathUtil.Format(this.PKPK) + Unit + "pkpk";
        }
    }

    /// <summary>
    /// Keeps an exponentially weighted running mean that approximates a moving average over mWindow
    /// samples, without storing the samples themselves.
    /// </summary>
    public class RollingAverage
    {
        /// <summary>
        /// Counts samples seen, so the caller can tell when the mean has had a full window to
        /// settle from its starting value of zero.
        /// </summary>
        int mSampleNum;
        readonly int mWindow;

        public double Average;

        public RollingAverage(int samples)
        {
            mWindow = samples;
            mSampleNum = 0;
        }

        // see http://www.dspguide.com/ch19/3.htm
        public bool ApproxRollingAverage(double newSample)
        {
            // Each call moves the average one window-th of the way toward the new sample: with
            // window 4, average 0 and sample 8, the result is 0 - 0 + 2 = 2.
            mSampleNum++;

            Average -= Average / mWindow;
            Average += newSample / mWindow;

            // Returns true only once more than mWindow samples have been added.
            return (mSampleNum > mWindow);
        }
    }

    public abstract class MathUtil
    {
        public static double FFTLen = 1; // seconds
        public static double WindowLength = 0.125; // 125ms = 8Hz
        public static double WindowOverlap = 0.0625; // 62.5ms = 16Hz

        #region window functions

        public static double[] hanning;

        #endregion window functions

        /// <summary>
        /// Appends the IP domain name to the host name unless the host name already contains it.
        /// </summary>
        public static string GetFQDN()
        {
            string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            string hostName = Dns.GetHostName();

            string fqdn = "";
            if (!hostName.Contains(domainName))
                fqdn = hostName + "." + domainName;
            else
                fqdn = hostName;

            return fqdn;
        }

        public static int RoundI(double d)
        {
            return (int)Math.Round(d);
        }

        /// <summary>
        /// Checks the low limit first, so if lowLimit is above hiLimit, a value below lowLimit
        /// still returns lowLimit.
        /// </summary>
        public static T Clamp<T>(T theValue, T lowLimit, T hiLimit) 
            where T : System.IComparable<T>
        {
            if (theValue.CompareTo(lowLimit) < 0)
                return lowLimit;
            else if (theValue.CompareTo(hiLimit) > 0)
                return hiLimit;
            else
                return theValue;
        }

        /// <summary>
        /// Joins the values with commas using current-culture number text, returns "" for an empty
        /// array, and trims the final trailing comma.
        /// </summary>
        public static string ArrayToString(float[] arr)
        {
            StringBuilder str = new StringBuilder();

            foreach(float f in arr)
            {
                // Widening to double makes the text show the float's binary value at double
                // precision rather than the float's own shorter form.
                str.Append(((double)f).ToString());
                str.Append(",");
            }

            if (str.Length == 0)
                return "";

            return str.ToString().Substring(0, str.Length - 1);
        }

        public static string ArrayToString(double[] arr)
        {
            StringBuilder str = new StringBuilder();

            foreach (Double f in arr)
            {
                str.Append(f.ToString());
                str.Append(",");
            }

            if (str.Length == 0)
                return "";

            return str.ToString().Substring(0, str.Length - 1);
        }

        /// <summary>
        /// Builds an N-point Hann window 0.5(1 - cos(2πi/(N-1))), which is zero at both ends and
        /// rises to 1 at the centre.
        /// </summary>
        private static double[] wHanning(int N)
        {
            double[] toApply = new double[N];
            int i;

            double Ndouble = N - 1;

            for (i = 0; i < N; i++)
            {
                toApply[i] = 0.5 * (1.0 - (Math.Cos(2.0 * Math.PI * i / Ndouble)));
            }
            return toApply;
        }

        /// <summary>
        /// Copies length values starting at start, and leaves any position past the end of set at
        /// zero instead of throwing.
        /// </summary>
        private static double[] subset(double[] set, int start, int length)
        {
            double[] retVal = new double[length];

            for (int i = 0; i < length; i++)
            {
                if (start + i < set.Length)
                    retVal[i] = set[start + i];
            }

            return retVal;
        }

        public static bool GetBit(byte position, int input)
        {
            return ((input >> position) & 1) == 1;
        }

        public static bool GetBit(byte position, ushort input)
        {
            return ((input >> position) & 1) == 1;
        }

        /// <summary>
        /// Sets or clears one bit of the byte in place through the ref parameter.
        /// </summary>
        public static void SetBit(bool flag, byte position, ref byte input)
        {
            if (flag)
                input = (byte)(input | (1 << position));
            else
                input = (byte)(input & ~(1 << position));
        }

        /// <summary>
        /// Estimates frequency by counting rising crossings through cutoff/2 and dividing by the
        /// capture duration Count/Fs. For example, 50 crossings in 1000 samples at Fs = 1000 give
        /// 50 Hz.
        /// </summary>
        public static double SquareWaveFreq(List<double> input, double Fs, double cutoff)
        {
            int crossings = 0;
            double ZeroPoint = cutoff / 2.0;

            for (int i = 0; i < input.Count - 1; i++)
                if (input[i] < ZeroPoint && input[i + 1] > ZeroPoint)
                    crossings++;

            double cyclesPerSec = (crossings) / ((double)input.Count / Fs);

            return cyclesPerSec;
        }

        public static DoubleStats Stats(List<double> input)
        {
            DoubleStats ds = new DoubleStats();
            ds.AVG = AVG(input);
            ds.RMS = RMS(input);
            ds.AC_RMS = AC_RMS(input);
            ds.PKPK = PK_PK(input);

            return ds;
        }

        public static double AVG(double[] input)
        {
            double retVal = 0;

            try
            {
                if (input.Length == 0)
                    System.Diagnostics.Trace.WriteLine("Called AVG with zero samples.");

                foreach (Double d in input)
                    retVal += d;
            }
            catch { }

            // With zero samples this computes 0/0 and returns NaN after the trace message.
            return retVal / input.Length;
        }

        public static float AVG(float[] input)
        {
            float retVal = 0;

            try
            {
                if (input.Length == 0)
                    System.Diagnostics.Trace.WriteLine("Called AVG with zero samples.");

                foreach (float d in input)
                    retVal += d;
            }
            catch { }

            return retVal / input.Length;
        }

        public static double AVG(List<double> input)
        {
            if (input.Count <= 0)
                System.Diagnostics.Trace.WriteLine("Called AVG with zero samples.");
            double retVal = 0;

            foreach (Double d in input)
                retVal += d;

            return retVal / input.Count;
        }

        public static double RMS(List<double> input)
        {
            if (input.Count <= 0)
                System.Diagnostics.Trace.WriteLine("Called RMS with zero samples.");

            double retVal = 0;

            foreach (Double d in input)
                retVal += d*d;

            // The mean of the squares includes any DC offset; AC_RMS removes it.
            return Math.Sqrt(retVal / input.Count);
        }

        public static double AC_RMS(List<double> input)
        {
            if (input.Count <= 0)
                System.Diagnostics.Trace.WriteLine("Called AC_RMS with zero samples.");

            // Subtracting the mean first gives the standard deviation of the samples, that is, the
            // RMS of the AC part only.
            double mean = AVG(input);

            double retVal = 0;

            foreach (Double d in input)
                retVal += (d-mean) * (d-mean);

            return Math.Sqrt(retVal / input.Count);
        }

        /// <summary>
        /// With an empty list the loop never runs, and MinValue - MaxValue overflows to negative
        /// infinity.
        /// </summary>
        public static double PK_PK(List<double> input)
        {
            double min = double.MaxValue;
            double max = double.MinValue;

            foreach (Double d in input)
            {
                min = Math.Min(min, d);
                max = Math.Max(max, d);
            }

            return max - min;
        }

        public static double PK_PK90(List<double> input)
        {
            // Sorts the caller's list in place, so its order is changed after the call.
            input.Sort();

            // Takes the 95th minus the 5th percentile sample, which spans the middle 90 percent;
            // with 100 samples that is input[95] - input[5]. An empty list throws on index 0.
            return input[(int)(input.Count * .95)] - input[(int)(input.Count * .05)];
        }

        public static double MAX(List<double> input)
        {
            // An empty list returns double.MinValue, because the loop never replaces the seed.
            double max = double.MinValue;

            foreach (Double d in input)
            {
                max = Math.Max(max, d);
            }

            return max;
        }

        public static float MAX(List<float> input)
        {
            float max = float.MinValue;

            foreach (float d in input)
            {
                max = Math.Max(max, d);
            }

            return max;
        }

        public static double MIN(List<double> input)
        {
            double min = double.MaxValue;

            foreach (Double d in input)
            {
                min = Math.Min(min, d);
            }

            return min;
        }

        public static float MIN(List<float> input)
        {
            float min = float.MaxValue;

            foreach (float d in input)
            {
                min = Math.Min(min, d);
            }

            return min;
        }

        /// <summary>
        /// Returns a new array with the mean subtracted from each sample, and leaves the input
        /// unchanged.
        /// </summary>
        public static double[] ZEROMEAN(double[] input)
        {
            if (input.Length == 0)
                System.Diagnostics.Trace.WriteLine("Called ZEROMEAN with zero samples.");

            double mean = AVG(input);

            List<double> retVal = new List<double>(input.Length);

            foreach (Double d in input)
                retVal.Add(d-mean);

            return retVal.ToArray();
        }

        public static List<double> ZEROMEAN(List<double> input)
        {
            if (input.Count <= 0)
                System.Diagnostics.Trace.WriteLine("Called ZEROMEAN with zero samples.");

            double mean = AVG(input);

            List<double> retVal = new List<double>(input.Count);

            foreach (Double d in input)
                retVal.Add(d - mean);

            return retVal;
        }

        /// <summary>
        /// Smooths with a symmetric kernel whose weights fall off as decay^|k| out to range samples
        /// on each side, divided by the weight sum. The range samples at each end can't take the
        /// full kernel, so they are filled by linear extrapolation. The input needs at least
        /// 2*range+1 samples for the indexing to stay in bounds.
        /// </summary>
        public static double[] CleanData(double[] noisy, int range, double decay)
        {
            double[] clean = new double[noisy.Length];
            double[] coefficients = Coefficients(range, decay);
            double cfSum = 0;

            // With range 2 and decay 0.5 the weights are 0.25, 0.5, 1, 0.5, 0.25, so cfSum is 2.5
            // and the smoothed value keeps the signal's scale.
            for (int Index = -range; Index <= range; Index++)
                cfSum += coefficients[Math.Abs(Index)];

            for (int smoothIdx = range; smoothIdx < clean.Length - range; smoothIdx++)
            {
                double val = 0;

                for (int Index = -range; Index <= range; Index++)
                    val += (noisy[smoothIdx + Index] * coefficients[Math.Abs(Index)]);

                clean[smoothIdx] = val / cfSum;
            }

            double delta_low = 0;
            double delta_high = 0;
            int lowpoint = range;
            int highpoint = clean.Length - 1 - range;

            // Averages the per-sample difference between the first valid smoothed point and its
            // inner neighbours, dividing each by its distance, to get the local slope at each
            // edge.
            for (int Index = 1; Index <= range; Index++)
            {
                delta_low += (clean[lowpoint] - clean[lowpoint + Index]) / (Index);
                delta_high += (clean[highpoint] - clean[highpoint - Index]) / (Index);
            }

            double delta_lP = delta_low / range;
            double delta_hP = delta_high / range;

            // Walks outward from the first and last smoothed points and continues each edge's
            // straight line into the unsmoothed border samples.
            for (int Index = 1; Index <= range; Index++)
            {
                clean[lowpoint - Index] = clean[lowpoint] + (delta_lP * Index);
                clean[highpoint + Index] = clean[highpoint] + (delta_hP * Index);
            }

            return clean;
        }

        /// <summary>
        /// Entry k is decay^k, so entry 0 is always 1; for range 2 and decay 0.5 the result is {1,
        /// 0.5, 0.25}.
        /// </summary>
        public static double[] Coefficients(int range, double decay)
        {
            double[] coefficients = new double[range + 1];

            for (int Index = 0; Index <= range; Index++)
                coefficients[Index] = Math.Pow(decay, Index);

            return coefficients;
        }

        /// <summary>
        /// Scales the value into 1 to 1000 and adds the matching metric prefix from the prefix
        /// table. Exponents outside -24..24 are printed as "e" notation instead.
        /// </summary>
        public static string Format(double value)
        {
            // The prefix table has 17 entries with the blank prefix at index 8, so this is
            // (17-1-8)*3 = 24, the exponent of 'Y'.
            int maxIdx = (prefix.Length - 1 - 8) * 3;
            int minIdx = -24;
            int exponent;
            string retVal = "";

            if (value == 0)
            {
                retVal = "0.0";
                return retVal;
            }

            if (value < 0)
            {
                retVal = "-";
                value = -value;
            }

            // Truncation toward zero rounds negative logarithms up. For 0.0047, Log10 is -2.33 and
            // the int is -2, which the next branch maps to -3, giving 4.7 and 'm'.
            exponent = (int)Math.Log10(value);

            // Non-positive exponents always step down at least 3: for 5, exponent 0 becomes -3 and
            // value becomes 5000, which the check below corrects back to 5 with exponent 0.
            if (exponent > 0)
                exponent = (exponent / 3) * 3;
            else
                exponent = ((-exponent + 3) / 3) * -3;

            value *= Math.Pow(10, -exponent);

            if (value >= 1000.0)
            {
                value /= 1000.0;
                exponent += 3;
            }

            if (exponent < minIdx || exponent > maxIdx)
                retVal += string.Format("{0:#.####} e{1}", value, exponent);
            else
                retVal += string.Format("{0:#.####} {1}", value, prefix[(exponent + 24) / 3]);

            return retVal;
        }
        /// <summary>
        /// Uses the same exponent scaling as Format, then keeps three significant digits (for
        /// example 4567.8 becomes 4570). A scaled value of 1000 or more, which Format corrects, is
        /// rounded here to a whole number.
        /// </summary>
        public static double EngineeringRound(double value)
        {
            int exponent;
            int retSign = 1;

            if (value == 0)
                return value;

            if (value < 0)
            {
                retSign = -1;
                value = -value;
            }

            exponent = (int)Math.Log10(value);

            if (exponent > 0)
                exponent = (exponent / 3) * 3;
            else
                exponent = ((-exponent + 3) / 3) * -3;

            value *= Math.Pow(10, -exponent);

            if (value < 10)
                value = Math.Round(value, 2);
            else if (value < 100)
                value = Math.Round(value, 1);
            else
                value = Math.Round(value, 0);

            value *= Math.Pow(10, exponent);

            return retSign * value;
        }

        /// <summary>
        /// Expects the prefix character second from last and one trailing unit character. For "4.7
        /// kV", "4.7 " is parsed and 'k' at index 9 gives 10^3, so the result is 4700. A character
        /// not found in the table gives index -1 and a factor of 10^-27.
        /// </summary>
        public static double EngineeringParse(string s)
        {
            double numSignificand = double.Parse(s.Substring(0, s.Length -2));
            int prefixIdx = -24;
            prefixIdx += 3 * (Array.IndexOf(prefix, s[s.Length-2]));
            double retVal = numSignificand * Math.Pow(10, prefixIdx);

            return retVal;
        }

        /// <summary>
        /// Ensemble-averages the tested channel over segments two induced periods long, writes the
        /// averaged waveform to output, and returns its peak-to-peak value.
        /// </summary>
        public static double MeasureEnsembleAvgXtalk(int testedChannel, List<double>[] aoData, double aoSampleRate, double inducedFreq, out List<double> output)
        {
            List<double> overallReturn = aoData[testedChannel];
            // At 100 Hz and 10000 samples/s, one period is 100 samples, so each segment is 200
            // samples; the period is truncated to whole samples before doubling.
            int expectedReturnSamples = (int)((1 / inducedFreq) * aoSampleRate) * 2;
            double[] average = new double[expectedReturnSamples];

            // Only complete segments are averaged, and leftover samples at the end are ignored.
            // Fewer samples than one segment leave the divisor at zero, and every averaged value
            // becomes NaN.
            int ensembleAvgMembers = overallReturn.Count / expectedReturnSamples;

            for (int i = 0; i < ensembleAvgMembers * expectedReturnSamples; i++)
            {
                average[i % expectedReturnSamples] += overallReturn[i];
            }

            for (int i = 0; i < expectedReturnSamples; i++)
            {
                average[i] /= ensembleAvgMembers;
            }

            //return these numbers
            output = new List<double>(average.Length);
            foreach (double d in average)
                output.Add(d);

            return MathUtil.PK_PK(output);
        }

        /// <summary>
        /// An empty dictionary returns double.MaxValue, because no key replaces the seed.
        /// </summary>
        public static double MINKEY(Dictionary<double, double> x)
        {
            double min = double.MaxValue;

            foreach (KeyValuePair<double,double> d in x)
            {
                min = Math.Min(min, d.Key);
            }

            return min;
        }

        public static double MAXKEY(Dictionary<double, double> x)
        {
            double max = double.MinValue;
            foreach (var d in x)
            {
                max = Math.Max(max, d.Key);
            }

            return max;
        }

        /// <summary>
        /// Ordered from 10^-24 to 10^24 in steps of 10^3; Format and EngineeringParse both depend
        /// on this order and on the blank at index 8.
        /// </summary>
        static char[] prefix = new char[] { 'y', 'z', 'a', 'f', 'p', 'n', 'u', 'm', ' ',
                                     'k', 'M', 'G', 'T', 'P', 'E', 'Z', 'Y' };

        /// <summary>
        /// Throws away anything already buffered before writing, so later reads see only data that
        /// arrives after this command.
        /// </summary>
        public static void SendCommand(SerialPort port, string command)
        {
            port.ReadExisting();
            port.Write(command);
        }

        /// <summary>
        /// After clearing stale input and writing, keeps polling the port and collecting text until
        /// expectedReply appears anywhere in it or timeout milliseconds pass. Returns everything
        /// collected, or null if the reply never appears.
        /// </summary>
        public static string SendCommandWaitForReply(SerialPort port, string command, string expectedReply, int timeout)
        {
            port.ReadExisting();
            port.Write(command);
            Stopwatch sw = Stopwatch.StartNew();
            string result = "";

            do
            {
                string newdata = port.ReadExisting();
                result += newdata;
            } while (!result.Contains(expectedReply) && sw.ElapsedMilliseconds < timeout);

            // Checked again because the loop also ends on timeout, and only the text tells the two
            // exits apart.
            if (!result.Contains(expectedReply))
                return null;
            else
                return result;
        }


    }
}
