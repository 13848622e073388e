namespace Quaneno.Bin.Html
{
    /// <summary>
    /// Selects which kind of report is produced.
    /// </summary>
    enum DocType
    {
        CheckList,
        ConfirmTable,
        InternalConfirmTable,
    }
}
