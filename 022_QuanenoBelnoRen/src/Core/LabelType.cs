/*
 * Keys for localized interface texts; OpenCommand resolves them through EnumEx.GetLanguage for
 * dialog titles and filter labels.
 */
using System;

namespace Quaneno.BelnoRen.Core
{
	internal enum LabelType
	{
		Sourcefile,
		ConversionSetting,
		SourceICBody,
		RecommendedIC,
		TargetICBody,
		Client,
		OpenFile,
		Convert,
		Error,
		Executing,
		Messages,
		ConvertMessage,
		Binfile,
		Savefile,
		FileType,
        AllFiles,
		Message,
		ConfigBlockIsGet,
		NotSupportConfigBlock,
		HtmCompany,
    }
}
