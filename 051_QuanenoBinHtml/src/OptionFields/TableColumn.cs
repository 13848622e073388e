/*
 * Base for table columns: wraps one option, tracks whether the column is on and fills gaps with a
 * "-" placeholder. A subclass can override the one-argument GetOption and keep this entry point,
 * or override the two-argument one and skip the placeholder handling.
 */
using System.Linq;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields
{
    class TableColumn : AbstractOptionField, ITableColumnField
    {
        protected readonly OptionItem option;
        /// <summary>
        /// Placeholder result with value 0 and the text "-" unless other text is given.
        /// </summary>
        protected class DefaultOptionResult : GeneralResult
        {
            public DefaultOptionResult() : base("-", 0) { }

            public DefaultOptionResult(string text) : base(text, 0) { }

        }

        public TableColumn(OptionItem option)
        {
            this.option = option;
            this.EnableColumn = true;
        }

        protected TableColumn()
        {
            this.EnableColumn = true;
        }

        public bool EnableColumn
        {
            get; set;
        }
        /// <summary>
        /// Only ever sets EnableColumn to true; it never turns a column off.
        /// </summary>
        public virtual void EnableColumnIfOptionExist(IGetOptionable target)
        {
            if (target.GetOption(option) != null)
            {
                this.EnableColumn = true;
            }
        }



        /// <summary>
        /// An enabled column's id joins the base id and Order with an underscore, so Order 2 adds
        /// "_2". A disabled column returns an empty id and name.
        /// </summary>
        public override string GetId()
        {
            if (EnableColumn)
            {
                return string.Format("{0}_{1}", base.GetId(), base.Order);
            }
            else
            {
                return "";
            }
        }

        public override string GetName()
        {
            if (EnableColumn)
            {
                return this.Name;
            }
            else
            {
                return "";
            }
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            return GetOption(target);
        }

        protected virtual IResult GetOption(IGetOptionable target)
        {
            // UndefineOptionItemException is rethrown and any other failure becomes the
            // placeholder. A missing option gives "-" only while the column is enabled.
            try
            {
                IResult targetResult = target.GetOption(option);
                if (targetResult == null && EnableColumn)
                {
                    return new DefaultOptionResult();
                }
                return targetResult;
            }
            catch (UndefineOptionItemException)
            {
                throw;
            }
            catch
            {
                return new DefaultOptionResult();
            }
        }
    }
}
