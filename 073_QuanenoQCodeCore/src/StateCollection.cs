/*
 * Defines the state records the script uses for inputs, outputs and IR reception. IRReceiveDataSet
 * copies a set of IR paths and derives Begin and End as the smallest and largest code number found
 * in their names. State pairs a name with a list of paths and prints them as name:path,path.
 * InputState prints its falling and rising paths joined by a slash, and OutputState prints its
 * name or, if that is null, its value's description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Util;

namespace Quaneno.QCode.Core
{
    public class IRReceiveDataSet
    {
        private int begin, end;
        private int bits = 8;
        private PathCollection irReceives = new PathCollection();

        public IRReceiveDataSet()
        { }

        public IRReceiveDataSet(PathCollection irReceives)
        {
            this.irReceives.AddRange(irReceives);

            int iMin = Int32.MaxValue;
            int iMax = Int32.MinValue;

            foreach (IPath io in this.irReceives)
            {
                // Takes the text after the first CODE in any case and strips spaces, tabs and
                // brackets: Code [0x1F] gives 0x1F and CODE 7 gives 7. A name without CODE gives
                // IndexOf -1, so the text starts at index 3.
                string sNumber = io.Name.Substring(io.Name.ToUpper().IndexOf("CODE") + "CODE".Length).Trim(new char[] { ' ', '\t', '[', ']' });
                int iValue = 0;
                // The text is read as hex only when 0x opens it, so 0x1F gives 31. A 0x elsewhere,
                // or any failed parse, leaves 0, which still counts towards the range.
                if (sNumber.ToUpper().Contains("0X"))
                {
                    if (string.Compare(sNumber.Substring(0, "0x".Length), "0x", true) == 0)
                    {
                        Int32.TryParse(sNumber.Substring("0x".Length), System.Globalization.NumberStyles.HexNumber, null, out iValue);
                    }
                }
                else
                {
                    Int32.TryParse(sNumber, out iValue);
                }
                iMin = Math.Min(iMin, iValue);
                iMax = Math.Max(iMax, iValue);
            }

            // This checks the argument's count. With no paths, Begin and End stay 0 rather than
            // Int32.MaxValue and Int32.MinValue.
            if (irReceives.Count > 0)
            {
                this.begin = iMin;
                this.end = iMax;
            }
        }

        public PathCollection IRReceives
        {
            get { return irReceives; }
        }
        public int Bits
        {
            get { return bits; }
            set { bits = value; }
        }
        public int Begin
        {
            get { return this.begin; }
            set { this.begin = value; }
        }
        public int End
        {
            get { return this.end; }
            set { this.end = value; }
        }
    }

    public class State<T> : IState<T>
    {
        public string Name { get; set; }

        public List<T> Pathes { get; set; } = new List<T>();

        public override string ToString()
        {
            // Name S with paths a and b prints S:a,b. The trailing comma is trimmed, and with no
            // paths the result is S:.
            string value = Name + ":";

            for (int j = 0; j < Pathes.Count; j++)
            {
                value = value + Pathes[j].ToString() + ",";
            }

            return value.Trim(new char[] { ',' });
        }
    }

    public class StateCollection<T> : List<State<T>>
    { }

    public class InputState
    {
        public override string ToString()
        {
            // Only a falling path gives F, both give F/R, only a rising path gives /R, and neither
            // gives an empty string.
            var text = string.IsNullOrWhiteSpace(FallingPath) ? string.Empty : FallingPath;

            if (!string.IsNullOrWhiteSpace(RisingPath))
            {
                text += "/" + RisingPath;
            }
            return text;
        }

        public string FallingPath { get; set; }

        public string RisingPath { get; set; }
    }

    public class OutputState
    {
        public string Name { get; set; }

        public OutputStateType Value { get; set; }

        public override string ToString()
        {
            return Name?? Value.GetDescription();
        }
    }

   
}
