// Replacement for the Small Basic runtime (Microsoft.SmallBasic.Library), which no registry serves: only the
// members that the program and the EV3 extension call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

#pragma warning disable CS0660, CS0661
namespace Microsoft.SmallBasic.Library
{
    // A Small Basic value: a number or a text, both held as text, or an array.
    public struct Primitive
    {
        private readonly string text;
        private readonly Dictionary<string, Primitive> items;

        private Primitive(string text, Dictionary<string, Primitive> items)
        {
            this.text = text;
            this.items = items;
        }

        internal double Number
        {
            get
            {
                return IsNumber(out double number) ? number : 0;
            }
        }

        public static implicit operator Primitive(int value)
        {
            return (double)value;
        }

        public static implicit operator Primitive(double value)
        {
            return new Primitive(value.ToString(CultureInfo.InvariantCulture), null);
        }

        public static implicit operator Primitive(string value)
        {
            return new Primitive(value, null);
        }

        public static implicit operator bool(Primitive value)
        {
            return string.Equals(value.text, "True", StringComparison.OrdinalIgnoreCase);
        }

        public static Primitive operator +(Primitive a, Primitive b)
        {
            return a.Number + b.Number;
        }

        public static Primitive operator -(Primitive a, Primitive b)
        {
            return a.Number - b.Number;
        }

        public static Primitive operator *(Primitive a, Primitive b)
        {
            return a.Number * b.Number;
        }

        public static Primitive operator /(Primitive a, Primitive b)
        {
            return a.Number / b.Number;
        }

        public static Primitive operator <(Primitive a, Primitive b)
        {
            return Truth(a.Number < b.Number);
        }

        public static Primitive operator >(Primitive a, Primitive b)
        {
            return Truth(a.Number > b.Number);
        }

        public static Primitive operator <=(Primitive a, Primitive b)
        {
            return Truth(a.Number <= b.Number);
        }

        public static Primitive operator >=(Primitive a, Primitive b)
        {
            return Truth(a.Number >= b.Number);
        }

        // Two numbers compare as numbers, anything else as text, with case ignored.
        public static Primitive operator ==(Primitive a, Primitive b)
        {
            return Truth(Equal(a, b));
        }

        public static Primitive operator !=(Primitive a, Primitive b)
        {
            return Truth(!Equal(a, b));
        }

        public static Primitive op_And(Primitive a, Primitive b)
        {
            return Truth((bool)a && (bool)b);
        }

        // Arrays are values: setting an element gives a new array and leaves the one passed in as it was.
        public static Primitive SetArrayValue(Primitive value, Primitive array, Primitive index)
        {
            var items = array.items == null ? new Dictionary<string, Primitive>() : new Dictionary<string, Primitive>(array.items);
            items[index.ToString()] = value;
            return new Primitive(null, items);
        }

        public static Primitive GetArrayValue(Primitive array, Primitive index)
        {
            return array.items != null && array.items.TryGetValue(index.ToString(), out Primitive value) ? value : default(Primitive);
        }

        public override string ToString()
        {
            return text ?? "";
        }

        private static bool Equal(Primitive a, Primitive b)
        {
            if (a.IsNumber(out double x) && b.IsNumber(out double y))
            {
                return x == y;
            }
            return string.Equals(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        private bool IsNumber(out double number)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        private static Primitive Truth(bool value)
        {
            return value ? "True" : "False";
        }
    }

    public static class Program
    {
        public static void Delay(Primitive milliseconds)
        {
            Thread.Sleep((int)milliseconds.Number);
        }
    }

    public static class TextWindow
    {
        // Waits for a key only where the program showed the text window; this program never shows it, and
        // nothing else here does.
        public static void PauseIfVisible()
        {
        }
    }
}

namespace Microsoft.SmallBasic.Library.Internal
{
    // The console needs no set-up at the start and no tidying at the end of a program.
    public static class SmallBasicApplication
    {
        public static void BeginProgram()
        {
        }

        public static void EndProgram()
        {
        }
    }
}
