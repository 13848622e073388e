/*
 * Gives unsupported chips an EV buffer built from 0L, ignoring BinFile and Config.
 */
namespace Quaneno.Bin.Core
{
    internal class UnknownEvModify : absEvModify
    {
        public UnknownEvModify(IBinFile binFile) : base(binFile) { }

        internal override void Execute()
        {
            EvBuffer = new ByteBuffer(0L);
        }
    }    
}
