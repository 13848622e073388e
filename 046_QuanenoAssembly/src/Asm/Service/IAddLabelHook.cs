namespace Quaneno.Assembly.Asm.Service
{
    using States;

    /// <summary>
    /// Called around label creation, once before the label is added and once after it is added.
    /// </summary>
    internal interface IAddLabelHook
    {
        /// <summary>
        /// hook on adding label
        /// </summary>
        void LabelAddingHook(string labelName);

        /// <summary>
        /// hook on label added
        /// </summary>
        void LabelAddedHook(ISrcLoc srcLoc, string labelName);
    }
}
