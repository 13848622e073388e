using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T;
using Quaneno.QCode.Compiler.Plugins;

// QCodeBuilder finds the compiler of a chip family through this attribute; the NY9T bodies load
// with the NY9TA family.
[assembly: Plugin(ChipFamily.NY9TA, typeof(NY9TPluginManager))]
