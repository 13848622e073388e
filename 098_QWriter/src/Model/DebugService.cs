/*
 * Reports whether qwriterdebug.txt in the current working directory contains nodowngrade in any
 * letter case.
 */
using System;
using System.IO;

namespace Q_Writer.Model;

internal static class DebugService
{
    private static readonly string UnlockFile = Path.Combine(Environment.CurrentDirectory, "qwriterdebug.txt");

    internal static bool NoDowngradeFirmware()
    {
        try
        {
            if (File.Exists(UnlockFile))
            {
                var sr = new StreamReader(UnlockFile);
                var cmd = sr.ReadToEnd();
                sr.Close();

                if (cmd.IndexOf("nodowngrade", StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }
        }
        catch (Exception)
        {
            // Any read failure, such as a locked file, counts as the switch being off.
            return false;
        }
        return false;
    }
}
