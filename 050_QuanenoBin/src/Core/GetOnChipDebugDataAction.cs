/*
 * Finds an on-chip debug program stored as a resource named after an OTP in the given body's
 * group. Execute tries each OTP from OtpManager.GetRealSameGroup in order and returns the first
 * byte array found. No match, or any exception, returns false with null.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;

namespace Quaneno.Bin.Core
{
    internal class GetOnChipDebugDataAction : IBinFileAction<Tuple<bool, byte[]>>
    {
        protected OtpId Body { get; }

        internal GetOnChipDebugDataAction(OtpId body)
        {
            this.Body = body;
        }

        public Tuple<bool, byte[]> Execute()
        {
            try
            {
                foreach (var otp in OtpManager.GetRealSameGroup(Body))
                {
                    // A resource that is missing or not a byte array gives null here and is
                    // skipped.
                    byte[] program = Bin.Properties.Resources.ResourceManager.GetObject(otp.GetDescription() + "_OCD_Program") as byte[];
                    if (program != null)
                    {
                        return Tuple.Create<bool, byte[]>(true, program);
                    }
                }
                return Tuple.Create<bool, byte[]>(false, null);
            }
            catch
            {
                return Tuple.Create<bool, byte[]>(false, null);
            }
        }
    }
}
