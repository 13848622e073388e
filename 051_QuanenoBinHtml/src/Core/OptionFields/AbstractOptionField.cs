/*
 * Base for option fields. It keeps a display name, an order number and id and name prefixes, and
 * builds from them the HTML id and the visible label of a field. Subclasses supply GetOption to
 * read the value from a target. SetIdPrefix, SetNamePrefix and SetOrder only change stored state,
 * so they must run before GetId or GetName to show up in the results.
 */
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.Localisation;
using Quaneno.Bin.Html.Core.ProjectOption;
using Quaneno.Bin.Html.Core.Util;
using Quaneno.Bin.Html.Core.Xmls;

namespace Quaneno.Bin.Html.Core.OptionFields
{
    internal abstract class AbstractOptionField : IOptionField
    {
        /// <summary>
        /// Row or item number; zero or less leaves the number out of the label built by GetName.
        /// </summary>
        protected int Order;
        private string _idPrefix;
        private string _namePrefix;
        /// <summary>
        /// Filtered name prefix followed by "_", built once so GetId does not filter it again; it
        /// stays empty until SetNamePrefix runs.
        /// </summary>
        private string _namePrefixInId = string.Empty;

        protected AbstractOptionField()
        {
            _idPrefix = string.Empty;
            _namePrefix = string.Empty;
        }

        protected AbstractOptionField(string name) : this()
        {
            Name = name;
        }

        public abstract IResult GetOption(IGetOptionable target, IBinFileWarp binfile);

        public string Name
        {
            get;
            private set;
        }

        public DP Display
        {
            get;
            set;
        }

        public virtual string GetId()
        {
            // An empty Name gives an empty id, whatever prefixes are set.
            if (string.IsNullOrEmpty(Name))
            {
                return string.Empty;
            }            
            // The id is the id prefix, then the name prefix with "_", then the filtered Name, with
            // nothing between them.
            return string.Format("{0}{1}{2}", _idPrefix, _namePrefixInId, HtmlName.HtmlTagFilter(Name));
        }

        public virtual TextStyle GetStyle()
        {
            return TextStyle.None;
        }

        public void SetName(string name)
        {
            Name = name;
        }

        public void SetOrder(int index)
        {
            Order = index;
        }

        public void SetIdPrefix(string name)
        {
            _idPrefix = HtmlName.HtmlTagFilter(name);
        }

        public void SetNamePrefix(string name)
        {
            _namePrefix = name;
            _namePrefixInId = HtmlName.HtmlTagFilter(name) + "_";
        }

        /// <summary>
        /// Example: Order 2, name prefix "Pin" and Name "Mode" give "(2). Pin Mode:"; Order 0 with
        /// no prefix gives "Mode:". An empty Name gives an empty label.
        /// </summary>
        public virtual string GetName()
        {
            if (string.IsNullOrEmpty(Name))
            {
                return string.Empty;
            }

            var prefixOrder = "";
            if (Order > 0)
            {
                prefixOrder = string.Format("({0}). ", Order);
            }

            if (string.IsNullOrEmpty(_namePrefix))
            {

                return string.Format("{0}{1}:", prefixOrder, Name);
            }
            
            return string.Format("{0}{1} {2}:", prefixOrder, _namePrefix, Name);

        }

    }
}
