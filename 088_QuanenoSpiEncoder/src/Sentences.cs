using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Tools;

namespace Quaneno.SpiEncoder
{
}
