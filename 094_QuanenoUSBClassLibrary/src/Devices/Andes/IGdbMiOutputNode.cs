/*
 * A named GDB/MI output node that passes itself to a visitor through Accept.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes
{
    interface IGdbMiOutputNode
    {
        string Name { get; set; }

        void Accept(IGdbMiOutputVisitor visitor);
    }
}
