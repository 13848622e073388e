/*
 * Builds the assembler switch definitions for SPI playback from program configuration, one
 * command-line option and whether a named path exists, mapping each check to an enable or disable
 * value. Collect must run before Definitions is read, and each call appends another full set to
 * the same list.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
internal class SpiCollector : INyasmDefinitionProvider, INyasmContentProvider
{
	/// <summary>
	/// Filled only by Collect; Definitions returns this same list, so entries show there as soon as
	/// Collect adds them.
	/// </summary>
	private List<INyasmDefinition> defs = new List<INyasmDefinition>();

	public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }

	public void Collect(System.IServiceProvider provider)
	{
		var option = provider.GetService<IOptionService>();
		var service = provider.GetService<IProgramConfigService>();
		// SPIPlay is enabled by the composite SPIPLAY setting or by any of the voice, action or
		// MIDI settings; each flag below pairs the composite with one of those, so with only
		// SPI_MIDI set, SPIPlay and MID_SpiPlay are enabled while SPH and VIO are disabled.
		var spip = service.IsAnySet(CompositeConfigId.SPIPLAY) || service.IsAnySet(ConfigId.SPI_VOICE) || service.IsAnySet(ConfigId.SPI_ACTION) || service.IsAnySet(ConfigId.SPI_MIDI);
		var sph = service.IsAnySet(CompositeConfigId.SPIPLAY) || service.IsAnySet(ConfigId.SPI_VOICE);
		var vio = service.IsAnySet(CompositeConfigId.SPIPLAY) || service.IsAnySet(ConfigId.SPI_ACTION);
		var mid = service.IsAnySet(CompositeConfigId.SPIPLAY) || service.IsAnySet(ConfigId.SPI_MIDI);
		// Unlike the rest, SPI follows the CmdMI command-line option and is enabled only when it
		// equals On.
		defs.Add(new NyasmDefinition()
		{
			Name = "SPI",
			Value = OptionSwitch.On.Equals(option.GetValue(OptionId.CmdMI)) ? FirmwareApi.Enable : FirmwareApi.Disable
		});
		defs.Add(new NyasmDefinition()
		{
			Name = "SPIPlay",
			Value = spip ? FirmwareApi.Enable : FirmwareApi.Disable
		});
		defs.Add(new NyasmDefinition()
		{
			Name = "SPH_SpiPlay",
			Value = sph ? FirmwareApi.Enable : FirmwareApi.Disable
		});
		defs.Add(new NyasmDefinition()
		{
			Name = "VIO_SpiPlay",
			Value = vio ? FirmwareApi.Enable : FirmwareApi.Disable
		});
		defs.Add(new NyasmDefinition()
		{
			Name = "MID_SpiPlay",
			Value = mid ? FirmwareApi.Enable : FirmwareApi.Disable
		});
		defs.Add(new NyasmDefinition()
		{
			Name = "SPIP_VolCtrl",
			Value = service.IsAnySet(ConfigId.SPI_VOL) ? FirmwareApi.Enable : FirmwareApi.Disable
		});
		defs.Add(new NyasmDefinition()
		{
			Name = "FG_PlaySpi",
			Value = service.IsAnySet(ConfigId.SPIPLAY_FG) ? FirmwareApi.Enable : FirmwareApi.Disable
		});
		defs.Add(new NyasmDefinition()
		{
			Name = "BG1_PlaySpi",
			Value = service.IsAnySet(ConfigId.SPIPLAY_BG1) ? FirmwareApi.Enable : FirmwareApi.Disable
		});
		defs.Add(new NyasmDefinition()
		{
			Name = "BG2_PlaySpi",
			Value = service.IsAnySet(ConfigId.SPIPLAY_BG2) ? FirmwareApi.Enable : FirmwareApi.Disable
		});
		defs.Add(new NyasmDefinition()
		{
			Name = "SPI_Pause",
			Value = service.IsAnySet(ConfigId.SPI_PAUSE) ? FirmwareApi.Enable : FirmwareApi.Disable
		});
		defs.Add(new NyasmDefinition()
		{
			Name = "SPH_SpiQio",
			Value = service.IsAnySet(ConfigId.SPI_QIO) ? FirmwareApi.Enable : FirmwareApi.Disable
		});
		defs.Add(new NyasmDefinition()
		{
			Name = "QC_WaitSpiNUsed",
			Value = service.IsAnySet(ConfigId.SPI_WAIT) ? FirmwareApi.Enable : FirmwareApi.Disable
		});
		var path = provider.GetService<IPathService>();
		// QC_SpiUsed comes from whether a "spi_eraseend" path exists on the FG thread, not from a
		// configuration setting.
		defs.Add(new NyasmDefinition()
		{
			Name = "QC_SpiUsed",
			Value = path.Exists("spi_eraseend", ThreadType.FG) ? FirmwareApi.Enable : FirmwareApi.Disable
		});
	}
}
}
