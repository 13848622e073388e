namespace Quaneno.Bin.Core;

using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

public class AppBinFileInfo
{
    public string Chip
    {
        get;
        internal set;
    }

    public AppBinFileType Mode
    {
        get;
        internal set;
    }

    public List<System.Tuple<Otp, int>> BodyList { get; } = [];

    public ushort ProgramChecksum
    {
        get;
        internal set;
    }

    public Version Version { get; internal set; } = new Version(1, 0, 0, 0);

    internal byte[] ExtraData
    {
        get;
        set;
    } = [];

    public AppBinFileInfo(string icBody, AppBinFileType mode = AppBinFileType.EmbeddedFlash)
    {
        Chip = icBody;
        this.Mode = mode;
    }
}
