/*
 * Lists reserve options; Unknow is 0, so an unset field holds it.
 */
namespace Quaneno.Bin.UpdateableResource.Enum
{
    public enum ReserveOptionType
    {
        Unknow = 0,
        IapDownload = 1
    }
}
