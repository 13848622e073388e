/*
 * Reads and writes INI files through the Windows profile-string functions in kernel32. Read walks
 * the file in three steps: it lists the section names, then each section's entry names, then each
 * value, and caches the nested result in Sections. Write deletes the file and rebuilds it with one
 * SetValue call per entry. Reads first require the file at Path to exist, while writes only need a
 * non-empty Path. Every method rethrows a caught FaultException with the same code and turns any
 * other exception into its own ErrorCode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security;
using System.Runtime.InteropServices;
using System.Text;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core.Util
{
	class IniFile
	{
		#region Public functions
		/// <summary>
		/// The path is stored unchanged and not checked here; an empty path or missing file only
		/// fails at the first read or write.
		/// </summary>
		public IniFile(string Path)
		{
			this.Path = Path;
        }
		#endregion

		#region Read properties
		/// <summary>
		/// Sections is replaced at the start of each call, so a failure midway leaves it holding a
		/// partial result. Any other exception, such as Add meeting a repeated name, ends up as
		/// E0002.
		/// </summary>
		public Dictionary<string, Dictionary<string, string>> Read()
		{
			try
			{
				Sections = new Dictionary<string, Dictionary<string, string>>();
				string[] SectionNames = GetSectionNames();

				foreach (string SectionName in SectionNames)
				{
					Dictionary<string, string> EntryDict = new Dictionary<string, string>();
					string[] EntryNames = GetEntryNames(SectionName);

					foreach (string EntryName in EntryNames)
					{
						string EntryVal = GetValue(SectionName, EntryName);
						EntryDict.Add(EntryName, EntryVal);
					}

					Sections.Add(SectionName, EntryDict);
				}

				return Sections;
			}
			catch (FaultException<Collection.ErrorCode> e)
			{
				throw new FaultException<Collection.ErrorCode>(e.Code);
			}
			catch
			{
				throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0002);
			}
		}
		/// <summary>
		/// Holds the result of the last Read; it is null until Read runs, and Write does not update
		/// it.
		/// </summary>
		public Dictionary<string, Dictionary<string, string>> Sections { get; private set; }
		#endregion

		#region Write properties
		/// <summary>
		/// Deleting first means the file ends up holding only what idictionary contains, and a
		/// section with no entries writes nothing, so it disappears. File.Delete does nothing when
		/// the file is absent, so a first write still works.
		/// </summary>
		public bool Write(Dictionary<string, Dictionary<string, string>> idictionary)
		{
			try
			{
				if (string.IsNullOrEmpty(Path))
					throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0008);

				File.Delete(Path);

				foreach(KeyValuePair<string, Dictionary<string, string>> Section in idictionary)
				{
					foreach(KeyValuePair<string, string> iSecion in Section.Value)
					{
						SetValue(Section.Key, iSecion.Key, iSecion.Value);
					}
				}

				return true;
			}
			catch (FaultException<Collection.ErrorCode> e)
			{
				throw new FaultException<Collection.ErrorCode>(e.Code);
			}
			catch
			{
				throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0008);
			}
		}
		#endregion

		#region Read Private methods
		/// <summary>
		/// The buffer starts at 250 characters and doubles until the returned count falls below
		/// size minus one, which is how the API reports truncation. For example, a 300-character
		/// value copies 249 characters into 250, so the loop retries with 500 and gets 300. A
		/// return of 0 can mean an empty value or a missing entry, so HasEntry decides, and a
		/// missing entry raises E0007.
		/// </summary>
		public string GetValue(string section, string entry)
		{
			try
			{
				if (VerifyFilePath)
				{
					string iSection = VerifySection(section);
					string iEntry = VerifyEntry(entry);

					int MAX_ENTRY = 250; //! Adjust in case of big strings 

					while (true)
					{
						var sb = new StringBuilder(MAX_ENTRY);
						var bytesCopied = DllImportMethods.GetPrivateProfileString(iSection, iEntry, string.Empty, sb, MAX_ENTRY, Path);

						if (bytesCopied < MAX_ENTRY - 1)
						{
							if (bytesCopied == 0)
							{
								if (!HasEntry(iSection, iEntry))
									throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0007);
							}

							var result = $"{sb}";
							return string.IsNullOrEmpty(result) ? string.Empty : result;
						}

						// Allocate more space and try again:
						MAX_ENTRY = MAX_ENTRY * 2;
					}
				}
			}
			catch (FaultException<Collection.ErrorCode> e)
			{
				throw new FaultException<Collection.ErrorCode>(e.Code);
			}
			catch
			{
				throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0007);
			}

			throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0007);
		}
		/// <summary>
		/// Returns true or throws E0002 when Path is empty or the file does not exist, so callers
		/// use it as a guard rather than a test.
		/// </summary>
		private bool VerifyFilePath
		{
			get
			{
				try
				{
					if (string.IsNullOrEmpty(Path) || (!File.Exists(Path)))
						throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0002);

					return true;
				}
				catch (FaultException<Collection.ErrorCode> e)
				{
					throw new FaultException<Collection.ErrorCode>(e.Code);
				}
				catch 
				{
					throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0002);
				}
			}
		}
		/// <summary>
		/// Trim is the only normalisation; a null name throws NullReferenceException, which the
		/// general catch turns into E0005.
		/// </summary>
		private string VerifySection(string section)
		{
			try
			{
				return section.Trim();
			}
			catch (FaultException<Collection.ErrorCode> e)
			{
				throw new FaultException<Collection.ErrorCode>(e.Code);
			}
			catch 
			{
				throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0005);
			}
		}
		/// <summary>
		/// Same as VerifySection, except that a null name becomes E0006.
		/// </summary>
		private string VerifyEntry(string entry)
		{
			try
			{
				return entry.Trim();
			}
			catch (FaultException<Collection.ErrorCode> e)
			{
				throw new FaultException<Collection.ErrorCode>(e.Code);
			}
			catch 
			{
				throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0006);
			}
		}
		/// <summary>
		/// Passing 0 as the section makes the API return every section name, each followed by a
		/// null, with one more null at the end. A buffer that is too small returns size minus two,
		/// hence the check. For example, sections A and B give "A\0B\0\0" and a count of 4;
		/// dropping the last byte leaves "A\0B", which splits into ["A","B"]. A file with no
		/// sections returns 0 and yields an empty array.
		/// </summary>
		private string[] GetSectionNames()
		{
			try
			{
				if (VerifyFilePath)
				{
					int MAX_BUFFER = 500; //! Adjust in case of huge sections

					while (true)
					{
						var buffer = new byte[MAX_BUFFER];

						// Sections, bufer, buffer size, path:
						var bytesReturned = DllImportMethods.GetPrivateProfileString(0, string.Empty, string.Empty, buffer, MAX_BUFFER, Path);

						if (bytesReturned < MAX_BUFFER - 2)
						{
							var dummy = Encoding.Default.GetString(buffer, 0, bytesReturned - (bytesReturned > 0 ? 1 : 0));
							return string.IsNullOrEmpty(dummy) ? new string[0] : dummy.Split('\0');
						}

						// Allocate more space and try again:
						MAX_BUFFER = MAX_BUFFER * 2;
					}
				}
			}
			catch (FaultException<Collection.ErrorCode> e)
			{
				throw new FaultException<Collection.ErrorCode>(e.Code);
			}
			catch
			{
				throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0005);
			}

			throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0005);
		}
		/// <summary>
		/// Works like GetSectionNames but passes 0 as the key, which lists the entry names of one
		/// section. HasSection reads all section names again first, so an absent section raises
		/// E0009 instead of returning an empty list.
		/// </summary>
		private string[] GetEntryNames(string section)
		{
			try
			{
				if (VerifyFilePath)
				{
					if (!HasSection(section))
						throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0009);

					VerifySection(section);
					var MAX_BUFFER = 500; //! Adjust in case of huge sections

					while (true)
					{
						var buffer = new byte[MAX_BUFFER];
						// Section, bufer, buffer size, path:
						var bytesReturned = DllImportMethods.GetPrivateProfileString(section, 0, string.Empty, buffer, MAX_BUFFER, Path);

						if (bytesReturned < MAX_BUFFER - 2)
						{
							var dummy = Encoding.Default.GetString(buffer, 0, bytesReturned - (bytesReturned > 0 ? 1 : 0));
							return string.IsNullOrEmpty(dummy) ? new string[0] : dummy.Split('\0');
						}

						// Allocate more space and try again:
						MAX_BUFFER *= 2;
					}
				}
			}
			catch (FaultException<Collection.ErrorCode> e)
			{
				throw new FaultException<Collection.ErrorCode>(e.Code);
			}
			catch
			{
				throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0006);
			}

			throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0006);
		}
		/// <summary>
		/// Matching uses Array.IndexOf with default string equality, so it is exact and
		/// case-sensitive on the trimmed name. Each call reads the full list of section names from
		/// the file again.
		/// </summary>
		private bool HasSection(string section)
		{
			try
			{
				var sSections = GetSectionNames();

				if (sSections == null)
					return false;

				string iSection = VerifySection(section);

				if (iSection == null)
					return false;

				return Array.IndexOf(sSections, iSection) >= 0;
			}
			catch (FaultException<Collection.ErrorCode> e)
			{
				throw new FaultException<Collection.ErrorCode>(e.Code);
			}
			catch
			{
				throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0009);
			}
		}
		/// <summary>
		/// GetEntryNames throws E0009 for an absent section, so that case comes out as an exception
		/// rather than false.
		/// </summary>
		private bool HasEntry(string section, string entry)
		{
			try
			{
				var sEntries = GetEntryNames(section);

				if (sEntries == null)
					return false;

				string iEntry = VerifyEntry(entry);

				if (iEntry == null)
					return false;

				return Array.IndexOf(sEntries, iEntry) >= 0;
			}
			catch (FaultException<Collection.ErrorCode> e)
			{
				throw new FaultException<Collection.ErrorCode>(e.Code);
			}
			catch
			{
				throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0007);
			}
		}
		#endregion

		#region Edit / Delete Properties
		/// <summary>
		/// Passing 0 as the value makes the API delete the key. The Win32Exception thrown on a zero
		/// return is caught by the general catch and becomes E0011. A missing entry skips the block
		/// and also ends in E0011.
		/// </summary>
		public bool RemoveEntry(string section, string entry)
		{
			try
			{
				if (HasEntry(section, entry))
				{
					if (VerifyFilePath)
					{
						string iSection = VerifySection(section);
						string iEntry = VerifyEntry(entry);

						if (0 == DllImportMethods.WritePrivateProfileString(iSection, iEntry, 0, Path))
							throw new Win32Exception();

						return true;
					}
				}
			}
			catch (FaultException<Collection.ErrorCode> e)
			{
				throw new FaultException<Collection.ErrorCode>(e.Code);
			}
			catch
			{
				throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0011);
			}

			throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0011);
		}
		/// <summary>
		/// Passing 0 as the key deletes the section together with all its entries. Both a failed
		/// call and an absent section give E0010.
		/// </summary>
		public bool RemoveSection(string section)
		{
			try
			{
				if (HasSection(section))
				{
					if (VerifyFilePath)
					{
						string iSection = VerifySection(section);

						if (0 == DllImportMethods.WritePrivateProfileString(iSection, 0, string.Empty, Path))
							throw new Win32Exception();

						return true;
					}
				}
			}
			catch (FaultException<Collection.ErrorCode> e)
			{
				throw new FaultException<Collection.ErrorCode>(e.Code);
			}
			catch
			{
				throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0010);
			}

			throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0010);
		}
		/// <summary>
		/// Unlike the read methods this does not check that the file exists, since
		/// WritePrivateProfileString creates it when absent. The value is written as its ToString()
		/// text. A null value throws inside the try and gives E0008, and an empty Path falls
		/// through to the same code.
		/// </summary>
		public bool SetValue(string section, string entry, object value)
		{
			try
			{
				if (!string.IsNullOrEmpty(Path))
				{
					string iSection = VerifySection(section);
					string iEntry = VerifyEntry(entry);

					return 0 == DllImportMethods.WritePrivateProfileString(iSection, iEntry, value.ToString(), Path) ? throw new Win32Exception() : true;
				}
			}
			catch (FaultException<Collection.ErrorCode> e)
			{
				throw new FaultException<Collection.ErrorCode>(e.Code);
			}
			catch
			{
				throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0008);
			}

			throw new FaultException<Collection.ErrorCode>(Collection.ErrorCode.E0008);
		}
		#endregion 

		#region Info Properties
		/// <summary>
		/// Set only by the constructor and used by every read and write call.
		/// </summary>
		public string Path { get; }
		#endregion

		#region DllImports
		/// <summary>
		/// The overloads call the same two kernel32 functions and differ only in which argument is
		/// an int. Callers pass 0 there so it marshals as a null pointer, which the API reads as
		/// "list all" when reading and "delete" when writing. SuppressUnmanagedCodeSecurity skips
		/// the runtime's security stack walk on each call.
		/// </summary>
		[SuppressUnmanagedCodeSecurity]
		static class DllImportMethods
		{
			[DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
			internal static extern int GetPrivateProfileString(int section, string key, string defaultValue, [MarshalAs(UnmanagedType.LPArray)] byte[] result, int size, string filePath);
			[DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
			internal static extern int GetPrivateProfileString(string section, int key, string defaultValue, [MarshalAs(UnmanagedType.LPArray)] byte[] result, int size, string filePath);
			[DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
			internal static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder result, int size, string filePath);

			[DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString", SetLastError = true)]
			internal static extern int WritePrivateProfileString(string section, string key, string value, string filePath);
			[DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString", SetLastError = true)]
			internal static extern int WritePrivateProfileString(string section, string key, int value, string filePath);
			[DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString", SetLastError = true)]
			internal static extern int WritePrivateProfileString(string section, int key, string value, string filePath);
		};
		#endregion 
	}
}
