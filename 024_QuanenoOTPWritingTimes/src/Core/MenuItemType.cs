/*
 * Names the menu items and buttons, each paired with display text through DescriptionAttribute.
 * Where that text is used as WPF header content, an underscore marks the next letter as the access
 * key. Several members share the same text, such as "_OK", "_Cancel" and "_Delete", so the text
 * never identifies a single member.
 */
using System.ComponentModel;

namespace Quaneno.OTP_Writing_Times.Core;

public enum MenuItemType
{
    [Description("_File")]
    File,

    [Description("Change Password")]
    ChangePassword,

    [Description("_Exit")]
    Exit,

    [Description("_Help")]
    Help,

    [Description("Language")]
    Language,

    [Description("_History")]
    History,

    [Description("Check for Updates...")]
    Updates,

    [Description("_About OTP_Writing-Times")]
    About,

    /// <summary>
    /// The language choices show their names in their own language and script, whatever culture is
    /// active.
    /// </summary>
    [Description("English")]
    English,

    [Description("繁體中文")]
    TraditionalChinese,

    [Description("简体中文")]
    SimplifiedChinese,

    /// <summary>
    /// Submit is the type SetWriteTime_SubmitCommand passes to its base.
    /// </summary>
    [Description("Submit")]
    Submit,

    [Description("Select Bin")]
    SelectBin,

    [Description("Save As")]
    SaveAs,

    [Description("Query")]
    Query,

    [Description("Export .cvs file")]
    ExportCvsFile,

    [Description("Reload")]
    Reload,

    [Description("_Login")]
    Login,

    /// <summary>
    /// LoginCancel and the other cancel members all show "_Cancel", so each dialog needs its own
    /// member to bind the right action.
    /// </summary>
    [Description("_Cancel")]
    LoginCancel,

    [Description("_OK")]
    LoginChangePasswordConfirm,

    [Description("_Cancel")]
    LoginChangePasswordCancel,

    [Description("_OK")]
    MenuChangePasswordConfirm,

    [Description("_Cancel")]
    MenuChangePasswordCancel,

    [Description("_Delete")]
    QueryRemove,

    [Description("Detail _List")]
    Detail,

    /// <summary>
    /// Confirm shows "OK" with no underscore, so it has no access key, unlike the "_OK" members.
    /// </summary>
    [Description("OK")]
    Confirm,

    [Description("Edit Client")]
    AccountEditClient,

    [Description("Edit Password")]
    AccountEditPassword,

    [Description("View Client")]
    AccountViewClient,

    [Description("_Delete")]
    AccountRemove,

    [Description("Add Client")]
    AccountAddClient,

    [Description("_OK")]
    AccountAddClientConfirm,

    [Description("_Cancel")]
    AccountAddClientCancel,

    [Description("_OK")]
    AccountEditClientConfirm,

    [Description("_Cancel")]
    AccountEditClientCancel,

    [Description("_OK")]
    AccountViewClientConfirm,

    [Description("_OK")]
    AccountEditPasswordConfirm,

    [Description("_Cancel")]
    AccountEditPasswordCancel,
}
