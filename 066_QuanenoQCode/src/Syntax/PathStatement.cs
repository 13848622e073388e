/*
 * A path statement names itself by its first keyword token, or else its first time token, and
 * lists its steps. ForEachStep pairs a loop expression with the step it repeats and refuses
 * extensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax
{
    class PathStatement : Statement
    {
        public String Name
        {
            get
            {
                // Precedence is the keyword name, then the time token's original text, then an
                // empty string. NameToken below follows the same order but returns null as the
                // last case.
                var keyName = this.Children.OfType<IKeywordToken>().FirstOrDefault();
                if (keyName != null)
                {
                    return keyName.Name;
                }
                var time = this.Children.OfType<ITimeToken>().FirstOrDefault();
                if(time != null)
                {
                    return time.OriginalText;
                }
                return String.Empty;
            }
        }

        public IToken NameToken
        {
            get
            {
                var keyName = this.Children.OfType<IKeywordToken>().FirstOrDefault();
                if (keyName != null)
                {
                    return keyName;
                }
                var time = this.Children.OfType<ITimeToken>().FirstOrDefault();
                if (time != null)
                {
                    return time;
                }
                return null;
                
            }
        }

        public IEnumerable<IStep> Steps { get { return Children.OfType<IStep>(); } }       
    }

    class ForEachStep : Node, IStep
    {
        public IEnumerable<IStepExtension> Extensions
        {
            get { return Children.OfType<IStepExtension>(); }
        }

        public void AttachExtension(Compiler.IErrorCollect ec, IStepExtension extension)
        {
            // Nothing is attached: each call only records PARSE_ERROR_WITH_REASON at the
            // extension's location, so Extensions sees only extensions appended as plain children.
            ec.Add(extension.Location, Compiler.QCodeErrorId.PARSE_ERROR_WITH_REASON
                , "not support extension");
        }

        public LoopExpression Loop
        {
            get
            {
                return Children.OfType<LoopExpression>().FirstOrDefault();
            }
        }

        public IStep Step
        {
            get
            {
                // Returns the first step child, skipping the loop expression and any other child
                // that is not a step.
                return Children.OfType<IStep>().FirstOrDefault();
            }
        }
    }
}
