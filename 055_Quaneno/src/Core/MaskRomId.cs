using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// ROM ID列挙型
    /// </summary>
    public enum MaskRomId
    {
        /// <summary>
        /// NY1A003A
        /// </summary>
        NY1A003A = 0x1000,
        /// <summary>
        /// NY1A103A
        /// </summary>
        NY1A103A = 0x1001,
        /// <summary>
        /// NY1B005A
        /// </summary>
        NY1B005A = 0x1002,
        /// <summary>
        /// NY1B105A
        /// </summary>
        NY1B105A = 0x1003,
        /// <summary>
        /// NY1B007A
        /// </summary>
        NY1B007A = 0x1004,
        /// <summary>
        /// NY1B107A
        /// </summary>
        NY1B107A = 0x1005,
        /// <summary>
        /// NY1B207A
        /// </summary>
        NY1B207A = 0x1006,
        /// <summary>
        /// NY1A003B
        /// </summary>
        NY1A003B = 0x1007,
        /// <summary>
        /// NY1A103B
        /// </summary>
        NY1A103B = 0x1008,
        /// <summary>
        /// NY1C007A
        /// </summary>
        NY1C007A = 0x1009,

        /// <summary>
        /// Each family digit after NY or NX maps to the top hex digit of its ID: NY2 is 0x2xxx, NY3
        /// is 0x3xxx, and so on, with NX at 0xA. Values are set explicitly, so reordering members
        /// is harmless, but changing a value changes the ID that any stored setting or comparison
        /// sees. Values must stay unique, or two names will share one number and converting the
        /// number back to a name gives only one of them.
        /// </summary>
        NY2A001A = 0x2000,
        /// <summary>
        /// The "1" suffixed variant is not numbered next to its base part. It takes the next free
        /// value in the family after 0x200A, so 0x200B. New parts should also take the next free
        /// value rather than reuse one.
        /// </summary>
        NY2A001A1 = 0x200B,
        NY2B001A = 0x2001,
        NY2B002A = 0x2002,
        NY2B004A = 0x2003,
        NY2B007A = 0x2004,
        NY2B001A1 = 0x200C,
        NY2B002A1 = 0x200D,
        NY2C001A = 0x2005,
        NY2C003A = 0x2006,
        NY2C005A = 0x2007,
        NY2C008A = 0x2008,
        NY2C010A = 0x2009,
        NY2D001A = 0x200A,
        /// <summary>
        /// NY3 A to D parts use 0x3000 to 0x301E here. The B, C, D and E revisions further down sit
        /// in the 0x31xx block.
        /// </summary>
        NY3A003A = 0x3000,
        NY3A006A = 0x3001,
        NY3A009A = 0x3002,
        NY3A012A = 0x3003,
        NY3B003A = 0x3004,
        NY3B007A = 0x3005,
        NY3B010A = 0x3006,
        NY3B014A = 0x3007,
        NY3C003A = 0x3008,
        NY3C005A = 0x3009,
        NY3C007A = 0x300A,
        NY3C010A = 0x300B,
        NY3C016A = 0x300C,
        NY3C021A = 0x300D,
        NY3C027A = 0x300E,
        NY3C035A = 0x300F,
        NY3C043A = 0x3010,
        NY3C054A = 0x3011,
        NY3C065A = 0x3012,
        NY3D005A = 0x3013,
        NY3D010A = 0x3014,
        NY3D016A = 0x3015,
        NY3D021A = 0x3016,
        NY3D032A = 0x3017,
        NY3D043A = 0x3018,
        NY3D054A = 0x3019,
        NY3D065A = 0x301A,
        NY3D076A = 0x301B,
        NY3D087A = 0x301C,
        NY3D100A = 0x301D,
        NY3D115A = 0x301E,
        /// <summary>
        /// The 0x31xx block is not in declaration order. Revisions were given numbers in sequence
        /// as they were added, and that numbering runs up to 0x314E.
        /// </summary>
        NY3A003C = 0x3100,
        NY3A006C = 0x3101,
        /// <summary>
        /// D and D1 revisions share the 0x31xx block with the B and C revisions. For example,
        /// NY3A003D is 0x3123 and NY3A003D1 is 0x314C.
        /// </summary>
        NY3A003D = 0x3123,
        NY3A006D = 0x3124,
        NY3A003D1 = 0x314C,
        NY3A006D1 = 0x314D,
        NY3A003B = 0x3102,
        NY3A006B = 0x3103,
        NY3A009B = 0x3104,
        NY3A012B = 0x3105,
        NY3A003E = 0x3125,
        NY3A006E = 0x3126,
        NY3A009E = 0x3127,
        NY3A012E = 0x3128,
        NY3A006E1 = 0x314E,
        NY3B003B = 0x3106,
        NY3B007B = 0x3107,
        NY3B010B = 0x3108,
        NY3B014B = 0x3109,
        NY3B017B = 0x310A,
        NY3B021B = 0x310B,
        NY3B003C = 0x3129,
        NY3B007C = 0x312A,
        NY3B010C = 0x312B,
        NY3B014C = 0x312C,
        NY3B017C = 0x312D,
        NY3B021C = 0x312E,
        NY3B003D = 0x3149,
        NY3B010D = 0x314B,
        NY3B014D = 0x314A,
        NY3B007D = 0x3147,
        NY3B016D = 0x3148,
        NY3B021D = 0x3146,
        NY3C003B = 0x310C,
        NY3C005B = 0x310D,
        NY3C007B = 0x310E,
        NY3C010B = 0x310F,
        NY3C016B = 0x3110,
        NY3C021B = 0x3111,
        NY3C027B = 0x3112,
        NY3C035B = 0x3113,
        NY3C043B = 0x3114,
        NY3C054B = 0x3115,
        NY3C065B = 0x3116,
        NY3C003C = 0x313E,
        NY3C005C = 0x313F,
        NY3C007C = 0x3133,
        NY3C010C = 0x3140,
        NY3C016C = 0x3134,
        NY3C021C = 0x312F,
        NY3C027C = 0x3135,
        NY3C035C = 0x3130,
        NY3C043C = 0x3136,
        NY3C054C = 0x3131,
        NY3C065C = 0x3137,
        NY3D005B = 0x3117,
        NY3D010B = 0x3118,
        NY3D016B = 0x3119,
        NY3D021B = 0x311A,
        NY3D032B = 0x311B,
        NY3D043B = 0x311C,
        NY3D054B = 0x311D,
        NY3D065B = 0x311E,
        NY3D076B = 0x311F,
        NY3D087B = 0x3120,
        NY3D100B = 0x3121,
        NY3D115B = 0x3122,
        NY3D005C = 0x3141,
        NY3D010C = 0x3138,
        NY3D016C = 0x3142,
        NY3D021C = 0x3139,
        NY3D032C = 0x3132,
        NY3D043C = 0x313A,
        NY3D054C = 0x3143,
        NY3D065C = 0x313B,
        NY3D076C = 0x3144,
        NY3D087C = 0x313C,
        NY3D100C = 0x3145,
        NY3D115C = 0x313D,
        /// <summary>
        /// The NY3L series has its own 0x32xx block, separate from the NY3 A to D parts.
        /// </summary>
        NY3L003A = 0x3200,
        NY3L006A = 0x3201,
        NY3L009A = 0x3202,
        NY3L012A = 0x3203,
        /// <summary>
        /// NY4A uses 0x4000 to 0x4007. The NY4P parts below fill 0x4008 to 0x400C in this same
        /// block.
        /// </summary>
        NY4A003A = 0x4000,
        NY4A005A = 0x4001,
        NY4A008A = 0x4002,
        NY4A011A = 0x4003,
        NY4A003B = 0x4004,
        NY4A005B = 0x4005,
        NY4A008B = 0x4006,
        NY4A011B = 0x4007,
        /// <summary>
        /// NY4B starts a separate 0x41xx block, and its B and C revisions continue in the same
        /// sequence up to 0x4122.
        /// </summary>
        NY4B003A = 0x4100,
        NY4B005A = 0x4101,
        NY4B008A = 0x4102,
        NY4B011A = 0x4103,
        NY4B018A = 0x4104,
        NY4B025A = 0x4105,
        NY4B035A = 0x4106,
        NY4B045A = 0x4107,
        NY4B055A = 0x4108,
        NY4B065A = 0x4109,
        NY4B075A = 0x410A,
        NY4B085A = 0x410B,
        NY4B095A = 0x410C,
        NY4B105A = 0x410D,
        NY4B003B = 0x410E,
        NY4B005B = 0x410F,
        NY4B008B = 0x4110,
        NY4B011B = 0x4111,
        NY4B018B = 0x4112,
        NY4B018C = 0x4113,
        NY4B025B = 0x4114,
        NY4B035B = 0x4115,
        NY4B038C = 0x4116,
        NY4B045B = 0x4117,
        NY4B055B = 0x4118,
        NY4B058C = 0x4119,
        NY4B065B = 0x411A,
        NY4B075B = 0x411B,
        NY4B085B = 0x411C,
        NY4B095B = 0x411D,
        NY4B105B = 0x411E,
        NY4B115B = 0x411F,
        NY4B125B = 0x4120,
        NY4B145B = 0x4121,
        NY4B165B = 0x4122,
        /// <summary>
        /// NY4P values sit inside the NY4A block, and their numeric order does not follow the part
        /// names. NY4P045C is 0x4008 and NY4P018C is 0x4009.
        /// </summary>
        NY4P018C = 0x4009,
        NY4P045C = 0x4008,
        NY4P065C = 0x400A,
        NY4P085C = 0x400C,
        NY4P105C = 0x400B,
        /// <summary>
        /// NY4Q uses 0x42xx. Its values are not in name order. NY4Q026A is 0x4206, after NY4Q342A
        /// at 0x4205.
        /// </summary>
        NY4Q020A = 0x4200,
        NY4Q026A = 0x4206,
        NY4Q040A = 0x4201,
        NY4Q046A = 0x4207,
        NY4Q060A = 0x4202,
        NY4Q080A = 0x4208,
        NY4Q092A = 0x4203,
        NY4Q160A = 0x4209,
        NY4Q172A = 0x4204,
        NY4Q342A = 0x4205,
        /// <summary>
        /// NY5 A, B, C and P parts share the single 0x50xx sequence. C revisions and P parts are
        /// mixed in as they were numbered, up to 0x5066.
        /// </summary>
        NY5A003A = 0x5000,
        NY5A005A = 0x5001,
        NY5A008A = 0x5002,
        NY5A011A = 0x5003,
        NY5A018A = 0x5004,
        NY5A025A = 0x5005,
        NY5A035A = 0x5006,
        NY5A045A = 0x5007,
        NY5A055A = 0x5008,
        NY5A065A = 0x5009,
        /// <summary>
        /// A B revision and its C revision are declared side by side but are far apart in value.
        /// For example, NY5A003B is 0x500A and NY5A003C is 0x5062.
        /// </summary>
        NY5A003B = 0x500A,
        NY5A003C = 0x5062,
        NY5A005B = 0x500B,
        NY5A005C = 0x5063,
        NY5A008B = 0x500C,
        NY5A008C = 0x5054,
        NY5A011B = 0x500D,
        NY5A011C = 0x5055,
        NY5A018B = 0x500E,
        NY5A018C = 0x5040,
        NY5A025B = 0x500F,
        NY5A025C = 0x5041,
        NY5A035B = 0x5010,
        NY5A035C = 0x5056,
        NY5A045B = 0x5011,
        NY5A045C = 0x5057,
        NY5A055B = 0x5012,
        NY5A055C = 0x5058,
        NY5A065B = 0x5013,
        NY5A065C = 0x5059,
        NY5A075C = 0x5064,
        NY5A085C = 0x5065,
        NY5B005A = 0x5014,
        NY5B008A = 0x5015,
        NY5B011A = 0x5016,
        NY5B018A = 0x5017,
        NY5B025A = 0x5018,
        NY5B035A = 0x5019,
        NY5B045A = 0x501A,
        NY5B055A = 0x501B,
        NY5B065A = 0x501C,
        NY5B075A = 0x501D,
        NY5B085A = 0x501E,
        NY5B005B = 0x501F,
        NY5B005C = 0x505A,
        NY5B008B = 0x5020,
        NY5B008C = 0x505B,
        NY5B011B = 0x5021,
        NY5B011C = 0x505C,
        NY5B018B = 0x5022,
        NY5B018C = 0x505D,
        NY5B025B = 0x5023,
        NY5B025C = 0x505E,
        NY5B035B = 0x5024,
        NY5B035C = 0x5042,
        NY5B045B = 0x5025,
        NY5B045C = 0x5043,
        NY5B046C = 0x5066,
        NY5B055B = 0x5026,
        NY5B055C = 0x505F,
        NY5B065B = 0x5027,
        NY5B065C = 0x5060,
        NY5B075B = 0x5028,
        NY5B075C = 0x504F,
        NY5B085B = 0x5029,
        NY5B085C = 0x5050,
        NY5B112C = 0x5061,
        NY5B132C = 0x5051,
        NY5B158C = 0x5052,
        NY5B185C = 0x5053,
        NY5C112B = 0x502A,
        NY5C112C = 0x503C,
        NY5C132B = 0x502B,
        NY5C132C = 0x503A,
        NY5C158B = 0x502C,
        NY5C158C = 0x502D,
        NY5C185B = 0x502E,
        NY5C185C = 0x502F,
        NY5C225B = 0x5030,
        NY5C225C = 0x503D,
        NY5C265B = 0x5031,
        NY5C265C = 0x503B,
        NY5C305B = 0x5032,
        NY5C305C = 0x5033,
        NY5C345B = 0x5034,
        NY5C345C = 0x5035,
        NY5C450B = 0x5036,
        NY5C520B = 0x5037,
        NY5C640B = 0x5038,
        NY5C720B = 0x5039,
        NY5P025J = 0x5044,
        NY5P055J = 0x5045,
        NY5P085J = 0x5046,
        NY5P185J = 0x504B,
        NY5P345J = 0x504C,
        NY5P520J = 0x504D,
        NY5P720J = 0x504E,
        NY5P1K0J = 0x503F,
        NY5P1K2J = 0x503E,
        NY5P025B = 0x5047,
        NY5P055B = 0x5048,
        NY5P085B = 0x5049,
        NY5P185B = 0x504A,
        /// <summary>
        /// NY5Q uses its own 0x51xx block, and its values are not in name order.
        /// </summary>
        NY5Q010A = 0x5110,
        NY5Q016A = 0x5111,
        NY5Q019A = 0x5101,
        NY5Q020A = 0x5100,
        NY5Q026A = 0x510A,
        NY5Q030A = 0x510B,
        NY5Q036A = 0x5112,
        NY5Q039A = 0x5107,
        NY5Q040A = 0x5102,
        NY5Q046A = 0x510C,
        NY5Q050A = 0x5103,
        NY5Q060A = 0x5104,
        NY5Q070A = 0x5113,
        NY5Q079A = 0x5116,
        NY5Q080A = 0x5105,
        NY5Q082A = 0x510D,
        NY5Q092A = 0x5106,
        NY5Q132A = 0x510E,
        NY5Q140A = 0x5114,
        NY5Q159A = 0x5117,
        NY5Q160A = 0x510F,
        NY5Q172A = 0x5108,
        NY5Q272A = 0x5115,
        NY5Q342A = 0x5109,
        /// <summary>
        /// This value is 0xFFFF (65535). It lies outside the 0x5xxx range, so its top hex digit is
        /// F, not the family digit 5.
        /// </summary>
        NY5D999A = 0xffff,
        /// <summary>
        /// NY6 uses a single run from 0x6000 to 0x6026.
        /// </summary>
        NY6A003A = 0x6000,
        NY6A005A = 0x6001,
        NY6A008A = 0x6002,
        NY6A011A = 0x6003,
        NY6A018A = 0x6004,
        NY6A025A = 0x6005,
        NY6A035A = 0x6006,
        NY6A045A = 0x6007,
        NY6A055A = 0x6008,
        NY6A065A = 0x6009,
        NY6B005A = 0x600A,
        NY6B008A = 0x600B,
        NY6B011A = 0x600C,
        NY6B018A = 0x600D,
        NY6B025A = 0x600E,
        NY6B035A = 0x600F,
        NY6B045A = 0x6010,
        NY6B055A = 0x6011,
        NY6B065A = 0x6012,
        NY6B075A = 0x6013,
        NY6B085A = 0x6014,
        NY6C112A = 0x6015,
        NY6C132A = 0x6016,
        NY6C158A = 0x6017,
        NY6C185A = 0x6018,
        NY6C225A = 0x6019,
        NY6C265A = 0x601A,
        NY6C305A = 0x601B,
        NY6C345A = 0x601C,
        NY6C450A = 0x601D,
        NY6C520A = 0x601E,
        NY6C640A = 0x601F,
        NY6C720A = 0x6020,
        NY6P025A = 0x6021,
        NY6P025J = 0x6022,
        NY6P055J = 0x6023,
        NY6P085J = 0x6024,
        NY6P185J = 0x6025,
        NY6P345J = 0x6026,
        /// <summary>
        /// VALRATRA uses a single run from 0x7000 to 0x7025.
        /// </summary>
        NY7A004A = 0x7000,
        NY7A007A = 0x7001,
        NY7A010A = 0x7002,
        NY7A016A = 0x7003,
        NY7A021A = 0x7004,
        NY7A032A = 0x7005,
        NY7A043A = 0x7006,
        NY7A054A = 0x7007,
        NY7A065A = 0x7008,
        NY7B007A = 0x7009,
        NY7B010A = 0x700A,
        NY7B016A = 0x700B,
        NY7B021A = 0x700C,
        NY7B032A = 0x700D,
        NY7B043A = 0x700E,
        NY7B054A = 0x700F,
        NY7B065A = 0x7010,
        NY7B076A = 0x7011,
        NY7B087A = 0x7012,
        NY7C010A = 0x7013,
        NY7C016A = 0x7014,
        NY7C021A = 0x7015,
        NY7C032A = 0x7016,
        NY7C043A = 0x7017,
        NY7C054A = 0x7018,
        NY7C065A = 0x7019,
        NY7C076A = 0x701A,
        NY7C087A = 0x701B,
        NY7C110A = 0x701C,
        NY7C130A = 0x701D,
        NY7C150A = 0x701E,
        NY7C170A = 0x701F,
        NY7C220A = 0x7020,
        NY7C260A = 0x7021,
        NY7C305A = 0x7022,
        NY7C345A = 0x7023,
        NY7C450A = 0x7024,
        NY7C520A = 0x7025,
        /// <summary>
        /// NY8 A, B, E, M and F parts share the 0x80xx sequence up to 0x8038. Declaration follows
        /// name order, not value order.
        /// </summary>
        NY8A050D = 0x8017,
        NY8A050E = 0x8021,
        NY8A050E1 = 0x8035,
        NY8A051A = 0x8000,
        NY8A051B = 0x8004,
        NY8A051C = 0x8006,
        NY8A051D = 0x800d,
        NY8A051E = 0x8013,
        NY8A051F = 0x8014,
        NY8A051G = 0x801a,
        NY8A051H = 0x8025,
        NY8A051H1 = 0x802d,
        NY8A051J = 0x802e,
        NY8A051K = 0x802f,
        NY8A051L = 0x8030,
        NY8A052E = 0x802a,
        NY8A053A = 0x8001,
        NY8A053B = 0x8005,
        NY8A053D = 0x800e,
        NY8A053E = 0x8015,
        NY8A054A = 0x800f,
        NY8A054D = 0x8011,
        NY8A054E = 0x801e,
        NY8A054E1 = 0x8033,
        NY8A056A = 0x8002,
        NY8AE51D = 0x8019,
        NY8AE51F = 0x8007,
        NY8B060D = 0x801f,
        NY8B060E = 0x8024,
        NY8B060F = 0x8038,
        NY8B061D = 0x801c,
        NY8B061E = 0x800c,
        NY8B061F = 0x8036,
        NY8B062A = 0x8016,
        NY8B062B = 0x8018,
        NY8B062D = 0x8012,
        NY8B062E = 0x8003,
        NY8B062F = 0x8029,
        NY8B062F1 = 0x8031,
        NY8B071A = 0x8009,
        NY8B072A = 0x800a,
        NY8BE62D = 0x8020,
        NY8BE64A = 0x8027,
        NY8BM61D = 0x802b,
        NY8BM62D = 0x801d,
        NY8BM72A = 0x801b,
        NY8BM84A = 0x802c,
        /// <summary>
        /// The NY8F parts with digit suffixes are numbered within the 0x80xx NY8 run.
        /// </summary>
        NY8F1241 = 0x8037,
        NY8F2241 = 0x8034,
        NY8F2481 = 0x8032,
        /// <summary>
        /// The NY8T parts use 0x81xx.
        /// </summary>
        NY8TM52D = 0x8100,
        NY8TM53D = 0x8104,
        NY8TE64A = 0x8101,
        NY8TM64A = 0x8103,
        /// <summary>
        /// The NY8LP and TELTENIX parts use 0x83xx, and their values are not in name order.
        /// </summary>
        NY8LP05A = 0x8300,
        NY8LP05B = 0x8308,
        NY8LP08A = 0x8304,
        NY8LP10A = 0x8301,
        NY8LP10B = 0x8307,
        NY8LP11A = 0x8306,
        TELTENIX020A = 0x8302,
        TELTENIX030A = 0x8303,
        TELTENIX050A = 0x8305,
        /// <summary>
        /// The 0x82xx block holds only these two parts.
        /// </summary>
        NY8E9003 = 0x8200,
        NY8F9003A = 0x8201,
        /// <summary>
        /// NY9 is split into blocks: 0x90xx for NY9U A and NY9T, 0x91xx for NY9U B and NY9US, and
        /// 0x93xx for NY9UP.
        /// </summary>
        NY9UP01A = 0x9300,
        NY9UP02A = 0x9302,
        NY9UP08A = 0x9301,
        NY9U032A = 0x9000,
        NY9U064A = 0x9001,
        NY9U032B = 0x9100,
        NY9U064B = 0x9101,
        NY9US01A = 0x9102,
        NY9T001A = 0x9010,
        NY9T004A = 0x9011,
        NY9T008A = 0x9012,
        NY9T016A = 0x9013,
        NY9T004B = 0x9014,
        NY9TS02A = 0x9015,
        /// <summary>
        /// NX parts all use 0xA0xx in one sequence, from 0xA000 to 0xA02E. Their values are not in
        /// name order.
        /// </summary>
        NX11M22A = 0xA009,
        NX11M23A = 0xA00A,
        NX11M24A = 0xA00B,
        NX11M24B = 0xA001,
        NX11M25A = 0xA00C,
        NX11S21A = 0xA019,
        NX11S22A = 0xA01A,
        NX11P21A = 0xA005,
        NX11P22A = 0xA000,
        NX12M52A = 0xA010,
        NX12M53A = 0xA011,
        NX12M54A = 0xA012,
        NX12M55A = 0xA013,
        NX12P44A = 0xA006,
        NX12P46A = 0xA003,
        NX12P54A = 0xA007,
        NX12P64A = 0xA008,
        NX12P88A = 0xA004,
        NX13M52A = 0xA014,
        NX13M53A = 0xA015,
        NX13M54A = 0xA016,
        NX13M55A = 0xA017,
        NX13P34A = 0xA00F,
        NX13P44A = 0xA00D,
        NX13P64A = 0xA00E,
        /// <summary>
        /// The NX FS and FM parts continue the same 0xA0xx sequence. Lower-case hex digits, as in
        /// 0xA02a, are the same numbers as upper case.
        /// </summary>
        NX11FS2HA = 0xA02E,
        NX11FS20A = 0xA024,
        NX11FS21A = 0xA01D,
        NX11FS22B = 0xA027,
        NX11FS23A = 0xA01F,
        NX12FS51A = 0xA01B,
        NX13FS51A = 0xA01C,
        NX12FS61A = 0xA028,
        NX13FS61A = 0xA029,
        NX12FM52A = 0xA020,
        NX12FM54A = 0xA021,
        NX13FM52A = 0xA022,
        NX13FM54A = 0xA023,
        NX12FM62A = 0xA02a,
        NX12FM64A = 0xA02b,
        NX13FM62A = 0xA02c,
        NX13FM64A = 0xA02d,
        /// <summary>
        /// This is the only member with a Description attribute. Its value is -1, so it cannot
        /// clash with any part ID, since all of those are positive.
        /// </summary>
        [Description("N/A")]
        UNKNOWN = -1,
        NY7CA_TGP = 0x7026,
        NY7CA_TGK = 0x7027,
        NY7CA_TGL = 0x7028,
        NY7CA_TGO = 0x7029,
        NY7CA_TGQ = 0x702a,
        NY7CA_TGY = 0x702b,
        NY7CA_TGS = 0x702c,
        NY7CA_TGW = 0x702d,
        NY8BM63D = 0x8008
    }
}
