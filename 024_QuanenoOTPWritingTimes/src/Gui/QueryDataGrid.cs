namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// QueryDataGrid
    /// </summary>
    public class QueryDataGrid : QuanenoDataGrid
    {
        /// <summary>
        /// PropertyDefaultValue
        /// </summary>
        protected override string PropertyDefaultValue => "GenerateTime";
    }
}
