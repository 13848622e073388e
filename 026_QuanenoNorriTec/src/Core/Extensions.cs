/*
 * Extension choices valued in reverse of their names: Extension8 is 0 and Extension1 is 3.
 */
namespace Quaneno.NorriTec.Core
{
    public enum Extensions
    {
        Extension8 = 0,
        Extension4 = 1,
        Extension2 = 2,
        Extension1 = 3,
    }
}
