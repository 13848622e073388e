/*
 * Writes the Wave ID option statements: an ID mode built from the TX and RX flags, plus the
 * command count text.
 */
using Quaneno.QCode.Core;
namespace Quaneno.QCode.Wpf.ViewModel.Option.WaveID.Codegen
{
  class WaveIDCodegen
  {
    public bool RX { get; set; }
    public bool TX { get; set; }
    public string CommandCount { get; set; }

    public void ReplaceStatements()
    {

      // TX and RX together give "TX+RX", either one alone gives its own name, and neither gives
      // null.
      Editor.LayoutManager.ReplaceOptionStatements(
              new Command.VariableAssignStatementContent(Core.Token.Tokens_WaveID.ID, TX && RX ? "TX+RX" : TX ? "TX" : RX ? "RX" : null),
              new Command.VariableAssignStatementContent("WaveID_CommandCount", CommandCount)
              );
    }
  }
}
