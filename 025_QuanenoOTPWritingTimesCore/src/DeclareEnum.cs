/*
 * Declares the labelled screen items, the selectable part types and the user permission bits.
 * ItemType and PartSelectionType carry default English text in Description attributes. That text
 * is used when the localized resources found through MessageFactory lack a member name.
 */
using System.ComponentModel;

namespace Quaneno.OTP_Writing_Times.Core
{
    public enum ItemType
    {
        [Description("Client:")]
        Client,
        [Description("Password:")]
        Password,
        [Description("Time Period From:")]
        TimeFrom,
        [Description("to:")]
        TimeTo,
        [Description("Application:")]
        ProductApplication,
        [Description("Please select a binary file:")]
        SelectBin,
        [Description("Save As:")]
        SaveAs,
        [Description("Able to write:")]
        AbleToWrite,
        [Description("Part Selection")]
        PartSelection,
    }

    public enum PartSelectionType
    {
        [Description("NX12P44A")]
        NX12P44A,
        [Description("NX12P44A (VR royalty paid)")]
        NX12P44A_VR_Royalty_Paid,
    }

    /// <summary>
    /// Permission bits of a user record (User.Permissions).
    /// </summary>
    [System.Flags]
    public enum Permission
    {
        /// <summary>
        /// The Flags attribute lets this bit be combined with others by bitwise OR.
        /// </summary>
        CREATE_USER = 4,
    }
}
