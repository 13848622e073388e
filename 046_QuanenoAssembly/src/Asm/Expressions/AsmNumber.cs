/*
 * Holds an assembler expression value that is either an integer or a float, with arithmetic and
 * comparison operators for expression evaluation. A float value also keeps a rounded integer in
 * Number, so callers that need an integer can read Number in both cases. Arithmetic yields a float
 * when either operand is a float and an integer only when both are integers. Equals and == follow
 * different rules, described at each method.
 */
using System;
using System.Globalization;

namespace Quaneno.Assembly.Asm.Expressions
{
    internal class AsmNumber
    {
        public AsmNumber(int num)
        {
            Number = num;
        }

        /// <summary>
        /// Number is rounded half away from zero: 2.5 gives 3, -2.5 gives -3 and 2.4 gives 2.
        /// </summary>
        public AsmNumber(double num)
        {
            Float = num;
            IsFloat = true;
            Number = (int)Math.Round(num, MidpointRounding.AwayFromZero);
        }

        public int Number { get; private set; }

        public double Float { get; private set; }

        public bool IsFloat { get; private set; }

        /// <summary>
        /// An integer and a float never match here, even at the same value: 2 and 2.0 are unequal.
        /// Two floats match when they differ by less than 0.01.
        /// </summary>
        protected bool Equals(AsmNumber other)
        {
            if (IsFloat != other.IsFloat)
            {
                return false;
            }
            if (IsFloat)
            {
                return Math.Abs(Float - other.Float) < 0.01;
            }
            return Number == other.Number;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((AsmNumber)obj);
        }

        public override int GetHashCode()
        {
            return ((Number * 397) ^ Float.GetHashCode()) * 397 ^ IsFloat.GetHashCode();
        }

        /// <summary>
        /// Invariant culture keeps the decimal point a dot on every locale, so 1.5 prints as 1.5.
        /// </summary>
        public override string ToString()
        {
            if (IsFloat)
            {
                return Float.ToString(CultureInfo.InvariantCulture);
            }
            return Number.ToString(CultureInfo.InvariantCulture);
        }

        public static AsmNumber operator +(AsmNumber left, AsmNumber right)
        {
            if (left.IsFloat && right.IsFloat)
            {
                return new AsmNumber(left.Float + right.Float);
            }
            if (left.IsFloat && !right.IsFloat)
            {
                return new AsmNumber(left.Float + right.Number);
            }
            if (!left.IsFloat && right.IsFloat)
            {
                return new AsmNumber(left.Number + right.Float);
            }
            return new AsmNumber(left.Number + right.Number);
        }

        public static AsmNumber operator -(AsmNumber left, AsmNumber right)
        {
            if (left.IsFloat && right.IsFloat)
            {
                return new AsmNumber(left.Float - right.Float);
            }
            if (left.IsFloat && !right.IsFloat)
            {
                return new AsmNumber(left.Float - right.Number);
            }
            if (!left.IsFloat && right.IsFloat)
            {
                return new AsmNumber(left.Number - right.Float);
            }
            return new AsmNumber(left.Number - right.Number);
        }

        public static AsmNumber operator *(AsmNumber left, AsmNumber right)
        {
            if (left.IsFloat && right.IsFloat)
            {
                return new AsmNumber(left.Float * right.Float);
            }
            if (left.IsFloat && !right.IsFloat)
            {
                return new AsmNumber(left.Float * right.Number);
            }
            if (!left.IsFloat && right.IsFloat)
            {
                return new AsmNumber(left.Number * right.Float);
            }
            return new AsmNumber(left.Number * right.Number);
        }

        public static AsmNumber operator /(AsmNumber left, AsmNumber right)
        {
            if (left.IsFloat && right.IsFloat)
            {
                return new AsmNumber(left.Float / right.Float);
            }
            if (left.IsFloat && !right.IsFloat)
            {
                return new AsmNumber(left.Float / right.Number);
            }
            if (!left.IsFloat && right.IsFloat)
            {
                return new AsmNumber(left.Number / right.Float);
            }
            // When both operands are integers, C# integer division truncates toward zero: 7 / 2
            // gives 3 and -7 / 2 gives -3. In contrast, 7 / 2.0 gives the float 3.5 with Number 4.
            // A zero integer divisor throws DivideByZeroException.
            return new AsmNumber(left.Number / right.Number);
        }

        /// <summary>
        /// Two nulls compare equal and a null left side sorts below any value. A null right side is
        /// handled by CompareTo, which returns 1 and so also puts the null below the other value.
        /// </summary>
        public static int Compare(AsmNumber left, AsmNumber right)
        {
            if (ReferenceEquals(left, right)) return 0;
            if (ReferenceEquals(null, left)) return -1;
            return left.CompareTo(right);
        }

        private int CompareTo(AsmNumber other)
        {
            if (ReferenceEquals(null, other)) return 1;

            // If either side is a float, both are compared as doubles within 0.001: 2 and 2.0005
            // compare equal, but 2 and 2.002 do not.
            if (IsFloat || other.IsFloat)
            {
                var l = IsFloat ? Float : Number;
                var r = other.IsFloat ? other.Float : other.Number;
                var re = l - r;
                if (re > 0.001) return 1;
                if (re < -0.001) return -1;
                return 0;
            }

            if (Number > other.Number)
            {
                return 1;
            }
            if (Number < other.Number)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The left operand must not be null, because CompareTo is called on it directly; == and !=
        /// go through Compare and accept null.
        /// </summary>
        public static bool operator <(AsmNumber left, AsmNumber right)
        {
            return left.CompareTo(right) < 0;
        }

        public static bool operator >(AsmNumber left, AsmNumber right)
        {
            return left.CompareTo(right) > 0;
        }

        /// <summary>
        /// Uses the 0.001 comparison tolerance, so 2 == 2.0 is true here even though Equals returns
        /// false for the same pair.
        /// </summary>
        public static bool operator ==(AsmNumber left, AsmNumber right)
        {
            return Compare(left, right) == 0;
        }

        public static bool operator !=(AsmNumber left, AsmNumber right)
        {
            return !(left == right);
        }

        public static bool operator >=(AsmNumber left, AsmNumber right)
        {
            return (left > right) || (left == right);
        }

        public static bool operator <=(AsmNumber left, AsmNumber right)
        {
            return (left < right) || (left == right);
        }
    }
}
