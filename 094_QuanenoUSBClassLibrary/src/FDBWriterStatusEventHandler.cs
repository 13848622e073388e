/*
 * Callback signature that passes one FDBWriter instance to its handler.
 */
namespace Quaneno.USBClassLibrary
{
    public delegate void FDBWriterStatusEventHandler(FDBWriter fdbwriter);
}
