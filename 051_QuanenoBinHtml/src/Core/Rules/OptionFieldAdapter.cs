/*
 * Base wrapper that forwards every IOptionField member to the field it wraps, so each rule
 * overrides only the members it changes. Wrappers stack, each one around the result of the
 * previous rule.
 */
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.Rules
{
    abstract class OptionFieldAdapter : IOptionField
    {
        private readonly IOptionField _other;

        protected OptionFieldAdapter(IOptionField other)
        {
            _other = other;
        }

        /// <summary>
        /// Display is read and written straight through, so setting it on a wrapper changes the
        /// wrapped field.
        /// </summary>
        public DP Display
        {
            get { return _other.Display; }
            set { _other.Display = value; }
        }

        public virtual string GetId()
        {
            return _other.GetId();
        }

        public virtual string GetName()
        {
            return _other.GetName();
        }

        /// <summary>
        /// GetStyle is not virtual, so subclasses cannot override it.
        /// </summary>
        public TextStyle GetStyle()
        {
            return _other.GetStyle();
        }

        /// <summary>
        /// Setters are forwarded as well, so the state they set lives in the wrapped field and is
        /// seen through every wrapper around it.
        /// </summary>
        public virtual void SetName(string name)
        {
            _other.SetName(name);
        }

        public virtual void SetOrder(int index)
        {
            _other.SetOrder(index);
        }

        public virtual void SetIdPrefix(string name)
        {
            _other.SetIdPrefix(name);
        }

        public virtual void SetNamePrefix(string name)
        {
            _other.SetNamePrefix(name);
        }

        public virtual IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            return _other.GetOption(target, binfile);
        }
    }
}
