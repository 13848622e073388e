/*
 * Base class for option fields that turn a target into an IResult and label it in HTML. GetId
 * joins the id prefix, the name-prefix id part and the filtered Name, and GetName builds the
 * visible label from the order number, the name prefix and Name. SetNamePrefix updates the label
 * prefix and the id part together, so both stay in step. Subclasses supply only GetOption.
 */
using Quaneno.Bin.Html.Util;
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.OptionFields
{
    internal abstract class AbstractOptionField : IOptionField
    {
        public TextStyle HtmlTextStyle;
        protected int Order;
        private string _idPrefix;
        private string _namePrefix;

        public abstract IResult GetOption(IGetOptionable target, IBinFileWrap binfile);

        protected AbstractOptionField(string name) : this()
		{
            Name = name;
        }

        /// <summary>
        /// Stays empty until SetNamePrefix runs; after that it holds the filtered prefix plus "_",
        /// so the id gets a separator only when a prefix exists.
        /// </summary>
        private string _namePrefixInId = string.Empty;
        protected AbstractOptionField()
		{
            _idPrefix = string.Empty;
            _namePrefix = string.Empty;
		}

        public DP Display { get; set; }
        public string Name { get; private set; }

        public virtual string GetId()
        {
            // An unnamed field, such as a FakeOptionField, yields an empty id and an empty label.
            if (string.IsNullOrEmpty(Name)) return string.Empty;
            return string.Format("{0}{1}{2}", _idPrefix, _namePrefixInId, HtmlName.HtmlTagFilter(Name));
        }

        public virtual string GetName()
        {
            if (string.IsNullOrEmpty(Name)) return string.Empty;
            string orderSym = "";
            // Order 0 or below adds no number. With Order 3, prefix "Key" and Name "Mode", the
            // label is "(3). Key Mode:".
            if (Order > 0) orderSym = string.Format("({0}). ", Order);
            if (string.IsNullOrEmpty(_namePrefix))
                return string.Format("{0}{1}:", orderSym, Name);
            return string.Format("{0}{1} {2}:", orderSym, _namePrefix, Name);
        }

        public TextStyle GetStyle()
        {
            return HtmlTextStyle;
        }

        public void SetIdPrefix(string name)
        {
            _idPrefix = HtmlName.HtmlTagFilter(name);
        }

        public void SetName(string name)
        {
            Name = name;
        }

        public void SetNamePrefix(string name)
        {
            _namePrefix = name;
            _namePrefixInId = HtmlName.HtmlTagFilter(name) + "_";
        }

        public void SetOrder(int index)
        {
            Order = index;
        }
    }
}
