/*
 * A setting with no classification or presets: Allocate only copies pins, makes unreserved ones
 * outputs and forces reserved modes.
 */
namespace Quaneno.QCode.Compiler.NY45.IOPinMappings
{
    internal class NullNY45IoSetting : AbstractIoSetting
    {
        public NullNY45IoSetting()
        {
        }

        protected override void DoAllocate()
        {
            
        }

        protected override void PopulatePinSetting()
        {
        }
    }
}
