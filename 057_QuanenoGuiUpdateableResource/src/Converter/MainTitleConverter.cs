/*
 * Builds a window title from a multi-binding. The first value is the application title, with a
 * default text when it is not a string. The second is a project path, and an optional third value
 * marks unsaved changes with a trailing asterisk. Errors, such as fewer than two values, give an
 * empty title.
 */
using Quaneno.Gui.UpdateableResource.Model;
using System;
using System.Windows.Data;

namespace Quaneno.Gui.UpdateableResource.Converter
{
    internal class MainTitleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                bool isModified = false;
                string appTitle = values[0] as string ?? "Updateable Resources";
                string projectPath = values[1] as string;

                if (string.IsNullOrEmpty(appTitle))
                    return string.Empty;

                // With no project path, the modified flag is never read.
                if (string.IsNullOrEmpty(projectPath))
                    return appTitle;

                if (values.Length == 3)
                {
                    try
                    {
                        // A third value that is not a bool leaves the title unmarked instead of
                        // failing.
                        isModified = (bool)values[2];
                    }
                    catch (Exception ex)
                    {
                        string msg = ex.Message;
                    }
                }

                return isModified ? $"{appTitle} - {projectPath}*" : $"{appTitle} - {projectPath}";
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                return string.Empty;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
