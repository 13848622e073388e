/*
 * Callback signature that passes one MCUWriter_MassStorage instance to its handler.
 */
namespace Quaneno.USBClassLibrary
{
    public delegate void MCUWriterMassStorageStatusEventHandler(MCUWriter_MassStorage mcuWriterMassStorage);
}
