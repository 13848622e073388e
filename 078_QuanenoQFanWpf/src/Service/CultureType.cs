/*
 * Each Description is a culture name such as en-US; the values 0 to 2 are only indexes.
 */
using System.ComponentModel;
using System.Windows;

namespace Quaneno.QFan.Wpf.Service
{
    public enum CultureType
    {
        [Description( "en-US" )]
        en_US = 0,
        [Description( "zh-TW" )]
        zh_TW = 1,
        [Description( "zh-CN" )]
        zh_CN = 2,
    }
}
