/*
 * Adds to the name and length from ITxFileInfo the patches in use and the source MIDI file name.
 */
namespace Quaneno.MIDIConverter.Core
{
    public interface IMxFileInfo : ITxFileInfo
    {
        //
        // 摘要:
        //     获取已使用的音色信息
        IPatchCollection UsedPatches { get; }

        //
        // 摘要:
        //     获取源Midi文件名
        string SourceFileName { get; }
    }
}
