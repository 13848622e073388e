/*
 * Numbers the LED outputs: two markers below zero, Detect at zero, single LEDs 1 to 32, then
 * separate red, green and blue channels for LEDs 1 to 13. Each Description holds the readable
 * label for its value, so code that reads the attribute gets text such as "LED 5 Green" instead of
 * the member name.
 */
using System.ComponentModel;
using System.Windows.Media.Animation;

namespace Quaneno.QFan.Wpf.Service {
    public enum LEDNO {
        /// <summary>
        /// RX and None sit below zero so they can never clash with Detect or with any LED number.
        /// None carries an empty Description, so it has no visible label.
        /// </summary>
        [Description("RX")]RX = -2,
        [Description("")]None=-1,
        /// <summary>
        /// Detect takes 0, which lets every single LED keep an enum value equal to its own number,
        /// so LED7 is 7.
        /// </summary>
        [Description("Detect")]Detect=0,
        [Description("LED 1")]LED1=1,
        [Description("LED 2")]LED2=2,
        [Description("LED 3")]LED3=3,
        [Description("LED 4")]LED4=4,
        [Description("LED 5")]LED5=5,
        [Description("LED 6")]LED6=6,
        [Description("LED 7")]LED7=7,
        [Description("LED 8")]LED8=8,
        [Description("LED 9")]LED9=9,
        [Description("LED 10")]LED10=10,
        [Description("LED 11")]LED11=11,
        [Description("LED 12")]LED12=12,
        [Description("LED 13")]LED13=13,
        [Description("LED 14")]LED14=14,
        [Description("LED 15")]LED15=15,
        [Description("LED 16")]LED16=16,
        [Description("LED 17")]LED17=17,
        [Description("LED 18")]LED18=18,
        [Description("LED 19")]LED19=19,
        [Description("LED 20")]LED20=20,
        [Description("LED 21")]LED21=21,
        [Description("LED 22")]LED22=22,
        [Description("LED 23")]LED23=23,
        [Description("LED 24")]LED24=24,
        [Description("LED 25")]LED25=25,
        [Description("LED 26")]LED26=26,
        [Description("LED 27")]LED27=27,
        [Description("LED 28")]LED28=28,
        [Description("LED 29")]LED29=29,
        [Description("LED 30")]LED30=30,
        [Description("LED 31")]LED31=31,
        [Description("LED 32")]LED32=32,
        /// <summary>
        /// Colour channels begin at 33, right after LED32, with three values per LED in red, green,
        /// blue order. The red channel of LED n is 33 + 3 × (n − 1); for LED 13 that is 33 + 36 =
        /// 69, with green at 70 and blue at 71.
        /// </summary>
        [Description("LED 1 Red")]LED1_R=33,
        [Description("LED 1 Green")]LED1_G=34,
        [Description("LED 1 Blue")]LED1_B=35,
        [Description("LED 2 Red")]LED2_R=36,
        [Description("LED 2 Green")]LED2_G=37,
        [Description("LED 2 Blue")]LED2_B=38,
        [Description("LED 3 Red")]LED3_R=39,
        [Description("LED 3 Green")]LED3_G=40,
        [Description("LED 3 Blue")]LED3_B=41,
        [Description("LED 4 Red")]LED4_R=42,
        [Description("LED 4 Green")]LED4_G=43,
        [Description("LED 4 Blue")]LED4_B=44,
        [Description("LED 5 Red")]LED5_R=45,
        [Description("LED 5 Green")]LED5_G=46,
        [Description("LED 5 Blue")]LED5_B=47,
        [Description("LED 6 Red")]LED6_R=48,
        [Description("LED 6 Green")]LED6_G=49,
        [Description("LED 6 Blue")]LED6_B=50,
        [Description("LED 7 Red")]LED7_R=51,
        [Description("LED 7 Green")]LED7_G=52,
        [Description("LED 7 Blue")]LED7_B=53,
        [Description("LED 8 Red")]LED8_R=54,
        [Description("LED 8 Green")]LED8_G=55,
        [Description("LED 8 Blue")]LED8_B=56,
        [Description("LED 9 Red")]LED9_R=57,
        [Description("LED 9 Green")]LED9_G=58,
        [Description("LED 9 Blue")]LED9_B=59,
        [Description("LED 10 Red")]LED10_R=60,
        [Description("LED 10 Green")]LED10_G=61,
        [Description("LED 10 Blue")]LED10_B=62,
        [Description("LED 11 Red")]LED11_R=63,
        [Description("LED 11 Green")]LED11_G=64,
        [Description("LED 11 Blue")]LED11_B=65,
        [Description("LED 12 Red")]LED12_R=66,
        [Description("LED 12 Green")]LED12_G=67,
        [Description("LED 12 Blue")]LED12_B=68,
        [Description("LED 13 Red")]LED13_R=69,
        [Description("LED 13 Green")]LED13_G=70,
        /// <summary>
        /// LED13_B at 71 is the highest value. LEDs 14 to 32 have no colour channel members.
        /// </summary>
        [Description("LED 13 Blue")]LED13_B=71,
    }
}
