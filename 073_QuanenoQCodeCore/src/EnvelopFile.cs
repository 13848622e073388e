/*
 * Tags envelope project files and adds nothing to the base file fields.
 */
namespace Quaneno.QCode.Core
{
    public class EnvelopFile : QCodeFileBase
    {
    }
}
