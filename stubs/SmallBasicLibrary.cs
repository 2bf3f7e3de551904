// Replacement for the Small Basic runtime (Microsoft.SmallBasic.Library), which no registry serves: the members
// that the program and the EV3 extension call.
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
        internal double Number => IsNumber(out double number) ? number : 0;
        public static implicit operator Primitive(int value) => (double)value;
        public static implicit operator Primitive(double value) => value.ToString(CultureInfo.InvariantCulture);
        public static implicit operator Primitive(string value) => new Primitive(value, null);
        public static implicit operator bool(Primitive value) => string.Equals(value.text, "True", StringComparison.OrdinalIgnoreCase);
        public static Primitive operator +(Primitive a, Primitive b) => a.Number + b.Number;
        public static Primitive operator -(Primitive a, Primitive b) => a.Number - b.Number;
        public static Primitive operator *(Primitive a, Primitive b) => a.Number * b.Number;
        public static Primitive operator /(Primitive a, Primitive b) => a.Number / b.Number;
        public static Primitive operator <(Primitive a, Primitive b) => Truth(a.Number < b.Number);
        public static Primitive operator >(Primitive a, Primitive b) => Truth(a.Number > b.Number);
        public static Primitive operator <=(Primitive a, Primitive b) => Truth(a.Number <= b.Number);
        public static Primitive operator >=(Primitive a, Primitive b) => Truth(a.Number >= b.Number);
        // Two numbers compare as numbers, anything else as text, with case ignored.
        public static Primitive operator ==(Primitive a, Primitive b) => Truth(a.IsNumber(out double x) && b.IsNumber(out double y) ? x == y : string.Equals(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase));
        public static Primitive operator !=(Primitive a, Primitive b) => Truth(!(bool)(a == b));
        public static Primitive op_And(Primitive a, Primitive b) => Truth((bool)a && (bool)b);
        // Arrays are values: setting an element gives a new array and leaves the one passed in as it was.
        public static Primitive SetArrayValue(Primitive value, Primitive array, Primitive index)
        {
            var items = array.items == null ? new Dictionary<string, Primitive>() : new Dictionary<string, Primitive>(array.items);
            items[index.ToString()] = value;
            return new Primitive(null, items);
        }
        public static Primitive GetArrayValue(Primitive array, Primitive index) => array.items != null && array.items.TryGetValue(index.ToString(), out Primitive value) ? value : default(Primitive);
        public override string ToString() => text ?? "";
        private bool IsNumber(out double number) => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        private static Primitive Truth(bool value) => value ? "True" : "False";
    }
    public static class Program
    {
        public static void Delay(Primitive milliseconds) => Thread.Sleep((int)milliseconds.Number);
    }
    public static class TextWindow
    {
        // Waits for a key only where the program showed the text window; nothing here shows it.
        public static void PauseIfVisible()
        {
        }
    }
}
namespace Microsoft.SmallBasic.Library.Internal
{
    // The console needs no set-up at the start of a program and no tidying at its end.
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
