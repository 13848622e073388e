namespace Quaneno.QCode.Compiler.Util
{
    using Quaneno.QCode.Compiler.Model;
    using System.Collections.Generic;

    /// <summary>
    /// Collects the set of usage types that occur in any case; a type written more than once is
    /// kept once.
    /// </summary>
    class AllRamUsageVisitor : RamUsageWalker
    {
        
        /// <summary>
        /// Visit the item.
        /// </summary>
        /// <param name="model"></param>
        public override void VisitItem(RamUsageItemModel model)
        {
            // Base call comes first so any behaviour added to the walker still runs before the
            // value is recorded.
            base.VisitItem(model);
            UsedScenario.Add(model.Value);
        }

        /// <summary>
        /// Gets the used scenario.
        /// </summary>
        public HashSet<RamUsageType> UsedScenario = new HashSet<RamUsageType>();
    }


    /// <summary>
    /// Walks model, then each case, then each item in list order; subclasses override only the
    /// levels they need.
    /// </summary>
    internal abstract class RamUsageWalker : IRamUsageVisitor
    {
        /// <summary>
        /// Visit the usage model
        /// </summary>
        /// <param name="model"></param>
        public virtual void Visit(RamUsageModel model)
        {
            // Each case dispatches back through Accept so overrides of VisitCase are honoured.
            foreach (var mod in model.Cases)
            {
                mod.Accept(this);
            }
        }

        /// <summary>
        /// Visit the condition ctx
        /// </summary>
        /// <param name="model"></param>
        public virtual void VisitCase(RamUsageConditionModel model)
        {
            foreach (var i in model.Scenario)
            {
                i.Accept(this);
            }
        }

        /// <summary>
        /// Visit the item
        /// </summary>
        /// <param name="model"></param>
        public virtual void VisitItem(RamUsageItemModel model)
        {

        }
    }
}
