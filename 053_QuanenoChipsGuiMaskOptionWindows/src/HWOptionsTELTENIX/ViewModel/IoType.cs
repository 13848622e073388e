namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.ViewModel
{
    /// <summary>
    /// The function a TELTENIX pin row has chosen.
    /// </summary>
    public enum IoType
    {
        Interrupt,
        Reset,
        Nfc,
        Segment
    }
}
