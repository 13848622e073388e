/*
 * Decides which commands, system variables and model steps are dropped during conversion, using a
 * fixed table of entries built in the constructor. CmdNeedRemove and SysVarNeedRemove match
 * syntax-level names without regard to case. NeedRemove matches model steps by exact runtime type
 * or by a predicate, and reports the matching entry's display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax.Transform;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.QcConverter.Resources;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.QcConverter {
    class NY5ToIxbeZoCommandSupportSetting : IRemoveCmdSetting, IRemoveCommandService {
	    /// <summary>
	    /// One table entry. ModelType takes precedence over ModelChecker in NeedRemove, and
	    /// SyntaxCmdChecker takes precedence over TransformCmd in CmdNeedRemove.
	    /// </summary>
	    private class RemoveItem {
	        public Type ModelType;
	        public string TransformCmd;
	        public string TransformSysVar;
	        public Predicate<Step> ModelChecker;
	        public Func<string, string[], bool> SyntaxCmdChecker;
	        public string QcName;		        
	    }
	    public bool CommentMode {
            get { return true; }
	    }

	    List<RemoveItem> items = new List<RemoveItem>();

	    public NY5ToIxbeZoCommandSupportSetting(IServiceProvider provider)
        {
	        // All three entries share the display name "Tempo". The data form is matched as a
	        // system variable, and the two register forms are matched as a command.
	        items.Add(new RemoveItem() { ModelType = typeof(StepSystemFunctionTempoData), TransformSysVar = "Tempo", QcName = "Tempo" });
	        items.Add(new RemoveItem() { ModelType = typeof(StepSystemFunctionTempoRegister8), TransformCmd = "Tempo", QcName = "Tempo" });
	        items.Add(new RemoveItem() { ModelType = typeof(StepSystemFunctionTempoRegisterPair), TransformCmd = "Tempo", QcName = "Tempo" });
	    }

        public bool CmdNeedRemove(string cmdName, string[] args)
        {
            // An entry with no SyntaxCmdChecker matches when its TransformCmd equals cmdName,
            // ignoring case. For example, "tempo" matches the two register entries, while the data
            // entry has no TransformCmd and never matches here.
            return items.Any(o => o.SyntaxCmdChecker == null ? o.TransformCmd != null && string.Compare(o.TransformCmd, cmdName, true) == 0 : o.SyntaxCmdChecker(cmdName, args));
        }

        public bool SysVarNeedRemove(string name)
        {
            return items.Any(o => o.TransformSysVar != null && string.Compare(o.TransformSysVar, name, true) == 0);
        }
        
        public bool NeedRemove(Step step,out string displayName)
        {
            // The type comparison is exact, so a subclass of a listed step type is not matched,
            // and the first matching entry wins.
            var item=items.FirstOrDefault(o =>o.ModelType!=null ? step.GetType()==o.ModelType : o.ModelChecker!=null? o.ModelChecker(step):false);
            if (item != null)
            {
                displayName = item.QcName;
            }
            else
            {
                // The name is empty when nothing matches, so the out value is always assigned.
                displayName = string.Empty;
            }
            return item != null;
        }
        
    }
}
