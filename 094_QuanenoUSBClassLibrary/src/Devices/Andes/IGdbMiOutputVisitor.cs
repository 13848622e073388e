/*
 * Visitor with one method for each of the five GDB/MI output node kinds: arrays, key-value pairs,
 * bare keys, property maps and string values. This pairs with IGdbMiOutputNode.Accept for double
 * dispatch.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes
{
    interface IGdbMiOutputVisitor
    {
        void VisitArray(GdbMiOutputArrayNode array);

        void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp);

        void VisitKeyOnly(GdbMiOutputKeyOnly node);

        void VisitPropertyMap(GdbMiOutputPropertyMap map);

        void VisitStringValue(GdbMiOutputStringValue str);
    }
}
