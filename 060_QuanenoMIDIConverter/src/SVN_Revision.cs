/// <summary>
/// Subversion Revision number .
/// <para>"32634"</para>
/// <para>"Current Revision: 32634, Current Path : 20170707-00/SourceCode/MIDIConverter_NY2"</para>
/// <para>"$Revision: 32634 $, $URL: 20170707-00/SourceCode/MIDIConverter_NY2/AssemblyInfo.cs $"</para>
/// </summary>
internal class SVN_Revision
{
    /// <summary>
    /// Kept equal to the revision in AssemblyInfo so both report the same build.
    /// </summary>
    public const string Revision = "32634";
}
