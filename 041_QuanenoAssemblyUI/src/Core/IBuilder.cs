/*
 * Contract for an object that runs a build for the given MaskRomId body.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.UI.Core;

internal interface IBuilder
{
    void Build(MaskRomId body);
}
