/*
 * Play target for an action configuration chosen by label. TryFind locates the configuration
 * through IActionService. SetChannelMaxMark then walks its items and records the maximum mark of
 * each output VIO file on the given channel.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.CodeGen;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    [System.Diagnostics.DebuggerDisplay("VIO: {ConfigName}")]
    class AioTarget : IPlayATarget
    {
 
        public AioTarget(string cfgName)
        {
            ConfigName = cfgName;
        }
        Quaneno.QCode.Compiler.Model.QCodeAioConfig target;
        public string ConfigName { get; private set; }
        public bool IsSingle { get; private set; }

        public bool Exists
        {
            get { return target!=null; }
        }
        public void TryFind(IServiceProvider provider)
        {
            var svc = provider.GetService<IActionService >();
            // The label comparison ignores case. IsSingle is updated only when a configuration is
            // found and otherwise stays false.
            target = svc.Configs.FirstOrDefault(cfg => string.Compare(cfg.Label , ConfigName,true)==0);
            if (target != null)
            {
                this.IsSingle = svc.IsSingle(target);
            }
        }

        /// <summary>
        /// Looping keeps no state for a configuration, so this does nothing.
        /// </summary>
        public void EnableLoop()
        {
        }
        public void SetChannelMaxMark(int ch, IServiceProvider provider)
        {
            // Nothing is recorded when TryFind found no configuration.
            if (target == null) return;

            var vmSvc = provider.GetService<IVioMarkService>();
            var fileSvc = provider.GetService<IVioFileService>();
            foreach (var item in target.Items) //すべてのアイテムのすべての VIO ファイルに対して。
            {
                if (item.HasOutput())
                {
                    var file = fileSvc.GetFileByName(item.VioFile.Text);
                    if (file != null)
                    {
                        int max = vmSvc.GetMaxMark(file);
                        // GetMaxMark returns -1 for a file without marks, and that file is
                        // skipped. With several output files, SetMaxMark is called once for each
                        // file that has a mark.
                        if (max != -1)
                        {
                            vmSvc.SetMaxMark(ch, max);
                        }
                    }
                }
            }   
        }

        public string GetAsmLabel()
        {
            return RenderFormat.FormatAioLabel(ConfigName);
        }
    
    }
}
