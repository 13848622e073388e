/*
 * Turns a Picture into an IPicture, either directly or inverted for a given resolution and LED.
 */
using Quaneno.QFan.Converter;

namespace Quaneno.QFan.Wpf.Service.Build {
    interface IPictureConverter {
        IPicture GetPicture(Picture pic);
        IPicture GetInvertPicture(Picture pic,int resolution,int led);
    }
}
