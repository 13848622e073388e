namespace Quaneno.QCode.Compiler.NY9T.Services
{
    /// <summary>
    /// inidicate that debaounce time unit info.
    /// </summary>
    interface IDebounceService
    {
        /// <summary>
        /// if `Option` is enabled to set Debouncing, 
        /// we require the hardware program to test if
        /// the time length(in cycles)
        /// of each debouncing 
        /// is a multiple of <see cref="IDebounceService.DebounceUnit"/>;
        /// and store this value here. otherwise we store a negative value.
        /// </summary>
        int DebounceUnit { get; set; }
    }
}
