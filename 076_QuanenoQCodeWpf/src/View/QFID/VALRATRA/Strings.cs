namespace Quaneno.QCode.Wpf.View.QFID.VALRATRA
{
    /// <summary>
    /// Texts of the VALRATRA QFID dialogs.
    /// </summary>
    static class Strings
    {
        public static string QFID_Disabled => MessageService.GetMessage(MessageCode.Warning_QFID_Disabled);
    }
}
