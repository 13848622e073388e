/*
 * Finds Quaneno tools registered under the current user's registry and builds ToolInfo records for
 * them. Each tool maps to a key path under Software\Quaneno and, for most tools, a default
 * executable name. CheckToolInstalled only tests whether the key exists. GetInfo goes through Get,
 * which reads the InstallDir, Version, ReleaseType, BuildDate and ExecutableName values in that
 * order, and returns null unless InstallDir is present and the resulting executable file exists.
 * Q_Code4 has its own reader with a different version layout, and GetNonInstalledToolInfo covers
 * tools with no registry entry by reading the executable's file version resource.
 */
using System;
using System.Diagnostics;
using Quaneno.Core;
using Quaneno.Windows;

// ReSharper disable InconsistentNaming
// ReSharper disable StringIndexOfIsCultureSpecific.1

namespace Quaneno.Tools
{
	/// <summary>
	/// All members are static and work only from the constant tables below plus the current-user
	/// registry hive.
	/// </summary>
	class RegistryToolInfoManager
	{
		/// <summary>
		/// Default executable file names handed to Get; a tool's ExecutableName registry value,
		/// when present, is used instead.
		/// </summary>
		const string APPNAME_ANDESIGHT = "";
		const string APPNAME_MP3LIKE = "MP3-Like.exe";
		const string APPNAME_NY8CODECONVERTER = "BelnoRen.exe";
		const string APPNAME_NYASM = "NYASM.exe";
		const string APPNAME_VALNEBEX = "VALNEBEX.exe";
		const string APPNAME_OTP_RECORDER = "OTP_Recorder.exe";
		const string APPNAME_OTP_WRITING_TIMES = "OTP_Writing-Times.exe";
		const string APPNAME_QAUDIO = "Q-Audio.exe";
		/// <summary>
		/// APPNAME_QCODE4 is read only by getQCode4AppInfo, while APPNAME_QCODE5 is also the
		/// default for Q_Code6, Q_Code7 and Q_Code9t in GetInfo.
		/// </summary>
		const string APPNAME_QCODE4 = "Qcode.exe";
		const string APPNAME_QCODE5 = "Q-Code.exe";
		const string APPNAME_QCODE9T = "Q-Code.exe";
		const string APPNAME_QCODENX1 = "Q-Code_NX1.exe";
		const string APPNAME_QFAN = "Q-Fan.exe";
		const string APPNAME_QLCD = "Q-LCD.exe";
		const string APPNAME_NORRITEC = "Q-Light.exe";
		const string APPNAME_QMELODY = "Q-Melody.exe";
		const string APPNAME_QMIDI = "Q-MIDI.exe";
		const string APPNAME_QRECORDER = "Q-Recorder.exe";
		const string APPNAME_QREMOTE = "Q-Remote.exe";
		const string APPNAME_QSOUND = "Q-Sound.exe";
		const string APPNAME_QSPEECH = "Q-Speech.exe";
		const string APPNAME_QSTUDIO = "Q-Studio.exe";
		const string APPNAME_QTONE = "Q-Tone.exe";
		const string APPNAME_QTOUCH = "QTouch.exe";
		const string APPNAME_QUICKIO = "Quick-IO.exe";
		const string APPNAME_QVISIO = "Q-Visio.exe";
		const string APPNAME_QWRITER = "Q-Writer.exe";
		const string APPNAME_SPI_ENCODER = "SPI_Encoder.exe";
		const string APPNAME_VOICE_ENCODER = "Voice_Encoder.exe";
		const string APPNAME_VOICE_CHANGER = "Voice Changer.exe";
		const string APPNAME_QUANENO_NY8E_DRIVER_FOR_KEIL = "tools-registry.exe";
		const string APPNAME_CALVAVO = "CALVAVO.exe";
		const string APPNAME_VIXEN_LIGHTS_CONVERTER = "Vixen Lights Converter.exe";
		const string APPNAME_WAVE_SPLITTER = "Quaneno.WaveSplitter.exe";

