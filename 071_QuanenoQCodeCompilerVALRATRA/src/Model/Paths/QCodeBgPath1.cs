/*
 * Background path of the first kind; its constructor only writes a debug log line.
 */
using Quaneno.Logger;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Paths
{
	class QCodeBgPath1 : QCodeBgPath
    {
        public QCodeBgPath1() {
            Logger.Logger.Debug("new bg1 path: " + Id);
        }

    }
}
