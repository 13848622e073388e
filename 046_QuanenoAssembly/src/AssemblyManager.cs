/*
 * Entry point for assembling. Build turns the config and sources into a builder setting and runs
 * the builder. When the config's chip body is NYXXX, Build takes the body from the options in the
 * first source entry, so asmSource must then be non-empty.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Manager;
using Quaneno.Core;

namespace Quaneno.Assembly
{
    public static class AssemblyManager
    {
        public static IResult Build(IList<string> asmSource, string client, IConfig config)
        {
            BuilderSetting setting = new BuilderSetting(config, asmSource, client);
            if (config.IcBody == MaskRomId.NYXXX)
            {
                var parser = new AsmOptionParser(asmSource[0]);
                parser.Parse();
                var body = parser.IcBody;
                setting.IcBody = body;
            }

            IBuilder builder = new Builder(setting);
            return builder.Build();
        }

        public static IcSupportSituation[] GetAvailableChips()
        {
            return MicronChipManager.GetAvailableChips();
        }
    }
}
