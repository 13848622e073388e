/*
 * Background path of the second kind, adding nothing to QCodeBgPath.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Paths
{
	class QCodeBgPath2 : QCodeBgPath
    {
        public QCodeBgPath2() {
        }

    }
}
