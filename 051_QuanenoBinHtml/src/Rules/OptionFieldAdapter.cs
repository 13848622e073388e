/*
 * Base for rule fields. It holds one wrapped field and forwards every member to it, so a rule
 * subclass overrides only the virtual members it changes. Fields can wrap other adapters, so a
 * call passes through each layer down to the innermost field.
 */
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.Rules
{
    internal abstract class OptionFieldAdapter : IOptionField, ITableColumnField
    {
        private readonly IOptionField _other;

        protected OptionFieldAdapter(IOptionField other)
        {
            _other = other;
        }

        /// <summary>
        /// Display is not virtual, so subclasses cannot change it; reads and writes land on the
        /// wrapped field.
        /// </summary>
        public DP Display
        {
            get { return _other.Display; }
            set { _other.Display = value; }
        }

        /// <summary>
        /// A wrapped field without column support counts as enabled, and setting the flag on it is
        /// ignored.
        /// </summary>
        public bool EnableColumn
        {
            get
            {
                var f = _other as ITableColumnField;
                return f == null || f.EnableColumn;
            }
            set
            {
                var f = _other as ITableColumnField;
                if (f != null)
                {
                    f.EnableColumn = value;
                } 
            }
        }

        public virtual string GetId()
        {
            return _other.GetId();
        }

        public virtual string GetName()
        {
            return _other.GetName();
        }

        public virtual TextStyle GetStyle()
        {
            return _other.GetStyle();
        }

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

        public virtual IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            return _other.GetOption(target, binfile);
        }

        /// <summary>
        /// Not virtual. It is forwarded only when the wrapped field supports columns; otherwise it
        /// does nothing.
        /// </summary>
        public void EnableColumnIfOptionExist(IGetOptionable target)
        {
            var f = _other as ITableColumnField;
            if (f != null)
            {
                f.EnableColumnIfOptionExist(target);   
            }
        }
    }
}
