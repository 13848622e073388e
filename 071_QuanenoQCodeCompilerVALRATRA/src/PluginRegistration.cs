using Quaneno.Core;
using Quaneno.QCode.Compiler.Plugins;
using Quaneno.QCode.Compiler.VALRATRA;

// QCodeBuilder finds the compiler of a chip family through this attribute. VALRATRA bodies
// (NY7A, NY7B, NY7C series) are loaded with ChipFamily.NY7A (see NY7MicronProfile /
// MaskRomLoader), so the plugin is keyed by that value.
[assembly: Plugin(ChipFamily.NY7A, typeof(NY7PluginManager))]
