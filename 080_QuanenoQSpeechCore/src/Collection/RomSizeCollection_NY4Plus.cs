/*
 * Gives NY4Plus ROM sizes over thirteen bodies: base generation runs over the list first, then
 * three bodies take the sizes of their counterparts.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Collection {
    internal class RomSizeCollection_NY4Plus : RomSizeCollection {
        protected override ICBody[] Bodys {
            get {
                return new ICBody[] { ICBody.NY4Q020A, ICBody.NY4Q026A, ICBody.NY4Q040A, ICBody.NY4Q046A,
                                      ICBody.NY4Q060A, ICBody.NY4Q080A, ICBody.NY4Q092A, ICBody.NY4Q160A,
                                      ICBody.NY4Q172A, ICBody.NY4Q342A,ICBody.NY4Q061A,ICBody.NY4Q093A,
                                      ICBody.NY4Q173A
                };
            }
        }

        protected override void GenerateRomSize() {
            // Must stay first: the lines below read NY4Q060A, NY4Q092A and NY4Q172A after the base
            // call, so NY4Q061A ends with whatever size NY4Q060A has by then.
            base.GenerateRomSize();
            this[ICBody.NY4Q061A] = this[ICBody.NY4Q060A];
            this[ICBody.NY4Q093A] = this[ICBody.NY4Q092A];
            this[ICBody.NY4Q173A] = this[ICBody.NY4Q172A];
        }
    }
}
