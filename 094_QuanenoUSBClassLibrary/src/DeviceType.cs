/*
 * Lists the writer, emulator and link hardware kinds. Most members carry a Description attribute
 * holding the display name, and a block of alias names follows that reuse their numbers. Because
 * aliases share values, Enum.GetValues yields duplicates, and ToString on a shared value may
 * return an alias name rather than the member that carries the Description.
 */
using System.ComponentModel;

namespace Quaneno.USBClassLibrary
{
    public enum DeviceType
    {
        /// <summary>
        /// UNKNOWN is -1, but default(DeviceType) is 0, which is FDB_WRITER, so an unset field
        /// reads as an FDB writer and not as unknown.
        /// </summary>
        UNKNOWN = -1,
        [Description("FDB_Writer")]
        FDB_WRITER = 0,
        [Description("Q-FDB_Writer")]
        QFDB_WRITER = 1,
        [Description("NY_Romter")]
        ROMTER = 2,
        [Description("OTP_Writer (Ver. B)")]
        OTP_WRITER = 3,
        [Description("OTP_Writer (Ver. C)")]
        OTP_WRITER_VERC = 4,
        [Description("Multi-OTP_Writer")]
        MULTI_OTP_WRITER = 5,
        [Description("Multi-OTP_Writer (HallMark)")]
        MULTI_OTP_WRITER_HALLMARK = 6,
        [Description("NY3L_Romter")]
        ROMTER_NY3L = 7,
        [Description("Emulator (Ver.A)")]
        NY_ICE = 8,
        [Description("Emulator (Ver.B)")]
        NY_ICE2 = 9,
        [Description("NY8_ICE Ver.A")]
        NY8_ICE = 10,
        [Description("NY8-OTP_Writer")]
        NY8_OTP_WRITER = 11,
        [Description("NY9U_ICE")]
        NY9U_ICE = 12,
        /// <summary>
        /// The display name differs from the member name here; the aliases NX_Programmer,
        /// NxProgrammer, NXP_PROGRAMMER and Programmer all resolve to this value, 13.
        /// </summary>
        [Description("NX_Programmer")]
        ICE_Man = 13,
        [Description("TELTENIX_ICE")]
        TELTENIX_ICE = 14,
        [Description("Q-Link Ver.A")]
        QLink = 15,
        [Description("NY8-OTP_Writer (Ver. B)")]
        NY8_OTP_WRITER_VERB = 16,
        /// <summary>
        /// Shown as Test_Writer even though the member name reads otherwise; LapisOtpWriter and
        /// Lapis_OTPWriter resolve to the same 17.
        /// </summary>
        [Description("Test_Writer")]
        LAPIS_OTP_WRITER = 17,
        [Description("Smart_Writer Ver.A")]
        SMART_WRITER_VERA = 18,
        [Description("NY_Romter (Ver. C)")]
        ROMTER_VERC = 19,
        [Description("Smart_Writer Ver.A (Old)")]
        SMART_WRITER_VERA_Old = 20,
        [Description("Q-Link Ver.B")]
        QLink_VERB = 21,
        [Description("MCU_Writer")]
        MCU_Writer = 22,
        [Description("TELTENIX_ICE Ver.B")]
        TELTENIX_ICE_VERB = 23,
        [Description("NY8_ICE Ver.B")]
        NY8_ICE_VERB = 24,
        [Description("NY-Link")]
        NY_Link = 25,
        /// <summary>
        /// EVCHIP, Express_Pro and NEXXTOR_ROMTERCB carry no Description attribute, so a lookup of
        /// the display name finds none for them.
        /// </summary>
        EVCHIP = 26,
        Express_Pro = 27,
        NEXXTOR_ROMTERCB = 28,
        /// <summary>
        /// The writers CALVAVO lists for in-system programming, by the way they are attached, and
        /// the NY8D286 programmer whose use CALVAVO locks.
        /// </summary>
        [Description("Quaneno Managed Device (Bluetooth)")]
        QuanenoManagedDevice_Bluetooth = 29,
        [Description("Quaneno Managed Device (USB)")]
        QuanenoManagedDevice_USB = 30,
        [Description("NY8D286")]
        NY8D286 = 31,

        // Names the tools use: each restates a member above and shares its value.
        Unknown = UNKNOWN,
        /// <summary>
        /// Each alias below is the same number as its target, so comparing against either name
        /// gives the same result.
        /// </summary>
        FDB = FDB_WRITER,
        FdbWriter = FDB_WRITER,
        FdbData_Writer = FDB_WRITER,
        QfdbWriter = QFDB_WRITER,
        QFDB_Writer = QFDB_WRITER,
        Romter = ROMTER,
        NY_TOTP = ROMTER,
        NEXXTOR_ROMTERB = ROMTER,
        OTP = OTP_WRITER,
        OtpWriter = OTP_WRITER,
        /// <summary>
        /// Ver. B is the plain OTP writer: both names are 3, matching the display name given to
        /// OTP_WRITER.
        /// </summary>
        OTP_WRITER_VERB = OTP_WRITER,
        OTPC = OTP_WRITER_VERC,
        OtpWriterC = OTP_WRITER_VERC,
        Multi_OTPWriter = MULTI_OTP_WRITER,
        MultiOtpWriter = MULTI_OTP_WRITER,
        NY3LRomter = ROMTER_NY3L,
        RomterNy3L = ROMTER_NY3L,
        NX_Programmer = ICE_Man,
        NxProgrammer = ICE_Man,
        NXP_PROGRAMMER = ICE_Man,
        Programmer = ICE_Man,
        NY8_OTPWriter = NY8_OTP_WRITER,
        Ny8OtpWriter = NY8_OTP_WRITER,
        NY8_OTP_WRITER_VERA = NY8_OTP_WRITER,
        QLINK = QLink,
        QLINK_DEVICE = QLink,
        NY8_OTPWriterVerB = NY8_OTP_WRITER_VERB,
        NY8OTPWriterB = NY8_OTP_WRITER_VERB,
        Ny8OtpWriterB = NY8_OTP_WRITER_VERB,
        /// <summary>
        /// Smart_WriterVerB resolves to NY8_OTP_WRITER_VERB, 16, not to any SMART_WRITER member.
        /// </summary>
        Smart_WriterVerB = NY8_OTP_WRITER_VERB,
        Lapis_OTPWriter = LAPIS_OTP_WRITER,
        LapisOtpWriter = LAPIS_OTP_WRITER,
        SmartWriter_VerA = SMART_WRITER_VERA,
        SmartWriterA = SMART_WRITER_VERA,
        /// <summary>
        /// Smart_WriterVerC and SMART_WRITERC both resolve to SMART_WRITER_VERA, 18.
        /// </summary>
        Smart_WriterVerC = SMART_WRITER_VERA,
        SMART_WRITERC = SMART_WRITER_VERA,
        NYRomterC = ROMTER_VERC,
        RomterC = ROMTER_VERC,
        NEXXTOR_ROMTER_C = ROMTER_VERC,
        QLINK_VerB = QLink_VERB,
        QLINK_DEVICE_VERB = QLink_VERB,
        QLinkB = QLink_VERB,
        /// <summary>
        /// OCD_DeviceVerB is the same value as QLink_VERB, 21.
        /// </summary>
        OCD_DeviceVerB = QLink_VERB,
        MCU_WRITER = MCU_Writer,
        McuWriter = MCU_Writer,
        NYLINK = NY_Link,
        NYLINK_DEVICE = NY_Link,
        NyLink = NY_Link,
        NYLink = NY_Link,
        NY_LinkOCD_Device = NY_Link,
    }
}
