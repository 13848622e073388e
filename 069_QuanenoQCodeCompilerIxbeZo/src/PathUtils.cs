/*
 * Maps a name used as a path argument to a two-element expression sequence: a firmware thread
 * constant followed by the assembler label to jump to. It fetches the path service and the label
 * service from the provider, so both must be registered before it is called. A path of that name
 * wins over a label with the same name. Foreground paths use a different label format than
 * background paths. A name that resolves to nothing, or to a label whose parent path has no known
 * thread, ends in an ArgumentException.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    static class PathUtils
    {
        /// <summary>
        /// Resolves a path or label name to the (thread, label) pair a path parameter takes.
        /// Checks run in the order FG path, BG1 path, BG2 path, then a label inside a path.
        /// </summary>
        public static IEnumerable<INyasmExpression> ConvertToPathParameter(IServiceProvider provider, string label)
        {
            IPathService paths = provider.GetService<IPathService>();
            ILabelService labels = provider.GetService<ILabelService>();

            // Foreground paths get the FG-specific label format, while both background threads
            // share FormatBgPathLabel below.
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

            // This check is reached only when no path on any thread carries the name.
            if (labels.Exists(label))
            {
                QCodeLabel qcLabel = labels.Get(label);
                ThreadType threadType = ThreadType.UNKNOWN;
                // Labels inside an IR-receive path belong to the foreground thread.
                if (qcLabel.ParentPath is IQCodeIrReceivePath)
                {
                    threadType = ThreadType.FG;
                }
                else
                {
                    // The thread type reported for the parent path's name picks the case below.
                    // Any value outside FG, BG1 and BG2 falls through to the exception.
                    paths.TryGetThreadType(qcLabel.ParentPath.Name, out threadType);
                }
                switch (threadType)
                {
                    case ThreadType.FG:
                        // Labels inside a path are emitted as LABEL_PREFIX plus the raw name,
                        // unlike path entry labels, which go through RenderFormat.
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
                    // UNKNOWN or any other thread type leaves the switch and reaches the throw
                    // below.
                    default:
                        break;
                }
            }

            throw new ArgumentException("path " + label + " not found");
        }
    }
}
