/*
 * Wraps one typed option value with a display title, its text and an optional rule behind the
 * non-generic IOptionResult, so a collection can print a settings summary. Subclasses choose the
 * output format in Print, and rules look up other results to read their typed Value.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;

namespace Quaneno.QWriter.Core
{   
    internal interface IOptionResult
    {
        bool IsOK { get; }
        string Title { get; }        
        string Text { get; }
        IRule Rule { get; }

        string Print(Abstract_GlobalOptionCollection options);
    }

    internal abstract class Abstract_OptionResult<T> : IOptionResult
    {        
        private readonly Option<T> _option;

        protected Abstract_OptionResult(Option<T> option, OptionItem optionItem, IRule rule, Abstract_TitleCollection titleCollection = null)
        {         
            Rule = rule;
            // A null option is allowed; it marks the result as not OK, and Text then returns an
            // empty string.
            IsOK = option != null;
            // The title comes from the given collection, or from a new Global_TitleCollection when
            // none is passed.
            Title = titleCollection == null ? new Global_TitleCollection().GetTitle(optionItem) : titleCollection.GetTitle(optionItem);
            _option = option;           
        }

        public bool IsOK { get; }
        public string Title { get; }
        public string Text
        {
            get
            {
                if (_option != null)
                {
                    return _option.Text;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Reads straight through _option, so read it only when IsOK is true.
        /// </summary>
        internal T Value { get { return _option.Value; } }

        public IRule Rule { get; }      

        public abstract string Print(Abstract_GlobalOptionCollection options);
    }

}
