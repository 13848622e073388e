using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6;
using Quaneno.QCode.Compiler.Plugins;

// QCodeBuilder finds the compiler of a chip family through this attribute. NY6 bodies are loaded
// with ChipFamily.NY6A (see NY6MicronProfile / MaskRomLoader), so the plugin is keyed by that value.
[assembly: Plugin(ChipFamily.NY6A, typeof(NY6PluginManager))]
