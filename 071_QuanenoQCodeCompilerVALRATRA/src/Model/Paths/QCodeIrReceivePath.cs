/*
 * Adds to QCodePath an Id that starts at -1 until something assigns it.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Paths
{
    class QCodeIrReceivePath : QCodePath, IQCodeIrReceivePath, IQCodePath
    {
        public int Id
        {
            get;
            set;
        } = -1;

        public QCodeIrReceivePath()
        {
        }


    }
}
