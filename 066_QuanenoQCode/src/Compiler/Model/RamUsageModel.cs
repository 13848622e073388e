/*
 * Models RAM usage as a tree: a model holds cases, each case holds a scenario of items, and each
 * level's Accept passes itself to the matching IRamUsageVisitor method so a visitor can walk the
 * tree.
 */
namespace Quaneno.QCode.Compiler.Model
{
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.Builders;
    using System.Collections.Generic;

    /// <summary>
    /// RAM usage
    /// </summary>
    internal class RamUsageModel
    {
        /// <summary>
        /// The case collection.
        /// </summary>
        public List<RamUsageConditionModel> Cases = new List<RamUsageConditionModel>();

        public ITextLocation Location;

        /// <summary>
        /// Accept only calls Visit and does not descend into Cases itself; a visitor such as
        /// RamUsageWalker walks the cases from there.
        /// </summary>
        public void Accept(IRamUsageVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// Conditions
    /// </summary>
    internal class RamUsageConditionModel
    {
        /// <summary>
        /// Flag to indicate auto generated.
        /// </summary>
        public bool IsAuto;

        /// <summary>
        /// Items.
        /// </summary>
        public List<RamUsageItemModel> Scenario = new List<RamUsageItemModel>();

        public ITextLocation Location;

        public void Accept(IRamUsageVisitor visitor)
        {
            visitor.VisitCase(this);
        }
    }

    internal class RamUsageItemModel
    {
        public ITextLocation Location;

        /// <summary>
        /// Value holds the usage type, and RawText is kept alongside it.
        /// </summary>
        public RamUsageType Value;

        public string RawText;

        public void Accept(IRamUsageVisitor visitor)
        {
            visitor.VisitItem(this);
        }
    }
}
