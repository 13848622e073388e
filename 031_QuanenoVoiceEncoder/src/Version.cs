/// <summary>
/// Constant version strings for the assembly; SVN_Revision.Revision and GlobalAssemblyInfo.Revision
/// hold the same text.
/// </summary>
class SVN_Revision
{
    public const string Revision = "1897";
}

class GlobalAssemblyInfo
{
    public const string Major                       = "4";
    public const string Minor                       = "17";
    public const string Build                       = "0";
    public const string Revision                    = "1897";
    public const string QuanenoBuild                = "240221";
    public const string QuanenoRevision             = "00";
    public const string MainVersion                 = Major + "." + Minor;
    /// <summary>
    /// Joins the parts with dots: "4" and "17" give MainVersion "4.17", then Build "0" and Revision
    /// "1897" give "4.17.0.1897".
    /// </summary>
    public const string FullVersion                 = MainVersion + "." + Build + "." + Revision;
    public const string Product                     = "Voice_Encoder";
    public const string Description                 = "NY2 / 3 / 4 / 5 / 6 / 7 / 8L & NX1 Voice Encoder & Rehearsal.";
    public const string Company                     = "Quaneno Technology Co., Ltd.";
}
