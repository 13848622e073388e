/*
 * Holds one program image: the file info and main data passed to the constructor, a RIFF file info
 * fixed to the program type, and modified-data and external-chunk collections that start empty.
 */
namespace Quaneno.Bin.Core;

using System;
using System.Collections.Generic;
using Quaneno.Core;

public class AppBin
{
    public AppBinFileInfo AppBinFileInfo
    {
        get;

    }

    public QuanenoRiffFileInfo QuanenoInfo { get; } = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.Program), true, 1, 0);

    public Dictionary<int, Tuple<int, byte[]>> ModifyData { get; } = [];

    public List<IExternalRiffSerializable> ExternChunk { get; } = [];

    public byte[] MainData { get; }

    public AppBin(AppBinFileInfo appBinFileInfo, byte[] mainData)
    {
        this.AppBinFileInfo = appBinFileInfo;
        this.MainData = mainData;
    }
}
