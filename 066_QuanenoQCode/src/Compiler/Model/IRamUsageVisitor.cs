/*
 * Visitor with one callback each for RamUsageModel, RamUsageConditionModel and RamUsageItemModel.
 */
namespace Quaneno.QCode.Compiler.Model
{
    interface IRamUsageVisitor
    {
        void Visit(RamUsageModel model);

        void VisitCase(RamUsageConditionModel model);

        void VisitItem(RamUsageItemModel model);
    }
}
