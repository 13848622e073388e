/*
 * Base for conversion results that own a resource slot. It records a success flag, a size in words
 * and error messages that are created only when needed. Dispose deletes the slot's directory,
 * which removes everything a converter wrote there. Subclasses decide whether their output files
 * exist.
 */
using System;
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Resources.Converters;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA.Resources
{
	internal abstract class AbstractNY7ResourceConvertResult : IResourceConvertResult, IDisposable
	{
		/// <summary>
		/// Stays null until the first message, so ErrorMessages yields an empty array when nothing
		/// was added.
		/// </summary>
		List<string> msgs = null;

		public abstract bool OutputExists();

		public AbstractNY7ResourceConvertResult(ResourceSlot slot)
		{
			WorkingSlot = slot;
		}

		public AbstractNY7ResourceConvertResult AddMessage(string message)
		{
			if (msgs == null)
			{
				msgs = new List<string>();
			}
			msgs.Add(message);
			return this;
		}

		internal ResourceSlot WorkingSlot { get; private set; }

		public IEnumerable<string> ErrorMessages => msgs == null ? new string[] { } : msgs;

		public int RomSizeInWord { get; internal set; } = 0;

		public bool Success { get; internal set; } = false;

		public virtual void Dispose()
		{
			if (WorkingSlot != null)
			{
				IOUtils.SafeDeleteDirectory(WorkingSlot.Path);
			}
		}
	}
}
