/*
 * Builds one two-word data entry that points a path table slot at a path or label. It finds which
 * group owns the name through the path and label services and picks that group's label format and
 * firmware descriptor. It then packs the descriptor and the label's address into the two words.
 */
using System;
using System.Linq;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen
{
    internal static class NY7CodegenHelper
    {
        public static INyasmCode GeneratePathTableEntry(string pathName, IServiceProvider provider)
        {
            // An empty or null name yields a fixed entry of 0xC00 followed by 0, with no label
            // reference.
            if (string.IsNullOrEmpty(pathName)) return new NyasmData()
                                                            .Add(new NyasmNumberExpression(0xC00, 16, 4))
                                                            .Add(new NyasmNumberExpression(0, 16, 4));

            INyasmExpression pathDesc = null;
            string pathLabel = string.Empty;

            IPathService pathService = provider.GetService<IPathService>();
            ILabelService labelService = provider.GetService<ILabelService>();

            // The groups are checked in order: foreground, background 1, background 2, then
            // labels. A name found in more than one group takes the first match.
            if (pathService.ContainsFgPath(pathName))
            {
                pathLabel = RenderFormat.FormatPathLabel(pathName);
                pathDesc = FirmwareApi.FG;
            }
            else if (pathService.ContainsBg1Path(pathName))
            {
                pathLabel = RenderFormat.FormatBgPathLabel(pathName);
                pathDesc = FirmwareApi.BG1;
            }
            else if (pathService.ContainsBg2Path(pathName))
            {
                pathLabel = RenderFormat.FormatBgPathLabel(pathName);
                pathDesc = FirmwareApi.BG2;
            }
			else if (labelService.Contains(pathName))
            {
                var label = labelService.GetLabel(pathName);
                pathLabel = RenderFormat.LABEL_PREFIX + pathName;

                if (label.ParentPath is QCodePath)
                    pathDesc = FirmwareApi.FG;
                else if (label.ParentPath is QCodeBgPath1)
                    pathDesc = FirmwareApi.BG1;
                else if (label.ParentPath is QCodeBgPath2)
                    pathDesc = FirmwareApi.BG2;
                else throw new ArgumentException("should not reach here");
            }
            else throw new ArgumentException("should not reach here");

            // First word: descriptor shifted left 10, ORed with the label's high part shifted left
            // 4 and with its mid1 part. Second word: mid0 shifted left 8, ORed with low.
            return new NyasmData().Add(new INyasmExpression[]
                                        {
							                (new NyasmBitOrExpression(
								                (new NyasmLeftShiftExpression(pathDesc, 10.AsExpression())),
								                (new NyasmLeftShiftExpression((new NyasmHighExpression(pathLabel.AsExpression())), 4.AsExpression())),
								                (new NyasmMid1Expression(pathLabel.AsExpression())))
							                ),
                                        })
                        .Add(new INyasmExpression[]
                                        {
							                (new NyasmBitOrExpression(
                                                (new NyasmLeftShiftExpression(new NyasmMid0Expression(pathLabel.AsExpression()), 8.AsExpression())),
                                                (new NyasmLowExpression(pathLabel.AsExpression()))
                                            ))
                                        });
        }
    }
}
