/*
 * Compiles a PlayT/PlayTS step that plays a tone table named by `toneName`. `collectInformation`
 * raises the program-config flags for the paths that can run it: BG1, BG2, each path that uses an
 * enclosing subroutine, or else FG. `validate` resolves the name against the tone file service.
 * `calcRefCount` counts a use on the matched tone. `codegen` emits the path-specific command with
 * the formatted label. `validate` may rewrite `toneName`, so the later stages see the resolved
 * label.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps {
    internal class StepSystemFunctionPlayTRaw : StepSystemFunctionPlayT {
     
        /// <summary>
        /// Starts empty. `validate` replaces it with the matching tone's lower-cased label when the
        /// name matched a file name instead of a label.
        /// </summary>
        private string toneName = "";
        
        public StepSystemFunctionPlayTRaw(bool sMode)
            : base(sMode) {
     

        }
        public string ToneName {
            get { return toneName; }
            set { toneName = value; }
        }

        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);

            var cfgService = provider.GetService<IProgramConfig>();
            // A plain PlayT also needs the TS routine when any Wait*N flag for the same path is
            // already set. Only flags raised by steps processed earlier in the collect pass count.
            // For example, if `hasBg1WaitTN` is true, a BG1 PlayT sets both `hasBg1PlayT` and
            // `hasBg1PlayTS`.
            if (IsBg1) {
                cfgService.hasBg1PlayT = true;
                if (SMode) {
                    cfgService.hasBg1PlayTS = true;
                }
                else {
                    if (cfgService.hasBg1WaitAN ||
                       cfgService.hasBg1WaitDN ||
                       cfgService.hasBg1WaitMN ||
                       cfgService.hasBg1WaitTN ||
                       cfgService.hasBg1WaitVN) {
                           cfgService.hasBg1PlayTS = true;
                    }
                }
                
            }
            else if (IsBg2) {
                cfgService.hasBg2PlayT = true;
                if (SMode) {
                    cfgService.hasBg2PlayTS = true;
                }
                else {
                    if (cfgService.hasBg2WaitAN ||
                        cfgService.hasBg2WaitDN ||
                        cfgService.hasBg2WaitMN ||
                        cfgService.hasBg2WaitTN ||
                        cfgService.hasBg2WaitVN) {
                        cfgService.hasBg2PlayTS = true;
                    }
                }
            }
            else if (FgPath is QCodeSubroutine) {
                var subRout = FgPath as QCodeSubroutine;
                if (subRout.UsedInBg1) {
                    cfgService.hasBg1PlayT = true;
                    if (SMode) {
                        cfgService.hasBg1PlayTS = true;
                    }
                    else {
                        if (cfgService.hasBg1WaitAN ||
                            cfgService.hasBg1WaitDN ||
                            cfgService.hasBg1WaitMN ||
                            cfgService.hasBg1WaitTN ||
                            cfgService.hasBg1WaitVN) {
                            cfgService.hasBg1PlayTS = true;
                        }
                    }
                }

                if (subRout.UsedInBg2) {
                    cfgService.hasBg2PlayT = true;
                    if (SMode) {
                        cfgService.hasBg2PlayTS = true;
                    }
                    else {
                        if (cfgService.hasBg2WaitAN ||
                            cfgService.hasBg2WaitDN ||
                            cfgService.hasBg2WaitMN ||
                            cfgService.hasBg2WaitTN ||
                            cfgService.hasBg2WaitVN) {
                            cfgService.hasBg2PlayTS = true;
                        }
                    }
                }

                if (subRout.UsedInFg) {
                    cfgService.hasFgPlayT = true; 
                    if (SMode) {
                        cfgService.hasFgPlayTS = true;
                    }
                    else {
                        if (cfgService.hasFgWaitAN ||
                            cfgService.hasFgWaitDN ||
                            cfgService.hasFgWaitMN ||
                            cfgService.hasFgWaitTN ||
                            cfgService.hasFgWaitVN) {
                            cfgService.hasFgPlayTS = true;
                        }
                    }
                }
            }
            else {
                // Any step that is neither BG1, BG2 nor in a subroutine is treated as foreground.
                cfgService.hasFgPlayT = true;
                if (SMode) {
                    cfgService.hasFgPlayTS = true;
                }
                else {
                    if (cfgService.hasFgWaitAN ||
                        cfgService.hasFgWaitDN ||
                        cfgService.hasFgWaitMN ||
                        cfgService.hasFgWaitTN ||
                        cfgService.hasFgWaitVN) {
                        cfgService.hasFgPlayTS = true;
                    }
                }
            }

        }


        public override void validate(IErrorCollect ec, IServiceProvider provider) {
             base.validate(ec, provider);
             var toneSvc = provider.GetService<IToneFileService>();

             bool toneFound = false;
             // The first tone that matches wins. Labels are compared ignoring case, and each
             // tone's label is tried before its file name.
             foreach (var tone in toneSvc.AllToneFiles) {
                 if (tone.Label.Equals(toneName, StringComparison.OrdinalIgnoreCase)) {
                     toneFound = true;
                     break;
                 }
                 else {
                     // The greedy pattern strips everything up to the last slash or backslash. For
                     // example, "snd\\beep.wav" becomes "beep.wav", which is compared lower-cased,
                     // extension included, with `toneName`.
                     if (new Regex(@".*[\\/]").Replace(tone.FileName, "").ToLower().Equals(toneName.ToLower())) {
                         toneFound = true;
                         // From here on, `calcRefCount` and `codegen` use the label rather than
                         // the file name the user wrote.
                         toneName = tone.Label.ToLower();
                         break;
                     }
                 }
             }
             if (toneFound == false) {
                 // The error quotes the name as written, since no match left it unchanged.
                 ec.Add(Location, QCodeErrorId.CanNotFindTable, toneName);
             }
        }

        public override void calcRefCount(IServiceProvider provider) {
            base.calcRefCount(provider);
            var toneSvc = provider.GetService<IToneFileService>();
            // The lookup uses the possibly rewritten `toneName`. When it returns null, no count is
            // added.
            var tone = toneSvc.GetToneFile(toneName);

            if (tone != null) {
                tone.AddRefCount();
            }
        }

       
   
        public override INyasmCode codegen(IServiceProvider provider) {
        
            var parameters = new List<INyasmExpression>();
            // The one argument is the tone label, passed through `RenderFormat.FormatToneLabel`.
            parameters.Add(CodegenHelper.AsExpression(RenderFormat.FormatToneLabel(toneName)));
            // Any step for which neither `IsBg1` nor `IsBg2` holds gets an `FG_` command. The S
            // variant only changes the command name, not the arguments.
            if (IsBg1) {
               
                if (SMode) {
                    return new NyasmCommand("BG1_PlayTS", parameters);
                }
                else {
                    return new NyasmCommand("BG1_PlayT", parameters);
                }
            }
            else if (IsBg2) {
                if (SMode) {
                    return new NyasmCommand("BG2_PlayTS", parameters);
                }
                else {
                    return new NyasmCommand("BG2_PlayT", parameters);
                }
            }
            else {
                if (SMode) {
                    return new NyasmCommand("FG_PlayTS", parameters);
                }
                else {
                    return new NyasmCommand("FG_PlayT", parameters);
                }
            }
            
        }
    }
}
