/*
 * Background-1 path; logs its Id to the debug logger on construction.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Paths
{
    internal class QCodeBgPath1 : QCodeBgPath
    {
        public QCodeBgPath1()
        {
            Quaneno.Logger.Logger.Debug("new bg1 path: " + Id);
        }
    }
}
