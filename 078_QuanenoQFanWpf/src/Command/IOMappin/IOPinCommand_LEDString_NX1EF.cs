/*
 * Shows the NX1EF LED string dialog and, only if it returns true, copies the LED count, sets port
 * A pins 0 to 3 with a null value, applies the dialog's pin map and raises a project change.
 */
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.View.IOMapping;
using Quaneno.QFan.Wpf.ViewModel.IOMapping.LEDString;

namespace Quaneno.QFan.Wpf.Command.IOMappin
{
    internal class IOPinCommand_LEDString_NX1EF
    {
        public void Run( DataItem item )
        {
            var model = LedStringViewModel_NX1EF.Create( item );
            var result = ShowDialogService.ShowDialog<LedStringWindow_NX1EF>( model, true );

            if( result == true )
            {
                item.PicService.LedCount = model.LedCount;
                // These four calls run before the loop, so for any pin that the dialog's map also
                // names, the map's SetPinUsed call comes later.
                item.PinManager.SetPinUsed( new ChipPin( Quaneno.Core.MicronPort.A, 0 ), null );
                item.PinManager.SetPinUsed( new ChipPin( Quaneno.Core.MicronPort.A, 1 ), null );
                item.PinManager.SetPinUsed( new ChipPin( Quaneno.Core.MicronPort.A, 2 ), null );
                item.PinManager.SetPinUsed( new ChipPin( Quaneno.Core.MicronPort.A, 3 ), null );

                foreach( var i in model.Data )
                {
                    item.PinManager.SetPinUsed( i.Key, i.Value );
                }

                item.RaiseProjectChange();
            }
        }
    }
}
