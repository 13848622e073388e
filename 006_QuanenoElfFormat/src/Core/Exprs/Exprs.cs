/*
 * Builds, encodes and evaluates the nodes of a stored expression tree. Every node writes itself in
 * prefix order: the type byte first, then either its raw operand bytes or the bytes of its child
 * expressions. Each class can also be built from a byte array at an offset. The unary and binary
 * bases read their children through ExprFactory, which picks the class from the type byte and so
 * recurses down the tree. Evaluate and GetText walk the same tree and use the symbol finder for
 * symbol leaves. Equality and hashing both use the encoded bytes, so two trees that encode the
 * same are interchangeable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Quaneno.ElfFormat.Core.Exprs
{
    /// <summary>
    /// Common part of the expressions of the expression table. An expression is stored in prefix
    /// order: its type byte, then its own operand bytes or the expressions it combines. Two
    /// expressions with the same bytes are equal, so the table stores each one once.
    /// </summary>
    public abstract class AbstractExpr : IExpr
    {
        protected AbstractExpr(ExprType type)
        {
            Type = type;
        }

        /// <summary>
        /// Written as the first byte of every encoding, so each ExprType value must fit in a byte.
        /// </summary>
        public ExprType Type { get; private set; }

        public abstract int Evaluate(IExprSymbolFinder finder);

        public abstract string GetText(IExprSymbolFinder finder);

        /// <summary>
        /// Encodes the whole subtree again on every call. The binary reader uses this size to find
        /// where the right-hand operand starts.
        /// </summary>
        public int GetByteSize()
        {
            return ToBytes().Length;
        }

        public byte[] ToBytes()
        {
            var bytes = new List<byte> { (byte)Type };
            AddOperandBytes(bytes);
            return bytes.ToArray();
        }

        protected abstract void AddOperandBytes(List<byte> bytes);

        /// <summary>
        /// Two expressions are equal only when their encodings match byte for byte. A NumberExpr
        /// and a FloatExpr never match because their type bytes differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as IExpr;
            return other != null && ToBytes().SequenceEqual(other.ToBytes());
        }

        public override int GetHashCode()
        {
            // The hash is computed from the same bytes as Equals, so equal expressions hash alike.
            // For the bytes {1, 2} it is (17*31+1)*31+2 = 16370. Overflow wraps unless the project
            // compiles checked.
            int hash = 17;
            foreach (var b in ToBytes())
            {
                hash = hash * 31 + b;
            }
            return hash;
        }

        /// <summary>
        /// Reads the expression that starts at offset (its type byte).
        /// </summary>
        protected static IExpr ReadExpr(byte[] data, int offset)
        {
            // The byte at offset chooses the class. An offset past the end of the array throws
            // IndexOutOfRangeException before any class is chosen.
            return ExprFactory.GetExpr((ExprType)data[offset], data, offset);
        }

        protected static void CheckType(byte[] data, int offset, ExprType type)
        {
            // Stops a constructor from decoding bytes that belong to a different kind of
            // expression.
            if (offset < 0 || offset >= data.Length || data[offset] != (byte)type)
            {
                throw new ArgumentException("no " + type + " expression at offset " + offset);
            }
        }
    }

    /// <summary>
    /// An operator over one expression.
    /// </summary>
    public abstract class AbstractUnaryExpr : AbstractExpr
    {
        protected AbstractUnaryExpr(ExprType type, IExpr expr)
            : base(type)
        {
            // Children must exist, because Evaluate, GetText and ToBytes all call into them
            // without a null check.
            if (expr == null)
            {
                throw new ArgumentNullException("expr");
            }
            Expr = expr;
        }

        protected AbstractUnaryExpr(ExprType type, byte[] data, int offset)
            : base(type)
        {
            CheckType(data, offset, type);
            // The operand begins right after this node's single type byte.
            Expr = ReadExpr(data, offset + 1);
        }

        public IExpr Expr { get; private set; }

        protected abstract string Operator { get; }

        protected abstract int Calculate(int value);

        public override int Evaluate(IExprSymbolFinder finder)
        {
            return Calculate(Expr.Evaluate(finder));
        }

        public override string GetText(IExprSymbolFinder finder)
        {
            // The operand is always put in parentheses, for example "~(0x5)".
            return Operator + "(" + Expr.GetText(finder) + ")";
        }

        protected override void AddOperandBytes(List<byte> bytes)
        {
            bytes.AddRange(Expr.ToBytes());
        }
    }

    /// <summary>
    /// An operator over two expressions.
    /// </summary>
    public abstract class AbstractBinaryExpr : AbstractExpr
    {
        protected AbstractBinaryExpr(ExprType type, IExpr lhs, IExpr rhs)
            : base(type)
        {
            if (lhs == null)
            {
                throw new ArgumentNullException("lhs");
            }
            if (rhs == null)
            {
                throw new ArgumentNullException("rhs");
            }
            Lhs = lhs;
            Rhs = rhs;
        }

        protected AbstractBinaryExpr(ExprType type, byte[] data, int offset)
            : base(type)
        {
            CheckType(data, offset, type);
            Lhs = ReadExpr(data, offset + 1);
            // The right side starts after the type byte and the whole left subtree. For Add(Number
            // 1, Number 2), the left side takes 1+4 = 5 bytes, so the right side starts at
            // offset+6, and the whole expression takes 11 bytes.
            Rhs = ReadExpr(data, offset + 1 + Lhs.GetByteSize());
        }

        public IExpr Lhs { get; private set; }

        public IExpr Rhs { get; private set; }

        protected abstract string Operator { get; }

        protected abstract int Calculate(int lhs, int rhs);

        public override int Evaluate(IExprSymbolFinder finder)
        {
            // Both sides are evaluated, so a symbol finder sees every symbol of the tree.
            int lhs = Lhs.Evaluate(finder);
            int rhs = Rhs.Evaluate(finder);
            return Calculate(lhs, rhs);
        }

        public override string GetText(IExprSymbolFinder finder)
        {
            // Every binary node adds its own parentheses, so nesting is always explicit, for
            // example "((a + 0x4) * 0x2)".
            return "(" + Lhs.GetText(finder) + " " + Operator + " " + Rhs.GetText(finder) + ")";
        }

        protected override void AddOperandBytes(List<byte> bytes)
        {
            bytes.AddRange(Lhs.ToBytes());
            bytes.AddRange(Rhs.ToBytes());
        }
    }

    public class NumberExpr : AbstractExpr
    {
        public NumberExpr(int number)
            : base(ExprType.Number)
        {
            Number = number;
        }

        public NumberExpr(byte[] data, int offset)
            : base(ExprType.Number)
        {
            CheckType(data, offset, ExprType.Number);
            // The value is taken from the 4 bytes after the type byte, in machine byte order.
            // Fewer than 4 remaining bytes make BitConverter throw.
            Number = BitConverter.ToInt32(data, offset + 1);
        }

        public int Number { get; private set; }

        public override int Evaluate(IExprSymbolFinder finder)
        {
            return Number;
        }

        public override string GetText(IExprSymbolFinder finder)
        {
            // Formats as lower-case hexadecimal of the two's-complement bits, so -1 is shown as
            // "0xffffffff".
            return string.Format("0x{0:x}", Number);
        }

        protected override void AddOperandBytes(List<byte> bytes)
        {
            bytes.AddRange(BitConverter.GetBytes(Number));
        }
    }

    public class FloatExpr : AbstractExpr
    {
        public FloatExpr(double value)
            : base(ExprType.Float)
        {
            Value = value;
        }

        public FloatExpr(byte[] data, int offset)
            : base(ExprType.Float)
        {
            CheckType(data, offset, ExprType.Float);
            // The value is read from the 8 bytes after the type byte.
            Value = BitConverter.ToDouble(data, offset + 1);
        }

        public double Value { get; private set; }

        /// <summary>
        /// A relocated field holds an integer, so the value is truncated.
        /// </summary>
        public override int Evaluate(IExprSymbolFinder finder)
        {
            // The cast truncates toward zero: 2.7 gives 2 and -2.7 gives -2.
            return (int)Value;
        }

        public override string GetText(IExprSymbolFinder finder)
        {
            // Uses the invariant culture, so 1.5 always prints as "1.5" and not with a comma.
            return Value.ToString(CultureInfo.InvariantCulture);
        }

        protected override void AddOperandBytes(List<byte> bytes)
        {
            bytes.AddRange(BitConverter.GetBytes(Value));
        }
    }

    /// <summary>
    /// The value of a symbol, by its index in the symbol table.
    /// </summary>
    public class SymbolExpr : AbstractExpr
    {
        public SymbolExpr(int symbolIndex)
            : base(ExprType.Symnol)
        {
            SymbolIndex = symbolIndex;
        }

        public SymbolExpr(byte[] data, int offset)
            : base(ExprType.Symnol)
        {
            CheckType(data, offset, ExprType.Symnol);
            SymbolIndex = BitConverter.ToInt32(data, offset + 1);
        }

        public int SymbolIndex { get; private set; }

        public override int Evaluate(IExprSymbolFinder finder)
        {
            // Only symbol leaves use the finder, so a tree without symbols can be evaluated with a
            // null finder.
            return finder.GetSymbolValue(SymbolIndex);
        }

        public override string GetText(IExprSymbolFinder finder)
        {
            // The text shows the symbol's name, not its value.
            return finder.GetSymbolName(SymbolIndex);
        }

        protected override void AddOperandBytes(List<byte> bytes)
        {
            bytes.AddRange(BitConverter.GetBytes(SymbolIndex));
        }
    }

    public class AddExpr : AbstractBinaryExpr
    {
        public AddExpr(IExpr lhs, IExpr rhs) : base(ExprType.Add, lhs, rhs) { }
        public AddExpr(byte[] data, int offset) : base(ExprType.Add, data, offset) { }
        protected override string Operator { get { return "+"; } }
        /// <summary>
        /// Uses plain int arithmetic, so a sum past int.MaxValue wraps unless the build is checked.
        /// </summary>
        protected override int Calculate(int lhs, int rhs) { return lhs + rhs; }
    }

    public class SubstractExpr : AbstractBinaryExpr
    {
        public SubstractExpr(IExpr lhs, IExpr rhs) : base(ExprType.Substract, lhs, rhs) { }
        public SubstractExpr(byte[] data, int offset) : base(ExprType.Substract, data, offset) { }
        protected override string Operator { get { return "-"; } }
        protected override int Calculate(int lhs, int rhs) { return lhs - rhs; }
    }

    public class MultiplyExpr : AbstractBinaryExpr
    {
        public MultiplyExpr(IExpr lhs, IExpr rhs) : base(ExprType.Multiply, lhs, rhs) { }
        public MultiplyExpr(byte[] data, int offset) : base(ExprType.Multiply, data, offset) { }
        protected override string Operator { get { return "*"; } }
        protected override int Calculate(int lhs, int rhs) { return lhs * rhs; }
    }

    public class DivideExpr : AbstractBinaryExpr
    {
        public DivideExpr(IExpr lhs, IExpr rhs) : base(ExprType.Divide, lhs, rhs) { }
        public DivideExpr(byte[] data, int offset) : base(ExprType.Divide, data, offset) { }
        protected override string Operator { get { return "/"; } }
        /// <summary>
        /// Integer division truncates toward zero, so -7 / 2 gives -3. A right side of zero throws
        /// DivideByZeroException.
        /// </summary>
        protected override int Calculate(int lhs, int rhs) { return lhs / rhs; }
    }

    public class ModuloExpr : AbstractBinaryExpr
    {
        public ModuloExpr(IExpr lhs, IExpr rhs) : base(ExprType.Modulo, lhs, rhs) { }
        public ModuloExpr(byte[] data, int offset) : base(ExprType.Modulo, data, offset) { }
        protected override string Operator { get { return "%"; } }
        /// <summary>
        /// The result takes the sign of the left side, so -7 % 2 gives -1.
        /// </summary>
        protected override int Calculate(int lhs, int rhs) { return lhs % rhs; }
    }

    public class LeftShiftExpr : AbstractBinaryExpr
    {
        public LeftShiftExpr(IExpr lhs, IExpr rhs) : base(ExprType.LeftShift, lhs, rhs) { }
        public LeftShiftExpr(byte[] data, int offset) : base(ExprType.LeftShift, data, offset) { }
        protected override string Operator { get { return "<<"; } }
        /// <summary>
        /// C# uses only the low 5 bits of the shift count, so 1 &lt;&lt; 33 gives 2.
        /// </summary>
        protected override int Calculate(int lhs, int rhs) { return lhs << rhs; }
    }

    public class RightShiftExpr : AbstractBinaryExpr
    {
        public RightShiftExpr(IExpr lhs, IExpr rhs) : base(ExprType.RightShift, lhs, rhs) { }
        public RightShiftExpr(byte[] data, int offset) : base(ExprType.RightShift, data, offset) { }
        protected override string Operator { get { return ">>"; } }
        /// <summary>
        /// The shift keeps the sign for int values, so -8 &gt;&gt; 1 gives -4.
        /// </summary>
        protected override int Calculate(int lhs, int rhs) { return lhs >> rhs; }
    }

    public class BitAndExpr : AbstractBinaryExpr
    {
        public BitAndExpr(IExpr lhs, IExpr rhs) : base(ExprType.BitAnd, lhs, rhs) { }
        public BitAndExpr(byte[] data, int offset) : base(ExprType.BitAnd, data, offset) { }
        protected override string Operator { get { return "&"; } }
        protected override int Calculate(int lhs, int rhs) { return lhs & rhs; }
    }

    public class BitOrExpr : AbstractBinaryExpr
    {
        public BitOrExpr(IExpr lhs, IExpr rhs) : base(ExprType.BitOr, lhs, rhs) { }
        public BitOrExpr(byte[] data, int offset) : base(ExprType.BitOr, data, offset) { }
        protected override string Operator { get { return "|"; } }
        protected override int Calculate(int lhs, int rhs) { return lhs | rhs; }
    }

    public class BitXorExpr : AbstractBinaryExpr
    {
        public BitXorExpr(IExpr lhs, IExpr rhs) : base(ExprType.BitXor, lhs, rhs) { }
        public BitXorExpr(byte[] data, int offset) : base(ExprType.BitXor, data, offset) { }
        protected override string Operator { get { return "^"; } }
        protected override int Calculate(int lhs, int rhs) { return lhs ^ rhs; }
    }

    public class BoolAndExpr : AbstractBinaryExpr
    {
        public BoolAndExpr(IExpr lhs, IExpr rhs) : base(ExprType.BoolAnd, lhs, rhs) { }
        public BoolAndExpr(byte[] data, int offset) : base(ExprType.BoolAnd, data, offset) { }
        protected override string Operator { get { return "&&"; } }
        /// <summary>
        /// Both sides were already evaluated by Evaluate, so there is no short-circuit. Any
        /// non-zero value counts as true, and the result is 1 or 0.
        /// </summary>
        protected override int Calculate(int lhs, int rhs) { return lhs != 0 && rhs != 0 ? 1 : 0; }
    }

    public class BoolOrExpr : AbstractBinaryExpr
    {
        public BoolOrExpr(IExpr lhs, IExpr rhs) : base(ExprType.BoolOr, lhs, rhs) { }
        public BoolOrExpr(byte[] data, int offset) : base(ExprType.BoolOr, data, offset) { }
        protected override string Operator { get { return "||"; } }
        protected override int Calculate(int lhs, int rhs) { return lhs != 0 || rhs != 0 ? 1 : 0; }
    }

    public class BoolXorExpr : AbstractBinaryExpr
    {
        public BoolXorExpr(IExpr lhs, IExpr rhs) : base(ExprType.BoolXor, lhs, rhs) { }
        public BoolXorExpr(byte[] data, int offset) : base(ExprType.BoolXor, data, offset) { }
        protected override string Operator { get { return "^^"; } }
        /// <summary>
        /// This compares truth values and not bits, so 2 ^^ 3 gives 0 while 2 ^ 3 gives 1.
        /// </summary>
        protected override int Calculate(int lhs, int rhs) { return (lhs != 0) != (rhs != 0) ? 1 : 0; }
    }

    public class BoolEqualExpr : AbstractBinaryExpr
    {
        public BoolEqualExpr(IExpr lhs, IExpr rhs) : base(ExprType.BoolEqual, lhs, rhs) { }
        public BoolEqualExpr(byte[] data, int offset) : base(ExprType.BoolEqual, data, offset) { }
        protected override string Operator { get { return "=="; } }
        protected override int Calculate(int lhs, int rhs) { return lhs == rhs ? 1 : 0; }
    }

    public class BoolLessExpr : AbstractBinaryExpr
    {
        public BoolLessExpr(IExpr lhs, IExpr rhs) : base(ExprType.BoolLess, lhs, rhs) { }
        public BoolLessExpr(byte[] data, int offset) : base(ExprType.BoolLess, data, offset) { }
        protected override string Operator { get { return "<"; } }
        protected override int Calculate(int lhs, int rhs) { return lhs < rhs ? 1 : 0; }
    }

    public class BoolGreaterExpr : AbstractBinaryExpr
    {
        public BoolGreaterExpr(IExpr lhs, IExpr rhs) : base(ExprType.BoolGreater, lhs, rhs) { }
        public BoolGreaterExpr(byte[] data, int offset) : base(ExprType.BoolGreater, data, offset) { }
        protected override string Operator { get { return ">"; } }
        protected override int Calculate(int lhs, int rhs) { return lhs > rhs ? 1 : 0; }
    }

    public class BitNotExpr : AbstractUnaryExpr
    {
        public BitNotExpr(IExpr expr) : base(ExprType.BitNot, expr) { }
        public BitNotExpr(byte[] data, int offset) : base(ExprType.BitNot, data, offset) { }
        protected override string Operator { get { return "~"; } }
        /// <summary>
        /// Flips every bit, so ~0 gives -1.
        /// </summary>
        protected override int Calculate(int value) { return ~value; }
    }

    public class NegativeExpr : AbstractUnaryExpr
    {
        public NegativeExpr(IExpr expr) : base(ExprType.Negative, expr) { }
        public NegativeExpr(byte[] data, int offset) : base(ExprType.Negative, data, offset) { }
        protected override string Operator { get { return "-"; } }
        /// <summary>
        /// Negating int.MinValue wraps back to int.MinValue in unchecked arithmetic.
        /// </summary>
        protected override int Calculate(int value) { return -value; }
    }

    public class BoolNotExpr : AbstractUnaryExpr
    {
        public BoolNotExpr(IExpr expr) : base(ExprType.BoolNot, expr) { }
        public BoolNotExpr(byte[] data, int offset) : base(ExprType.BoolNot, data, offset) { }
        protected override string Operator { get { return "!"; } }
        /// <summary>
        /// Zero gives 1, and any other value gives 0.
        /// </summary>
        protected override int Calculate(int value) { return value == 0 ? 1 : 0; }
    }

    /// <summary>
    /// An operator that rounds its operand; a float operand is rounded from its exact value.
    /// </summary>
    public abstract class AbstractRoundingExpr : AbstractUnaryExpr
    {
        protected AbstractRoundingExpr(ExprType type, IExpr expr) : base(type, expr) { }
        protected AbstractRoundingExpr(ExprType type, byte[] data, int offset) : base(type, data, offset) { }

        protected abstract double Round(double value);

        public override int Evaluate(IExprSymbolFinder finder)
        {
            // Only a FloatExpr that is the direct operand keeps its fraction, so floor(-2.5) gives
            // -3, not the floor of the truncated -2. A float nested deeper, as in floor(-2.5 + 1),
            // is truncated to int first.
            var floatExpr = Expr as FloatExpr;
            double value = floatExpr != null ? floatExpr.Value : Expr.Evaluate(finder);
            return (int)Round(value);
        }

        protected override int Calculate(int value) { return (int)Round(value); }
    }

    public class AbsExpr : AbstractRoundingExpr
    {
        public AbsExpr(IExpr expr) : base(ExprType.Abs, expr) { }
        public AbsExpr(byte[] data, int offset) : base(ExprType.Abs, data, offset) { }
        protected override string Operator { get { return "abs"; } }
        /// <summary>
        /// Applies to the exact value before the cast truncates, so abs(-2.5) gives 2.
        /// </summary>
        protected override double Round(double value) { return Math.Abs(value); }
    }

    public class CeilExpr : AbstractRoundingExpr
    {
        public CeilExpr(IExpr expr) : base(ExprType.Ceil, expr) { }
        public CeilExpr(byte[] data, int offset) : base(ExprType.Ceil, data, offset) { }
        protected override string Operator { get { return "ceil"; } }
        /// <summary>
        /// ceil(2.1) gives 3, and ceil(-2.1) gives -2.
        /// </summary>
        protected override double Round(double value) { return Math.Ceiling(value); }
    }

    public class FloorExpr : AbstractRoundingExpr
    {
        public FloorExpr(IExpr expr) : base(ExprType.Floor, expr) { }
        public FloorExpr(byte[] data, int offset) : base(ExprType.Floor, data, offset) { }
        protected override string Operator { get { return "floor"; } }
        protected override double Round(double value) { return Math.Floor(value); }
    }

    public class RoundExpr : AbstractRoundingExpr
    {
        public RoundExpr(IExpr expr) : base(ExprType.Round, expr) { }
        public RoundExpr(byte[] data, int offset) : base(ExprType.Round, data, offset) { }
        protected override string Operator { get { return "round"; } }
        /// <summary>
        /// Halves round away from zero, so 2.5 gives 3 and -2.5 gives -3. Math.Round's default
        /// would give 2 for 2.5.
        /// </summary>
        protected override double Round(double value) { return Math.Round(value, MidpointRounding.AwayFromZero); }
    }
}
