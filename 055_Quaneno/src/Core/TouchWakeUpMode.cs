namespace Quaneno.Core
{
    /// <summary>
    /// ANY is 1 and SINGLE is 2.
    /// </summary>
    public enum TouchWakeUpMode
    {
        UNKNOWN = -1,
        ANY = 0x0001,
        SINGLE = 0x0002
    }
}
