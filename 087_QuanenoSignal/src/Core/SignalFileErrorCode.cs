/*
 * Outcome codes for opening signal files. MessageFactory uses the enum name, via ToString, as the
 * key into localized resource text. The Description attributes hold English text.
 */
namespace Quaneno.Signal.Core
{
	using System.ComponentModel;

	public enum SignalFileErrorCode
	{
		[Description("Success.")] NO_ERROR,

		[Description("File path error.")] FILE_NOT_FOUND,

		[Description("Unknown error.")] INVALID_FILE,

		[Description(
			"Incompatible file format error: The file is saved in the old format that is no longer supported. Convert to the new format?")]
		FILE_FORMAT_OLD,

		[Description(
			"Incompatible file format error: The file is saved in the new format and is not supported by this version of software. Do you want to download and install the newer version?")]
		FILE_FORMAT_NEW,

		[Description("Session cancelled!")] CANCEL,

		[Description("There is not enough memory to complete this operation.")] ENOUGH_MEMORY,

		/// <summary>
		/// FILE_NAME matches the placeholder token MessageFactory replaces with the file name.
		/// </summary>
		[Description("\"FILE_NAME\" format error!")] FORMAT_ERROR,

		[Description("The CSV file holds more sync signals than can be taken.")] CsvSyncCountOver
	}
}
