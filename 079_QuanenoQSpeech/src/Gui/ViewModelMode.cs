namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Whether the window holds a project: None hides the project area (NotProjectStatusConverter).
    /// </summary>
    public enum ViewModelMode
    {
        None,
        Project
    }
}
