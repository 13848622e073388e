/*
 * Lists the NY5 bodies for IxbeZo and, after the base generation, overwrites the aligned sizes of
 * NY5Q061A, NY5Q093A and NY5Q173A with those of NY5Q060A, NY5Q092A and NY5Q172A.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Core;

    class RomSizeCollection_IxbeZo : RomSizeCollection
    {
        protected override ICBody[] Bodys
        {
            get
            {
                return new ICBody[] {
                    ICBody.NY5Q019A,
                    ICBody.NY5Q020A,
                    ICBody.NY5Q026A,
                    ICBody.NY5Q039A,
                    ICBody.NY5Q040A,
                    ICBody.NY5Q046A,
                    ICBody.NY5Q060A,
                    ICBody.NY5Q079A,
                    ICBody.NY5Q080A,
                    ICBody.NY5Q092A,
                    ICBody.NY5Q159A,
                    ICBody.NY5Q160A,
                    ICBody.NY5Q172A,
                    ICBody.NY5Q342A,

                    ICBody.NY5Q061A,
                    ICBody.NY5Q093A,
                    ICBody.NY5Q173A
                };
            }
        }

        protected override void GenerateRomSize()
        {
            base.GenerateRomSize();

            // Must run after base.GenerateRomSize so that the source keys exist; if a source body
            // did not resolve, the read throws. Byte sizes are not copied over.
            this[ICBody.NY5Q061A] = this[ICBody.NY5Q060A];
            this[ICBody.NY5Q093A] = this[ICBody.NY5Q092A];
            this[ICBody.NY5Q173A] = this[ICBody.NY5Q172A];
        }
    }
}
