/*
 * Builds the QIO table dialog, which offers signals Q1 to Q32 and one row per usable pin. Each row
 * starts from the project's saved table, or from a fixed default mapping when nothing is saved,
 * and -1 marks an unassigned row. After confirmation it writes a new QIO section that holds only
 * the pin-to-signal table.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.QIOTable.NX1;
using Quaneno.QCode.Wpf.ViewModel.QIOTable.IxbeZo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command.QIO.NY5
{
    class QIOTableCommand : SectionCommand
    {

        /// <summary>
        /// This default mapping is used only while the project has no saved table. It covers ports
        /// A, B, C, D, G, H, K and L in that order, pins 0 to 3 of each, numbered consecutively
        /// from 1, so PortB pin 2 gets 7 and PortL pin 3 gets 32.
        /// </summary>
        private Dictionary<IoPin, int> DefaultQioTable { get; } = new Dictionary<IoPin, int>()
        {
             {new IoPin(MicronPort.PortA, 0), 1 },
             {new IoPin(MicronPort.PortA, 1), 2 },
             {new IoPin(MicronPort.PortA, 2), 3 },
             {new IoPin(MicronPort.PortA, 3), 4 },

              {new IoPin(MicronPort.PortB, 0), 5 },
             {new IoPin(MicronPort.PortB, 1), 6 },
             {new IoPin(MicronPort.PortB, 2), 7 },
             {new IoPin(MicronPort.PortB, 3), 8 },

              {new IoPin(MicronPort.PortC, 0), 9 },
             {new IoPin(MicronPort.PortC, 1), 10 },
             {new IoPin(MicronPort.PortC, 2), 11 },
             {new IoPin(MicronPort.PortC, 3), 12 },

              {new IoPin(MicronPort.PortD, 0), 13 },
             {new IoPin(MicronPort.PortD, 1), 14 },
             {new IoPin(MicronPort.PortD, 2), 15},
             {new IoPin(MicronPort.PortD, 3), 16 },

              {new IoPin(MicronPort.PortG, 0), 17 },
             {new IoPin(MicronPort.PortG, 1), 18 },
             {new IoPin(MicronPort.PortG, 2), 19 },
             {new IoPin(MicronPort.PortG, 3), 20 },

              {new IoPin(MicronPort.PortH, 0), 21 },
             {new IoPin(MicronPort.PortH, 1), 22 },
             {new IoPin(MicronPort.PortH, 2), 23 },
             {new IoPin(MicronPort.PortH, 3), 24 },

              {new IoPin(MicronPort.PortK, 0), 25 },
             {new IoPin(MicronPort.PortK, 1), 26 },
             {new IoPin(MicronPort.PortK, 2), 27 },
             {new IoPin(MicronPort.PortK, 3), 28 },

              {new IoPin(MicronPort.PortL, 0), 29 },
             {new IoPin(MicronPort.PortL, 1), 30 },
             {new IoPin(MicronPort.PortL, 2), 31 },
             {new IoPin(MicronPort.PortL, 3), 32 },
        };

        public override void Run()
        {
            var pins = this.PinManager.GetPins(Core.IOPinUsedType.LPR | Core.IOPinUsedType.Gpio, default(Core.IOPinUsedType));
            // An empty pin list shows a message naming the current chip and leaves the section
            // unchanged.
            if (pins.Count <= 0)
            {
                MessageService.Show(Message.ID.MESSAGE_R_12, ((Core.Project.IProjectContent)this.CurrentProject).CurrentChip.ToString());
                return;
            }

            QioTableViewModel vm = new QioTableViewModel();
            // The signal choices are fixed at 1 through 32, the same range accepted for saved
            // values below.
            for (int i = 1; i <= 32; i++)
            {
                vm.AddSignal(i);
            }
            foreach (var pin in pins)
            {
                // With an empty saved table, every pin starts from the default mapping, and the
                // pin must be a key there or the indexer throws. With a non-empty table, pins
                // missing from it start unassigned at -1.
                int qio = this.CurrentProject.QIO.Table.Count <= 0 ? this.DefaultQioTable[pin] : -1;
                if (this.CurrentProject.QIO.Table.ContainsKey(pin))
                {
                    qio = this.CurrentProject.QIO.Table[pin];
                    // Saved values outside 1..32, such as 0 or 40, are shown as unassigned.
                    if (qio < 1 || qio > 32)
                    { 
                        qio = -1;
                    }
                }
                vm.AddData(pin, qio);
            }
            vm.CheckValid();
            if (!this.ShowDialog<QIOWindow>(vm,true))
            {
                return;
            }

            // A fresh generator has no PWM pins and no frame rates, so the replaced section
            // carries only the table.
            QIOCodeGenerator gen = new QIOCodeGenerator();
            foreach(var data in vm.GetQioData())
            {
                // Rows left at -1 are dropped, so an unassigned pin gets no entry.
                if(data.QIO > 0)
                    gen.QioTable[new IoPin(data.Port, data.Feet)] = data.QIO;
            }

            LayoutManager.ReplaceSection(gen.Generate());
        }

    }
}
