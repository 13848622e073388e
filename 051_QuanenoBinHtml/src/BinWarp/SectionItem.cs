/*
 * Exposes the options of one section as typed results. GetOption maps each known option item to
 * the type it is read as and asks the wrapped option source for it. The result is null when the
 * source does not have the option, and an item outside the mapping throws
 * UndefineOptionItemException. GetExtOption returns null here and can be overridden, as StepItem
 * does.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using SentencesModeType = Quaneno.Bin.Core.Options.SentencesModeType;
using StepTableType = Quaneno.Bin.Core.Options.StepTableType;

namespace Quaneno.Bin.Html.BinWarp {
	internal class SectionItem : ISectionItem, IGetOptionable {
		/// <summary>
		/// Option source for this section, given at construction and never replaced.
		/// </summary>
		private readonly IOption _sect;

		public SectionItem(IOption sect) {
			_sect = sect;
		}

		/// <summary>
		/// The base section has no extended options, so callers get null unless a subclass
		/// overrides this.
		/// </summary>
		public virtual IResult GetExtOption(ExtOptionItem option) {
			return null;
		}
		/// <summary>
		/// Not virtual, so subclasses cannot change this mapping. An option that is missing gives
		/// null, while an item that is not listed throws.
		/// </summary>
		public IResult GetOption(OptionItem option) {
			switch (option) {
				case OptionItem.SECT_ACCEPTED_MENUCOUNT:
				case OptionItem.SECT_NEXT_SENTENCE_MENUCOUNT:
					return GetFileOption<byte>(option);
				case OptionItem.SECT_RECORDTYPE:
				case OptionItem.SECT_ANSWERING_SENTENCE_MENUCOUNT:
				case OptionItem.SECT_ANSWERING_SENTENCE_MENUID:
				case OptionItem.SECT_ANSWERING_SENTENCE_SENTENCEID:
				case OptionItem.SECT_ANSWERING_SENTENCE_PIN:
				case OptionItem.SECT_GROUPPAUSETIME:
				case OptionItem.SECT_SENTENCE_COUNT:
				case OptionItem.SECT_SENTENCEID:
				case OptionItem.SECT_MELODY_FILE_LENGTH:
					return GetFileOption<int>(option);
				case OptionItem.SECT_SOURCEFILE:
				case OptionItem.SECT_CVR_PHRASEFILE:
				case OptionItem.SECT_CVR_MODELFILE:
				case OptionItem.SECT_CVR_RESULTFILE:
				case OptionItem.SECT_NEXT_SENTENCE_MENUID:
				case OptionItem.SECT_NEXT_SENTENCE_SENTENCEID:
				case OptionItem.SECT_NEXT_SENTENCE_PIN:
				case OptionItem.SECT_IMPORT_FILE_NUMBER:
				case OptionItem.SECT_IMPORT_FILE_NAME:
				case OptionItem.SECT_DESCRIPTION:
				case OptionItem.SECT_REMARK:
				case OptionItem.SECT_CVR_GRAMMARFILE:
				case OptionItem.SECT_CVR_VERSION:
				case OptionItem.SECT_CVR_LANGUAGE:
				case OptionItem.SECT_SENTENCE_NOTES:
				case OptionItem.SECT_SENTENCE_MENU_NOTES:
				case OptionItem.SECT_SENTENCE_FILE_NOTES:
				case OptionItem.SECT_SENTENCE_COMPANY:
				case OptionItem.SECT_SENTENCE_VERSION:
				case OptionItem.SECT_SENTENCE_SIG_RESULT:
				case OptionItem.SECT_SOURCEFILE_TIMESTAMP:
				case OptionItem.SECT_CVR_PRD_TIMESTAMP:
				case OptionItem.SECT_CVR_CSD_TIMESTAMP:
				case OptionItem.SECT_CVR_RRJ_TIMESTAMP:
					return GetFileOption<string>(option);
				case OptionItem.SECT_COPYPHRASELIST:
				case OptionItem.SECT_FORCE_ONECHANNEL_MODE:
				case OptionItem.SECT_CVR_VER1:
				case OptionItem.SECT_SENTENCE_IS_DEFAULT:
					return GetFileOption<bool>(option);
				// FILE_USER_VERSION is read as long here, while SpiBinfile reads the same item
				// from the file as ushort.
				case OptionItem.SECT_IMPORT_FILE_LENGTH:
				case OptionItem.SECT_IMPORT_FILE_OFFSET:
				case OptionItem.SECT_LDO_VOLTAGE:
				case OptionItem.SECT_SAMPLERATE:
				case OptionItem.SECT_HTML5_GROUPPAUSETIME:
				case OptionItem.SECT_HTML5_GROUPPAUSETIME_FORJPN:
				case OptionItem.FILE_USER_VERSION:
				case OptionItem.SECT_BGAIN:
				case OptionItem.SECT_JAESEG_GAIN:
				case OptionItem.SECT_RGAIN:
				case OptionItem.SECT_RGAIN_FOR_RECORD:
					return GetFileOption<long>(option);
				case OptionItem.SECT_ENCODINGTYPE:
					return GetFileOption<VoiceEncodingAlgorithm>(option);
				case OptionItem.SECT_CVR_MODE:
					return GetFileOption<SwitchType>(option);
				default:
					// Throws rather than returning null, which keeps an unmapped item apart from
					// an option the section lacks.
					throw new UndefineOptionItemException(option);
			}
		}

		/// <summary>
		/// Uses the Try form so that an absent option becomes a null result instead of an
		/// exception, and callers of GetOption must check for null.
		/// </summary>
		private ITypeResult<T> GetFileOption<T>(OptionItem option) {
			Option<T> opt;
			if (_sect.TryGetOption(option, out opt)) {
				return new Result<T>(opt);
			}
			return null;
		}
	}
}
