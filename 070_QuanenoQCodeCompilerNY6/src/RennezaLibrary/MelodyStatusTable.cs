/*
 * Builds lookup tables that pair state labels with fixed index ranges, so that strings from a
 * per-state array can be grouped into sixteen slices of sixteen indices each. Init creates the
 * entries for one of three label sets. SetMode then switches state entries on or off by their
 * position and either keeps or discards every range entry. Start parses each range key back into a
 * state number and an index range, copies the matching strings into that entry, and FindIsExist
 * afterwards collects the keys of in-use range entries whose names contain a given text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;


namespace Quaneno.QCode.Compiler.NY6.RennezaLibrary
{ 
     /// <summary>
     /// All its state lives in the two public dictionaries, which every method reads or changes, so
     /// each call acts on whatever earlier calls left there; the four label arrays are read only by
     /// Init to build keys.
     /// </summary>
     class MelodyStatusTable
    {

        /// <summary>
        /// State entries keyed by the labels of the chosen set, including the leading RET label;
        /// each Init mode adds 256 keys here, and SetMode sets their isUse flag by enumeration
        /// position.
        /// </summary>
        public Dictionary<string, MelodyMarkTable> MELODYSTATEPTR = new Dictionary<string, MelodyMarkTable>();
        public Dictionary<string, MelodyMarkTable> MELODYMARKPTR = new Dictionary<string, MelodyMarkTable>();

        /// <summary>
        /// Sixteen range labels covering indices 0 to 255 in steps of sixteen; Start reads the two
        /// numbers after the P back as inclusive bounds, so the text must keep the form P, low,
        /// underscore, high.
        /// </summary>
        private string[] MARKLABEL = new String[] { "P0_15", "P16_31", "P32_47", "P48_63", 
                                                           "P64_79", "P80_95", "P96_111", "P112_127", 
                                                           "P128_143", "P144_159", "P160_175", "P176_191",
                                                           "P192_207", "P208_223", "P224_239", "P240_255" };
        /// <summary>
        /// Label set for Init mode 2: a RET label followed by STATE000 to STATE254, 256 labels in
        /// all; this mode builds no range entries from it.
        /// </summary>
        private string[] STATELABELWAVEMARK =new String[] {"@@WAVEMARK_RET","@@_WAVEMARK_STATE000","@@_WAVEMARK_STATE001","@@_WAVEMARK_STATE002","@@_WAVEMARK_STATE003","@@_WAVEMARK_STATE004","@@_WAVEMARK_STATE005","@@_WAVEMARK_STATE006","@@_WAVEMARK_STATE007","@@_WAVEMARK_STATE008","@@_WAVEMARK_STATE009","@@_WAVEMARK_STATE010","@@_WAVEMARK_STATE011","@@_WAVEMARK_STATE012","@@_WAVEMARK_STATE013","@@_WAVEMARK_STATE014","@@_WAVEMARK_STATE015","@@_WAVEMARK_STATE016","@@_WAVEMARK_STATE017","@@_WAVEMARK_STATE018","@@_WAVEMARK_STATE019","@@_WAVEMARK_STATE020","@@_WAVEMARK_STATE021","@@_WAVEMARK_STATE022","@@_WAVEMARK_STATE023","@@_WAVEMARK_STATE024","@@_WAVEMARK_STATE025","@@_WAVEMARK_STATE026","@@_WAVEMARK_STATE027","@@_WAVEMARK_STATE028","@@_WAVEMARK_STATE029","@@_WAVEMARK_STATE030","@@_WAVEMARK_STATE031","@@_WAVEMARK_STATE032","@@_WAVEMARK_STATE033","@@_WAVEMARK_STATE034","@@_WAVEMARK_STATE035","@@_WAVEMARK_STATE036","@@_WAVEMARK_STATE037","@@_WAVEMARK_STATE038","@@_WAVEMARK_STATE039","@@_WAVEMARK_STATE040","@@_WAVEMARK_STATE041","@@_WAVEMARK_STATE042","@@_WAVEMARK_STATE043","@@_WAVEMARK_STATE044","@@_WAVEMARK_STATE045","@@_WAVEMARK_STATE046","@@_WAVEMARK_STATE047","@@_WAVEMARK_STATE048","@@_WAVEMARK_STATE049","@@_WAVEMARK_STATE050","@@_WAVEMARK_STATE051","@@_WAVEMARK_STATE052","@@_WAVEMARK_STATE053","@@_WAVEMARK_STATE054","@@_WAVEMARK_STATE055","@@_WAVEMARK_STATE056","@@_WAVEMARK_STATE057","@@_WAVEMARK_STATE058","@@_WAVEMARK_STATE059","@@_WAVEMARK_STATE060","@@_WAVEMARK_STATE061","@@_WAVEMARK_STATE062","@@_WAVEMARK_STATE063","@@_WAVEMARK_STATE064","@@_WAVEMARK_STATE065","@@_WAVEMARK_STATE066","@@_WAVEMARK_STATE067","@@_WAVEMARK_STATE068","@@_WAVEMARK_STATE069","@@_WAVEMARK_STATE070","@@_WAVEMARK_STATE071","@@_WAVEMARK_STATE072","@@_WAVEMARK_STATE073","@@_WAVEMARK_STATE074","@@_WAVEMARK_STATE075","@@_WAVEMARK_STATE076","@@_WAVEMARK_STATE077","@@_WAVEMARK_STATE078","@@_WAVEMARK_STATE079","@@_WAVEMARK_STATE080","@@_WAVEMARK_STATE081","@@_WAVEMARK_STATE082","@@_WAVEMARK_STATE083","@@_WAVEMARK_STATE084","@@_WAVEMARK_STATE085","@@_WAVEMARK_STATE086","@@_WAVEMARK_STATE087","@@_WAVEMARK_STATE088","@@_WAVEMARK_STATE089","@@_WAVEMARK_STATE090","@@_WAVEMARK_STATE091","@@_WAVEMARK_STATE092","@@_WAVEMARK_STATE093","@@_WAVEMARK_STATE094","@@_WAVEMARK_STATE095","@@_WAVEMARK_STATE096","@@_WAVEMARK_STATE097","@@_WAVEMARK_STATE098","@@_WAVEMARK_STATE099","@@_WAVEMARK_STATE100","@@_WAVEMARK_STATE101","@@_WAVEMARK_STATE102","@@_WAVEMARK_STATE103","@@_WAVEMARK_STATE104","@@_WAVEMARK_STATE105","@@_WAVEMARK_STATE106","@@_WAVEMARK_STATE107","@@_WAVEMARK_STATE108","@@_WAVEMARK_STATE109","@@_WAVEMARK_STATE110","@@_WAVEMARK_STATE111","@@_WAVEMARK_STATE112","@@_WAVEMARK_STATE113","@@_WAVEMARK_STATE114","@@_WAVEMARK_STATE115","@@_WAVEMARK_STATE116","@@_WAVEMARK_STATE117","@@_WAVEMARK_STATE118","@@_WAVEMARK_STATE119","@@_WAVEMARK_STATE120","@@_WAVEMARK_STATE121","@@_WAVEMARK_STATE122","@@_WAVEMARK_STATE123","@@_WAVEMARK_STATE124","@@_WAVEMARK_STATE125","@@_WAVEMARK_STATE126","@@_WAVEMARK_STATE127","@@_WAVEMARK_STATE128","@@_WAVEMARK_STATE129","@@_WAVEMARK_STATE130","@@_WAVEMARK_STATE131","@@_WAVEMARK_STATE132","@@_WAVEMARK_STATE133","@@_WAVEMARK_STATE134","@@_WAVEMARK_STATE135","@@_WAVEMARK_STATE136","@@_WAVEMARK_STATE137","@@_WAVEMARK_STATE138","@@_WAVEMARK_STATE139","@@_WAVEMARK_STATE140","@@_WAVEMARK_STATE141","@@_WAVEMARK_STATE142","@@_WAVEMARK_STATE143","@@_WAVEMARK_STATE144","@@_WAVEMARK_STATE145","@@_WAVEMARK_STATE146","@@_WAVEMARK_STATE147","@@_WAVEMARK_STATE148","@@_WAVEMARK_STATE149","@@_WAVEMARK_STATE150","@@_WAVEMARK_STATE151","@@_WAVEMARK_STATE152","@@_WAVEMARK_STATE153","@@_WAVEMARK_STATE154","@@_WAVEMARK_STATE155","@@_WAVEMARK_STATE156","@@_WAVEMARK_STATE157","@@_WAVEMARK_STATE158","@@_WAVEMARK_STATE159","@@_WAVEMARK_STATE160","@@_WAVEMARK_STATE161","@@_WAVEMARK_STATE162","@@_WAVEMARK_STATE163","@@_WAVEMARK_STATE164","@@_WAVEMARK_STATE165","@@_WAVEMARK_STATE166","@@_WAVEMARK_STATE167","@@_WAVEMARK_STATE168","@@_WAVEMARK_STATE169","@@_WAVEMARK_STATE170","@@_WAVEMARK_STATE171","@@_WAVEMARK_STATE172","@@_WAVEMARK_STATE173","@@_WAVEMARK_STATE174","@@_WAVEMARK_STATE175","@@_WAVEMARK_STATE176","@@_WAVEMARK_STATE177","@@_WAVEMARK_STATE178","@@_WAVEMARK_STATE179","@@_WAVEMARK_STATE180","@@_WAVEMARK_STATE181","@@_WAVEMARK_STATE182","@@_WAVEMARK_STATE183","@@_WAVEMARK_STATE184","@@_WAVEMARK_STATE185","@@_WAVEMARK_STATE186","@@_WAVEMARK_STATE187","@@_WAVEMARK_STATE188","@@_WAVEMARK_STATE189","@@_WAVEMARK_STATE190","@@_WAVEMARK_STATE191","@@_WAVEMARK_STATE192","@@_WAVEMARK_STATE193","@@_WAVEMARK_STATE194","@@_WAVEMARK_STATE195","@@_WAVEMARK_STATE196","@@_WAVEMARK_STATE197","@@_WAVEMARK_STATE198","@@_WAVEMARK_STATE199","@@_WAVEMARK_STATE200","@@_WAVEMARK_STATE201","@@_WAVEMARK_STATE202","@@_WAVEMARK_STATE203","@@_WAVEMARK_STATE204","@@_WAVEMARK_STATE205","@@_WAVEMARK_STATE206","@@_WAVEMARK_STATE207","@@_WAVEMARK_STATE208","@@_WAVEMARK_STATE209","@@_WAVEMARK_STATE210","@@_WAVEMARK_STATE211","@@_WAVEMARK_STATE212","@@_WAVEMARK_STATE213","@@_WAVEMARK_STATE214","@@_WAVEMARK_STATE215","@@_WAVEMARK_STATE216","@@_WAVEMARK_STATE217","@@_WAVEMARK_STATE218","@@_WAVEMARK_STATE219","@@_WAVEMARK_STATE220","@@_WAVEMARK_STATE221","@@_WAVEMARK_STATE222","@@_WAVEMARK_STATE223","@@_WAVEMARK_STATE224","@@_WAVEMARK_STATE225","@@_WAVEMARK_STATE226","@@_WAVEMARK_STATE227","@@_WAVEMARK_STATE228","@@_WAVEMARK_STATE229","@@_WAVEMARK_STATE230","@@_WAVEMARK_STATE231","@@_WAVEMARK_STATE232","@@_WAVEMARK_STATE233","@@_WAVEMARK_STATE234","@@_WAVEMARK_STATE235","@@_WAVEMARK_STATE236","@@_WAVEMARK_STATE237","@@_WAVEMARK_STATE238","@@_WAVEMARK_STATE239","@@_WAVEMARK_STATE240","@@_WAVEMARK_STATE241","@@_WAVEMARK_STATE242","@@_WAVEMARK_STATE243","@@_WAVEMARK_STATE244","@@_WAVEMARK_STATE245","@@_WAVEMARK_STATE246","@@_WAVEMARK_STATE247","@@_WAVEMARK_STATE248","@@_WAVEMARK_STATE249","@@_WAVEMARK_STATE250","@@_WAVEMARK_STATE251","@@_WAVEMARK_STATE252","@@_WAVEMARK_STATE253","@@_WAVEMARK_STATE254"};
        /// <summary>
        /// Label set for Init mode 3; unlike the other two sets these have no underscore after @@,
        /// but they still contain _STATE, which Start needs in order to locate the state number.
        /// </summary>
        private string[] STATELABELACTIONMARK =new String[]{"@@ACTIONMARK_RET","@@ACTION_STATE000","@@ACTION_STATE001","@@ACTION_STATE002","@@ACTION_STATE003","@@ACTION_STATE004","@@ACTION_STATE005","@@ACTION_STATE006","@@ACTION_STATE007","@@ACTION_STATE008","@@ACTION_STATE009","@@ACTION_STATE010","@@ACTION_STATE011","@@ACTION_STATE012","@@ACTION_STATE013","@@ACTION_STATE014","@@ACTION_STATE015","@@ACTION_STATE016","@@ACTION_STATE017","@@ACTION_STATE018","@@ACTION_STATE019","@@ACTION_STATE020","@@ACTION_STATE021","@@ACTION_STATE022","@@ACTION_STATE023","@@ACTION_STATE024","@@ACTION_STATE025","@@ACTION_STATE026","@@ACTION_STATE027","@@ACTION_STATE028","@@ACTION_STATE029","@@ACTION_STATE030","@@ACTION_STATE031","@@ACTION_STATE032","@@ACTION_STATE033","@@ACTION_STATE034","@@ACTION_STATE035","@@ACTION_STATE036","@@ACTION_STATE037","@@ACTION_STATE038","@@ACTION_STATE039","@@ACTION_STATE040","@@ACTION_STATE041","@@ACTION_STATE042","@@ACTION_STATE043","@@ACTION_STATE044","@@ACTION_STATE045","@@ACTION_STATE046","@@ACTION_STATE047","@@ACTION_STATE048","@@ACTION_STATE049","@@ACTION_STATE050","@@ACTION_STATE051","@@ACTION_STATE052","@@ACTION_STATE053","@@ACTION_STATE054","@@ACTION_STATE055","@@ACTION_STATE056","@@ACTION_STATE057","@@ACTION_STATE058","@@ACTION_STATE059","@@ACTION_STATE060","@@ACTION_STATE061","@@ACTION_STATE062","@@ACTION_STATE063","@@ACTION_STATE064","@@ACTION_STATE065","@@ACTION_STATE066","@@ACTION_STATE067","@@ACTION_STATE068","@@ACTION_STATE069","@@ACTION_STATE070","@@ACTION_STATE071","@@ACTION_STATE072","@@ACTION_STATE073","@@ACTION_STATE074","@@ACTION_STATE075","@@ACTION_STATE076","@@ACTION_STATE077","@@ACTION_STATE078","@@ACTION_STATE079","@@ACTION_STATE080","@@ACTION_STATE081","@@ACTION_STATE082","@@ACTION_STATE083","@@ACTION_STATE084","@@ACTION_STATE085","@@ACTION_STATE086","@@ACTION_STATE087","@@ACTION_STATE088","@@ACTION_STATE089","@@ACTION_STATE090","@@ACTION_STATE091","@@ACTION_STATE092","@@ACTION_STATE093","@@ACTION_STATE094","@@ACTION_STATE095","@@ACTION_STATE096","@@ACTION_STATE097","@@ACTION_STATE098","@@ACTION_STATE099","@@ACTION_STATE100","@@ACTION_STATE101","@@ACTION_STATE102","@@ACTION_STATE103","@@ACTION_STATE104","@@ACTION_STATE105","@@ACTION_STATE106","@@ACTION_STATE107","@@ACTION_STATE108","@@ACTION_STATE109","@@ACTION_STATE110","@@ACTION_STATE111","@@ACTION_STATE112","@@ACTION_STATE113","@@ACTION_STATE114","@@ACTION_STATE115","@@ACTION_STATE116","@@ACTION_STATE117","@@ACTION_STATE118","@@ACTION_STATE119","@@ACTION_STATE120","@@ACTION_STATE121","@@ACTION_STATE122","@@ACTION_STATE123","@@ACTION_STATE124","@@ACTION_STATE125","@@ACTION_STATE126","@@ACTION_STATE127","@@ACTION_STATE128","@@ACTION_STATE129","@@ACTION_STATE130","@@ACTION_STATE131","@@ACTION_STATE132","@@ACTION_STATE133","@@ACTION_STATE134","@@ACTION_STATE135","@@ACTION_STATE136","@@ACTION_STATE137","@@ACTION_STATE138","@@ACTION_STATE139","@@ACTION_STATE140","@@ACTION_STATE141","@@ACTION_STATE142","@@ACTION_STATE143","@@ACTION_STATE144","@@ACTION_STATE145","@@ACTION_STATE146","@@ACTION_STATE147","@@ACTION_STATE148","@@ACTION_STATE149","@@ACTION_STATE150","@@ACTION_STATE151","@@ACTION_STATE152","@@ACTION_STATE153","@@ACTION_STATE154","@@ACTION_STATE155","@@ACTION_STATE156","@@ACTION_STATE157","@@ACTION_STATE158","@@ACTION_STATE159","@@ACTION_STATE160","@@ACTION_STATE161","@@ACTION_STATE162","@@ACTION_STATE163","@@ACTION_STATE164","@@ACTION_STATE165","@@ACTION_STATE166","@@ACTION_STATE167","@@ACTION_STATE168","@@ACTION_STATE169","@@ACTION_STATE170","@@ACTION_STATE171","@@ACTION_STATE172","@@ACTION_STATE173","@@ACTION_STATE174","@@ACTION_STATE175","@@ACTION_STATE176","@@ACTION_STATE177","@@ACTION_STATE178","@@ACTION_STATE179","@@ACTION_STATE180","@@ACTION_STATE181","@@ACTION_STATE182","@@ACTION_STATE183","@@ACTION_STATE184","@@ACTION_STATE185","@@ACTION_STATE186","@@ACTION_STATE187","@@ACTION_STATE188","@@ACTION_STATE189","@@ACTION_STATE190","@@ACTION_STATE191","@@ACTION_STATE192","@@ACTION_STATE193","@@ACTION_STATE194","@@ACTION_STATE195","@@ACTION_STATE196","@@ACTION_STATE197","@@ACTION_STATE198","@@ACTION_STATE199","@@ACTION_STATE200","@@ACTION_STATE201","@@ACTION_STATE202","@@ACTION_STATE203","@@ACTION_STATE204","@@ACTION_STATE205","@@ACTION_STATE206","@@ACTION_STATE207","@@ACTION_STATE208","@@ACTION_STATE209","@@ACTION_STATE210","@@ACTION_STATE211","@@ACTION_STATE212","@@ACTION_STATE213","@@ACTION_STATE214","@@ACTION_STATE215","@@ACTION_STATE216","@@ACTION_STATE217","@@ACTION_STATE218","@@ACTION_STATE219","@@ACTION_STATE220","@@ACTION_STATE221","@@ACTION_STATE222","@@ACTION_STATE223","@@ACTION_STATE224","@@ACTION_STATE225","@@ACTION_STATE226","@@ACTION_STATE227","@@ACTION_STATE228","@@ACTION_STATE229","@@ACTION_STATE230","@@ACTION_STATE231","@@ACTION_STATE232","@@ACTION_STATE233","@@ACTION_STATE234","@@ACTION_STATE235","@@ACTION_STATE236","@@ACTION_STATE237","@@ACTION_STATE238","@@ACTION_STATE239","@@ACTION_STATE240","@@ACTION_STATE241","@@ACTION_STATE242","@@ACTION_STATE243","@@ACTION_STATE244","@@ACTION_STATE245","@@ACTION_STATE246","@@ACTION_STATE247","@@ACTION_STATE248","@@ACTION_STATE249","@@ACTION_STATE250","@@ACTION_STATE251","@@ACTION_STATE252","@@ACTION_STATE253","@@ACTION_STATE254"};

        /// <summary>
        /// Label set for Init mode 1: a RET label, then STATE000 to STATE254, so array index i
        /// holds state number i - 1.
        /// </summary>
        private string[] STATELABEL = new String[] { "@@MELODYMARK_RET", "@@_MELODYMARK_STATE000", "@@_MELODYMARK_STATE001", "@@_MELODYMARK_STATE002", "@@_MELODYMARK_STATE003", "@@_MELODYMARK_STATE004", "@@_MELODYMARK_STATE005", "@@_MELODYMARK_STATE006", "@@_MELODYMARK_STATE007", "@@_MELODYMARK_STATE008", "@@_MELODYMARK_STATE009", "@@_MELODYMARK_STATE010", "@@_MELODYMARK_STATE011", "@@_MELODYMARK_STATE012", "@@_MELODYMARK_STATE013", "@@_MELODYMARK_STATE014", "@@_MELODYMARK_STATE015", "@@_MELODYMARK_STATE016", "@@_MELODYMARK_STATE017", "@@_MELODYMARK_STATE018", "@@_MELODYMARK_STATE019", "@@_MELODYMARK_STATE020", "@@_MELODYMARK_STATE021", "@@_MELODYMARK_STATE022", "@@_MELODYMARK_STATE023", "@@_MELODYMARK_STATE024", "@@_MELODYMARK_STATE025", "@@_MELODYMARK_STATE026", "@@_MELODYMARK_STATE027", "@@_MELODYMARK_STATE028", "@@_MELODYMARK_STATE029", "@@_MELODYMARK_STATE030", "@@_MELODYMARK_STATE031", "@@_MELODYMARK_STATE032", "@@_MELODYMARK_STATE033", "@@_MELODYMARK_STATE034", "@@_MELODYMARK_STATE035", "@@_MELODYMARK_STATE036", "@@_MELODYMARK_STATE037", "@@_MELODYMARK_STATE038", "@@_MELODYMARK_STATE039", "@@_MELODYMARK_STATE040", "@@_MELODYMARK_STATE041", "@@_MELODYMARK_STATE042", "@@_MELODYMARK_STATE043", "@@_MELODYMARK_STATE044", "@@_MELODYMARK_STATE045", "@@_MELODYMARK_STATE046", "@@_MELODYMARK_STATE047", "@@_MELODYMARK_STATE048", "@@_MELODYMARK_STATE049", "@@_MELODYMARK_STATE050", "@@_MELODYMARK_STATE051", "@@_MELODYMARK_STATE052", "@@_MELODYMARK_STATE053", "@@_MELODYMARK_STATE054", "@@_MELODYMARK_STATE055", "@@_MELODYMARK_STATE056", "@@_MELODYMARK_STATE057", "@@_MELODYMARK_STATE058", "@@_MELODYMARK_STATE059", "@@_MELODYMARK_STATE060", "@@_MELODYMARK_STATE061", "@@_MELODYMARK_STATE062", "@@_MELODYMARK_STATE063", "@@_MELODYMARK_STATE064", "@@_MELODYMARK_STATE065", "@@_MELODYMARK_STATE066", "@@_MELODYMARK_STATE067", "@@_MELODYMARK_STATE068", "@@_MELODYMARK_STATE069", "@@_MELODYMARK_STATE070", "@@_MELODYMARK_STATE071", "@@_MELODYMARK_STATE072", "@@_MELODYMARK_STATE073", "@@_MELODYMARK_STATE074", "@@_MELODYMARK_STATE075", "@@_MELODYMARK_STATE076", "@@_MELODYMARK_STATE077", "@@_MELODYMARK_STATE078", "@@_MELODYMARK_STATE079", "@@_MELODYMARK_STATE080", "@@_MELODYMARK_STATE081", "@@_MELODYMARK_STATE082", "@@_MELODYMARK_STATE083", "@@_MELODYMARK_STATE084", "@@_MELODYMARK_STATE085", "@@_MELODYMARK_STATE086", "@@_MELODYMARK_STATE087", "@@_MELODYMARK_STATE088", "@@_MELODYMARK_STATE089", "@@_MELODYMARK_STATE090", "@@_MELODYMARK_STATE091", "@@_MELODYMARK_STATE092", "@@_MELODYMARK_STATE093", "@@_MELODYMARK_STATE094", "@@_MELODYMARK_STATE095", "@@_MELODYMARK_STATE096", "@@_MELODYMARK_STATE097", "@@_MELODYMARK_STATE098", "@@_MELODYMARK_STATE099", "@@_MELODYMARK_STATE100", "@@_MELODYMARK_STATE101", "@@_MELODYMARK_STATE102", "@@_MELODYMARK_STATE103", "@@_MELODYMARK_STATE104", "@@_MELODYMARK_STATE105", "@@_MELODYMARK_STATE106", "@@_MELODYMARK_STATE107", "@@_MELODYMARK_STATE108", "@@_MELODYMARK_STATE109", "@@_MELODYMARK_STATE110", "@@_MELODYMARK_STATE111", "@@_MELODYMARK_STATE112", "@@_MELODYMARK_STATE113", "@@_MELODYMARK_STATE114", "@@_MELODYMARK_STATE115", "@@_MELODYMARK_STATE116", "@@_MELODYMARK_STATE117", "@@_MELODYMARK_STATE118", "@@_MELODYMARK_STATE119", "@@_MELODYMARK_STATE120", "@@_MELODYMARK_STATE121", "@@_MELODYMARK_STATE122", "@@_MELODYMARK_STATE123", "@@_MELODYMARK_STATE124", "@@_MELODYMARK_STATE125", "@@_MELODYMARK_STATE126", "@@_MELODYMARK_STATE127", "@@_MELODYMARK_STATE128", "@@_MELODYMARK_STATE129", "@@_MELODYMARK_STATE130", "@@_MELODYMARK_STATE131", "@@_MELODYMARK_STATE132", "@@_MELODYMARK_STATE133", "@@_MELODYMARK_STATE134", "@@_MELODYMARK_STATE135", "@@_MELODYMARK_STATE136", "@@_MELODYMARK_STATE137", "@@_MELODYMARK_STATE138", "@@_MELODYMARK_STATE139", "@@_MELODYMARK_STATE140", "@@_MELODYMARK_STATE141", "@@_MELODYMARK_STATE142", "@@_MELODYMARK_STATE143", "@@_MELODYMARK_STATE144", "@@_MELODYMARK_STATE145", "@@_MELODYMARK_STATE146", "@@_MELODYMARK_STATE147", "@@_MELODYMARK_STATE148", "@@_MELODYMARK_STATE149", "@@_MELODYMARK_STATE150", "@@_MELODYMARK_STATE151", "@@_MELODYMARK_STATE152", "@@_MELODYMARK_STATE153", "@@_MELODYMARK_STATE154", "@@_MELODYMARK_STATE155", "@@_MELODYMARK_STATE156", "@@_MELODYMARK_STATE157", "@@_MELODYMARK_STATE158", "@@_MELODYMARK_STATE159", "@@_MELODYMARK_STATE160", "@@_MELODYMARK_STATE161", "@@_MELODYMARK_STATE162", "@@_MELODYMARK_STATE163", "@@_MELODYMARK_STATE164", "@@_MELODYMARK_STATE165", "@@_MELODYMARK_STATE166", "@@_MELODYMARK_STATE167", "@@_MELODYMARK_STATE168", "@@_MELODYMARK_STATE169", "@@_MELODYMARK_STATE170", "@@_MELODYMARK_STATE171", "@@_MELODYMARK_STATE172", "@@_MELODYMARK_STATE173", "@@_MELODYMARK_STATE174", "@@_MELODYMARK_STATE175", "@@_MELODYMARK_STATE176", "@@_MELODYMARK_STATE177", "@@_MELODYMARK_STATE178", "@@_MELODYMARK_STATE179", "@@_MELODYMARK_STATE180", "@@_MELODYMARK_STATE181", "@@_MELODYMARK_STATE182", "@@_MELODYMARK_STATE183", "@@_MELODYMARK_STATE184", "@@_MELODYMARK_STATE185", "@@_MELODYMARK_STATE186", "@@_MELODYMARK_STATE187", "@@_MELODYMARK_STATE188", "@@_MELODYMARK_STATE189", "@@_MELODYMARK_STATE190", "@@_MELODYMARK_STATE191", "@@_MELODYMARK_STATE192", "@@_MELODYMARK_STATE193", "@@_MELODYMARK_STATE194", "@@_MELODYMARK_STATE195", "@@_MELODYMARK_STATE196", "@@_MELODYMARK_STATE197", "@@_MELODYMARK_STATE198", "@@_MELODYMARK_STATE199", "@@_MELODYMARK_STATE200", "@@_MELODYMARK_STATE201", "@@_MELODYMARK_STATE202", "@@_MELODYMARK_STATE203", "@@_MELODYMARK_STATE204", "@@_MELODYMARK_STATE205", "@@_MELODYMARK_STATE206", "@@_MELODYMARK_STATE207", "@@_MELODYMARK_STATE208", "@@_MELODYMARK_STATE209", "@@_MELODYMARK_STATE210", "@@_MELODYMARK_STATE211", "@@_MELODYMARK_STATE212", "@@_MELODYMARK_STATE213", "@@_MELODYMARK_STATE214", "@@_MELODYMARK_STATE215", "@@_MELODYMARK_STATE216", "@@_MELODYMARK_STATE217", "@@_MELODYMARK_STATE218", "@@_MELODYMARK_STATE219", "@@_MELODYMARK_STATE220", "@@_MELODYMARK_STATE221", "@@_MELODYMARK_STATE222", "@@_MELODYMARK_STATE223", "@@_MELODYMARK_STATE224", "@@_MELODYMARK_STATE225", "@@_MELODYMARK_STATE226", "@@_MELODYMARK_STATE227", "@@_MELODYMARK_STATE228", "@@_MELODYMARK_STATE229", "@@_MELODYMARK_STATE230", "@@_MELODYMARK_STATE231", "@@_MELODYMARK_STATE232", "@@_MELODYMARK_STATE233", "@@_MELODYMARK_STATE234", "@@_MELODYMARK_STATE235", "@@_MELODYMARK_STATE236", "@@_MELODYMARK_STATE237", "@@_MELODYMARK_STATE238", "@@_MELODYMARK_STATE239", "@@_MELODYMARK_STATE240", "@@_MELODYMARK_STATE241", "@@_MELODYMARK_STATE242", "@@_MELODYMARK_STATE243", "@@_MELODYMARK_STATE244", "@@_MELODYMARK_STATE245", "@@_MELODYMARK_STATE246", "@@_MELODYMARK_STATE247", "@@_MELODYMARK_STATE248", "@@_MELODYMARK_STATE249", "@@_MELODYMARK_STATE250", "@@_MELODYMARK_STATE251", "@@_MELODYMARK_STATE252", "@@_MELODYMARK_STATE253", "@@_MELODYMARK_STATE254" }; 
         
        #region 公共方法
        /// <summary>
        /// 初始化表格
        /// </summary> 
        public void Init(int MelodyWave)
        {
            int i = 0;

            // Mode 1 builds both state and range entries from STATELABEL; a MelodyWave other than
            // 1, 2 or 3 leaves both dictionaries untouched.
            if (MelodyWave == 1)
            {
                //初始化记录的变量，以便知道当前什么状态是可以用的，但是此时什么状态都是可以用的
                for (i = 0; i < STATELABEL.Length; i++)
                {
                    MelodyMarkTable mmtstate = new MelodyMarkTable();
                    string s = STATELABEL[i];

                    // Indexer assignment replaces an entry with the same key instead of throwing,
                    // so calling Init again with the same mode resets those entries, while keys
                    // added earlier by another mode stay in place.
                    MELODYSTATEPTR[s] = mmtstate;

                    for (int k = 0; k < MARKLABEL.Length; k++)
                    {
                        MelodyMarkTable mmtmark = new MelodyMarkTable();
                        // For i = 13 and k = 1 this builds @@_MELODYMARK_STATE012_P16_31, the key
                        // Start later splits back into state 12 and range 16 to 31.
                        string sn = s + "_" + MARKLABEL[k];
                        //当为0时，记录都是空的，跳过使用              

                        if (i > 0)
                        {
                            // Index 0 is the RET label, so it gets a state entry above but no
                            // range entries; the table built for it in this pass is simply
                            // dropped.
                            MELODYMARKPTR[sn] = mmtmark;
                        }
                    }

                }
                return;
            }
            // Mode 2 creates state entries only, so MELODYMARKPTR gains nothing and Start has no
            // ranges to fill for these labels.
            if (MelodyWave == 2)
            {
                //初始化记录的变量，以便知道当前什么状态是可以用的，但是此时什么状态都是可以用的
                for (i = 0; i < STATELABELWAVEMARK.Length; i++)
                {
                    MelodyMarkTable mmtstate = new MelodyMarkTable();
                    string s = STATELABELWAVEMARK[i];

                    // Same replace-on-duplicate behaviour as in mode 1; these keys sit alongside
                    // any keys left by an earlier call with a different mode.
                    MELODYSTATEPTR[s] = mmtstate;
                }
                return;
            }
            // Mode 3 follows mode 1 step for step with the action labels, giving range keys such
            // as @@ACTION_STATE005_P0_15.
            if (MelodyWave == 3)
            {
                //初始化记录的变量，以便知道当前什么状态是可以用的，但是此时什么状态都是可以用的
                for (i = 0; i < STATELABELACTIONMARK.Length; i++)
                {
                    MelodyMarkTable mmtstate = new MelodyMarkTable();
                    // The keys are taken from STATELABELACTIONMARK here, so this branch stores the
                    // action-state keys.
                    string s = STATELABELACTIONMARK[i];

                    // The RET label is stored here too, because SetMode skips the first enumerated
                    // state entry when counting positions.
                    MELODYSTATEPTR[s] = mmtstate;

                    // Same sixteen ranges per state as in mode 1; the RET label at i = 0 is again
                    // left without range entries.
                    for (int k = 0; k < MARKLABEL.Length; k++)
                    {
                        MelodyMarkTable mmtmark = new MelodyMarkTable();
                        string sn = s + "_" + MARKLABEL[k];
                        //当为0时，记录都是空的，跳过使用              

                        if (i > 0)
                        {
                            MELODYMARKPTR[sn] = mmtmark;
                        }
                    }

                }
            }
        }
        /// <summary>
        /// 控制是否使用
        /// </summary>
        /// <param name="State">MELODY最大的STATE</param>
        /// <param name="mark">标记可以使用的最大值</param>
        public void SetMode(int State, int mark)
        {
            // A mark of 16 or more keeps the range entries; a mark of 15 or less, negative values
            // included, makes SetMode empty MELODYMARKPTR below.
            bool keepMarks = mark > 0xf ? true : false;
            // n starts at -1 so that the first enumerated entry is skipped without a flag change;
            // the entry after it gets position 0.
            int n = -1;
            // Positions come from enumeration order, so position n matches state number n only
            // while the dictionary enumerates in the order Init added the label array.
            foreach (KeyValuePair<string, MelodyMarkTable> kvp in MELODYSTATEPTR)
            {
                if (n == -1)
                {
                    n++;
                }
                else
                {
                    // Entries at position State or beyond are switched off: for State = 4,
                    // STATE000 to STATE003 are in use and the rest are off, and a State of 0 or
                    // less switches every counted entry off.
                    if (n >= State)
                    {
                        kvp.Value.isUse = false;
                    }
                    else
                    {
                        kvp.Value.isUse = true;
                    }
                    n++;
                }
            }
            // Only state flags change above; the range entries are either kept exactly as they are
            // or removed all at once, with no per-range toggling.
            if (!keepMarks)
            {
                // After this clear, Start and FindIsExist see no range entries until Init adds
                // them again.
                MELODYMARKPTR.Clear();
            }

        }
        /// <summary>
        /// 判断是否存在针对这一的MARK
        /// </summary>
        public bool FindIsExist(string str, List<string> strlist)
        {
            // Only range entries are searched; the state entries and their isUse flags in
            // MELODYSTATEPTR play no part here.
            foreach (KeyValuePair<string, MelodyMarkTable> kvp in MELODYMARKPTR)
            {
                // Contains is a plain substring test: STATE001 matches the sixteen range keys of
                // that state, STATE00 matches STATE000 to STATE009, and _P0_15 matches that range
                // of every state.
                if (kvp.Key.Contains(str))
                {
                    // isUse on range entries is set by Start, so the collected keys reflect the
                    // copied strings only once Start has run.
                    if (kvp.Value.isUse)
                    {
                        strlist.Add(kvp.Key);
                    }
                }
            }
            // The count covers the whole list, including items the caller put in before the call,
            // not only the keys added here.
            return strlist.Count > 0;
        }

        /// <summary>
        /// 开始生成
        /// </summary>
        public void Start(Dictionary<int, string[]> Melody)
        {
            if (MELODYMARKPTR.Count > 0)
            {
                // Each range key is split into its range bounds and state number, and the strings
                // at those indices of that state's array are copied into the entry.
                foreach (KeyValuePair<string, MelodyMarkTable> kvp in MELODYMARKPTR)
                {
                    int n1, n2, n3;
                    string str = kvp.Key;
                    // The first _P in the key marks the range label; none of the three label sets
                    // contain _P earlier, so in @@_MELODYMARK_STATE012_P16_31 this finds the _P
                    // before 16.
                    int position = str.IndexOf("_P");

                    // Dropping everything up to and including that _P leaves 16_31.
                    str = str.Remove(0, position + 2);
                    // Splitting on underscore gives the low and high bound, here 16 and 31.
                    string[] strArray = str.Split('_');

                    n1 = StringUtils.ParseInteger(strArray[0], 1024);
                    n2 = StringUtils.ParseInteger(strArray[1], 1024);
                    str = kvp.Key;
                    // The state number sits between _STATE and _P: in the example _STATE starts at
                    // 13, so the digits start at 19 and run three characters up to the _P at 22,
                    // giving 012 and n3 = 12.
                    position = str.IndexOf("_STATE");
                    // A key without _STATE is passed over, its flag and items left unchanged.
                    if (position > 0)
                    {
                        position += 6;
                        str = str.Substring(position, kvp.Key.IndexOf("_P") - position);
                        n3 = StringUtils.ParseInteger(str, 1024);
                        // Melody is keyed by state number, so state 12 reads Melody[12].
                        if (Melody.ContainsKey(n3))
                        {
                            string[] StrEdu = Melody[n3];
                            // Bounds are inclusive, so each range visits sixteen indices; the
                            // array must have an element at n2, which means 256 elements for the
                            // P240_255 ranges, or the indexing throws.
                            for (int i = n1; i <= n2; i++)
                            {
                                str = StrEdu[i];
                                // Strings containing !!X are skipped; if all sixteen in a range
                                // are skipped, this loop leaves isUse as it was.
                                if (!str.Contains("!!X"))
                                {
                                    // Items are appended rather than replaced, so a second Start
                                    // call adds the same strings again to each entry.
                                    kvp.Value.isUse = true;
                                    kvp.Value.StateItems.Add(str);
                                }
                            }
                        }
                        else
                        {
                            // A range entry whose state has no array in Melody is marked unused,
                            // so FindIsExist will not return its key.
                            kvp.Value.isUse = false;
                        }
                    }
                }
            }
            else
            {
                // This branch is taken only when MELODYMARKPTR has no entries; its loop body
                // matches the one above.
                foreach (KeyValuePair<string, MelodyMarkTable> kvp in MELODYMARKPTR)
                {
                    int n1, n2, n3; 
                    string str = kvp.Key;
                    // For an action key such as @@ACTION_STATE005_P0_15, the first _P is the one
                    // before 0.
                    int position = str.IndexOf("_P");

                    // Removing up to and including _P leaves 0_15.
                    str = str.Remove(0, position + 2);
                    string[] strArray = str.Split('_');

                    // Splitting gave bounds 0 and 15, read here as the inclusive range.
                    n1 = StringUtils.ParseInteger(strArray[0], 1024);
                    n2 = StringUtils.ParseInteger(strArray[1], 1024);
                    str = kvp.Key;
                    // In the action key _STATE starts at 8, so the digits start at 14 and end
                    // before the _P at 17, giving 005 and state 5.
                    position = str.IndexOf("_STATE");
                    if (position > 0)
                    {
                        position += 6;
                        str = str.Substring(position, kvp.Key.IndexOf("_P") - position);
                        n3 = StringUtils.ParseInteger(str, 1024);
                        if (Melody.ContainsKey(n3))
                        {
                            string[] StrEdu = Melody[n3];
                            // Same inclusive range and the same array-length requirement as in the
                            // branch above.
                            for (int i = n1; i <= n2; i++)
                            {
                                str = StrEdu[i];
                                // Strings containing !!X are skipped here too and leave the
                                // entry's flag untouched.
                                if (!str.Contains("!!X"))
                                {
                                    kvp.Value.isUse = true;
                                    kvp.Value.StateItems.Add(str);
                                }
                            }
                        }
                        else
                        {
                            // Marked unused when Melody holds no array for that state.
                            kvp.Value.isUse = false;
                        }
                    }
                }
            }

        } 
        #endregion
    }
}
