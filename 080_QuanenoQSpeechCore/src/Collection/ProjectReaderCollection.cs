/*
 * Maps each chip series to an XML project reader, creating five reader instances and pointing the
 * remaining series at them. Each alias reads from the indexer, so a source key such as NY3AA must
 * be set before any line that copies it.
 */
using System.Collections.Generic;
using Quaneno.QSpeech.Core.Project;

namespace Quaneno.QSpeech.Core.Collection {
  internal class ProjectReaderCollection : Dictionary<ChipSeries, AbstractXmlProjectReader> {
    public ProjectReaderCollection() {
      // NY3AA, the AB, AE, AD and BB groups, NY3BA and NY3LA all share this one
      // NY3BBXmlProjectReader.
      this[ChipSeries.NY3AA] = new NY3BBXmlProjectReader();

      this[ChipSeries.NY3AB] = this[ChipSeries.NY3AE] = this[ChipSeries.NY3AE1] = this[ChipSeries.NY3AA];
      this[ChipSeries.NY3AC] = this[ChipSeries.NY3AD] = this[ChipSeries.NY3AD1] = this[ChipSeries.NY3AA];
      this[ChipSeries.NY3BA] = this[ChipSeries.NY3AA];
      this[ChipSeries.NY3BB] = this[ChipSeries.NY3BC] = this[ChipSeries.NY3BD] = this[ChipSeries.NY3AA];
      this[ChipSeries.NY3LA] = this[ChipSeries.NY3AA];

      this[ChipSeries.NY3CA] = new NY3CBXmlProjectReader();

      this[ChipSeries.NY3CB] = this[ChipSeries.NY3CC] = this[ChipSeries.NY3CA];
      // NY3PE gets a reader of its own here, while ProjectWriterCollection gives it the shared
      // NY3CB-family writer.
      this[ChipSeries.NY3PE] = new NY3PEXmlProjectReader();
      this[ChipSeries.NY3DA] = new NY3DBXmlProjectReader();

      this[ChipSeries.NY3DB] = this[ChipSeries.NY3DC] = this[ChipSeries.NY3DA];
      // NY3PD shares the DB-family reader created for NY3DA.
      this[ChipSeries.NY3PD] = this[ChipSeries.NY3DA];

      this[ChipSeries.NY4AB] = new NY4BBXmlProjectReader();
      this[ChipSeries.NY4BB] = this[ChipSeries.NY4AB];

      // Series such as NY3PA or NY3BD_VIRTUAL_BODY have no entry and throw KeyNotFoundException
      // when indexed.
      this[ChipSeries.IxbeZo] = new IxbeZoXmlProjectReader();
    }

  
  }
}
