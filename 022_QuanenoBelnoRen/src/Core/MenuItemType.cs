/*
 * Identifiers for menu entries: file, tool and help actions, conversion options such as
 * Optimization and DeleteLastJump, the three language choices, and update checking.
 */
namespace Quaneno.BelnoRen.Core
{
	internal enum MenuItemType
	{
		File,
		Open,
		Exit,
		Tool,
		ConvertFile,
		ConvertFileAs,
		QWriter,
		Help,
		History,
		About,
		Optimization,
		DeleteLastJump,
		RetiaNotLabel,
		OneToOneConvert,
		ExportNySln,
		DisplaySourceInstruction,
		UnlimitedRegisterOfTargetBody,
		UnlimitedRegisterOfSourceBody,
		Option,
		Language,
		English,
		TraditionalChinese,
		SimplifiedChinese,
		CheckUpdates,
		CodeChecksum,
		Function,
		AddressMmappingList
	}
}
