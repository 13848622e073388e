/*
 * Adds a single group, MID_RapidFlag on the RapidOff page, only when the UseMelodyHold option is
 * switched on; otherwise Results stays empty.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Processors.Registers.Collectors
{
	internal class MelodyRapidOffCollector : IRegisterCollector
    {
        private List<RegisterGroup> groups = new List<RegisterGroup>();

        public IEnumerable<RegisterGroup> Results
        {
            get { return this.groups; }
        }

        public void Collect(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            // The comparison is made from OptionSwitch.On, so the option value itself is never the
            // object Equals is called on.
            if (OptionSwitch.On.Equals(optionService.GetValue(OptionId.UseMelodyHold)))
            {
                this.groups.Add(new RegisterGroup(RegisterPage.RapidOff_Page,
                    new RegisterName[] { RegisterName.MID_RapidFlag }
                ));
            }
        }
    }
}
