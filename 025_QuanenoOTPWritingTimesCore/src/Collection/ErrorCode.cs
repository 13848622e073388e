/*
 * Lists every user-facing message code with its default English text in a Description attribute.
 * MessageCollection walks these members and uses each member name as the key into the localized
 * resource text. When a culture has no entry for a member, it falls back to that member's
 * description.
 */
using System.ComponentModel;

namespace Quaneno.OTP_Writing_Times.Core.Collection
{
    public enum ErrorCode
    {
        [Description("Connection Error. Please check if network is connected.")]
        E0000,
        [Description("Invalid client or password. Please try again!")]
        E0001,
        [Description("To Date is earlier than From Date! Please re-select the date.")]
        E0002,
        /// <summary>
        /// The description carries a {0} placeholder for the path, which must be filled in before
        /// the text is shown.
        /// </summary>
        [Description("Create to the path \"{0}\" is denied. Insufficient user permissions.")]
        E0003,
        [Description("Can't read .bin file. Please check if:\n1) .bin file contains OTP code.\n2) bin file is Quaneno .bin file.")]
        E0004,
        [Description("Can't write to encoded file.  Please check if: \n1)the file to be written is locked.\n2)the file is not an original bin.\n3)filename contains illegal character.")]
        E0005,
        /// <summary>
        /// The range is written into the text itself, so changing the allowed range means editing
        /// this description and the translated resources as well.
        /// </summary>
        [Description("Writing Times out of range: 1 ~ 1048575(0xFFFFF).")]
        E0006,
        [Description("The .bin file does not exist!")]
        E0007,
        [Description("Please specify a .bin file to save!")]
        E0008,
        [Description("The length of filename is limited to 40 characters!")]
        E0009,
        [Description("You are using an old version of OTP_Writing-Times which is no longer supported. Some features may not work correctly. Please upgrade to newer versions.")]
        E000A,
        [Description("No application. Please input application.")]
        E000B,
        [Description("The length of application is limited to 256 characters!")]
        E000C,
        /// <summary>
        /// The {0} placeholder stands for the disallowed characters and needs formatting before
        /// display.
        /// </summary>
        [Description("Application must not contain any of the following characters: {0}.")]
        E000D,
        [Description("AutoUpdate is not installed.")]
        E000E,
        [Description("New password does not match the confirm new password.")]
        E000F,
        [Description("Current password is incorrect.")]
        E0010,
        [Description("Password does not match the confirm password.")]
        E0011,
        [Description("The length of password is limited to 40 characters!")]
        E0012,
        [Description("The length of client is limited to 40 characters!")]
        E0013,
        [Description("The length of remark is limited to 256 characters!")]
        E0014,
        [Description("Client already exist. Please change client name.")]
        E0015,
        [Description("Are you sure you want to permanently delete this record?")]
        W0000,
        [Description("The folder already contains the file! Would you like to replace the existing file?")]
        W0001,
        [Description("Are you sure you want to permanently delete this client?")]
        W0002,
        [Description("Success.")]
        I0000,
        [Description("Record is deleted!")]
        I0001,
        [Description("The record is logged into Cloud Data Center.")]
        I0002,
        [Description("Client is deleted!")]
        I0003,
        [Description("Client successfully created.")]
        I0004,
        [Description("Client successfully updated")]
        I0005,
        [Description("Password successfully updated.")]
        I0006,
    }
}
