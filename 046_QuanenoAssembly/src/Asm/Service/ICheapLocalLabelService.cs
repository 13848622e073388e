namespace Quaneno.Assembly.Asm.Service
{
    /// <summary>
    /// Cheap local labels are kept apart by mangling them with a serial number that changes at each
    /// parent label.
    /// </summary>
    internal interface ICheapLocalLabelService
    {
        /// <summary>
        /// Clean all.
        /// Indivcates we're entering new source file.
        /// </summary>
        void ResetNumber();
        /// <summary>
        /// Make a number.
        /// Indicate a parent label appear.
        /// </summary>
        void IncreaseSerialNumber();

        /// <summary>
        /// Create label name.
        /// </summary>
        /// <param name="labelName">Original Name</param>
        /// <returns>Mangling Name</returns>
        string ManglingName(string labelName);
    }
}
