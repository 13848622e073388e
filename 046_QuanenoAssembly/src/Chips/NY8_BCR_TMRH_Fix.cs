/*
 * On first validation, loads the register descriptions for the given mask ROM and keeps the
 * addresses of page-R registers named TM…RH. When the wrapped validation passes and a
 * non-relocated two-parameter form targets one of those addresses, it reports E00208. The message
 * does not make validation fail.
 */
using Quaneno.Assembly.Asm;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.Assembly.Chips
{
    class NY8_BCR_TMRH_Fix : AbstractRiscInstructionFix
    {
        private Quaneno.Core.MaskRomId body;
        private List<int> tmrhAddressList;

        public NY8_BCR_TMRH_Fix(Quaneno.Core.MaskRomId body, IRiscInstImpl inst) : base(inst)
        {
            this.body = body;
        }

        public override bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            // The address list is built on the first call and then reused, so the register source
            // is read once per instance.
            if (tmrhAddressList == null)
            {
                var xmlSrc = new NY8RegisterXmlSource();
                var icreg = xmlSrc.LoadIc(body);

                // Matches whole names that start with TM and end with RH, such as TM0RH,
                // case-sensitively.
                var r = new Regex("^TM.*RH$");
                tmrhAddressList = new List<int>();
                foreach (var reg in icreg.Registers)
                {
                    if (reg.Page == "R" && r.IsMatch(reg.Name))
                    {
                        tmrhAddressList.Add(reg.Address);
                    }
                }
            }
            if (!base.Validate(ec, loc, parameters, hasRelocation))
            {
                return false;
            }

            if (!hasRelocation && AccessPMRH(parameters))
            {
                ec.AddMessage(loc, MessageCode.E00208, "MOVIA and MOVAR");
            }

            return true;
        }
        /// <summary>
        /// NoteV1.95:指令BCR、MOVAR、MOVIA会修改到PMRH。当TM*H读写IO时会导致写入系统不可预期的
        /// 数值而使得系统功能异常。因此在操作TM*IO时，不建议使用指令BCR、MOVAR、MOVIA
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private bool AccessPMRH(int[] parameters)
        {
            // Only two-parameter forms are checked, and only their first parameter is compared
            // with the addresses.
            if (parameters.Length != 2)
            {
                return false;
            }
            if (tmrhAddressList.Contains(parameters[0]))
            {
                return true;
            }
            return false;
        }
    }
}
