/*
 * Resolves a path or label name to the two firmware arguments that name its thread and its entry
 * label. Named paths are searched in the order FG, BG1, BG2, so a name present in several threads
 * resolves to the first one found. The foreground path label uses one format, and both background
 * threads share another. Failing that, a plain label is placed in the thread of the path that
 * contains it, with its name prefixed, and anything unresolved raises ArgumentException.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6
{
    static class PathUtils
    {
        public static IEnumerable<INyasmExpression> ConvertToPathParameter(IServiceProvider provider, string label)
        {
            IOptionService options = provider.GetService<IOptionService>();
            IPathService paths = provider.GetService<IPathService>();
            ISubroutineService subroutines = provider.GetService<ISubroutineService>();
            ILabelService labels = provider.GetService<ILabelService>();

            // if any thread found with specified path name, return;
            if (paths.Exists(label, ThreadType.FG))
                return new INyasmExpression[]
                    {
                        FirmwareApi.FG,
                        RenderFormat.FormatPathLabel(label).AsExpression()
                    };

            if (paths.Exists(label, ThreadType.BG1))
                return new INyasmExpression[]
                    {
                        FirmwareApi.BG1,
                        RenderFormat.FormatBgPathLabel(label).AsExpression()
                    };

            if (paths.Exists(label, ThreadType.BG2))
                return new INyasmExpression[]
                    {
                        FirmwareApi.BG2,
                        RenderFormat.FormatBgPathLabel(label).AsExpression()
                    };

            if(labels.Exists(label))
            {
                // try get the label defined with the label
                QCodeLabel qcLabel = labels.Get(label);
                ThreadType threadType = ThreadType.UNKNOWN;
                // Labels inside an IR receive path count as foreground without asking the path
                // service.
                if (qcLabel.ParentPath is IQCodeIrReceivePath)
                {
                    threadType = ThreadType.FG;
                }
                else
                {
                    // The thread type is whatever the path service reports for the parent path's
                    // name; any result other than FG, BG1 or BG2 falls through to the exception.
                    paths.TryGetThreadType(qcLabel.ParentPath.Name, out threadType);
                }
                switch (threadType)
                {
                    case ThreadType.FG:
                        // Unlike a path hit, a label hit always uses LABEL_PREFIX plus the raw
                        // name, whichever thread it belongs to.
                        return new INyasmExpression[]
                        {
                            FirmwareApi.FG,
                            (RenderFormat.LABEL_PREFIX + label).AsExpression()
                        };

                    case ThreadType.BG1:
                        return new INyasmExpression[]
                        {
                            FirmwareApi.BG1,
                            (RenderFormat.LABEL_PREFIX + label).AsExpression()
                        };
                        
                    case ThreadType.BG2:
                        return new INyasmExpression[]
                        {
                            FirmwareApi.BG2,
                            (RenderFormat.LABEL_PREFIX + label).AsExpression()
                        };
                    default:
                        break;
                }
            }

            throw new ArgumentException("path " + label + " not found");
        }
    }
}