		/// <summary>
		/// Key paths relative to the current-user hive; a key's presence is what CheckToolInstalled
		/// reports, and Get reads its named values.
		/// </summary>
		const string KEYNAME_AUTO_UPDATE = @"Software\Quaneno\AutoUpdate";
		const string KEYNAME_MP3LIKE = @"Software\Quaneno\MP3-Like";
		const string KEYNAME_NY8CODECONVERTER = @"Software\Quaneno\NY8 Code Converter";
		const string KEYNAME_NYASM = @"Software\Quaneno\NYASM";
		const string KEYNAME_DALSAFEN_NX1 = @"Software\Quaneno\DALSAFEN_NX1";
		const string KEYNAME_DALSAFEN_NY8 = @"Software\Quaneno\DALSAFEN_NY8";
		const string KEYNAME_DALSAFEN_TELTENIX = @"Software\Quaneno\DALSAFEN_TELTENIX";
		const string KEYNAME_VALNEBEX = @"Software\Quaneno\VALNEBEX";
		const string KEYNAME_OTP_RECORDER = @"Software\Quaneno\OTP_Recorder";
		const string KEYNAME_OTP_WRITING_TIMES = @"Software\Quaneno\OTP_Writing-Times";
		const string KEYNAME_QAUDIO = @"Software\Quaneno\Q-Audio";
		const string KEYNAME_QCODE4 = @"Software\Quaneno\NY4Q-code";
		const string KEYNAME_QCODE5 = @"Software\Quaneno\Q-Code";
		const string KEYNAME_QCODE6 = @"Software\Quaneno\Q-Code_NY6";
		const string KEYNAME_QCODE7 = @"Software\Quaneno\Q-Code_VALRATRA";
		const string KEYNAME_QCODE9T = @"Software\Quaneno\Q-Code_NY9T";
		const string KEYNAME_QCODENX1 = @"Software\Quaneno\Q-Code_NX1";
		const string KEYNAME_QFAN = @"Software\Quaneno\Q-Fan";
		const string KEYNAME_QLCD = @"Software\Quaneno\Q-LCD";
		const string KEYNAME_NORRITEC = @"Software\Quaneno\Q-Light";
		const string KEYNAME_QMELODY = @"Software\Quaneno\Q-Melody";
		const string KEYNAME_QMIDI = @"Software\Quaneno\Q-MIDI";
		const string KEYNAME_QRECORDER = @"Software\Quaneno\Q-Recorder";
		const string KEYNAME_QREMOTE = @"Software\Quaneno\Q-Remote";
		const string KEYNAME_QSOUND = @"Software\Quaneno\Q-Sound";
		const string KEYNAME_QSPEECH = @"Software\Quaneno\Q-Speech";
		const string KEYNAME_QSTUDIO = @"Software\Quaneno\Q-Studio";
		const string KEYNAME_QTONE = @"Software\Quaneno\Q-Tone";
		const string KEYNAME_QTOUCH = @"Software\Quaneno\Q-Touch";
		const string KEYNAME_QUICKIO = @"Software\Quaneno\Quick_IO";
		const string KEYNAME_QVISIO = @"Software\Quaneno\Q-Visio";
		const string KEYNAME_QWRITER = @"Software\Quaneno\Q-Writer";
		const string KEYNAME_SPI_ENCODER = @"Software\Quaneno\SPI_Encoder";
		const string KEYNAME_VOICE_ENCODER = @"Software\Quaneno\Voice_Encoder";
		const string KEYNAME_WAVE_SPLITTER = @"Software\Quaneno\WaveSplitter";
		const string KEYNAME_NX1_C_MODULE = @"Software\Quaneno\NX1_C_Module";
		const string KEYNAME_VALRATRA_ASM_MODULE = @"Software\Quaneno\VALRATRA_ASM_MODULE";
		const string KEYNAME_NY6_ASM_MODULE = @"Software\Quaneno\NY6_ASM_MODULE";
		const string KEYNAME_NY5_ASM_MODULE = @"Software\Quaneno\NY5_ASM_MODULE";
		const string KEYNAME_NY4_ASM_MODULE = @"Software\Quaneno\NY4_ASM_MODULE";
		const string KEYNAME_NY8_EXAMPLE_CODE = @"Software\Quaneno\NY8_Example_Code";
		const string KEYNAME_IXBEZO_ASM_MODULE = @"Software\Quaneno\NY5+_ASM_Module";
		const string KEYNAME_VOICE_CHANGER = @"Software\Quaneno\Voice Changer";
		const string KEYNAME_QUANENO_NY8F9_DRIVER_FOR_KEIL = @"Software\Quaneno\Quaneno NY8F9 Driver for Keil";
		const string KEYNAME_CALVAVO = @"Software\Quaneno\CALVAVO";
		const string KEYNAME_VIXEN_LIGHTS_CONVERTER = @"Software\Quaneno\Vixen Lights Converter";

