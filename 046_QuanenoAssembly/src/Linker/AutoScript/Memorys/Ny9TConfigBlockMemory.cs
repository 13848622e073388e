/*
 * The base config block plus, added in the constructor, one segment per TouchConfig section name,
 * each starting at 0xBE with Define false.
 */
using Quaneno.Core;
using Quaneno.Assembly.Linker.AutoScript.Util;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class Ny9TConfigBlockMemory : ConfigBlockMemory
    {
        public Ny9TConfigBlockMemory(IMicronMaskRom micron)
            : base(micron)
        {
            Define = false;
            foreach (var subname in AutoSectionName.TouchConfig.GetSectionNames())
            {
                ScriptSegments.Add(new ScriptSegment(subname, Name, 0xBE) { Define = false });
            }
        }
    }
}
