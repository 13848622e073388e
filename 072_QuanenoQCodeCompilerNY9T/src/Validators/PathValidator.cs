/*
 * Checks the program's path tables as a whole and then each entry. Foreground paths must include a
 * poweron entry, each background table may hold at most 255 paths, and no key may be a built-in
 * register name. Entries in all six tables (foreground, both backgrounds, macros, subroutines and
 * sentences) run their own validate method only when their key passes that register check.
 * Afterwards every entry, register-named or not, goes through the shared path rules in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators.PathRules;
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    internal class PathValidator : INY9TValidator
    {
        private IServiceProvider provider;
        private List<IPathValidateRule> rules;
        public PathValidator(IServiceProvider provider)
        {
            this.provider = provider;
            // The rule list is built once per validator and reused for every path, and its order
            // is the order the rules run on each path.
            rules = new List<IPathValidateRule>()
            {
                 new PathNameValidateRule(),
                 new SpecialPathAsBgPathRule(),
                 new SpecialPathStepSupportValidateRule(),
                 new SpecialPathSupportValidateRule(),
                 new SpecialPathOptionValidateRule(),
                 new SentenceStepValidateRule()
            };
        }
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            // The missing-entry error points at the Paths section, because no path exists to
            // locate it.
            if (!prog.Paths.ContainsKey("poweron"))
            {
                ec.Add(prog.GetSectionLocation(SectionId.Paths),
                       QCodeErrorId.NotEntryPowerOnPath);
            }
            // The limit is 255 per table: 255 entries pass, and 256 entries report one error at
            // that section.
            if (prog.Bg1Paths.Count > 255)
            {
                ec.Add(prog.GetSectionLocation(SectionId.Bg1Paths),
                    QCodeErrorId.BackgroundTooManyPaths1);
            }
            if (prog.Bg2Paths.Count > 255)
            {
                ec.Add(prog.GetSectionLocation(SectionId.Bg2Paths),
                    QCodeErrorId.BackgroundTooManyPaths2);
            }
            foreach (var r in prog.Paths)
            {
                // A register-named entry gets only the register error and skips its own validate
                // call, but it still reaches the rule pass below.
                if (!BuiltinRegisterNameChecker.CheckIsRegister(r.Key))
                {
                    r.Value.validate(ec, provider);
                }
                else
                {
                    // Only this foreground report passes the key as a message argument.
                    ec.Add(prog.Paths[r.Key].Location, QCodeErrorId.PathBuiltInRegUsed, r.Key);
                }
            }
            foreach (var r in prog.Bg1Paths)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(r.Key))
                {
                    r.Value.validate(ec, provider);
                }
                else
                {
                    ec.Add(prog.Bg1Paths[r.Key].Location, QCodeErrorId.PathBuiltInRegUsed);
                }
            }
            foreach (var r in prog.Bg2Paths)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(r.Key))
                {
                    r.Value.validate(ec, provider);
                }
                else
                {
                    ec.Add(prog.Bg2Paths[r.Key].Location, QCodeErrorId.PathBuiltInRegUsed);
                }
            }
            foreach (var r in prog.Macros)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(r.Key))
                {
                    r.Value.validate(ec, provider);
                }
                else
                {
                    ec.Add(prog.Macros[r.Key].Location, QCodeErrorId.PathBuiltInRegUsed);
                }
            }
            foreach (var r in prog.Subroutines)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(r.Key))
                {
                    r.Value.validate(ec, provider);
                }
                else
                {
                    ec.Add(prog.Subroutines[r.Key].Location, QCodeErrorId.PathBuiltInRegUsed);
                }
            }
            foreach (var r in prog.Sentences)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(r.Key))
                {
                    r.Value.validate(ec, provider);
                }
                else
                {
                    ec.Add(prog.Sentences[r.Key].Location, QCodeErrorId.PathBuiltInRegUsed);
                }
            }
            // The concatenation runs foreground, Bg1, Bg2, subroutines, macros, then sentences,
            // which fixes the order in which rule errors are added. The cast to IQCodePath lets
            // the differently typed values share one sequence.
            foreach (var path in prog.Paths.Select(o => (IQCodePath)o.Value)
                                          .Concat(prog.Bg1Paths.Select(o => o.Value))
                                          .Concat(prog.Bg2Paths.Select(o => o.Value))
                                          .Concat(prog.Subroutines.Select(o => o.Value))
                                          .Concat(prog.Macros.Select(o => o.Value))
                                          .Concat(prog.Sentences.Select(o => o.Value)))
            {
                foreach (var sw in rules)
                {
                    sw.ValidatePath(path, ec, provider);
                }
            }
        }
    }
}
