namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    /// <summary>
    /// Identifier expression.
    /// </summary>
    class NyasmIdentifierExpression : INyasmExpression
    {
        public NyasmIdentifierExpression(string name)
        {
            Identifier = name;
        }

        /// <summary>
        /// get the name of the expression.
        /// </summary>
        public string Identifier { get; private set; }

        public override string ToString()
        {
            return Identifier;
        }
    }

    /// <summary>
    /// Represent a number.
    /// </summary>
    class NyasmNumberExpression : INyasmExpression
    {
        /// <summary>
        /// Get the value of the number.
        /// </summary>
        public int Number { get; private set; }

        /// <summary>
        /// Get the base of the number.
        /// </summary>
        public int Base { get; private set; }

        /// <summary>
        /// Get the width of the number.
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// The defaults give hexadecimal. Width is used only for base 2, where the digits are
        /// left-padded with zeros to this many places.
        /// </summary>
        public NyasmNumberExpression(int number, int numberBase = 16, int width = 4)
        {
            Number = number;
            Base = numberBase;
            Width = width;
        }

        /// <summary>
        /// Always decimal, whatever the Base; NyasmDefaultNumberFormatter calls this for base 10
        /// and handles the other bases itself.
        /// </summary>
        public override string ToString()
        {
            return Number.ToString();
        }
    }

    /// <summary>
    /// String expression.
    /// </summary>
    class NyasmStringExpression : INyasmExpression
    {
        /// <summary>
        /// Get the String of the expression.
        /// </summary>
        public string String { get; private set; }

        /// <summary>
        /// Content is stored as given; the string formatter wraps it in double quotes and does not
        /// escape embedded quotes.
        /// </summary>
        public NyasmStringExpression(string content)
        {
            String = content;
        }
    }

    /// <summary>
    /// High 0 association expression.
    /// </summary>
    class NyasmHigh0Expression : INyasmExpression
    {
        /// <summary>
        /// Get the expression.
        /// </summary>
        public INyasmExpression Expression { get; private set; }

        /// <summary>
        /// Written out as "(HIGH0 expr)"; the formatter does not evaluate the byte selection, it
        /// only names the operator.
        /// </summary>
        public NyasmHigh0Expression(INyasmExpression expression)
        {
            Expression = expression;
        }
    }

    /// <summary>
    /// High 1 association expression.
    /// </summary>
    class NyasmHigh1Expression : INyasmExpression
    {
        /// <summary>
        /// Get the expression.
        /// </summary>
        public INyasmExpression Expression { get; private set; }

        public NyasmHigh1Expression(INyasmExpression expression)
        {
            Expression = expression;
        }
    }

    /// <summary>
    /// Mid 0 association expression.
    /// </summary>
    class NyasmMid0Expression : INyasmExpression
    {
        /// <summary>
        /// Get the expression.
        /// </summary>
        public INyasmExpression Expression { get; private set; }

        public NyasmMid0Expression(INyasmExpression expression)
        {
            Expression = expression;
        }
    }

    /// <summary>
    /// Mid 1 association expression.
    /// </summary>
    class NyasmMid1Expression : INyasmExpression
    {
        /// <summary>
        /// Get the expression.
        /// </summary>
        public INyasmExpression Expression { get; private set; }

        public NyasmMid1Expression(INyasmExpression expression)
        {
            Expression = expression;
        }
    }

    /// <summary>
    /// Low 0 association expression.
    /// </summary>
    class NyasmLow0Expression : INyasmExpression
    {
        /// <summary>
        /// Get the expression.
        /// </summary>
        public INyasmExpression Expression { get; private set; }

        public NyasmLow0Expression(INyasmExpression expression)
        {
            Expression = expression;
        }
    }

    /// <summary>
    /// Low 1 association expression.
    /// </summary>
    class NyasmLow1Expression : INyasmExpression
    {
        /// <summary>
        /// Get the expression.
        /// </summary>
        public INyasmExpression Expression { get; private set; }

        public NyasmLow1Expression(INyasmExpression expression)
        {
            Expression = expression;
        }
    }

    /// <summary>
    /// High association expression.
    /// </summary>
    class NyasmHighExpression : INyasmExpression
    {
        /// <summary>
        /// Get the expression.
        /// </summary>
        public INyasmExpression Expression { get; private set; }

        /// <summary>
        /// Written out as "(HIGH expr)". The six numbered variants differ only in the keyword they
        /// produce.
        /// </summary>
        public NyasmHighExpression(INyasmExpression expression)
        {
            Expression = expression;
        }
    }

    /// <summary>
    /// Mid association expression.
    /// </summary>
    class NyasmMidExpression : INyasmExpression
    {
        /// <summary>
        /// Get the expression.
        /// </summary>
        public INyasmExpression Expression { get; private set; }

        public NyasmMidExpression(INyasmExpression expression)
        {
            Expression = expression;
        }
    }

    /// <summary>
    /// Low association expression.
    /// </summary>
    class NyasmLowExpression : INyasmExpression
    {
        /// <summary>
        /// Get the expression.
        /// </summary>
        public INyasmExpression Expression { get; private set; }

        public NyasmLowExpression(INyasmExpression expression)
        {
            Expression = expression;
        }
    }
}
