namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// NY3DB-NY3DC
    /// </summary>
    class NY3DBXmlProjectWriter : AbstractNY3XmlProjectWriter
    {
    }
}
