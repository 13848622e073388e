/*
 * Base class for chip body-constant classes that implement INY8BodyConstants. Derived classes must
 * supply the LVR register lookup and the two option arrays. They may override the defaults, which
 * give empty special-register arrays, a false display flag and a do-nothing option hook. They can
 * build option arrays with the add and remove helpers below, and ExternalOscillatorOptionChange
 * moves option values to new keys when the high oscillator is E_XT. The nested protected LvrList
 * classes hold per-chip tables from integer keys to VoltageType, and two of them also fill tables
 * by oscillator clock and instruction clock.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Abstract, so only a concrete per-chip subclass can be created; the nested LvrList classes
    /// are protected and can be named only here and in derived classes.
    /// </summary>
    internal abstract class AbstractBodyConstants : INY8BodyConstants
    {
        /// <summary>
        /// Each derived class picks the register from the OTP id, the version and both clock
        /// settings; nothing here constrains how it does so.
        /// </summary>
        public abstract Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction);

        /// <summary>
        /// Derived classes supply both arrays and can derive one from another array with
        /// OptionsAddSynthesis or OptionsRemoveSynthesis.
        /// </summary>
        public abstract OptionItem[] Options { get; }
        public abstract OptionItem[] PinOptions { get; }

        /// <summary>
        /// The default is an empty array rather than null, so callers can enumerate it without a
        /// null check when a chip defines no special registers.
        /// </summary>
        public virtual System.Tuple<OptionItem, BaseRegister>[] GetSpecialRegister { get { return new System.Tuple<OptionItem, BaseRegister>[0]; } }
        /// <summary>
        /// Each element pairs an int with its own array of option/register pairs; the default is
        /// empty, so a chip that does not override it contributes no entries.
        /// </summary>
        public virtual System.Tuple<int, System.Tuple<OptionItem, BaseRegister>[]>[] GetConfigurationVersionSpecialRegister { get { return new System.Tuple<int, System.Tuple<OptionItem, BaseRegister>[]>[0]; } }

        /// <summary>
        /// Returns a new array and leaves the input untouched, because ToList copies it first;
        /// ToList throws ArgumentNullException if options is null. Example: options [A, B, C] with
        /// optionType B and D gives [A, C], since D is absent and is skipped.
        /// </summary>
        protected OptionItem[] OptionsRemoveSynthesis(OptionItem[] options, params OptionItem[] optionType)
        {
            var result = options.ToList();
            foreach (var type in optionType)
            {
                // List.Remove deletes only the first match, so if options holds a value twice, one
                // copy stays in the result.
                if (result.Contains(type))
                {
                    result.Remove(type);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Appends only values not already present and keeps the original order. Example: options
        /// [A, B] with optionType B, C, C gives [A, B, C], because the second C is checked against
        /// the grown list and is skipped.
        /// </summary>
        protected OptionItem[] OptionsAddSynthesis(OptionItem[] options, params OptionItem[] optionType)
        {
            var result = options.ToList();
            foreach (var type in optionType)
            {
                // The check runs against the list as it grows, so repeats inside optionType are
                // added once, while repeats already in options are kept.
                if (!result.Contains(type))
                {
                    result.Add(type);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Defaults to false; a derived class overrides it to turn the flag on.
        /// </summary>
        public virtual bool ChangeInputHighVoltageDisplay { get { return false; } }

        /// <summary>
        /// An empty hook, so calling it on a chip that does not override it changes nothing in the
        /// bin file.
        /// </summary>
        public virtual void SpecialOptionSetting(IBinFile binFile){ }

		/// <summary>
		/// Each pair is (old key, new key). Example: with the high oscillator option at E_XT, a
		/// pair (X, Y) where the bin file has X = v ends with Y = v and no X. The method does
		/// nothing when binFile is not a BaseViewBinFile or has no HighOscillatorFrequency option
		/// of type Option&lt;OscillatorType&gt;.
		/// </summary>
		protected void ExternalOscillatorOptionChange(IBinFile binFile, params System.Tuple<OptionItem, OptionItem>[] options)
		{
			// The as-cast yields null for any other IBinFile type, and the null test below then
			// skips the whole method without throwing.
			BaseViewBinFile viewBinFile = binFile as BaseViewBinFile;
			if (viewBinFile != null && viewBinFile.TryGetOption(OptionItem.HighOscillatorFrequency, out Option<OscillatorType> type))
			{
				// Pairs are handled in the order given, so chained pairs (X, Y) then (Y, Z) move
				// X's value to Y and then to Z.
				foreach (var optionPair in options)
				{
					// A pair whose old key is missing is skipped, so pairs can be listed for
					// options that a given file does not have.
					if (type.Value == OscillatorType.E_XT && viewBinFile.Option.ContainsKey(optionPair.Item1))
					{
						// The value is read from the old key and added under the new key before
						// the old key is removed, since the value is read by indexing with the old
						// key.
						viewBinFile.Option.Add(optionPair.Item2, viewBinFile.Option[optionPair.Item1]);
						viewBinFile.Option.Remove(optionPair.Item1);
					}
				}
			}
		}

		/// <summary>
		/// Besides the default table, the constructor fills one table for each of seven oscillator
		/// clocks (M20 down to M4), each with a T2 and a T4 entry.
		/// </summary>
		protected class NY8A051ALvrList : AbstractLvrList
        {
            /// <summary>
            /// The getter builds a new dictionary on each access, so a caller that edits the result
            /// leaves the next read unchanged. A collection initializer calls Add, so every key in
            /// it must be distinct or the getter throws.
            /// </summary>
            protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 255, VoltageType.V14 }, { 254, VoltageType.V16 }, { 230, VoltageType.V18 }, { 70, VoltageType.V20 }, { 65, VoltageType.V22 }, { 34, VoltageType.V24 }, { 32, VoltageType.V27 }, { 6, VoltageType.V30 }, { 3, VoltageType.V33 }, { 2, VoltageType.V36 }, { 1, VoltageType.V42 }, }; } }
            /// <summary>
            /// The assignment order matters: M12 and M10 read M20's T4 table, M8 reads M16's T4,
            /// and M6 and M4 read M8's T4, so each source clock must be set before the clocks that
            /// reuse it.
            /// </summary>
            internal NY8A051ALvrList()
            {
                this[OscillatorClockType.M20] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
                    { InstructionClockType.T2, new Dictionary<int, VoltageType>{ { 3, VoltageType.V42 }, { 6, VoltageType.V36 }}},
                    { InstructionClockType.T4, new Dictionary<int, VoltageType>{ { 2, VoltageType.V42 }, { 3, VoltageType.V36 }, { 6, VoltageType.V33 }, { 32, VoltageType.V30 }, { 34, VoltageType.V27 }, { 65, VoltageType.V24 }, { 70, VoltageType.V22 }}}
                };
                this[OscillatorClockType.M16] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
                    { InstructionClockType.T2, new Dictionary<int, VoltageType>{ { 2, VoltageType.V42 }, { 6, VoltageType.V36 }, { 32, VoltageType.V33 }, { 33, VoltageType.V30 }}},
                    { InstructionClockType.T4, new Dictionary<int, VoltageType>{ { 2, VoltageType.V42 }, { 3, VoltageType.V36 }, { 6, VoltageType.V33 }, { 32, VoltageType.V30 }, { 34, VoltageType.V27 }, { 65, VoltageType.V24 }, { 70, VoltageType.V22 }, { 225, VoltageType.V20 }}}
                };
                // This T2 entry is the same dictionary instance as M20's T4 entry, not a copy, so
                // a change made through one is seen through the other.
                this[OscillatorClockType.M12] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
                    { InstructionClockType.T2, this[OscillatorClockType.M20][InstructionClockType.T4] },
                    { InstructionClockType.T4, new Dictionary<int, VoltageType>{ { 2, VoltageType.V42 }, { 3, VoltageType.V36 }, { 6, VoltageType.V33 }, { 32, VoltageType.V30 }, { 33, VoltageType.V27 }, { 65, VoltageType.V24 }, { 96, VoltageType.V22 }, { 225, VoltageType.V20 }}}
                };
                // This T2 entry also reuses the M20 T4 instance, so M20-T4, M12-T2 and M10-T2 are
                // one object.
                this[OscillatorClockType.M10] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
                    { InstructionClockType.T2, this[OscillatorClockType.M20][InstructionClockType.T4] },
                    { InstructionClockType.T4, new Dictionary<int, VoltageType>{ { 1, VoltageType.V42 }, { 3, VoltageType.V36 }, { 6, VoltageType.V33 }, { 32, VoltageType.V30 }, { 33, VoltageType.V27 }, { 64, VoltageType.V24 }, { 96, VoltageType.V22 }, { 225, VoltageType.V20 }}}
                };
                // This T2 entry is the M16 T4 instance; the T4 table here is the widest in this
                // class, with entries from V42 down to V14.
                this[OscillatorClockType.M8] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
                    { InstructionClockType.T2, this[OscillatorClockType.M16][InstructionClockType.T4] },
                    { InstructionClockType.T4, new Dictionary<int, VoltageType>{ { 1, VoltageType.V42 }, { 3, VoltageType.V36 }, { 6, VoltageType.V33 }, { 32, VoltageType.V30 }, { 33, VoltageType.V27 }, { 35, VoltageType.V24 }, { 96, VoltageType.V22 }, { 224, VoltageType.V20 }, { 230, VoltageType.V18 }, { 254, VoltageType.V16 } , { 255, VoltageType.V14 } }}
                };
                // Only the T2 table here is new; the T4 entry is the M8 T4 instance.
                this[OscillatorClockType.M6] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
                    { InstructionClockType.T2, new Dictionary<int, VoltageType>{ { 2, VoltageType.V42 }, { 3, VoltageType.V36 }, { 6, VoltageType.V33 }, { 32, VoltageType.V30 }, { 33, VoltageType.V27 }, { 65, VoltageType.V24 }, { 96, VoltageType.V22 }, { 230, VoltageType.V20 }, { 231, VoltageType.V18 }, { 254, VoltageType.V16 } , { 255, VoltageType.V14 }}},
                    { InstructionClockType.T4, this[OscillatorClockType.M8][InstructionClockType.T4] }
                };
                // Both instruction clocks point at the M8 T4 instance, so M8-T4, M6-T4, M4-T2 and
                // M4-T4 are all one dictionary.
                this[OscillatorClockType.M4] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
                    { InstructionClockType.T2, this[OscillatorClockType.M8][InstructionClockType.T4] },
                    { InstructionClockType.T4, this[OscillatorClockType.M8][InstructionClockType.T4] }
                };
            }
        }

		/// <summary>
		/// Built like the class above: a fresh default table on each read plus per-clock tables for
		/// M20 down to M4, some of which reuse earlier instances.
		/// </summary>
		protected class NY8A053ALvrList : AbstractLvrList
		{
			/// <summary>
			/// Holds the same key-to-voltage pairs as the M8 T4 table in the constructor, but as a
			/// separate new dictionary on each read.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 0, VoltageType.V42 }, { 2, VoltageType.V36 }, { 3, VoltageType.V33 }, { 6, VoltageType.V30 }, { 7, VoltageType.V27 }, { 64, VoltageType.V24 }, { 97, VoltageType.V22 }, { 225, VoltageType.V20 }, { 231, VoltageType.V18 }, { 254, VoltageType.V16 }, { 255, VoltageType.V14 }, }; } }
			/// <summary>
			/// As before, M20, M16 and M8 must be assigned before the clocks that read their T4
			/// tables.
			/// </summary>
			internal NY8A053ALvrList()
			{
				this[OscillatorClockType.M20] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
					{ InstructionClockType.T2, new Dictionary<int, VoltageType>{ { 1, VoltageType.V42 }, { 3, VoltageType.V36 }}},
					{ InstructionClockType.T4, new Dictionary<int, VoltageType>{ { 1, VoltageType.V42 }, { 2, VoltageType.V36 },{ 3, VoltageType.V33 },{ 33, VoltageType.V30 },{ 35, VoltageType.V27 },{ 97, VoltageType.V24 },{ 224, VoltageType.V22 }}}
				};
				this[OscillatorClockType.M16] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
					{ InstructionClockType.T2, new Dictionary<int, VoltageType>{ { 1, VoltageType.V42 },{ 3, VoltageType.V36 },{ 6, VoltageType.V33 },{ 7, VoltageType.V30 }}},
					{ InstructionClockType.T4, new Dictionary<int, VoltageType>{ { 0, VoltageType.V42 },{ 2, VoltageType.V36 },{ 3, VoltageType.V33 },{ 6, VoltageType.V30 },{ 35, VoltageType.V27 },{ 96, VoltageType.V24 },{ 224, VoltageType.V22 },{ 230, VoltageType.V20 }}}
				};
				this[OscillatorClockType.M12] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
					{ InstructionClockType.T2, new Dictionary<int, VoltageType>{ { 1, VoltageType.V42 },{ 3, VoltageType.V36 },{ 32, VoltageType.V33 },{ 33, VoltageType.V30 },{ 35, VoltageType.V27 },{ 97, VoltageType.V24 },{ 224, VoltageType.V22 }}},
					{ InstructionClockType.T4, new Dictionary<int, VoltageType>{ { 0, VoltageType.V42 },{ 2, VoltageType.V36 },{ 3, VoltageType.V33 },{ 6, VoltageType.V30 },{ 35, VoltageType.V27 },{ 65, VoltageType.V24 },{ 70, VoltageType.V22 },{ 225, VoltageType.V20 }}}
				};
				// This T2 entry shares the M20 T4 instance.
				this[OscillatorClockType.M10] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
					{ InstructionClockType.T2, this[OscillatorClockType.M20][InstructionClockType.T4] },
					{ InstructionClockType.T4, new Dictionary<int, VoltageType>{ { 0, VoltageType.V42 }, { 2, VoltageType.V36 },{ 3, VoltageType.V33 },{ 6, VoltageType.V30 },{ 7, VoltageType.V27 },{ 65, VoltageType.V24 },{ 70, VoltageType.V22 },{ 225, VoltageType.V20 }}}
				};
				// This T2 entry shares the M16 T4 instance.
				this[OscillatorClockType.M8] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
					{ InstructionClockType.T2, this[OscillatorClockType.M16][InstructionClockType.T4] },
					{ InstructionClockType.T4, new Dictionary<int, VoltageType>{ { 0, VoltageType.V42 }, { 2, VoltageType.V36 },{ 3, VoltageType.V33 },{ 6, VoltageType.V30 },{ 7, VoltageType.V27 },{ 64, VoltageType.V24 },{ 97, VoltageType.V22 },{ 225, VoltageType.V20 },{ 231, VoltageType.V18 }, { 254, VoltageType.V16 } , { 255, VoltageType.V14 } }}
				};
				// Only T2 is new; T4 shares the M8 T4 instance.
				this[OscillatorClockType.M6] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
					{ InstructionClockType.T2, new Dictionary<int, VoltageType>{ { 0, VoltageType.V42 },{ 2, VoltageType.V36 },{ 3, VoltageType.V33 },{ 6, VoltageType.V30 },{ 35, VoltageType.V27 },{ 65, VoltageType.V24 },{ 70, VoltageType.V22 },{ 225, VoltageType.V20 },{ 231, VoltageType.V18 }, { 254, VoltageType.V16 } , { 255, VoltageType.V14 }}},
					{ InstructionClockType.T4, this[OscillatorClockType.M8][InstructionClockType.T4] }
				};
				// Both entries share the M8 T4 instance, so an edit to that table changes M8, M6
				// and M4 together.
				this[OscillatorClockType.M4] = new Dictionary<InstructionClockType, Dictionary<int, VoltageType>> {
					{ InstructionClockType.T2, this[OscillatorClockType.M8][InstructionClockType.T4] },
					{ InstructionClockType.T4, this[OscillatorClockType.M8][InstructionClockType.T4] }

				};
			}
		}

		/// <summary>
		/// This and the following classes override only DefaultLvr and add no per-clock tables in a
		/// constructor.
		/// </summary>
		protected class NY8A054ALvrList : AbstractLvrList
		{
			/// <summary>
			/// Holds the same pairs as NY8B062DLvrList, yet each class builds its own dictionary.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> {  { 5, VoltageType.V42 }, { 2, VoltageType.V36 }, { 19, VoltageType.V33 }, { 29, VoltageType.V30 }, { 46, VoltageType.V27 }, { 63, VoltageType.V24 }, { 93, VoltageType.V22 }, { 95, VoltageType.V20 }, { 111, VoltageType.V18 }, { 125, VoltageType.V16 }, { 255, VoltageType.V14 }, }; } }
		}

		protected class NY8A056ALvrList : AbstractLvrList
		{
			/// <summary>
			/// Identical to NY8B071ALvrList except for the V42 key, which is 0 here and 1 there.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 0, VoltageType.V42 }, { 2, VoltageType.V36 }, { 3, VoltageType.V33 }, { 6, VoltageType.V30 }, { 7, VoltageType.V27 }, { 14, VoltageType.V24 }, { 39, VoltageType.V22 }, { 70, VoltageType.V20 }, { 230, VoltageType.V18 }, { 222, VoltageType.V16 }, { 255, VoltageType.V14 }, }; } }
		}

		protected class NY8A051CLvrList : AbstractLvrList
		{
			/// <summary>
			/// Uses key 238 for V18 and 222 for V16; each key appears only once.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 0, VoltageType.V42 }, { 2, VoltageType.V36 }, { 3, VoltageType.V33 }, { 6, VoltageType.V30 }, { 7, VoltageType.V27 }, { 64, VoltageType.V24 }, { 67, VoltageType.V22 }, { 225, VoltageType.V20 }, { 238, VoltageType.V18 }, { 222, VoltageType.V16 }, { 255, VoltageType.V14 }, }; } }
		}

		protected class NY8B071ALvrList : AbstractLvrList
		{
			/// <summary>
			/// Holds eleven entries, from V42 down to V14.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 1, VoltageType.V42 }, { 2, VoltageType.V36 }, { 3, VoltageType.V33 }, { 6, VoltageType.V30 }, { 7, VoltageType.V27 }, { 14, VoltageType.V24 }, { 39, VoltageType.V22 }, { 70, VoltageType.V20 }, { 230, VoltageType.V18 }, { 222, VoltageType.V16 }, { 255, VoltageType.V14 }, }; } }
		}

		protected class NY8B062DLvrList : AbstractLvrList
		{
			/// <summary>
			/// The same pairs as NY8A054ALvrList.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 5, VoltageType.V42 }, { 2, VoltageType.V36 }, { 19, VoltageType.V33 }, { 29, VoltageType.V30 }, { 46, VoltageType.V27 }, { 63, VoltageType.V24 }, { 93, VoltageType.V22 }, { 95, VoltageType.V20 }, { 111, VoltageType.V18 }, { 125, VoltageType.V16 }, { 255, VoltageType.V14 }, }; } }
		}
		protected class NY8B060ELvrList : AbstractLvrList
		{
			/// <summary>
			/// Ten entries, starting at V36 with no V42 entry and ending at V14 under key 255.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 41, VoltageType.V36 }, { 71, VoltageType.V33 }, { 73, VoltageType.V30 }, { 76, VoltageType.V27 }, { 93, VoltageType.V24 }, { 94, VoltageType.V22 }, { 109, VoltageType.V20 }, { 117, VoltageType.V18 }, { 125, VoltageType.V16 }, { 255, VoltageType.V14 }, }; } }
		}

		protected class NY8A051FLvrList : AbstractLvrList
		{
			/// <summary>
			/// NY8A050DLvrList repeats these pairs and adds one V28 entry.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 193, VoltageType.V42 }, { 214, VoltageType.V36 }, { 212, VoltageType.V33 }, { 224, VoltageType.V30 }, { 222, VoltageType.V27 }, { 232, VoltageType.V24 }, { 238, VoltageType.V22 }, { 246, VoltageType.V20 }, { 251, VoltageType.V18 }, { 255, VoltageType.V16 }, }; } }
		} 
		
		protected class NY8A051GLvrList : AbstractLvrList
		{
			/// <summary>
			/// Ten entries from V42 down to V16, with keys rising as the voltage falls.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 145, VoltageType.V42 }, { 154, VoltageType.V36 }, { 171, VoltageType.V33 }, { 198, VoltageType.V30 }, { 209, VoltageType.V27 }, { 218, VoltageType.V24 }, { 230, VoltageType.V22 }, { 234, VoltageType.V20 }, { 238, VoltageType.V18 }, { 246, VoltageType.V16 }, }; } }
		}

		protected class NY8A051KLvrList : AbstractLvrList
		{
			/// <summary>
			/// Nine entries, from V36 down to V16, with no V42 or V14 entry.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 40, VoltageType.V36 }, { 71, VoltageType.V33 }, { 73, VoltageType.V30 }, { 76, VoltageType.V27 }, { 92, VoltageType.V24 }, { 94, VoltageType.V22 }, { 110, VoltageType.V20 }, { 126, VoltageType.V18 }, { 127, VoltageType.V16 }, }; } }
		}

		protected class NY8A051HLvrList : AbstractLvrList
		{
			/// <summary>
			/// The first nine pairs match NY8B062ELvrList; it adds V175 and V155 entries under keys
			/// 119 and 127.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 41, VoltageType.V36 }, { 71, VoltageType.V33 }, { 74, VoltageType.V30 }, { 76, VoltageType.V27 }, { 93, VoltageType.V24 }, { 94, VoltageType.V22 }, { 109, VoltageType.V20 }, { 117, VoltageType.V18 }, { 125, VoltageType.V16 }, { 119, VoltageType.V175 }, { 127, VoltageType.V155 } }; } }
		}

		protected class NY8AE51DLvrList : AbstractLvrList
		{
			/// <summary>
			/// The same pairs as NY8BM72ALvrList plus a V42 entry under key 22.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 22, VoltageType.V42 }, { 82, VoltageType.V36 }, { 84, VoltageType.V33 }, { 87, VoltageType.V30 }, { 90, VoltageType.V27 }, { 92, VoltageType.V24 }, { 76, VoltageType.V22 }, { 78, VoltageType.V20 }, { 100, VoltageType.V18 }, { 106, VoltageType.V16 }, }; } }
		}

		protected class NY8AE51FLvrList : AbstractLvrList
		{
			/// <summary>
			/// The same levels as NY8TM53DLvrList; the V30 and V27 keys differ.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 209, VoltageType.V36 }, { 212, VoltageType.V33 }, { 215, VoltageType.V30 }, { 217, VoltageType.V27 }, { 205, VoltageType.V24 }, { 206, VoltageType.V22 }, { 235, VoltageType.V20 }, { 241, VoltageType.V18 }, { 246, VoltageType.V16 }, }; } }
		}

		protected class NY8A050DLvrList : AbstractLvrList
		{
			/// <summary>
			/// The same as NY8A051FLvrList with one extra V28 entry under key 211.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 193, VoltageType.V42 }, { 214, VoltageType.V36 }, { 212, VoltageType.V33 }, { 224, VoltageType.V30 }, { 211, VoltageType.V28 }, { 222, VoltageType.V27 }, { 232, VoltageType.V24 }, { 238, VoltageType.V22 }, { 246, VoltageType.V20 }, { 251, VoltageType.V18 }, { 255, VoltageType.V16 }, }; } }
		}

		protected class NY8A050ELvrList : AbstractLvrList
		{
			/// <summary>
			/// The same keys as NY8A052ELvrList, but key 201 maps to V28 here and to V27 there.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 180, VoltageType.V36 }, { 182, VoltageType.V33 }, { 185, VoltageType.V30 }, { 201, VoltageType.V28 }, { 219, VoltageType.V24 }, { 235, VoltageType.V22 }, { 246, VoltageType.V20 }, { 223, VoltageType.V18 }, { 255, VoltageType.V16 }, }; } }
		}

		protected class NY8BM72ALvrList : AbstractLvrList
		{
			/// <summary>
			/// Nine entries from V36 down to V16, with no V42 entry.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 82, VoltageType.V36 }, { 84, VoltageType.V33 }, { 87, VoltageType.V30 }, { 90, VoltageType.V27 }, { 92, VoltageType.V24 }, { 76, VoltageType.V22 }, { 78, VoltageType.V20 }, { 100, VoltageType.V18 }, { 106, VoltageType.V16 }, }; } }
		}

		protected class NY8A054ELvrList : AbstractLvrList
		{
			/// <summary>
			/// Nine entries from V36 down to V16; the keys are not in rising order.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 41, VoltageType.V36 }, { 69, VoltageType.V33 }, { 73,VoltageType.V30 }, { 61, VoltageType.V27 }, { 77, VoltageType.V24 }, { 93, VoltageType.V22 }, { 109, VoltageType.V20 }, { 113, VoltageType.V18 }, { 121, VoltageType.V16 }, }; } }
		}

		protected class NY8A053ELvrList : AbstractLvrList
		{
			/// <summary>
			/// Nine entries from V36 down to V16.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 41, VoltageType.V36 }, { 71, VoltageType.V33 },{ 74, VoltageType.V30 },{ 76, VoltageType.V27 },{ 93, VoltageType.V24 },{ 94, VoltageType.V22 },{ 109, VoltageType.V20 },{ 115, VoltageType.V18 },{ 125, VoltageType.V16 }, }; } }
		}

		protected class NY8TM52DLvrList : AbstractLvrList
		{
			/// <summary>
			/// Eight entries, with V34 as the highest level and no V36 or V33 entry.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 133, VoltageType.V34 }, { 194, VoltageType.V30 }, { 185, VoltageType.V27 }, { 188, VoltageType.V24 }, { 190, VoltageType.V22 }, { 191, VoltageType.V20 }, { 240, VoltageType.V18 }, { 253, VoltageType.V16 }, }; } }
		}

		protected class NY8B062ELvrList : AbstractLvrList
		{
			/// <summary>
			/// Nine entries from V36 down to V16.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 41, VoltageType.V36 }, { 71, VoltageType.V33 }, { 74, VoltageType.V30 }, { 76, VoltageType.V27 }, { 93, VoltageType.V24 }, { 94, VoltageType.V22 }, { 109, VoltageType.V20 }, { 117, VoltageType.V18 }, { 125, VoltageType.V16 }, }; } }
		}

		protected class NY8BE62DLvrList : AbstractLvrList
		{
			/// <summary>
			/// Nine entries from V36 down to V16.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 132, VoltageType.V36 }, { 135, VoltageType.V33 }, { 194, VoltageType.V30 }, { 199, VoltageType.V27 }, { 203, VoltageType.V24 }, { 205, VoltageType.V22 }, { 191, VoltageType.V20 }, { 242, VoltageType.V18 }, { 253, VoltageType.V16 }, }; } }
		}

		protected class NY8TE64ALvrList : AbstractLvrList
		{
			/// <summary>
			/// Matches NY8TM52DLvrList from V30 down, with V36 and V33 in place of V34 at the top.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 131, VoltageType.V36 }, { 135, VoltageType.V33 }, { 194, VoltageType.V30 }, { 185, VoltageType.V27 }, { 188, VoltageType.V24 }, { 190, VoltageType.V22 }, { 191, VoltageType.V20 }, { 240, VoltageType.V18 }, { 253, VoltageType.V16 }, }; } }
		}

		protected class NY8A052ELvrList : AbstractLvrList
		{
			/// <summary>
			/// Nine entries from V36 down to V16.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 180, VoltageType.V36 }, { 182, VoltageType.V33 }, { 185, VoltageType.V30 },{ 201, VoltageType.V27 },{ 219, VoltageType.V24 },{ 235, VoltageType.V22 },{ 246, VoltageType.V20 },{ 223, VoltageType.V18 },{ 255, VoltageType.V16 }, }; } }
		}

		protected class NY8BM62DLvrList : AbstractLvrList
		{
			/// <summary>
			/// Nine entries from V36 down to V16.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 81, VoltageType.V36 }, { 84, VoltageType.V33 }, { 74, VoltageType.V30 }, { 89, VoltageType.V27 }, { 77, VoltageType.V24 }, { 78, VoltageType.V22 }, { 107, VoltageType.V20 }, { 113, VoltageType.V18 }, { 118, VoltageType.V16 }, }; } }
		}

		protected class NY8TM53DLvrList : AbstractLvrList
		{
			/// <summary>
			/// Nine entries from V36 down to V16.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 209, VoltageType.V36 }, { 212, VoltageType.V33 }, { 202, VoltageType.V30 }, { 158, VoltageType.V27 }, { 205, VoltageType.V24 }, { 206, VoltageType.V22 }, { 235, VoltageType.V20 }, { 241, VoltageType.V18 }, { 246, VoltageType.V16 }, }; } }
		}

		protected class NY8F2481LvrList : AbstractLvrList
		{
			/// <summary>
			/// Nine entries from V36 down to V16, with keys rising as the voltage falls.
			/// </summary>
			protected override Dictionary<int, VoltageType> DefaultLvr { get { return new Dictionary<int, VoltageType> { { 33, VoltageType.V36 }, { 50, VoltageType.V33 }, { 54, VoltageType.V30 }, { 57, VoltageType.V27 }, { 59, VoltageType.V24 }, { 75, VoltageType.V22 }, { 77, VoltageType.V20 }, { 78, VoltageType.V18 }, { 79, VoltageType.V16 }, }; } }
		}
	}
}
