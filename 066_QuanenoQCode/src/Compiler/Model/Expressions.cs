using System.Collections.Generic;
namespace Quaneno.QCode.Compiler.Model
{
    using Quaneno.Core;

    /// <summary>
    /// The expression without operator.
    /// </summary>
    internal class SingleVariableExpression : IExpression
    {
        /// <summary>
        /// Gets or sets the operand
        /// </summary>
        public Operand Op { get; set; }

    }

    /// <summary>
    /// The expression without operator
    /// </summary>
    internal class MultipleVariableExpression : IExpression
    {
        /// <summary>
        /// Backing store for Operands.
        /// </summary>
        private List<Operand> operands = new List<Operand>();

        /// <summary>
        /// Iterate all operands.
        /// </summary>
        public IEnumerable<Operand> Operands { get { return this.operands; } }

        /// <summary>
        /// Add the operand
        /// </summary>
        /// <param name="op"></param>
        /// <returns></returns>
        public MultipleVariableExpression Add(Operand op)
        {
            // Returns this so calls can be chained.
            this.operands.Add(op);
            return this;
        }

        /// <summary>
        /// Add the multiple operands.
        /// </summary>
        /// <param name="ops"></param>
        /// <returns></returns>
        public MultipleVariableExpression AddRange(IEnumerable<Operand> ops)
        {
            // Passing null throws ArgumentNullException from List.AddRange.
            this.operands.AddRange(ops);
            return this;
        }

        /// <summary>
        /// Add the multiple operands.
        /// </summary>
        /// <param name="ops"></param>
        /// <returns></returns>
        public MultipleVariableExpression AddRange(Operand[] ops)
        {
            // An array overload giving the same chaining as the enumerable one.
            this.operands.AddRange(ops);
            return this;
        }
    }

    /// <summary>
    /// Assign expression.
    /// </summary>
    internal class AssignExpression : IExpression
    {
        /// <summary>
        /// Gets or sets the left operand
        /// </summary>
        public IExpression Lhs { get; set; }

        /// <summary>
        /// Gets or sets the right operand
        /// </summary>
        public IExpression Rhs { get; set; }
    }

    /// <summary>
    /// Not opeator.
    /// </summary>
    internal class NotExpression : IUnaryOperationExpression
    {
        /// <summary>
        /// Gets or sets the opearnd
        /// </summary>
        public Operand Op { get; set; }
    }

    /// <summary>
    /// Specify the increase opertaor.
    /// </summary>
    internal class IncreaseExpression : IUnaryOperationExpression
    {
        /// <summary>
        /// Gets or sets the operand.
        /// </summary>
        public Operand Op { get; set; }
    }

    /// <summary>
    /// Specify the decrease operator.
    /// </summary>
    internal class DecreaseExpression : IUnaryOperationExpression
    {
        /// <summary>
        /// Gets or sets the operand.
        /// </summary>
        public Operand Op { get; set; }
    }

    /// <summary>
    /// And operator.
    /// </summary>
    internal class AndExpression : IBinaryOperationExpression
    {
        /// <summary>
        /// Gets or sets the left operand.
        /// </summary>
        public Operand Lhs { get; set; }

        /// <summary>
        /// Gets or sets the right operand.
        /// </summary>
        public Operand Rhs { get; set; }
    }

    /// <summary>
    /// Or operator.
    /// </summary>
    internal class OrExpression : IBinaryOperationExpression
    {
        /// <summary>
        /// Gets or sets the left operand.
        /// </summary>
        public Operand Lhs { get; set; }

        /// <summary>
        /// Gets or sets teh right operand.
        /// </summary>
        public Operand Rhs { get; set; }
    }

    /// <summary>
    /// Xor operator.
    /// </summary>
    internal class XorExpression : IBinaryOperationExpression
    {
        /// <summary>
        /// Gets or sets the left operand.
        /// </summary>
        public Operand Lhs { get; set; }

        /// <summary>
        /// Gets or sets the right operand.
        /// </summary>
        public Operand Rhs { get; set; }
    }

    /// <summary>
    /// Add opeator
    /// </summary>
    internal class AddExpression : IBinaryOperationExpression
    {
        /// <summary>
        /// Gets or sets the left operand.
        /// </summary>
        public Operand Lhs { get; set; }

        /// <summary>
        /// Gets or sets the right operand.
        /// </summary>
        public Operand Rhs { get; set; }
    }

    /// <summary>
    /// Sub operator.
    /// </summary>
    internal class SubExpression : IBinaryOperationExpression
    {
        /// <summary>
        /// Gets or sets the left operand.
        /// </summary>
        public Operand Lhs { get; set; }

        /// <summary>
        /// Gets or sets the right operand.
        /// </summary>
        public Operand Rhs { get; set; }
    }

    /// <summary>
    /// Multiply operator.
    /// </summary>
    internal class MultiplyExpression : IBinaryOperationExpression
    {
        /// <summary>
        /// Gets or sets the left operand.
        /// </summary>
        public Operand Lhs { get; set; }

        /// <summary>
        /// Gets or sets the right operand.
        /// </summary>
        public Operand Rhs { get; set; }
    }

    /// <summary>
    /// Specify the divide operator.
    /// </summary>
    internal class DivideExpression : IBinaryOperationExpression
    {
        /// <summary>
        /// Gets or sets the left operand.
        /// </summary>
        public Operand Lhs { get; set; }

        /// <summary>
        /// Gets or sets the right operand.
        /// </summary>
        public Operand Rhs { get; set; }
    }

