
/*
 * Loading outcomes; Success is zero, the enum's default value.
 */
namespace Quaneno.QTone.Domain
{
    public enum LoadErrorCode
    {
        Success = 0,
        NotInstall,
        VersonTooOld,
        LoadDllError
    }
}
