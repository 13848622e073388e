namespace Quaneno.QCode.Compiler.NY45.Model.Paths
{
  /// <summary>
  /// Background task defined in #TASK_Bg2 segment.
  /// </summary>
	internal class QCodeBgPath2: QCodeBgPath
  {
  }
}
