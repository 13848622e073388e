namespace Quaneno.QCode.Explorer.Models
{
    /// <summary>
    /// One step of an LED sentence: a lit step (LedStep) or a wait (MuteStep).
    /// </summary>
    public interface ILedStep
    {
    }
}
