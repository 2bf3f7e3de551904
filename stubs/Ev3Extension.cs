// Replacement for the EV3 extension (SmallBasicEV3Extension), which no registry serves: the members that the
// program calls. The real extension drives a brick over a cable; these drive the brick stand-in in Brick.cs.
using System;
using Microsoft.SmallBasic.Library;

namespace SmallBasicEV3Extension
{
    public static class Motor
    {
        // Flips the direction of power and of count.
        public static void Invert(Primitive ports)
        {
            foreach (var motor in Brick.Motors(ports))
            {
                Brick.Inverted[motor] = !Brick.Inverted[motor];
            }
        }
        public static void Start(Primitive ports, Primitive power) => StartPower(ports, power);
        public static void StartPower(Primitive ports, Primitive power) => Brick.Set(Brick.Power, ports, power.Number);
        // Runs the first motor named at the first power and the second at the second.
        public static void StartSync(Primitive ports, Primitive power1, Primitive power2)
        {
            var motors = Brick.Motors(ports);
            Brick.Power[motors[0]] = power1.Number;
            Brick.Power[motors[1]] = power2.Number;
        }
        public static void Stop(Primitive ports, Primitive brake) => Brick.Set(Brick.Power, ports, 0);
        // Turns each motor named by the degrees in the power's direction, at once, and leaves it stopped.
        public static void Move(Primitive ports, Primitive power, Primitive degrees, Primitive brake)
        {
            Brick.Print($"Motor.Move {ports} {power} {degrees} {brake}");
            foreach (var motor in Brick.Motors(ports))
            {
                Brick.Turn(motor, Math.Sign(power.Number) * degrees.Number);
            }
            Stop(ports, brake);
        }
        // Turns the faster motor by the degrees and the other in proportion to its power, and leaves both stopped.
        public static void MoveSync(Primitive ports, Primitive power1, Primitive power2, Primitive degrees, Primitive brake)
        {
            Brick.Print($"Motor.MoveSync {ports} {power1} {power2} {degrees} {brake}");
            var motors = Brick.Motors(ports);
            var faster = Math.Max(Math.Abs(power1.Number), Math.Abs(power2.Number));
            Brick.Turn(motors[0], power1.Number / faster * degrees.Number);
            Brick.Turn(motors[1], power2.Number / faster * degrees.Number);
            Stop(ports, brake);
        }
        public static void ResetCount(Primitive ports) => Brick.Set(Brick.Count, ports, 0);
        // The count in whole degrees.
        public static Primitive GetCount(Primitive port) => (int)Brick.Count[Brick.Motors(port)[0]];
    }
    public static class Sensor
    {
        public static void SetMode(Primitive port, Primitive mode) => Brick.Modes[(int)port.Number - 1] = mode;
        public static Primitive ReadPercent(Primitive port) => Brick.Read((int)port.Number);
        public static Primitive ReadRawValue(Primitive port, Primitive index) => Brick.Read((int)port.Number);
    }
    public static class LCD
    {
        public static void Clear() => Brick.Print("LCD.Clear");
        public static void Text(Primitive color, Primitive x, Primitive y, Primitive font, Primitive text) => Brick.Print($"LCD.Text {x} {y} {text}");
    }
    public static class Speaker
    {
        public static void Note(Primitive volume, Primitive note, Primitive duration) => Brick.Print($"Speaker.Note {volume} {note} {duration}");
    }
}
