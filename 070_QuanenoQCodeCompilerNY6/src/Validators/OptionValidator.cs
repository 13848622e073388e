/*
 * Runs a list of option rules against the program's option block, each adding its own errors or
 * warnings to the shared collector.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    internal class OptionValidator : INy6Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            // The list is rebuilt on each call. Rules that need the program or its service
            // provider get them here, because the rule interface passes only the option block.
            var rules = new List<IOptionValidateRule>
            {
                new BodySupportValidateRule(prog.Context.ServiceProvider),
                new ShortDebouncePinValidateRule(prog),
                new LvdDebounceValidateRule(),
                new TimebaseValidateRule(prog),
                new SerialRxWithIrBitValidateRule(),
                new TempDisablePackageTestValidateRule(),
                new IrValidateRule(),
                new RfcValidateRule(prog.Context.ServiceProvider),
                new PbVddValidateRule(),
                new RapidOffRule(),
                new ClientRule(),
                new ActionFrameRateRule()
            };
            // Rules run in list order and none stops the others, so one option may collect
            // messages from several rules.
            foreach (var rule in rules)
            {
                rule.Validate(ec, prog.Option);
            }
        }
    }
}
