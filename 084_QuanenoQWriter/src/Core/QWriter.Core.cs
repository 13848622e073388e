/*
 * Declares writer models and FDB voltage choices as enums. Each DeviceEnum member is tied to the
 * USB library's DeviceType by DeviceEnumAttribute, and most members also list chip families
 * through Supports attributes. FdbVoltageEnum members carry Description text.
 */
using System.ComponentModel;
using Quaneno.QWriter.Core;
using System.Windows;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.QWriter.Core.Factory;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    /// <summary>
    /// Numbers are implicit: Unknown is -1, so FDB_WRITER is 0, QFDB_WRITER is 1, and so on up to
    /// NYLINK_DEVICE at 16. Inserting a member mid-list renumbers every later one.
    /// </summary>
    public enum DeviceEnum
    {
        /// <summary>
        /// 初始值
        /// </summary>
        [DeviceEnumAttribute(DeviceType = DeviceType.Unknown)]
        Unknown = -1,

        /// <summary>
        /// FDB_WRITER, QFDB_WRITER, ROMTER and ROMTER_VERC carry no Supports attribute, so they
        /// list no chip family.
        /// </summary>
        [DeviceEnumAttribute(DeviceType = DeviceType.FDB_WRITER)]
        FDB_WRITER,

        [DeviceEnumAttribute(DeviceType = DeviceType.QFDB_WRITER)]
        QFDB_WRITER,

        [DeviceEnumAttribute(DeviceType = DeviceType.ROMTER)]
        ROMTER,

        /// <summary>
        /// All five families listed here also appear on OTP_WRITER_VERC.
        /// </summary>
        [DeviceEnumAttribute(DeviceType = DeviceType.OTP_WRITER_VERB)]
        [Supports(Family = ChipFamily.NY8)]
        [Supports(Family = ChipFamily.NY3P)]
        [Supports(Family = ChipFamily.NY3)]
        [Supports(Family = ChipFamily.NY3L)]
        [Supports(Family = ChipFamily.NY3L2)]
        OTP_WRITER_VERB,

        /// <summary>
        /// CheckOtpConfigCard tests for this model. It lists fifteen families, among them NYLink,
        /// whose writing-times bins the SPI download actions reject.
        /// </summary>
        [DeviceEnumAttribute(DeviceType = DeviceType.OTP_WRITER_VERC)]
        [Supports(Family = ChipFamily.NY8)]
        [Supports(Family = ChipFamily.NY3P)]
        [Supports(Family = ChipFamily.NY3)]
        [Supports(Family = ChipFamily.NS15)]
        [Supports(Family = ChipFamily.NS8)]
        [Supports(Family = ChipFamily.NY3L)]
        [Supports(Family = ChipFamily.NY3L2)]
        [Supports(Family = ChipFamily.NQx2x80xx)]
        [Supports(Family = ChipFamily.NYCore_E2)]
        [Supports(Family = ChipFamily.NY9)]
        [Supports(Family = ChipFamily.NY9F)]
        [Supports(Family = ChipFamily.NY92)]
        [Supports(Family = ChipFamily.NYBM_B92)]
        [Supports(Family = ChipFamily.NYCore_WP)]
        [Supports(Family = ChipFamily.NYLink)]
        OTP_WRITER_VERC,

        [DeviceEnumAttribute(DeviceType = DeviceType.NY8_OTP_WRITER_VERA)]
        [Supports(Family = ChipFamily.NY9)]
        NY8_OTP_WRITER_VERA,

        /// <summary>
        /// This model adds NY9P and NY92 to the single NY9 family listed on NY8_OTP_WRITER_VERA.
        /// </summary>
        [DeviceEnumAttribute(DeviceType = DeviceType.NY8_OTP_WRITER_VERB)]
        [Supports(Family = ChipFamily.NY9)]
        [Supports(Family = ChipFamily.NY9P)]
        [Supports(Family = ChipFamily.NY92)]
        NY8_OTP_WRITER_VERB,

        /// <summary>
        /// Lists ten families. It lacks NQx2x80xx, NY9, NY9F, NY92 and NYLink, which
        /// OTP_WRITER_VERC carries.
        /// </summary>
        [DeviceEnumAttribute(DeviceType = DeviceType.MULTI_OTP_WRITER)]
        [Supports(Family = ChipFamily.NY8)]
        [Supports(Family = ChipFamily.NY3P)]
        [Supports(Family = ChipFamily.NY3)]
        [Supports(Family = ChipFamily.NS15)]
        [Supports(Family = ChipFamily.NS8)]
        [Supports(Family = ChipFamily.NY3L)]
        [Supports(Family = ChipFamily.NY3L2)]
        [Supports(Family = ChipFamily.NYCore_E2)]
        [Supports(Family = ChipFamily.NYBM_B92)]
        [Supports(Family = ChipFamily.NYCore_WP)]
        MULTI_OTP_WRITER,

        [DeviceEnumAttribute(DeviceType = DeviceType.ROMTER_NY3L)]
        [Supports(Family = ChipFamily.NYMIX3X)]
        ROMTER_NY3L,

        /// <summary>
        /// This is one of three members listing NYLink, along with OTP_WRITER_VERC and
        /// SMART_WRITER_VERA. It and SMART_WRITER_VERA are the only ones listing NYLink_WP.
        /// </summary>
        [DeviceEnumAttribute(DeviceType = DeviceType.NX_Programmer)]
        [Supports(Family = ChipFamily.NYCore_WP)]
        [Supports(Family = ChipFamily.NYLink_WP)]
        [Supports(Family = ChipFamily.NYLink)]
        NX_Programmer,

        [DeviceEnumAttribute(DeviceType = DeviceType.LAPIS_OTP_WRITER)]
        [Supports(Family = ChipFamily.NY3)]
        [Supports(Family = ChipFamily.NS15)]
        [Supports(Family = ChipFamily.NS8)]
        [Supports(Family = ChipFamily.NY3L)]
        [Supports(Family = ChipFamily.NY3L2)]
        [Supports(Family = ChipFamily.NQx2x80xx)]
        LAPIS_OTP_WRITER,

        /// <summary>
        /// Lists seventeen families, the most of any member, and is the only one listing NYBM_S40
        /// or NYBT_LE.
        /// </summary>
        [DeviceEnumAttribute(DeviceType = DeviceType.SMART_WRITER_VERA)]
        [Supports(Family = ChipFamily.NY8)]
        [Supports(Family = ChipFamily.NY3P)]
        [Supports(Family = ChipFamily.NY3)]
        [Supports(Family = ChipFamily.NS15)]
        [Supports(Family = ChipFamily.NS8)]
        [Supports(Family = ChipFamily.NY3L)]
        [Supports(Family = ChipFamily.NYBM_S40)]
        [Supports(Family = ChipFamily.NY3L2)]
        [Supports(Family = ChipFamily.NYBT_LE)]
        [Supports(Family = ChipFamily.NQx2x80xx)]
        [Supports(Family = ChipFamily.NYCore_E2)]
        [Supports(Family = ChipFamily.NY9F)]
        [Supports(Family = ChipFamily.NY92)]
        [Supports(Family = ChipFamily.NYBM_B92)]
        [Supports(Family = ChipFamily.NYCore_WP)]
        [Supports(Family = ChipFamily.NYLink_WP)]
        [Supports(Family = ChipFamily.NYLink)]
        SMART_WRITER_VERA,

        [DeviceEnumAttribute(DeviceType = DeviceType.ROMTER_VERC)]
        ROMTER_VERC,

        /// <summary>
        /// Some member names differ from their DeviceType names, such as QLINK_DEVICE to QLink and
        /// NYLINK_DEVICE to NyLink. The attribute, not the name, links the two.
        /// </summary>
        [DeviceEnumAttribute(DeviceType = DeviceType.QLink)]
        [Supports(Family = ChipFamily.NY9)]
        QLINK_DEVICE,

        /// <summary>
        /// 仅附带VerB
        /// </summary>
        [DeviceEnumAttribute(DeviceType = DeviceType.QLink_VERB)]
        [Supports(Family = ChipFamily.NY9)]
        [Supports(Family = ChipFamily.NY9P)]
        QLINK_DEVICE_VERB,


        [DeviceEnumAttribute(DeviceType = DeviceType.MCU_WRITER)]
        [Supports(Family = ChipFamily.NY9)]
        [Supports(Family = ChipFamily.NY9P)]
        [Supports(Family = ChipFamily.NY9F)]
        MCU_WRITER,

        [DeviceEnumAttribute(DeviceType = DeviceType.NyLink)]
        [Supports(Family = ChipFamily.NY9)]
        [Supports(Family = ChipFamily.NY9P)]
        NYLINK_DEVICE,
    }

    /// <summary>
    /// None is -1; the rest number from 0 in declaration order. So V45 is 0, V30 is 1, V33 is 2 and
    /// V50 is 3, and a name's digits are not its value.
    /// </summary>
    public enum FdbVoltageEnum
    {
        /// <summary>
        /// No voltage chosen.
        /// </summary>
        None = -1,

        /// <summary>
        /// Each Description string equals its member name.
        /// </summary>
        [Description("V45")]
        V45,

        [Description("V30")]
        V30,

        [Description("V33")]
        V33,

        [Description("V50")]
        V50,
    }
}
