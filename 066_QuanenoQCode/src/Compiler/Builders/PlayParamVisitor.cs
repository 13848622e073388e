/*
 * Walks the syntax of one play parameter and sorts it by the kind of token it meets, storing the
 * value in the matching property. Type records the kind of the last token that was recognised, so
 * a caller reads Type first and then the property that goes with it. Identifiers and ports
 * accumulate in IdPair in order, while other kinds overwrite their property. Clear resets Number,
 * Name, IdPair, Increment and Type between uses; the other properties keep their values.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.Builders
{
    class PlayParamVisitor : Syntax.QCodeSyntaxWalker
    {

        public List<Syntax.IKeywordToken> IdPair { get; set; }
        public bool Increment { get; private set; }

        public NameModel Name { get; private set; }

        public NumberModel Number { get; private set; }

        public ParamType Type { get; private set; }

        public enum ParamType
        {
            Unknown,
            Channel,
            Frequency,
            Number,
            Percent,
            Name,
            Id,
            Pin,
            Reserved,
            TimeInMs,
            // Names the chip compilers (068-072) and the editor (076) use.
            SimpleNumber,
        }

        public NameModel BitEnable { get; private set; }

        public BooleanModel DontCare { get; private set; }

        public NumberModel Percent { get; private set; }

        public NumberModel TimeInMs { get; private set; }

        public Model.PinModel Pin { get; private set; }

        public EnumModel<Syntax.ReservedWordId> Reserved { get; private set; }

        /// <summary>
        /// An '@' applied to a number literal becomes BitEnable, holding the literal's original
        /// text, and returns without descending, so that number is not also taken as Number; '++'
        /// only sets Increment and the walk continues into its operand.
        /// </summary>
        public override void AcceptNode(Syntax.INode node)
        {
            if (node is Syntax.UnaryOperatorExpression)
            {
                var op = (Syntax.UnaryOperatorExpression)node;
                if (op.Id == Syntax.OperatorId.INCREMENT)
                {
                    Increment = true;
                }
                else if (op.Id == Syntax.OperatorId.AT)
                {
                    var primitive = op.Expression as Syntax.PrimitiveExpression;
                    if (primitive?.InnerToken is Syntax.NumberToken)
                    {
                        BitEnable = new NameModel(((Syntax.NumberToken)primitive.InnerToken).OriginalText, node.Location);
                        return;
                    }
                }

            }
            base.AcceptNode(node);
        }
        /// <summary>
        /// Branches are tested in order and the first match wins, so a token matching several of
        /// these types is classified by the earliest check.
        /// </summary>
        public override void AcceptToken(Syntax.IToken token)
        {
            if (token is Syntax.ChannelToken)
            {
                var v = ((Syntax.ChannelToken)token).Value;
                Number = new NumberModel(v, token.Location);
                Type = ParamType.Channel;
            }
            else if (token is Syntax.IFrequencyToken)
            {
                // The frequency in Hz is cut to a whole number by the int cast, dropping any
                // fraction.
                var v = (int)((Syntax.IFrequencyToken)token).ValueInHz;
                Number = new NumberModel(v, token.Location);
                Type = ParamType.Frequency;
            }
            else if (token is Syntax.FileNameToken)
            {
                var v = ((Syntax.FileNameToken)token).FileName;
                Name = new NameModel(v, token.Location);
                Type = ParamType.Name;
            }
            else if (token is Syntax.AliasToken)
            {
                var v = ((Syntax.AliasToken)token).Name;
                Name = new NameModel(v, token.Location);
                Type = ParamType.Name;
            }
            else if (token is Syntax.IdentifierToken || token is Syntax.PortToken)
            {
                // The list is created on the first identifier or port, so null means none has been
                // seen since construction or Clear.
                if (IdPair == null) IdPair = new List<Syntax.IKeywordToken>();
                IdPair.Add((Syntax.IKeywordToken)token);
                Type = ParamType.Id;
            }
            else if (token is Syntax.ITimeToken)
            {
                var v = (Syntax.ITimeToken)token;
                // Time is rounded to whole milliseconds with halves going away from zero, e.g. 2.5
                // becomes 3 and -2.5 becomes -3.
                TimeInMs = new NumberModel((int)Math.Round(v.TimeInMs, MidpointRounding.AwayFromZero), v.Location);
                Type = ParamType.TimeInMs;
            }
            else if (token is Syntax.NumberToken)
            {
                var v = (Syntax.NumberToken)token;
                Number = new NumberModel(v.Value, v.Location);
                Type = ParamType.Number;
            }
            else if (token is Syntax.ReservedWordToken)
            {
                var v = token as Syntax.ReservedWordToken;
                // Only the reserved words listed below change anything; any other reserved word
                // leaves Type and every property as they were.
                switch (v.Id)
                {
                    case Syntax.ReservedWordId.SWITCH_MASK_X:
                        // The X mask word is kept as a true DontCare flag along with its original
                        // text.
                        DontCare = new BooleanModel(true, token.Location, token.OriginalText);
                        Type = ParamType.Reserved;
                        break;
                    case Syntax.ReservedWordId.SPI0:
                    case Syntax.ReservedWordId.SPI1:
                    case Syntax.ReservedWordId.UDR:
                    case Syntax.ReservedWordId.STEP_LOOP:
                        this.Reserved = new EnumModel<Syntax.ReservedWordId>(v.Id, v.Location);
                        Type = ParamType.Reserved;
                        break;
                }
            }
            else if (token is Syntax.PercentNumberToken)
            {
                Percent = new NumberModel(((Syntax.PercentNumberToken)token).Value, token.Location);
                Type = ParamType.Percent;
            }
            else if (token is Syntax.PinToken)
            {
                var v = token as Syntax.PinToken;
                Pin = new Model.PinModel(PinName.Get(v.Port, v.Feet), token.Location);
                Type = ParamType.Pin;
            }

            // The base call lets the walker continue after the token has been classified.
            base.AcceptToken(token);
        }


        public void Clear()
        {
            Number = null;
            Name = null;
            IdPair = null;
            Increment = false;
            Type = ParamType.Unknown;
        }
    }
}
