/*
 * Internal callback type that takes one NY3Section and returns nothing.
 */
namespace Quaneno.QSpeech.Core
{
    internal delegate void AddSectionEventHandle(NY3Section section);
}
