/*
 * Adds SleepMode to the 18 options registered by the base constructor, keeping the NY8A051A title
 * set and NY8A051C rules.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    /// <summary>
    /// Stores NY8A051B options.
    /// </summary>
    internal class NY8A051B_OptionCollection : Base_NY8A051C_OptionCollection
    {
        public NY8A051B_OptionCollection(IBinFile binFile) : base(binFile)
        {
            this[OptionItem.SleepMode] = GenerateOptionResult<SwitchType>(OptionItem.SleepMode);
        }
    }
}
