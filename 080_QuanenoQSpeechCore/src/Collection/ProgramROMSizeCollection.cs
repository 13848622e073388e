/*
 * Maps each listed ICBody to an int size, written as a multiple of 1024, by filling a Dictionary
 * subclass in its constructor. Entries go in through the indexer, so a repeated key would
 * overwrite the earlier value instead of throwing as Add would. An ICBody not listed here is
 * absent, and reading it through the indexer throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection
{
    internal class ProgramROMSizeCollection : Dictionary<ICBody, int>
    {
        public ProgramROMSizeCollection()
        {
            // NY4A entries run from 12 * 1024 = 12288 up to 32 * 1024 = 32768.
            this[ICBody.NY4A003B] = 12 * 1024;
            this[ICBody.NY4A005B] = 16 * 1024;
            this[ICBody.NY4A008B] = 24 * 1024;
            this[ICBody.NY4A011B] = 32 * 1024;

            this[ICBody.NY4B003B] = 12 * 1024;
            this[ICBody.NY4B005B] = 16 * 1024;
            this[ICBody.NY4B008B] = 24 * 1024;
            this[ICBody.NY4B011B] = 32 * 1024;
            this[ICBody.NY4B018B] = 48 * 1024;
            // From NY4B025B on, every NY4B...B entry shares 64 * 1024 = 65536, the largest value
            // in the table.
            this[ICBody.NY4B025B] = 64 * 1024;
            this[ICBody.NY4B035B] = 64 * 1024;
            this[ICBody.NY4B045B] = 64 * 1024;
            this[ICBody.NY4B055B] = 64 * 1024;
            this[ICBody.NY4B065B] = 64 * 1024;
            this[ICBody.NY4B075B] = 64 * 1024;
            this[ICBody.NY4B085B] = 64 * 1024;
            this[ICBody.NY4B095B] = 64 * 1024;
            this[ICBody.NY4B105B] = 64 * 1024;
            this[ICBody.NY4B115B] = 64 * 1024;
            this[ICBody.NY4B125B] = 64 * 1024;
            this[ICBody.NY4B145B] = 64 * 1024;
            this[ICBody.NY4B165B] = 64 * 1024;

            this[ICBody.NY4B018C] = 48 * 1024;
            this[ICBody.NY4B038C] = 64 * 1024;
            this[ICBody.NY4B058C] = 64 * 1024;

            // Only NY5Q019A and NY5Q020A are set to 48 * 1024 = 49152; every other NY5Q entry,
            // including the three below, gets 64 * 1024.
            this[ICBody.NY5Q019A] = 48 * 1024;
            this[ICBody.NY5Q020A] = 48 * 1024;
            this[ICBody.NY5Q026A] = 64 * 1024;
            this[ICBody.NY5Q039A] = 64 * 1024;
            this[ICBody.NY5Q040A] = 64 * 1024;
            this[ICBody.NY5Q046A] = 64 * 1024;
            this[ICBody.NY5Q060A] = 64 * 1024;
            this[ICBody.NY5Q079A] = 64 * 1024;
            this[ICBody.NY5Q080A] = 64 * 1024;
            this[ICBody.NY5Q092A] = 64 * 1024;
            this[ICBody.NY5Q159A] = 64 * 1024;
            this[ICBody.NY5Q160A] = 64 * 1024;
            this[ICBody.NY5Q172A] = 64 * 1024;
            this[ICBody.NY5Q342A] = 64 * 1024;

            this[ICBody.NY5Q061A] = 64 * 1024;
            this[ICBody.NY5Q093A] = 64 * 1024;
            this[ICBody.NY5Q173A] = 64 * 1024;
        }
    }
}
