/*
 * First background path type; its constructor logs creation before any Id is assigned.
 */
namespace Quaneno.QCode.Compiler.NY45.Model.Paths
{
  /// <summary>
  /// Normal background task.
  /// </summary>
	internal class QCodeBgPath1: QCodeBgPath
  {
    #region Ctor

    public QCodeBgPath1()
    {
      Quaneno.Logger.Logger.Debug("new bg1 path: " + Id.ToString());
    }

    #endregion
   
  }
}
