using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo;
using Quaneno.QCode.Compiler.Plugins;

// QCodeBuilder finds the compiler of a chip family through this attribute. The mask ROM loader
// makes IxbeZo bodies with ChipFamily.IxbeZo and the NY4plus bodies, which this compiler also
// builds (limited to the steps marked INY4plusStep), with ChipFamily.IxbeZoVirtual.
[assembly: Plugin(ChipFamily.IxbeZo, typeof(IxbeZoPluginManager))]
[assembly: Plugin(ChipFamily.IxbeZoVirtual, typeof(IxbeZoPluginManager))]
