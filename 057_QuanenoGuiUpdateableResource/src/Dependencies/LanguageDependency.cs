/*
 * Three attached properties, the language file head, the file directory and the language, share
 * one change handler. That handler passes the element and all three current values to
 * WpfLanguageService.SetWindowLanguage. Changing any one of them re-reads all three, so nothing
 * loads until the file head is non-empty. After that, each change to the directory or the language
 * reloads. Exceptions in the handler are swallowed, so failures surface nowhere.
 */
using Quaneno.Gui.UpdateableResource.Enum;
using Quaneno.Gui.UpdateableResource.Service;
using System;
using System.Windows;

namespace Quaneno.Gui.UpdateableResource.Dependencies;

class LanguageDependency
{
    /// <summary>
    /// The metadata gives no default, so the file head starts as null, which the handler treats as
    /// "not configured".
    /// </summary>
    public static readonly DependencyProperty LanguageFileHeadProperty =
        DependencyProperty.RegisterAttached("LanguageFileHead", typeof(string), typeof(LanguageDependency),
            new FrameworkPropertyMetadata(LanguageChanged));

    public static string GetLanguageFileHead(DependencyObject d) => (string)d.GetValue(LanguageFileHeadProperty);

    public static void SetLanguageFileHead(DependencyObject d, string head) => d.SetValue(LanguageFileHeadProperty, head);

    public static readonly DependencyProperty LanguageFileDirProperty =
        DependencyProperty.RegisterAttached("LanguageFileDir", typeof(string), typeof(LanguageDependency),
            new FrameworkPropertyMetadata(LanguageChanged));

    public static string GetLanguageFileDir(DependencyObject d) => (string)d.GetValue(LanguageFileDirProperty);

    public static void SetLanguageFileDir(DependencyObject d, string head) => d.SetValue(LanguageFileDirProperty, head);

    /// <summary>
    /// Defaults to the enum's zero value. Setting it to that value alone changes nothing, so the
    /// handler does not run.
    /// </summary>
    public static readonly DependencyProperty LanguageProperty =
        DependencyProperty.RegisterAttached("Language", typeof(LanguageType), typeof(LanguageDependency),
            new FrameworkPropertyMetadata(LanguageChanged));

    public static LanguageType GetLanguage(DependencyObject d) => (LanguageType)d.GetValue(LanguageProperty);

    public static void SetLanguage(DependencyObject d, LanguageType language) => d.SetValue(LanguageProperty, language);

    private static void LanguageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        try
        {
            // Only FrameworkElement targets are handled; anything else is ignored without error.
            if (d is not FrameworkElement element)
            {
                return;
            }
            string fileHead = GetLanguageFileHead(element);
            // Works as a gate: with no file head, directory and language changes do nothing.
            if (string.IsNullOrEmpty(fileHead))
            {
                return;
            }
            // The directory may still be null here; it is passed on exactly as read.
            string fileDir = GetLanguageFileDir(element);
            LanguageType language = GetLanguage(element);
            // A new service is created for each change, so no state carries over between calls.
            var resource = new WpfLanguageService();
            resource.SetWindowLanguage(element, language, fileDir, fileHead);
        }
        catch (Exception ex)
        {
            // The exception is discarded without logging or rethrowing.
            _ = ex.Message;
        }
    }
}