		/// <summary>
		/// Reports only whether the tool's key exists, without checking InstallDir or the
		/// executable, so it can return true for an entry that GetInfo turns into null.
		/// </summary>
		public static bool CheckToolInstalled(ToolId id)
		{
			RegistryLocation rl = RegistryLocation.CurrentUser;
			switch (id)
			{
				case ToolId.AutoUpdate:
					return Registry.CheckKeyExist(rl, KEYNAME_AUTO_UPDATE);
				case ToolId.MP3Like:
					return Registry.CheckKeyExist(rl, KEYNAME_MP3LIKE);
				case ToolId.NY8CodeConverter:
					return Registry.CheckKeyExist(rl, KEYNAME_NY8CODECONVERTER);
				case ToolId.NYASM:
					return Registry.CheckKeyExist(rl, KEYNAME_NYASM);
				case ToolId.DALSAFEN_NX1:
					return Registry.CheckKeyExist(rl, KEYNAME_DALSAFEN_NX1);
				case ToolId.DALSAFEN_NY8:
					return Registry.CheckKeyExist(rl, KEYNAME_DALSAFEN_NY8);
				case ToolId.DALSAFEN_TELTENIX:
					return Registry.CheckKeyExist(rl, KEYNAME_DALSAFEN_TELTENIX);
				case ToolId.VALNEBEX:
					return Registry.CheckKeyExist(rl, KEYNAME_VALNEBEX);
				case ToolId.OTP_Recorder:
					return Registry.CheckKeyExist(rl, KEYNAME_OTP_RECORDER);
				case ToolId.OTP_WritingTimes:
					return Registry.CheckKeyExist(rl, KEYNAME_OTP_WRITING_TIMES);
				case ToolId.Q_Audio:
					return Registry.CheckKeyExist(rl, KEYNAME_QAUDIO);
				case ToolId.Q_Code5:
					return Registry.CheckKeyExist(rl, KEYNAME_QCODE5);
				case ToolId.Q_Code4:
					return Registry.CheckKeyExist(rl, KEYNAME_QCODE4);
				case ToolId.Q_Code6:
					return Registry.CheckKeyExist(rl, KEYNAME_QCODE6);
				case ToolId.Q_Code7:
					return Registry.CheckKeyExist(rl, KEYNAME_QCODE7);
				case ToolId.Q_Code9t:
					return Registry.CheckKeyExist(rl, KEYNAME_QCODE9T);
				case ToolId.Q_CodeNX1:
					return Registry.CheckKeyExist(rl, KEYNAME_QCODENX1);
				case ToolId.Q_LCD:
					return Registry.CheckKeyExist(rl, KEYNAME_QLCD);
				case ToolId.Q_Recorder:
					return Registry.CheckKeyExist(rl, KEYNAME_QRECORDER);
				case ToolId.Q_Light:
					return Registry.CheckKeyExist(rl, KEYNAME_NORRITEC);
				case ToolId.Q_Melody:
					return Registry.CheckKeyExist(rl, KEYNAME_QMELODY);
				case ToolId.Q_MIDI:
					return Registry.CheckKeyExist(rl, KEYNAME_QMIDI);
				case ToolId.Q_Sound:
					return Registry.CheckKeyExist(rl, KEYNAME_QSOUND);
				// Q_Speech always reports false here, even though GetInfo still looks up
				// KEYNAME_QSPEECH for it.
				case ToolId.Q_Speech:
					return false;
				case ToolId.Q_Studio:
					return Registry.CheckKeyExist(rl, KEYNAME_QSTUDIO);
				case ToolId.Q_Tone:
					return Registry.CheckKeyExist(rl, KEYNAME_QTONE);
				case ToolId.QTouch:
					return Registry.CheckKeyExist(rl, KEYNAME_QTOUCH);
				case ToolId.Q_Visio:
					return Registry.CheckKeyExist(rl, KEYNAME_QVISIO);
				case ToolId.Q_Writer:
					return Registry.CheckKeyExist(rl, KEYNAME_QWRITER);
				case ToolId.Quick_IO:
					return Registry.CheckKeyExist(rl, KEYNAME_QUICKIO);
				case ToolId.SPI_Encoder:
					return Registry.CheckKeyExist(rl, KEYNAME_SPI_ENCODER);
				case ToolId.Voice_Encoder:
					return Registry.CheckKeyExist(rl, KEYNAME_VOICE_ENCODER);
				case ToolId.VoiceChanger:
					return Registry.CheckKeyExist(rl, KEYNAME_VOICE_CHANGER);
				case ToolId.QuanenoNY8F9DriverForKeil:
					return Registry.CheckKeyExist(rl, KEYNAME_QUANENO_NY8F9_DRIVER_FOR_KEIL);
				case ToolId.CALVAVO:
					return Registry.CheckKeyExist(rl, KEYNAME_CALVAVO);
				case ToolId.Q_Remote:
					return Registry.CheckKeyExist(rl, KEYNAME_QREMOTE);
				case ToolId.VixenLightsConverter:
					return Registry.CheckKeyExist(rl, KEYNAME_VIXEN_LIGHTS_CONVERTER);
                case ToolId.NX1_C_MODULE:
                    return Registry.CheckKeyExist(rl, KEYNAME_NX1_C_MODULE);
                case ToolId.VALRATRA_ASM_MODULE:
                    return Registry.CheckKeyExist(rl, KEYNAME_VALRATRA_ASM_MODULE);
                case ToolId.NY6_ASM_MODULE:
                    return Registry.CheckKeyExist(rl, KEYNAME_NY6_ASM_MODULE);
                case ToolId.NY5_ASM_MODULE:
                    return Registry.CheckKeyExist(rl, KEYNAME_NY5_ASM_MODULE);
                case ToolId.NY4_ASM_MODULE:
                    return Registry.CheckKeyExist(rl, KEYNAME_NY4_ASM_MODULE);
                case ToolId.NY8_EXAMPLE_CODE:
                    return Registry.CheckKeyExist(rl, KEYNAME_NY8_EXAMPLE_CODE);
                case ToolId.IXBEZO_ASM_MODULE:
                    return Registry.CheckKeyExist(rl, KEYNAME_IXBEZO_ASM_MODULE);
                // Any ToolId without a case reports false; Q_Fan has no case here although GetInfo
                // handles it.
                default:
					return false;
			}
		}

