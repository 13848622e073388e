/*
 * Linker segment contract: takes sections, holds alignment and script configuration, and accepts
 * load and run ROM offsets.
 */
namespace Quaneno.Assembly.Linker.Core.Segments
{
  interface ISegmentImp : ISegment, IGetByteable
  {
    int Align { get; set; }
    IScriptSegment ConfigSeg { get; }

    void AddSection(ILinkerErrorCollect ec, ISection section);
    void SetOffsetOfLoadRom(int value);
    void SetOffsetOfRunRom(int value);
  }
}
