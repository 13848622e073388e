/*
 * Adds deletion of the owned resource slot directory, if it exists, after base disposal. Dispose
 * hides the base method rather than overriding it, so only calls through IDisposable or this type
 * run it.
 */
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Resources;
using System;
using System.IO;

namespace Quaneno.QCode.Compiler.NY9T.Resources
{
    class S9xConvertResult : SingleOutputConvertResult, IDisposable
    {
        ResourceSlot slot;

        public S9xConvertResult(ResourceSlot slot)
        {
            this.slot = slot;
        }

        public new void Dispose()
        {
            base.Dispose();
            

            if (slot != null && Directory.Exists(slot.Path))
            {
                IOUtils.SafeDeleteDirectory(slot.Path);
            }
        }
    }
}
