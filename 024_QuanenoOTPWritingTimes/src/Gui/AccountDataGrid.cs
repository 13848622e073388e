namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// AccountDataGrid
    /// </summary>
    public class AccountDataGrid : QuanenoDataGrid
    {
        /// <summary>
        /// PropertyDefaultValue
        /// </summary>
        protected override string PropertyDefaultValue => "CreateDate";
    }
}
