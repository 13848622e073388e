/*
 * Forwards every IAsmConfig member to Target, so a subclass can override only the options it
 * changes and take the rest from the wrapped configuration. The properties, GetExternDefinition
 * and OpenStream are virtual. DeleteObjectFile, OnProgressChanged, OnAsmMessage and both events
 * are not virtual, so they always forward. Target must be set, by the constructor or the setter,
 * before any member is used, because each member reads it.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.Configs
{
    /// <summary>
    /// AsmConfig 預設實作，全部轉送至 Target
    /// </summary>
    internal abstract class AsmConfigAdapter : IAsmConfig
    {
        /// <summary>
        /// Target may be left null here and assigned later through the Target property.
        /// </summary>
        protected AsmConfigAdapter(IAsmConfig other = null)
        {
            Target = other;
        }

        public virtual bool GenerateDebugInfo
        {
            get { return Target.GenerateDebugInfo; }
        }

        public virtual bool FullList
        {
            get { return Target.FullList; }
        }

        public virtual MaskRomId IcBody
        {
            get { return Target.IcBody; }
        }

        public virtual string AsmFileName
        {
            get { return Target.AsmFileName; }
        }

        public virtual string ClientName
        {
            get { return Target.ClientName; }
        }

        public virtual string CbFileName
        {
            get { return Target.CbFileName; }
        }

        public virtual string HostTool
        {
            get { return Target.HostTool; }
        }

        public virtual bool NoLinker
        {
            get { return Target.NoLinker; }
        }

        public virtual bool UnlockRsvMem
        {
            get { return Target.UnlockRsvMem; }
        }

        public virtual bool NoCfgBlk
        {
            get { return Target.NoCfgBlk; }
        }

        public virtual bool PreScanMacro
        {
            get { return Target.PreScanMacro; }
        }

        public virtual IDictionary<string, int> GetExternDefinition()
        {
            return Target.GetExternDefinition();
        }

        public virtual IAsmStream OpenStream()
        {
            return Target.OpenStream();
        }

        public void DeleteObjectFile()
        {
            Target.DeleteObjectFile();
        }

        /// <summary>
        /// forward event
        /// </summary>
        public event EventHandler<AsmProgressArg> ProgressChanged
        {
            // Handlers are stored on the current Target, not here. If Target is replaced later,
            // handlers added before stay on the old target, and removing them then goes to the new
            // one.
            add { Target.ProgressChanged += value; }
            remove { Target.ProgressChanged -= value; }
        }

        public void OnProgressChanged(object sender, AsmProgressArg args)
        {
            Target.OnProgressChanged(sender, args);
        }

        /// <summary>
        /// forward event
        /// </summary>
        public event EventHandler<AsmMessageArg> AsmMessage
        {
            add { Target.AsmMessage += value; }
            remove { Target.AsmMessage -= value; }
        }

        public void OnAsmMessage(object sender, IAsmMessage message)
        {
            Target.OnAsmMessage(sender, message);
        }

        /// <summary>
        /// Settable, so the wrapped configuration can be swapped after construction. Every
        /// forwarded member reads it at call time.
        /// </summary>
        public IAsmConfig Target { get; set; }
    }
}
