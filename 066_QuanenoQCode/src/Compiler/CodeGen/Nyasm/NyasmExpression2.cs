/*
 * Defines the composite nodes of the Nyasm expression tree and a growable list that holds
 * operands. Bitwise and and or nodes take any number of operands, while shift, add, subtract and
 * greater-or-equal nodes take exactly two. The nodes only store their operands. The formatters
 * turn a node into text by asking the provider to format each operand, so any operand can itself
 * be a nested expression. Operand order is kept exactly as given, which decides the output of the
 * shift, subtract and comparison nodes.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    /// <summary>
    /// Bitwise and expression.
    /// </summary>
    class NyasmBitAndExpression : INyasmExpression
    {
        /// <summary>
        /// Operands are copied into the private list in argument order. A call with no operands
        /// gives a node that the multiary formatter renders as "()", because joining an empty
        /// sequence yields an empty string.
        /// </summary>
        public NyasmBitAndExpression(params INyasmExpression[] exprs)
        {
            expressions.AddRange(exprs);
        }

        /// <summary>
        /// Turns the sequence into an array once, so a lazy query is enumerated only here, then
        /// delegates to the params constructor.
        /// </summary>
        public NyasmBitAndExpression(IEnumerable<INyasmExpression> exprs)
            : this(exprs.ToArray()) { }

        /// <summary>
        /// Get the expressions of the expression.
        /// </summary>
        public IEnumerable<INyasmExpression> Expressions
        {
            get
            {
                // Exposes the backing list itself, not a copy, typed as a sequence.
                return expressions;
            }
        }

        private List<INyasmExpression> expressions = new List<INyasmExpression>();
    }

    /// <summary>
    /// Bitwise or expression.
    /// </summary>
    class NyasmBitOrExpression : INyasmExpression
    {
        /// <summary>
        /// Same shape as the bitwise-and node; the multiary formatter joins these operands with " |
        /// ".
        /// </summary>
        public NyasmBitOrExpression(params INyasmExpression[] expressions)
        {
            this.expressions.AddRange(expressions);
        }

        public NyasmBitOrExpression(IEnumerable<INyasmExpression> expressions)
            : this(expressions.ToArray())
        { }

        public IEnumerable<INyasmExpression> Expressions
        {
            get
            {
                return expressions;
            }
        }

        private List<INyasmExpression> expressions = new List<INyasmExpression>();
    }

    /// <summary>
    /// Left shift expression.
    /// </summary>
    class NyasmLeftShiftExpression : INyasmExpression
    {
        /// <summary>
        /// Get the expression1.
        /// </summary>
        public INyasmExpression Expression1 { get; private set; }

        /// <summary>
        /// Get the expression2.
        /// </summary>
        public INyasmExpression Expression2 { get; private set; }

        /// <summary>
        /// The formatter prints Expression1 before " &lt;&lt; " and Expression2 after it, so
        /// Expression1 is the shifted value and Expression2 the count.
        /// </summary>
        public NyasmLeftShiftExpression(INyasmExpression expr1, INyasmExpression expr2)
        {
            Expression1 = expr1;
            Expression2 = expr2;
        }
    }

    /// <summary>
    /// Right shift expression.
    /// </summary>
    class NyasmRightShiftExpression : INyasmExpression
    {
        /// <summary>
        /// Get the expression1.
        /// </summary>
        public INyasmExpression Expression1 { get; private set; }

        /// <summary>
        /// Get the expression2.
        /// </summary>
        public INyasmExpression Expression2 { get; private set; }

        /// <summary>
        /// Printed as "(Expression1 &gt;&gt; Expression2)", so the argument order must match the
        /// intended shift.
        /// </summary>
        public NyasmRightShiftExpression(INyasmExpression expr1, INyasmExpression expr2)
        {
            Expression1 = expr1;
            Expression2 = expr2;
        }
    }

    /// <summary>
    /// Add expression.
    /// </summary>
    class NyasmAddExpression : INyasmExpression
    {
        /// <summary>
        /// Get the expression1.
        /// </summary>
        public INyasmExpression Expression1 { get; private set; }

        /// <summary>
        /// Get the expression2.
        /// </summary>
        public INyasmExpression Expression2 { get; private set; }

        /// <summary>
        /// The multiary formatter renders this as "(a + b)" with Expression1 first.
        /// </summary>
        public NyasmAddExpression(INyasmExpression expr1, INyasmExpression expr2)
        {
            Expression1 = expr1;
            Expression2 = expr2;
        }
    }

    /// <summary>
    /// Subtract expression.
    /// </summary>
    class NyasmSubExpression : INyasmExpression
    {
        /// <summary>
        /// Get the expression1.
        /// </summary>
        public INyasmExpression Expression1 { get; private set; }

        /// <summary>
        /// Get the expression2.
        /// </summary>
        public INyasmExpression Expression2 { get; private set; }

        /// <summary>
        /// Order matters here: the output is "(Expression1 - Expression2)".
        /// </summary>
        public NyasmSubExpression(INyasmExpression expr1, INyasmExpression expr2)
        {
            Expression1 = expr1;
            Expression2 = expr2;
        }
    }

    /// <summary>
    /// The binary formatter prints this comparison as "a &gt;= b" without parentheses, unlike the
    /// shift nodes.
    /// </summary>
    class NyasmGreaterEqualExpression : INyasmExpression
    {
        /// <summary>
        /// Get the expression1.
        /// </summary>
        public INyasmExpression Expression1 { get; private set; }

        /// <summary>
        /// Get the expression2.
        /// </summary>
        public INyasmExpression Expression2 { get; private set; }

        public NyasmGreaterEqualExpression(INyasmExpression expr1, INyasmExpression expr2)
        {
            Expression1 = expr1;
            Expression2 = expr2;
        }
    }

    /// <summary>
    /// Nyasm expression collection.
    /// </summary>
    class NyasmExpressionCollection : INyasmExpressionCollection
    {
        /// <summary>
        /// Stays null until the first Add, so an untouched collection holds no list; the
        /// Expressions getter covers that case.
        /// </summary>
        private List<INyasmExpression> expressions;

        /// <summary>
        /// Creates the list on first use, appends in argument order and returns this for chaining.
        /// Duplicate expressions are kept.
        /// </summary>
        public NyasmExpressionCollection Add(params INyasmExpression[] exprs)
        {
            if (expressions == null)
            {
                expressions = new List<INyasmExpression>();
            }
            expressions.AddRange(exprs);
            return this;
        }

        /// <summary>
        /// Turns the sequence into an array before appending, so the sequence is enumerated once.
        /// </summary>
        public NyasmExpressionCollection Add(IEnumerable<INyasmExpression> exprs)
        {
            return Add(exprs.ToArray());
        }

        /// <summary>
        /// Appends the other collection's current operands. Adding a collection to itself doubles
        /// its operands, because the source is copied to an array before AddRange runs.
        /// </summary>
        public NyasmExpressionCollection Add(NyasmExpressionCollection exprs)
        {
            return Add(exprs.Expressions);
        }

        /// <summary>
        /// Get the expressions.
        /// </summary>
        public IEnumerable<INyasmExpression> Expressions
        {
            get
            {
                if (expressions == null)
                {
                    // A fresh empty array on each call lets callers such as the command formatter
                    // count zero operands instead of meeting a null list.
                    return new INyasmExpression[0];
                }
                return expressions;
            }
        }
    }
}