		/// <summary>
		/// Maps each ToolId to its key and default executable and delegates to Get; unlisted ids
		/// return null. Entries passed "" as the default find an executable only when the registry
		/// supplies an ExecutableName value.
		/// </summary>
		public static IToolInfo GetInfo(ToolId appId)
        {
            switch (appId)
            {
                case ToolId.AutoUpdate:
                    return Get(appId, KEYNAME_AUTO_UPDATE, "");
                case ToolId.MP3Like:
                    return Get(appId, KEYNAME_MP3LIKE, APPNAME_MP3LIKE);
                case ToolId.NY8CodeConverter:
                    return Get(appId, KEYNAME_NY8CODECONVERTER, APPNAME_NY8CODECONVERTER);
                case ToolId.NYASM:
                    return Get(appId, KEYNAME_NYASM, APPNAME_NYASM);
                case ToolId.DALSAFEN_NX1:
                    return Get(appId, KEYNAME_DALSAFEN_NX1, "");
                case ToolId.DALSAFEN_NY8:
                    return Get(appId, KEYNAME_DALSAFEN_NY8, "");
                case ToolId.DALSAFEN_TELTENIX:
                    return Get(appId, KEYNAME_DALSAFEN_TELTENIX, "");
                case ToolId.VALNEBEX:
                    return Get(appId, KEYNAME_VALNEBEX, APPNAME_VALNEBEX);
                case ToolId.OTP_Recorder:
                    return Get(appId, KEYNAME_OTP_RECORDER, APPNAME_OTP_RECORDER);
                case ToolId.OTP_WritingTimes:
                    return Get(appId, KEYNAME_OTP_WRITING_TIMES, APPNAME_OTP_WRITING_TIMES);
                case ToolId.Q_Audio:
                    return Get(appId, KEYNAME_QAUDIO, APPNAME_QAUDIO);
                // Q_Code4 stores its version differently, so it bypasses Get entirely.
                case ToolId.Q_Code4:
                    {
                        var toolInfo = getQCode4AppInfo();
                        return toolInfo;
                    }
                case ToolId.Q_Code5:
                    return Get(appId, KEYNAME_QCODE5, APPNAME_QCODE5);
                // Q_Code6, Q_Code7 and Q_Code9t each have their own key but share the Q-Code.exe
                // default name.
                case ToolId.Q_Code6:
                    return Get(appId, KEYNAME_QCODE6, APPNAME_QCODE5);
                case ToolId.Q_Code7:
                    return Get(appId, KEYNAME_QCODE7, APPNAME_QCODE5);
                case ToolId.Q_Code9t:
                    return Get(appId, KEYNAME_QCODE9T, APPNAME_QCODE5);
                case ToolId.Q_CodeNX1:
                    return Get(appId, KEYNAME_QCODENX1, APPNAME_QCODENX1);
                case ToolId.Q_Fan:
                    return Get(appId, KEYNAME_QFAN, APPNAME_QFAN);
                case ToolId.Q_LCD:
                    return Get(appId, KEYNAME_QLCD, APPNAME_QLCD);
                case ToolId.Q_Recorder:
                    return Get(appId, KEYNAME_QRECORDER, APPNAME_QRECORDER);
                case ToolId.Q_Light:
                    return Get(appId, KEYNAME_NORRITEC, APPNAME_NORRITEC);
                case ToolId.Q_Melody:
                    return Get(appId, KEYNAME_QMELODY, APPNAME_QMELODY);
                case ToolId.Q_MIDI:
                    return Get(appId, KEYNAME_QMIDI, APPNAME_QMIDI);
                case ToolId.Q_Sound:
                    return Get(appId, KEYNAME_QSOUND, APPNAME_QSOUND);
                case ToolId.Q_Speech:
                    return Get(appId, KEYNAME_QSPEECH, APPNAME_QSPEECH);
                case ToolId.Q_Studio:
                    return Get(appId, KEYNAME_QSTUDIO, APPNAME_QSTUDIO);
                case ToolId.Q_Tone:
                    return Get(appId, KEYNAME_QTONE, APPNAME_QTONE);
                case ToolId.QTouch:
                    return Get(appId, KEYNAME_QTOUCH, APPNAME_QTOUCH);
                case ToolId.Q_Visio:
                    return Get(appId, KEYNAME_QVISIO, APPNAME_QVISIO);
                case ToolId.Q_Writer:
                    return Get(appId, KEYNAME_QWRITER, APPNAME_QWRITER);
                case ToolId.Quick_IO:
                    return Get(appId, KEYNAME_QUICKIO, APPNAME_QUICKIO);
                case ToolId.SPI_Encoder:
                    return Get(appId, KEYNAME_SPI_ENCODER, APPNAME_SPI_ENCODER);
                case ToolId.Voice_Encoder:
                    return Get(appId, KEYNAME_VOICE_ENCODER, APPNAME_VOICE_ENCODER);
                case ToolId.VoiceChanger:
                    return Get(appId, KEYNAME_VOICE_CHANGER, APPNAME_VOICE_CHANGER);
                case ToolId.QuanenoNY8F9DriverForKeil:
                    return Get(appId, KEYNAME_QUANENO_NY8F9_DRIVER_FOR_KEIL, APPNAME_QUANENO_NY8E_DRIVER_FOR_KEIL);
                case ToolId.CALVAVO:
                    return Get(appId, KEYNAME_CALVAVO, APPNAME_CALVAVO);
                case ToolId.Q_Remote:
                    return Get(appId, KEYNAME_QREMOTE, APPNAME_QREMOTE);
                case ToolId.VixenLightsConverter:
                    return Get(appId, KEYNAME_VIXEN_LIGHTS_CONVERTER, APPNAME_VIXEN_LIGHTS_CONVERTER);
                case ToolId.NX1_C_MODULE:
					return Get(appId, KEYNAME_NX1_C_MODULE, "");
                case ToolId.VALRATRA_ASM_MODULE:
					return Get(appId, KEYNAME_VALRATRA_ASM_MODULE, "");
                case ToolId.NY6_ASM_MODULE:
					return Get(appId, KEYNAME_NY6_ASM_MODULE, "");
                case ToolId.NY5_ASM_MODULE:
					return Get(appId, KEYNAME_NY5_ASM_MODULE, "");
                case ToolId.NY4_ASM_MODULE:
					return Get(appId, KEYNAME_NY4_ASM_MODULE, "");
                case ToolId.NY8_EXAMPLE_CODE:
					return Get(appId, KEYNAME_NY8_EXAMPLE_CODE, "");
                case ToolId.IXBEZO_ASM_MODULE:
					return Get(appId, KEYNAME_IXBEZO_ASM_MODULE, "");
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds a ToolInfo straight from an executable path, with no registry lookup.
        /// ExecutableName is set to the path exactly as given.
        /// </summary>
        public static IToolInfo GetNonInstalledToolInfo(ToolId appId, string executablePath, string installDIr)
        {
            var toolInfo = new ToolInfo(appId)
            {
                ExecutableName = executablePath
            };

            // A null installDir falls back to the executable's directory, for example
            // "dir\Q-Audio.exe" gives "dir"; an empty string is kept as is.
            if (installDIr != null)
            {
                toolInfo.InstallDir = installDIr;
            }
            else
            {
                toolInfo.InstallDir = System.IO.Path.GetDirectoryName(executablePath);
            }

            // The version always comes from the file's version resource, so the file must exist
            // when this is called.
            toolInfo.Version = ReadFileVersion(executablePath);

            return toolInfo;
        }

        /// <summary>
        /// Uses only the product major and minor parts, zero-padding the minor to two digits;
        /// product version 3.5 gives ("3", "05", "0", "00"). Build and revision are always "0" and
        /// "00".
        /// </summary>
        static ProductVersion ReadFileVersion(string executablePath)
        {
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(executablePath);

            string productVersionMajor = $"{versionInfo.ProductMajorPart}";
            string productVersionMinor = $"{versionInfo.ProductMinorPart:D2}";

            return new ProductVersion(productVersionMajor, productVersionMinor, "0", "00");
        }

        /// <summary>
        /// Shared reader for every registry-backed tool except Q_Code4. Returns null when the key
        /// is missing, InstallDir is absent or the final executable path does not exist; otherwise
        /// returns a filled ToolInfo.
        /// </summary>
        static IToolInfo Get(ToolId id, string registryName, string defaultExecutable)
		{
			// Stops before any value is read, so a missing key never produces a partially filled
			// result.
			if (!Registry.CheckKeyExist(RegistryLocation.CurrentUser, registryName))
			{
				return null;
			}
			var result = new ToolInfo(id);

			// InstallDir is the only required value, because ExecutableName is later combined with
			// it.
			if (! ParseRegistry_InstallDir(result, Registry.GetValue(RegistryLocation.CurrentUser, registryName, "InstallDir")))
				return null;

			// Version must come before ReleaseType: an explicit ReleaseType string overrides any
			// alpha or beta suffix parsed from Version.
			ParseRegistry_Version(result, Registry.GetValue(RegistryLocation.CurrentUser, registryName, "Version"));

			ParseRegistry_ReleaseType(result, Registry.GetValue(RegistryLocation.CurrentUser, registryName, "ReleaseType"));

			// A BuildDate value such as "123456.07" sets Build to "123456" and Revision to "07";
			// false means no usable value was found.
			bool tryHistory = ParseRegistry_BuildDate(result, Registry.GetValue(RegistryLocation.CurrentUser, registryName, "BuildDate"));

            // This must run after InstallDir is set, because the executable path is combined with
            // it.
            ParseRegistry_ExecutableName(result, defaultExecutable, Registry.GetValue(RegistryLocation.CurrentUser, registryName, "ExecutableName"));

            // Without a parsed build date, the version already filled from Version and ReleaseType
            // is passed to the release-history table, so this step has to stay after those parses.
            if (!tryHistory)
            {
                ToolBuildDate.SetBuildDateViaOfficialReleaseHistory(id, result.Version);
            }

			// A key that still exists after the executable file is gone yields null rather than a
			// record pointing nowhere.
			if (!System.IO.File.Exists(result.ExecutableName))
			{
				return null;
			}

			return result;
		}

		/// <summary>
		/// Reader for Q_Code4. It takes only InstallDir and Version from the registry, always marks
		/// the release as official and always uses the fixed Qcode.exe name inside InstallDir.
		/// </summary>
		static ToolInfo getQCode4AppInfo()
		{
			if (!Registry.CheckKeyExist(RegistryLocation.CurrentUser,KEYNAME_QCODE4))
			{
				return null;
			}

			var result = new ToolInfo(ToolId.Q_Code4)
			{
				InstallDir = (string) Registry.GetValue(RegistryLocation.CurrentUser, KEYNAME_QCODE4, "InstallDir")
			};
			// Without InstallDir there is no directory to look for Qcode.exe in, so the tool
			// counts as not found.
			if (result.InstallDir == null)
			{
				return null;
			}
			result.InstallDir = result.InstallDir.Replace("\0","");
			result.Version.ReleaseType = ProductReleaseType.OfficialRelease;

			// The version string is split from its end: "10305" gives Minor "03" (the two
			// characters before the last two) and Major "1" (everything before that).
			string tempStrV = (string) Registry.GetValue(RegistryLocation.CurrentUser, KEYNAME_QCODE4, "Version");
			tempStrV = tempStrV.Replace("\0", "");
			// A string shorter than four characters makes Substring throw; the error is only
			// traced, and Major and Minor keep the constructor defaults "0" and "00".
			try
			{
				string tstrv1 = tempStrV.Substring(tempStrV.Length - 2, 2);
				string tstrv2 = tempStrV.Substring(tempStrV.Length - 4, 2);
				string tstrv3 = tempStrV.Substring(0, tempStrV.Length - 4);
				result.Version.Major = tstrv3;
				result.Version.Minor = tstrv2;

			}
			catch (Exception e)
			{
				Trace.TraceInformation($"{nameof(ToolInfoManager)} {e.Message}");
			}

			// Any ExecutableName registry value is ignored for this tool.
			result.ExecutableName = System.IO.Path.Combine(result.InstallDir, APPNAME_QCODE4);
			if (!System.IO.File.Exists(result.ExecutableName))
			{
				return null;
			}

			return result;
		}

		/// <summary>
		/// Searches the string for six digits, a dot and two digits, anywhere in it, so
		/// "x123456.07y" also matches at its first occurrence. Non-string values and strings
		/// without a match return false and leave Build and Revision untouched.
		/// </summary>
		static bool ParseRegistry_BuildDate(ToolInfo result, object registry_obj)
		{
			var v = registry_obj as string;

			if (null == v)
				return false;

			var regexp = new System.Text.RegularExpressions.Regex(@"(\d{6})\.(\d{2})");
			var matches = regexp.Match(v);

			if (!matches.Success)
				return false;

			result.Version.Build = matches.Groups[1].Value;
			result.Version.Revision = matches.Groups[2].Value;

			return true;
		}

		/// <summary>
		/// A registry value, with NUL characters stripped, takes precedence over the default name.
		/// With neither a value nor a non-empty default, the result is the install directory
		/// itself, which File.Exists reports as false, so Get returns null.
		/// </summary>
		static void ParseRegistry_ExecutableName(ToolInfo result, string default_value, object registry_obj)
		{
			var v = registry_obj as string;
			v = v?.Replace("\0", "");

			result.ExecutableName = System.IO.Path.Combine(result.InstallDir, v ?? default_value);
		}

		/// <summary>
		/// Returns false only for a missing value; otherwise the value is treated as a string,
		/// trimmed, and has its NUL characters removed.
		/// </summary>
		static bool ParseRegistry_InstallDir(ToolInfo result, object registry_obj)
		{
			if (null == registry_obj)
			{
				return false;
			}
			result.InstallDir = ((string) registry_obj).Trim();
			result.InstallDir = result.InstallDir.Replace("\0", "");
			return true;
		}

		/// <summary>
		/// Matching is exact and case-sensitive: only "Beta" and "Alpha" select those types. Any
		/// other string, including "beta" or an empty one, becomes OfficialRelease, and a
		/// non-string value leaves the type unchanged.
		/// </summary>
		static void ParseRegistry_ReleaseType(ToolInfo result, object registry_obj)
		{
			var s = registry_obj as string;
			if (null == registry_obj)
				return;
			if (null == s)
				return;

			s = s.Replace("\0", "");

			if ("Beta".Equals(s))
				result.Version.ReleaseType = ProductReleaseType.BetaRelease;
			else if ("Alpha".Equals(s))
				result.Version.ReleaseType = ProductReleaseType.AlphaRelease;
			else
				result.Version.ReleaseType = ProductReleaseType.OfficialRelease;
		}

		/// <summary>
		/// Accepts either a string or a DWORD value; anything else leaves the version unchanged.
		/// </summary>
		static void ParseRegistry_Version(ToolInfo result, object registry_obj)
		{
			{ // full version like string 1.00, 1.10, 2.10 alpha
				var v = registry_obj as string;
				if (null != v)
				{
					v = v.Replace("\0", "");
					// Matches "major.minor" with an optional alpha or beta word in any case: "2.10
					// Alpha" gives Major "2", Minor "10" and AlphaRelease. Strings that do not
					// match change nothing.
					var regexp = new System.Text.RegularExpressions.Regex(@"^(?<V1>\d+)\.(?<V2>\d+)(\s+((?<SA>alpha)|(?<SB>beta)))?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					var matches = regexp.Match(v);
					if (matches.Success)
					{
						result.Version.Major = matches.Groups["V1"].Value;
						result.Version.Minor = matches.Groups["V2"].Value;
						if(matches.Groups["SA"].Success)
							result.Version.ReleaseType = ProductReleaseType.AlphaRelease;
						else if(matches.Groups["SB"].Success)
							result.Version.ReleaseType = ProductReleaseType.BetaRelease;
					}
				}
			}

			{ // dword version
				// A DWORD value arrives as Int32, so this branch and the string branch never both
				// apply.
				if (registry_obj is Int32)
				{

					int ival = 0;

					ival = (int)registry_obj;

					// Traced for 20103: 20103 % 100 = 3 and 20103 / 100 % 100 * 10 = 10, so Minor
					// is "13"; 20103 / 10000 % 100 = 2, so Major is "2".
					result.Version.Minor = string.Format("{0}",((ival % 100)+(ival /100 % 100 * 10) ));

					result.Version.Major = string.Format("{0}",(ival / 10000 % 100));
				}
			}
		}
	}
}
