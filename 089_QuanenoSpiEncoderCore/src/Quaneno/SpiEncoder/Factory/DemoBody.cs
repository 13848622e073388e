/*
 * Builds the demo XML for a project by delegating to the demo writer chosen by its chip.
 */
using System.Xml;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Factory;

namespace Quaneno.SpiEncoder.Factory
{
    public static class DemoBody
    {
        public static XmlDocument XmlGenerate(SpiEncoderProject project)
        {
            return Core.Factory.ProjectFactory.GetDemoWriter(project.Info.Chip.Value).XmlGenerate(project);
        }
    }
}
