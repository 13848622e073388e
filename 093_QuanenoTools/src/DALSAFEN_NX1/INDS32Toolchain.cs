using System.Threading;
using Quaneno.Core;

namespace Quaneno.Tools.DALSAFEN_NX1
{
    /// <summary>
    /// NDS32 toolchain: builds a project with make and reads the built ELF file.
    /// </summary>
    public interface INDS32Toolchain
    {
        /// <summary>
        /// Runs make with the extra argument in the directory; true when make exits with 0.
        /// </summary>
        bool InvokeMakeInDirectory(string work_dir, string extra_argument, INDS32MsgHandler msg_handler, IProgressHandler progress, CancellationToken cancel);

        /// <summary>
        /// The ELF segments that go to on-chip ROM as one binary image, or null on failure.
        /// </summary>
        byte[] ReadRawOTPDataFromElf(string elf_filename);
    }
}
