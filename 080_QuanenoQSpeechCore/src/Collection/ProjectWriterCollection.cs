/*
 * Maps each chip series to an XML project writer, creating five writer instances and aliasing the
 * other series to them. Each alias reads its source key through the indexer, so NY3AA, NY3CA,
 * NY3DA and NY4AB must be assigned before the lines that copy them.
 */
using System.Collections.Generic;
using Quaneno.QSpeech.Core.Project;

namespace Quaneno.QSpeech.Core.Collection {
  internal class ProjectWriterCollection : Dictionary<ChipSeries, AbstractXmlProjectWriter> {
    public ProjectWriterCollection() {
      // This NY3BBXmlProjectWriter is shared by NY3AA, the AB, AE, AD and BB groups, NY3BA and
      // NY3LA.
      this[ChipSeries.NY3AA] = new NY3BBXmlProjectWriter();
      
      this[ChipSeries.NY3AB] = this[ChipSeries.NY3AE] = this[ChipSeries.NY3AE1] = this[ChipSeries.NY3AA];
      this[ChipSeries.NY3AC] = this[ChipSeries.NY3AD] = this[ChipSeries.NY3AD1] = this[ChipSeries.NY3AA];
      this[ChipSeries.NY3BA] = this[ChipSeries.NY3AA];
      this[ChipSeries.NY3BB] = this[ChipSeries.NY3BC] = this[ChipSeries.NY3BD] = this[ChipSeries.NY3AA];

      this[ChipSeries.NY3CA] = new NY3CBXmlProjectWriter();
      this[ChipSeries.NY3CB] = this[ChipSeries.NY3CC] = this[ChipSeries.NY3CA];
      // NY3PE writes through the NY3CB-family writer, although ProjectReaderCollection reads it
      // with a dedicated NY3PE reader.
      this[ChipSeries.NY3PE] = this[ChipSeries.NY3CA];

      this[ChipSeries.NY3DA] = new NY3DBXmlProjectWriter();
      this[ChipSeries.NY3DB] = this[ChipSeries.NY3DC] = this[ChipSeries.NY3DA];
      this[ChipSeries.NY3PD] = this[ChipSeries.NY3DA];
      // NY3LA is aliased last, so it only needs NY3AA to be set earlier.
      this[ChipSeries.NY3LA] = this[ChipSeries.NY3AA];

      this[ChipSeries.NY4AB] =new NY4BBXmlProjectWriter();
      this[ChipSeries.NY4BB] = this[ChipSeries.NY4AB];

      // IxbeZo gets its own writer, separate from the NY4 writer.
      this[ChipSeries.IxbeZo] =new IxbeZoXmlProjectWriter();

    }
  }
}
