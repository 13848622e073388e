/*
 * Adapter that exposes the assembling context's current program counter through
 * IRomAddressService, without any logic or caching of its own.
 */
namespace Quaneno.Assembly.Asm.Service.details
{
    internal class RomAddressService : IRomAddressService
    {
        private readonly IAssemblingContext context;

        public RomAddressService(IAssemblingContext context)
        {
            this.context = context;
        }

        public IAddress GetCurrentPc()
        {
            return context.GetCurrentPc();
        }
    }
}
