/*
 * Hands out file names with a random base and the given extension inside the folder of the current
 * Slot, which must be assigned before the first call or an ArgumentException is thrown.
 */
namespace Quaneno.QCode.Compiler.NY6.Resources
{
    using Quaneno.QCode.Compiler.Resources;
    using System;
    using System.IO;
    using Quaneno.QCode.Compiler.Service;

    class NY6RandomFilenameProvider : IRandomFilenameService
    {
        public NY6RandomFilenameProvider()
        {
        }

        public ResourceSlot Slot { get; set; }

        public string GetRandomName(string extension)
        {
            if (this.Slot == null)
            {
                throw new ArgumentException("slot not set");
            }

            return Path.Combine(this.Slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), extension));
        }
    }
}
