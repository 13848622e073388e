/*
 * Lists the family values the code can select: six Quaneno_ entries followed by eight other names.
 */
namespace Quaneno.BelnoRen.Core
{
    public enum FamilyType
    {
        Quaneno_NY8A,
        Quaneno_NY8B,
        Quaneno_NY8BM,
        Quaneno_NY8A052E,
        Quaneno_NY8A053E,
        Quaneno_NY8A050D,
        Alpha,
        Elan,
        Feeling_A,
        Feeling_B,
        Microchip,
        Holychip,
        Sinomcu,
        MiconDesign,
    }
}
