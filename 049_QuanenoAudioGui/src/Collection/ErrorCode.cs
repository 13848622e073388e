namespace Quaneno.Audio.Gui.Collection
{
    /// <summary>
    /// The E codes and W codes are listed separately, with W codes after all E codes.
    /// </summary>
    public enum ErrorCode
    {
        E0000,
        E0001,
        E0002,
        E0003,
        E0004,
        E0005,
        E0006,
        E0007,
        E0008,
        W0000,
        W0001,
        // Questions of the filter editor: save the unsaved table before going on (VQ000007 while it
        // has no file yet, VQ000006 with its file path).
        VQ000006,
        VQ000007,
    }
}
