/*
 * Maps each IC body a subclass lists to its ROM size, filled while empty on a GetROMSize call:
 * first from the mask ROM manager, otherwise from the OTP manager.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.QTone.Core.Collection
{
    public abstract class RomSizeCollection :Dictionary<ICBody,Int32>
    {
        protected abstract ICBody[] Bodys {get;}

        public int GetROMSize(ICBody body)
        {
            if (this.Count == 0 && this.Bodys.Length != 0)
            {
                foreach (ICBody S in this.Bodys)
                {
                    NY2MaskRom _mask = MaskRomManager.GetBody(S.GetDescription()) as NY2MaskRom;
                    if (_mask != null && _mask.Id != MaskRomId.UNKNOWN)
                        Add(S, _mask.RomSizeInWord);
                    else
                    {
                        Otp _otp = OtpManager.GetBody(S.GetDescription());
                        if (_otp.Id != OtpId.UNKNOWN)
                            Add(S, (_otp.RomSizeInByte - 1280) * 2);
                    }
                }
            }
            // Bodies not listed, or found in neither manager, give 0.
            if (!this.ContainsKey(body))
                return 0;
            return this[body];
        }
    }
}
