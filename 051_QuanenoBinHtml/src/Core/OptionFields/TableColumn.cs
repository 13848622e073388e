/*
 * Generic table column that reads one option item and shows its result. It shows "-" when the item
 * is missing or reading it throws anything other than UndefineOptionItemException. Subclasses
 * override either the protected single-target GetOption, keeping the file-taking entry point, or
 * the public one when they need the file.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.Localisation;
using Quaneno.Bin.Html.Core.ProjectOption;

namespace Quaneno.Bin.Html.Core.OptionFields
{
    internal class TableColumn : AbstractOptionField
    {
        private class DefaultOptionResult : GeneralResult
        {
            public DefaultOptionResult() : base("-", 0)
            {
            }
        }

        
        private readonly OptionItem _option;
        private readonly bool _displayNull;

        public TableColumn(OptionItem option,bool displayNull = false)
        {
            _option = option;
            _displayNull = displayNull;
        }

        /// <summary>
        /// Leaves the option unset, so subclasses using this constructor must override GetOption.
        /// </summary>
        protected TableColumn()
        {
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            return GetOption(target);
        }

        public override string GetName()
        {            
            // Headers show the bare Name, without the order number, prefix or colon added by the
            // base.
            return Name;
        }

        public override string GetId()
        {
            // Appends "_" and Order to the base id, so a base id "X" with Order 3 gives "X_3" and
            // an empty Name gives "_3".
            return string.Format("{0}_{1}", base.GetId(), Order);
        }

        protected virtual IResult GetOption(IGetOptionable target)
        {
            try
            {                
                IResult result = target.GetOption(_option);
                if (result == null)
                {
                    return new DefaultOptionResult();
                }
                return result;
                
            }
            catch (UndefineOptionItemException)
            {
                // An undefined option item is passed on to the caller rather than shown as "-".
                throw;
            }
            catch (Exception)
            {                
                return new DefaultOptionResult();
            }
        }
        
    }
}
