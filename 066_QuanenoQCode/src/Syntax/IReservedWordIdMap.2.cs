/*
 * Try-pattern lookup of a ReservedWordId from text, either with no section or within a given
 * SectionId.
 */
namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// 通过Text 到 ReservedWordId的Map
    /// </summary>
    internal interface IReservedWordIdMap
    {
        bool TryGetValue(string text,out ReservedWordId value);

        bool TryGetValue(SectionId section, string text, out ReservedWordId value);
    }
}
