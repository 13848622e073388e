/*
 * Holds the FPGA switch for the process. The instance is created on first access to Instance and
 * reads the saved app-data settings. Only when none exist does it check the .cfg file beside the
 * executable, and if that enables FPGA it saves new settings with FPGA generation on, so later
 * runs read the saved value.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Quaneno.Security;

namespace Quaneno.Assembly.UI
{
	internal class DebugMode
	{
		public bool EnableFpga { get; set; }

		private DebugMode()
		{
			// Settings saved in app data win. ZENNONIX.cfg next to the executable is read only when
			// no saved settings exist.
			ConfigModel configModel = ConfigModel.LoadFromAppData();

			if (configModel == null)
			{
                var moduleDir = Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                var cfgPath = Path.Combine(moduleDir, "ZENNONIX.cfg");

				// Multiline lets ^ match at every line start, so any line beginning with
				// enable_fpga turns the flag on.
				if (File.Exists(cfgPath) && Regex.IsMatch(File.ReadAllText(cfgPath), "^enable_fpga", RegexOptions.Multiline))
					EnableFpga = true;

                if (EnableFpga && configModel == null)
				{
					configModel = new ConfigModel();                    
					configModel.GenerateFpga = true;
					ConfigModel.SaveToAppData(configModel);
				}
			}
			else
			{
				EnableFpga = configModel.GenerateFpga;
			}
		}

		private static DebugMode instance;

		public static DebugMode Instance
		{
            get
            {
	            if (instance == null)
	            {
		            instance = new DebugMode();
	            }
	            return instance;
            }
		}

		public bool IsEnableFpga()
		{
			return this.EnableFpga;
		}
	}
}
