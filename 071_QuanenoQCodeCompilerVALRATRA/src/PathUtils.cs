/*
 * Resolves a path or label name into the two expressions an assembler call needs: which path it
 * runs on (FG, BG1 or BG2) and the formatted label. Foreground path names are checked first, then
 * background path names, then labels, whose path comes from their parent path.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal static class PathUtils
    {
        public static IEnumerable<INyasmExpression> ConvertToPathParameter(IServiceProvider provider, string label)
        {
            var optionService = provider.GetService<IOptionService>();
            var pathService = provider.GetService<IPathService>();
            var labelService = provider.GetService<ILabelService>();
            // A name that is both an FG and a BG path resolves as FG, since this test runs first.
            if (pathService.ContainsFgPath(label))
            {
                return new INyasmExpression[]
                {
                    FirmwareApi.FG,
                    RenderFormat.FormatPathLabel(label).AsExpression()
                };
            }
            else if (pathService.ContainsBgPath(label))
            {
                INyasmExpression bgExpr = null;
                if (pathService.ContainsBg1Path(label))
                {
                    bgExpr = FirmwareApi.BG1;
                }
                else if (pathService.ContainsBg2Path(label))
                {
                    bgExpr = FirmwareApi.BG2;
                }
                return new INyasmExpression[]
                {
                    bgExpr,
                    RenderFormat.FormatBgPathLabel(label).AsExpression()
                };
            }
            else if(labelService.Contains(label))
            {
                var qcLabel = labelService.GetLabel(label);
                // Labels under an IR receive path are treated as foreground, like labels under an
                // FG path.
                if(qcLabel.ParentPath is IQCodeIrReceivePath || pathService.ContainsFgPath(qcLabel.ParentPath.Name))
                {
                    // Labels keep their own name behind LABEL_PREFIX, while path names go through
                    // RenderFormat.
                    return new INyasmExpression[]
                    {
                        FirmwareApi.FG,
                        (RenderFormat.LABEL_PREFIX + label).AsExpression()
                    };
                }
                else if(pathService.ContainsBg1Path(qcLabel.ParentPath.Name))
                {
                    return new INyasmExpression[]
                    {
                        FirmwareApi.BG1,
                        (RenderFormat.LABEL_PREFIX + label).AsExpression()
                    };
                }
                else if (pathService.ContainsBg2Path(qcLabel.ParentPath.Name))
                {
                    return new INyasmExpression[]
                    {
                        FirmwareApi.BG2,
                        (RenderFormat.LABEL_PREFIX + label).AsExpression()
                    };
                }
            }
            // Reached for unknown names and for labels whose parent path is none of FG, BG1 or
            // BG2.
            throw new ArgumentException("path " + label + " not found");
        }
    }
}