    /// <summary>
    /// Specify the modulo operator.
    /// </summary>
    internal class ModuloExpression : IBinaryOperationExpression
    {
        /// <summary>
        /// Gets or sets the left operand.
        /// </summary>
        public Operand Lhs { get; set; }

        /// <summary>
        /// Gets or sets the right operand.
        /// </summary>
        public Operand Rhs { get; set; }
    }

    /// <summary>
    /// Left shift operator.
    /// </summary>
    internal class LeftShiftExpression : IBinaryOperationExpression
    {
        /// <summary>
        /// Gets or sets the left operand.
        /// </summary>
        public Operand Lhs { get; set; }

        /// <summary>
        /// Gets or sets the right operand.
        /// </summary>
        public Operand Rhs { get; set; }
    }

    /// <summary>
    /// Right Shift operator.
    /// </summary>
    internal class RightShiftExpression : IBinaryOperationExpression
    {
        /// <summary>
        /// Gets or sets the left operand.
        /// </summary>
        public Operand Lhs { get; set; }

        /// <summary>
        /// Gets or sets the right operand.
        /// </summary>
        public Operand Rhs { get; set; }
    }
    
    /// <summary>
    /// binary == exression.
    /// </summary>
    internal class BinaryEqualExpression : IBinaryCompareExpression
    {
        /// <summary>
        /// Gets or sets operand1
        /// </summary>
        public Operand Op1 { get; set; }

        /// <summary>
        /// Gets or sets operand2
        /// </summary>
        public Operand Op2 { get; set; }

        /// <summary>
        /// Create the inverse expression
        /// </summary>
        /// <returns></returns>
        public IBinaryCompareExpression CreateInverseExpression()
        {
            // Logical negation: not (a == b) is a != b, and the operands keep their order.
            return new BinaryNotEqualExpression() { Op1 = this.Op1, Op2 = this.Op2 };
        }
    }

    /// <summary>
    ///binary != exression.
    /// </summary>
    internal class BinaryNotEqualExpression : IBinaryCompareExpression
    {
        /// <summary>
        /// Gets or sets operand1
        /// </summary>
        public Operand Op1 { get; set; }

        /// <summary>
        /// Gets or sets operand2
        /// </summary>
        public Operand Op2 { get; set; }

        /// <summary>
        /// Create the inverse expression
        /// </summary>
        /// <returns></returns>
        public IBinaryCompareExpression CreateInverseExpression()
        {
            // Logical negation: not (a != b) is a == b.
            return new BinaryEqualExpression() { Op1 = this.Op1, Op2 = this.Op2 };
        }
    }

    /// <summary>
    /// Binary greater expression
    /// </summary>
    internal class BinaryGreaterExpression : IBinaryCompareExpression
    {
        /// <summary>
        /// Gets or sets operand1
        /// </summary>
        public Operand Op1 { get; set; }

        /// <summary>
        /// Gets or sets operand2
        /// </summary>
        public Operand Op2 { get; set; }

        /// <summary>
        /// Create the inverse expression
        /// </summary>
        /// <returns></returns>
        public IBinaryCompareExpression CreateInverseExpression()
        {
            // The inverse of greater is less or equal, not less, so that equal values land on the
            // opposite branch; for 3 > 3 false the inverse 3 <= 3 is true.
            return new BinaryLessOrEqualExpression() { Op1 = this.Op1, Op2 = this.Op2 };
        }
    }

    /// <summary>
    /// Binary less expression
    /// </summary>
    internal class BinaryLessExpression : IBinaryCompareExpression
    {
        /// <summary>
        /// Gets or sets operand1
        /// </summary>
        public Operand Op1 { get; set; }

        /// <summary>
        /// Gets or sets operand2
        /// </summary>
        public Operand Op2 { get; set; }

        /// <summary>
        /// Create the inverse expression
        /// </summary>
        /// <returns></returns>
        public IBinaryCompareExpression CreateInverseExpression()
        {
            // The inverse of less is greater or equal, so equality moves to the inverse side.
            return new BinaryGreaterOrEqualExpression() { Op1 = this.Op1, Op2 = this.Op2 };
        }
    }

    /// <summary>
    /// Binary greater or equal expression
    /// </summary>
    internal class BinaryGreaterOrEqualExpression : IBinaryCompareExpression
    {
        /// <summary>
        /// Gets or sets operand1
        /// </summary>
        public Operand Op1 { get; set; }

        /// <summary>
        /// Gets or sets operand2
        /// </summary>
        public Operand Op2 { get; set; }

        /// <summary>
        /// Create the inverse expression
        /// </summary>
        /// <returns></returns>
        public IBinaryCompareExpression CreateInverseExpression()
        {
            // The inverse of greater or equal is strictly less.
            return new BinaryLessExpression() { Op1 = this.Op1, Op2 = this.Op2 };
        }
    }


    /// <summary>
    /// Bianry less or equal expression.
    /// </summary>
    internal class BinaryLessOrEqualExpression :IBinaryCompareExpression
    {
        /// <summary>
        /// Gets or sets operand1
        /// </summary>
        public Operand Op1 { get; set; }

        /// <summary>
        /// Gets or sets operand2
        /// </summary>
        public Operand Op2 { get; set; }

        /// <summary>
        /// Create the inverse expression
        /// </summary>
        /// <returns></returns>
        public IBinaryCompareExpression CreateInverseExpression()
        {
            // The inverse of less or equal is strictly greater; the operands are shared with the
            // original, not copied.
            return new BinaryGreaterExpression() { Op1 = this.Op1, Op2 = this.Op2 };
        }
    }
}
