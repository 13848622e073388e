namespace Quaneno.USBClassLibrary.Properties {

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.USBClassLibrary.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up the table of known flash parts (XML).
        /// </summary>
        internal static string flash {
            get {
                return ResourceManager.GetString("flash", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up the MessageCode texts (XML) of one culture.
        /// </summary>
        internal static string Quaneno_USBClassLibrary_MessageCode_Message_en_US {
            get {
                return ResourceManager.GetString("Quaneno_USBClassLibrary_MessageCode_Message_en_US", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up the MessageCode texts (XML) of one culture.
        /// </summary>
        internal static string Quaneno_USBClassLibrary_MessageCode_Message_zh_CN {
            get {
                return ResourceManager.GetString("Quaneno_USBClassLibrary_MessageCode_Message_zh_CN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up the MessageCode texts (XML) of one culture.
        /// </summary>
        internal static string Quaneno_USBClassLibrary_MessageCode_Message_zh_TW {
            get {
                return ResourceManager.GetString("Quaneno_USBClassLibrary_MessageCode_Message_zh_TW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICEFirmwareII {
            get {
                object obj = ResourceManager.GetObject("ICEFirmwareII", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICEFirmwareIII {
            get {
                object obj = ResourceManager.GetObject("ICEFirmwareIII", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICEFirmwareNY9UB {
            get {
                object obj = ResourceManager.GetObject("ICEFirmwareNY9UB", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICEFirmware_V3 {
            get {
                object obj = ResourceManager.GetObject("ICEFirmware_V3", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8 {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8A050D {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8A050D", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8A050E {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8A050E", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8A051H {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8A051H", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8A051H1 {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8A051H1", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8A051K {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8A051K", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8A051L {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8A051L", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8A052E {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8A052E", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8A053ABD {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8A053ABD", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8A053E {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8A053E", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8A054E {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8A054E", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8A054E1 {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8A054E1", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8AE51F {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8AE51F", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8B060D {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8B060D", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8B062E {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8B062E", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8B062F1 {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8B062F1", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY8_STABLE {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY8_STABLE", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY9UP01A {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY9UP01A", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY9UP02A {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY9UP02A", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY9UP08A {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY9UP08A", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_FPGA_NY9UP64A {
            get {
                object obj = ResourceManager.GetObject("ICE_FPGA_NY9UP64A", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_VERB_FPGA_NY8A050E {
            get {
                object obj = ResourceManager.GetObject("ICE_VERB_FPGA_NY8A050E", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_VERB_FPGA_NY8A051H1 {
            get {
                object obj = ResourceManager.GetObject("ICE_VERB_FPGA_NY8A051H1", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_VERB_FPGA_NY8A051J {
            get {
                object obj = ResourceManager.GetObject("ICE_VERB_FPGA_NY8A051J", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_VERB_FPGA_NY8A051K {
            get {
                object obj = ResourceManager.GetObject("ICE_VERB_FPGA_NY8A051K", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_VERB_FPGA_NY8A051L {
            get {
                object obj = ResourceManager.GetObject("ICE_VERB_FPGA_NY8A051L", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_VERB_FPGA_NY8A053E {
            get {
                object obj = ResourceManager.GetObject("ICE_VERB_FPGA_NY8A053E", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_VERB_FPGA_NY8A054E1 {
            get {
                object obj = ResourceManager.GetObject("ICE_VERB_FPGA_NY8A054E1", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ICE_VERB_FPGA_NY8B062F1 {
            get {
                object obj = ResourceManager.GetObject("ICE_VERB_FPGA_NY8B062F1", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] NY3L_firmware {
            get {
                object obj = ResourceManager.GetObject("NY3L_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] NY3L_fpga {
            get {
                object obj = ResourceManager.GetObject("NY3L_fpga", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] NY8_ICE_VerB_Firmware {
            get {
                object obj = ResourceManager.GetObject("NY8_ICE_VerB_Firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] NYLink_Firmware {
            get {
                object obj = ResourceManager.GetObject("NYLink_Firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] NYLink_NY8_16Bit_Firmware {
            get {
                object obj = ResourceManager.GetObject("NYLink_NY8_16Bit_Firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] NY_Link_VerB_NY8F9_Firmware {
            get {
                object obj = ResourceManager.GetObject("NY_Link_VerB_NY8F9_Firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] QLINK_Firmware {
            get {
                object obj = ResourceManager.GetObject("QLINK_Firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] QLINK_VerB_Firmware {
            get {
                object obj = ResourceManager.GetObject("QLINK_VerB_Firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] QLink_VerB_NY8_16Bit_Firmware {
            get {
                object obj = ResourceManager.GetObject("QLink_VerB_NY8_16Bit_Firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] Q_Link_VerB_NY8F9_Firmware {
            get {
                object obj = ResourceManager.GetObject("Q_Link_VerB_NY8F9_Firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] Romter_c_firmware {
            get {
                object obj = ResourceManager.GetObject("Romter_c_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] Romter_firmware {
            get {
                object obj = ResourceManager.GetObject("Romter_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] TELTENIX_ICE_Firmware {
            get {
                object obj = ResourceManager.GetObject("TELTENIX_ICE_Firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] TELTENIX_ICE_VERB_Firmware {
            get {
                object obj = ResourceManager.GetObject("TELTENIX_ICE_VERB_Firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] fdb_writer_firmware {
            get {
                object obj = ResourceManager.GetObject("fdb_writer_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] mcu_writer_a_firmware {
            get {
                object obj = ResourceManager.GetObject("mcu_writer_a_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] multi_otp_writer_firmware {
            get {
                object obj = ResourceManager.GetObject("multi_otp_writer_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] multi_otp_writer_fpga {
            get {
                object obj = ResourceManager.GetObject("multi_otp_writer_fpga", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ny8_otp_writer_b_firmware {
            get {
                object obj = ResourceManager.GetObject("ny8_otp_writer_b_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ny8_otp_writer_b_mtp_firmware {
            get {
                object obj = ResourceManager.GetObject("ny8_otp_writer_b_mtp_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ny8_otp_writer_b_ny8a054e_firmware {
            get {
                object obj = ResourceManager.GetObject("ny8_otp_writer_b_ny8a054e_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ny8_otp_writer_b_ny8b16bit_firmware {
            get {
                object obj = ResourceManager.GetObject("ny8_otp_writer_b_ny8b16bit_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ny8_otp_writer_b_ny8bm72a_firmware {
            get {
                object obj = ResourceManager.GetObject("ny8_otp_writer_b_ny8bm72a_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ny8_otp_writer_b_ny8v2_firmware {
            get {
                object obj = ResourceManager.GetObject("ny8_otp_writer_b_ny8v2_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ny8_otp_writer_b_ny9u_firmware {
            get {
                object obj = ResourceManager.GetObject("ny8_otp_writer_b_ny9u_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ny8_otp_writer_firmware {
            get {
                object obj = ResourceManager.GetObject("ny8_otp_writer_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ny8_otp_writer_updatecode1 {
            get {
                object obj = ResourceManager.GetObject("ny8_otp_writer_updatecode1", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] ny8_otp_writer_updatecode2 {
            get {
                object obj = ResourceManager.GetObject("ny8_otp_writer_updatecode2", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] otp_writer_c_firmware {
            get {
                object obj = ResourceManager.GetObject("otp_writer_c_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] otp_writer_c_fpga_mcu {
            get {
                object obj = ResourceManager.GetObject("otp_writer_c_fpga_mcu", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] otp_writer_c_fpga_speech {
            get {
                object obj = ResourceManager.GetObject("otp_writer_c_fpga_speech", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] otp_writer_firmware {
            get {
                object obj = ResourceManager.GetObject("otp_writer_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] otp_writer_fpga {
            get {
                object obj = ResourceManager.GetObject("otp_writer_fpga", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] qfdb_writer_firmware {
            get {
                object obj = ResourceManager.GetObject("qfdb_writer_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] smart_writer_a_firmware {
            get {
                object obj = ResourceManager.GetObject("smart_writer_a_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a firmware image; null when the resource is not shipped.
        /// </summary>
        internal static byte[] smart_writer_a_old_firmware {
            get {
                object obj = ResourceManager.GetObject("smart_writer_a_old_firmware", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
