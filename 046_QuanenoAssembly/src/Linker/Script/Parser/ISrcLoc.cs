/*
 * Start and end line and column of a source span, each settable.
 */
namespace Quaneno.Assembly.Linker.Script.Parser
{
  interface ISrcLoc
  {
    int ECol { get; set; }
    int ELin { get; set; }
    int SCol { get; set; }
    int SLin { get; set; }
  }
}
