using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.Plugins;

// QCodeBuilder finds the compiler of a chip family through these attributes; NY4 and NY5 share
// the compiler and differ in their converters.
[assembly: Plugin(ChipFamily.NY4, typeof(NY4PluginManager))]
[assembly: Plugin(ChipFamily.NY5, typeof(NY5PluginManager))]
