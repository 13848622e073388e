/*
 * Holds two program-wide checks. The first picks a table, by chip body and LVD selection, that
 * pairs LVD path types with LVD__ types. It reports paths that use the LVD__ type of a pair, or
 * both types of a pair, and rejects LVD paths the table does not cover. The second runs only when
 * some action file plays frame by frame, and reports VDX pins that carry signals with differing
 * names.
 */
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    internal class LvdPathValidateRule : INy6Validator
    {
        /// <summary>
        /// Pairs for the NY6BX and NY6CX series. Each key type is paired with an LVD__ type, and
        /// checkCompatibility reports the pair through the SamePin warning and error ids.
        /// </summary>
        private static IDictionary<PathType, PathType> ny6bc = new Dictionary<PathType, PathType>
        {
            {
                PathType.Lvd_6,
                PathType.Lvd__1
            },
            {
                PathType.Lvd_8,
                PathType.Lvd__2
            },
            {
                PathType.Lvd_INT0,
                PathType.Lvd__3
            },
            {
                PathType.Lvd_INT1,
                PathType.Lvd__4
            },
            {
                PathType.Lvd_INT3,
                PathType.Lvd__5
            }
        };

        /// <summary>
        /// Pairs for body Ny6p025a with LVD1 selected. This table differs from the NY6BX/NY6CX
        /// table only in using Lvd_9 where that table uses Lvd_8.
        /// </summary>
        private static IDictionary<PathType, PathType> ny6p025aLvd1 = new Dictionary<PathType, PathType>
        {
            {
                PathType.Lvd_6,
                PathType.Lvd__1
            },
            {
                PathType.Lvd_9,
                PathType.Lvd__2
            },
            {
                PathType.Lvd_INT0,
                PathType.Lvd__3
            },
            {
                PathType.Lvd_INT1,
                PathType.Lvd__4
            },
            {
                PathType.Lvd_INT3,
                PathType.Lvd__5
            }
        };

        /// <summary>
        /// Pairs for body Ny6p025a with any other LVD selection.
        /// </summary>
        private static IDictionary<PathType, PathType> ny6p025aLvd2 = new Dictionary<PathType, PathType>
        {
            {
                PathType.Lvd_4,
                PathType.Lvd__1
            },
            {
                PathType.Lvd_5,
                PathType.Lvd__2
            },
            {
                PathType.Lvd_10,
                PathType.Lvd__3
            },
            {
                PathType.Lvd_11,
                PathType.Lvd__4
            },
            {
                PathType.Lvd_INT3,
                PathType.Lvd__5
            }
        };

        private static IEnumerable<PathType> ny6AcceptableLvdTypes = ny6bc.Keys.Concat(ny6bc.Values).Concat(ny6p025aLvd1.Keys).Concat(ny6p025aLvd1.Values).Concat(ny6p025aLvd2.Keys).Concat(ny6p025aLvd2.Values).Concat(new PathType[]
        {
         PathType.Vdd
        });

        /// <summary>
        /// Path types treated as LVD paths; checkSupportness ignores any type outside this list.
        /// </summary>
        private static IEnumerable<PathType> allLvdTypes = new PathType[]
        {
         PathType.Vdd,
         PathType.Lvd__1,
         PathType.Lvd__2,
         PathType.Lvd__3,
         PathType.Lvd__4,
         PathType.Lvd__5,
         PathType.Lvd_4,
         PathType.Lvd_5,
         PathType.Lvd_6,
         PathType.Lvd_7,
         PathType.Lvd_8,
         PathType.Lvd_9,
         PathType.Lvd_10,
         PathType.Lvd_11,
         PathType.Lvd_12,
         PathType.Lvd_Wake,
         PathType.Lvd_INT0,
         PathType.Lvd_INT1,
         PathType.Lvd_INT3
        };

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            // Only non-null QCodePath entries are checked. The query is lazy, so each later search
            // runs it again over prog.Paths.
            IEnumerable<QCodePath> paths = from kvp in prog.Paths select kvp.Value into o
                                           where o != null && o is QCodePath
                                           select o as QCodePath;

            IDictionary<PathType, PathType> mapping = getSupportedLvdMapping(prog.Option);
            if (mapping == null)
            {
                return;
            }
            checkCompatibility(mapping, paths, ec);
            foreach (var path in paths)
            {
                checkSupportness(mapping, path, ec);
            }
        }

        /// <summary>
        /// Ny6p025a picks a table by the LvdSelect option, and NY6BX and NY6CX share one table. Any
        /// other chip gets an empty table, so every listed LVD type, Vdd included, is reported as
        /// unsupported.
        /// </summary>
        private IDictionary<PathType, PathType> getSupportedLvdMapping(QCodeOption options)
        {
            if (options.Body.Id == MaskRomId.Ny6p025a)
            {
                if ((LvdSelect)options.GetValue(OptionId.LvdSelect) == LvdSelect.LVD1)
                {
                    return LvdPathValidateRule.ny6p025aLvd1;
                }
                return LvdPathValidateRule.ny6p025aLvd2;
            }
            else
            {
                if (options.ChipSeries == ChipGroup.NY6BX || options.ChipSeries == ChipGroup.NY6CX)
                {
                    return LvdPathValidateRule.ny6bc;
                }
                return new Dictionary<PathType, PathType>();
            }
        }

        /// <summary>
        /// Only the first path of each type is looked up, so duplicates of a type are not reported
        /// here.
        /// </summary>
        private void checkCompatibility(IDictionary<PathType, PathType> mapping, IEnumerable<QCodePath> paths, IErrorCollect ec)
        {
            foreach (var kvp in mapping)
            {
                QCodePath valuePath = paths.FirstOrDefault((QCodePath p) => p.Type == kvp.Value);
                QCodePath keyPath = paths.FirstOrDefault((QCodePath p) => p.Type == kvp.Key);
                // Using the LVD__ type at all draws a warning, whether or not its partner is
                // present.
                if (valuePath != null)
                {
                    ec.Add(valuePath.Location, QCodeWarningId.SamePin, new object[]
                    {
                        kvp.Key.QcText(),
                        kvp.Value.QcText()
                    });
                }
                // When both types are present, the error is marked at both paths, and the
                // arguments swap so each message names the other type first. Example on NY6BX with
                // Lvd_6 and Lvd__1 paths: the Lvd__1 path gets a warning and an error (Lvd_6,
                // Lvd__1), and the Lvd_6 path gets an error (Lvd__1, Lvd_6).
                if (valuePath != null && keyPath != null)
                {
                    ec.Add(valuePath.Location, QCodeErrorId.Ny6SamePin, new object[]
                    {
                        kvp.Key.QcText(),
                        kvp.Value.QcText()
                    });
                    ec.Add(keyPath.Location, QCodeErrorId.Ny6SamePin, new object[]
                    {
                        kvp.Value.QcText(),
                        kvp.Key.QcText()
                    });
                }
            }
        }

        private void checkSupportness(IDictionary<PathType, PathType> mapping, QCodePath path, IErrorCollect ec)
        {
            bool isSupported = this.isSupported(mapping, path.Type);
            if (LvdPathValidateRule.allLvdTypes.Contains(path.Type) && !isSupported)
            {
                ec.Add(path.Location, QCodeErrorId.LvdNotSupported, new object[]
                {
                    path.Type.QcText()
                });
            }
        }

        /// <summary>
        /// A type is supported if it is a key or a value in the table, and Vdd counts as supported
        /// whenever the table is non-empty. Example: on NY6BX, Lvd_9 is not in the table and is
        /// rejected, while Vdd passes.
        /// </summary>
        private bool isSupported(IDictionary<PathType, PathType> mapping, PathType type)
        {
            bool supported = mapping.Any((KeyValuePair<PathType, PathType> kvp) => kvp.Key == type || kvp.Value == type);
            if (type == PathType.Vdd && mapping.Any<KeyValuePair<PathType, PathType>>())
            {
                supported = true;
            }
            return supported;
        }
    }

    /// <summary>
    /// Reports VDX pins that carry more than one distinct signal name. The check runs only when at
    /// least one action file's user play mode has the FrameWise flag.
    /// </summary>
    internal class VdxLabelValidateRule : INy6Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            if (!prog.ActionFiles.Any((KeyValuePair<string, QCodeActionFile> o) => o.Value.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.FrameWise)))
            {
                return;
            }
            if (prog.ActionFiles.Any((KeyValuePair<string, QCodeActionFile> o) => o.Value.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.FrameWise)))
            {
                IVdxService service = prog.Context.ServiceProvider.GetService<IVdxService>();
                foreach (var pin in service.VdxPins)
                {
                    IEnumerable<Tuple<string, ITextLocation>> signalsOnPin = service.SignalsOnPin(pin);
                    // Names are compared lowercased and trimmed: 'Led1' and ' led1 ' count as one
                    // name, but 'Led1' and 'Led2' make two.
                    if (signalsOnPin.Select((Tuple<string, ITextLocation> o) => o.Item1.ToLower().Trim()).Distinct<string>().Count<string>() > 1)
                    {
                        // Every signal on the offending pin gets the error at its own location,
                        // with the pin as the argument.
                        foreach (var tuple in signalsOnPin)
                        {
                            ec.Add(tuple.Item2, QCodeErrorId.VdxSpaceName, new object[]
                            {
                                pin
                            });
                        }
                    }
                }
            }
        }
    }
}
