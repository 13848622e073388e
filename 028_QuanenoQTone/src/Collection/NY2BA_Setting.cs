/*
 * Reuses every NY2A check and count unchanged and reports only the title "NY2B".
 */
namespace Quaneno.QTone.Collection
{
    using System.Windows.Controls;

    using Quaneno.QTone.Core;

    internal class NY2BA_Setting : NY2AA_Setting
    {
        #region Properties

        internal override string Title { get { return "NY2B"; } }

        #endregion Properties
    }
}
