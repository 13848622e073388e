/*
 * Lists kinds of sentence change; Unknow, the first member, is the default value.
 */
namespace Quaneno.Gui.UpdateableResource.Enum
{
    public enum SentenceChangeType
    {
        Unknow,
        AddSentence,
        InsertSentence
    }
}
