namespace Quaneno.Bin.Html.Xmls
{
    interface IIoScanTableRow
    {
        /// <summary>
        /// class_name holds the style class for the new column; null leaves the column without one.
        /// </summary>
        void AddColumn(string text, string class_name = null);
    }
}
