// Stand-in for the EV3 brick and the robot on its mat, a device. Its sensors see a field of stretches in the order
// that the robot meets them, from the file that EV3_FIELD names, else from field.txt beside the program (README.md
// gives the format). Time moves on one tick at each sensor read. Its screen, speaker and moves print to the console.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.SmallBasic.Library;

namespace SmallBasicEV3Extension
{
    internal static class Brick
    {
        internal static readonly double[] Power = new double[4];
        internal static readonly bool[] Inverted = new bool[4];
        internal static readonly double[] Count = new double[4];
        internal static readonly Primitive[] Modes = new Primitive[4];
        private static readonly double[][] field = File.ReadAllLines(Environment.GetEnvironmentVariable("EV3_FIELD") ?? Path.Combine(AppContext.BaseDirectory, "field.txt"))
            .Where(line => line.Trim().Length > 0 && !line.StartsWith("#"))
            .Select(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(value => double.Parse(value, CultureInfo.InvariantCulture)).ToArray())
            .ToArray();
        private static readonly double length = field.Sum(stretch => stretch[0]);
        // Half the sum of the degrees that the motors have turned, each counted as positive.
        private static double travel;
        internal static int[] Motors(Primitive ports) => ports.ToString().ToUpperInvariant().Select(letter => letter - 'A').ToArray();
        internal static void Set(double[] values, Primitive ports, double value)
        {
            foreach (var motor in Motors(ports))
            {
                values[motor] = value;
            }
        }
        // An inverted motor turns against its power, and counts against its turning.
        internal static void Turn(int motor, double degrees)
        {
            var turned = Inverted[motor] ? -degrees : degrees;
            travel += Math.Abs(turned) / 2;
            Count[motor] += Inverted[motor] ? -turned : turned;
        }
        // A tick, in which every running motor turns power/10 degrees, then what the port sees there; past the last
        // stretch the field starts again from its first.
        internal static double Read(int port)
        {
            for (var motor = 0; motor < Power.Length; motor++)
            {
                Turn(motor, Power[motor] / 10);
            }
            var position = travel % length;
            var next = 0;
            while (next < field.Length - 1 && position >= field[next][0])
            {
                position -= field[next++][0];
            }
            return field[next][port];
        }
        // Each line begins with the travel so far.
        internal static void Print(string text) => Console.WriteLine($"{Math.Round(travel)} {text}");
    }
}
