/*
 * A list of pictures. The second constructor copies the given pictures in order.
 */
using Quaneno.Chips.Gui;
using System;
using System.Collections.Generic;

namespace Quaneno.QFan.Converter {
    public class PictureCollection : List<IPicture> {
        public PictureCollection() {
        }

        public PictureCollection(IEnumerable<IPicture> pictures) {
            this.AddRange(pictures);
        }
    }
}
