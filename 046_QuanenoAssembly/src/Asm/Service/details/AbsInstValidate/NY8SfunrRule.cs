/*
 * Checks sfunr reads against the access rights of S-page registers. On the first single-argument
 * sfunr, it loads the register table of the configured IC body into an address-to-right map, and
 * later calls reuse that map. A write-only register gives error E00205, and a right equal to WO
 * combined with RW gives warning W32799. Addresses missing from the map give nothing, and a NIL
 * body leaves the map empty.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Asm.Service.details.AbsInstValidate
{
    ///<summary>
    ///檢查sfunr讀取的S page暫存器存取權限
    ///</summary>
    internal class NY8SfunrRule : IAbsInstValidateRule
    {
        readonly IAssemblingContext context;
        bool alreadyInit;
        Dictionary<int, SPageAccessRight> accessRightMap = new Dictionary<int, SPageAccessRight>();

        public NY8SfunrRule(IAssemblingContext context)
        {
            this.context = context;
        }

        public void Finish()
        {
        }

        public void Validate(ISrcLoc srcLoc, IRiscInstruction inst, int[] args, IExpression[] expressions)
        {
            if (inst.Mnemonic.Equals("sfunr", System.StringComparison.OrdinalIgnoreCase) == false)
                return;
            if (args.Length != 1)
                return;

            Initial();

            if (accessRightMap.TryGetValue(args[0], out SPageAccessRight right))
            {
                if (right == SPageAccessRight.WO)
                {
                    context.AddMessage(MessageCode.E00205);
                }
                else if (right == (SPageAccessRight.WO | SPageAccessRight.RW))
                {
                    context.AddMessage(MessageCode.W32799);
                }
            }
        }

        void Initial()
        {
            if (alreadyInit) return;
            // The flag is set before loading, so the table is read at most once per rule instance,
            // even when the body is NIL.
            alreadyInit = true;

            if (context.Config.IcBody == Core.MaskRomId.NIL) return;

            var src = new NY8RegisterXmlSource();
            var col = src.LoadIc(context.Config.IcBody);

            foreach (var reg in col.Registers)
            {
                if (reg.Page == "S")
                {
                    // If two S-page registers share an address, the one listed later wins.
                    accessRightMap[reg.Address] = reg.Access;
                }
            }
        }

    }

}
