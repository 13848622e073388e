/*
 * Declares voice-file access by name, enumeration of all voice files, and a maximum mark number
 * set and read back.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface IVoiceFileService
	{
		IEnumerable<IQCodeVoiceFile> AllVoiceFile { get; }
		bool Contains(string name);
		IQCodeVoiceFile GetVoice(string name);
		void SetMaxMarkNumber(int markNumber);
		int MaxMarkNumber { get; }
	}
}
