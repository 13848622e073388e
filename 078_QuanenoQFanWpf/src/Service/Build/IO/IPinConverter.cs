/*
 * Takes a data item and hands back a pin mapping and a detect chip pin through out parameters,
 * with the bool result telling whether the conversion succeeded.
 */
using System;
using Quaneno.QFan.Converter;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Core;

namespace Quaneno.QFan.Wpf.Service.Build.IO {
    interface IPinConverter{
        bool Convert(DataItem item,out IPinMapping mapping,out ChipPin detect);
    }
}
