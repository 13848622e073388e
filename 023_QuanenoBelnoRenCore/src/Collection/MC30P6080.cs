/*
 * Builds lookup tables that pair register addresses with conversion rule objects for three related
 * MC30P6080_NY8A054 variants. Variant A supplies the R, F and S tables. D inherits from A and
 * replaces only the R table, and E inherits from D and again replaces only the R table, so all
 * three variants take their F and S tables from A. Every table getter builds a new Dictionary and
 * new rule objects on each read. Each rule gets the RegisterStatus and Config values, and the Move
 * rules also get MoveRegisterTable. The constructors only forward their three arguments to
 * AbstractConversionDefinition.
 */
using Quaneno.BelnoRen.Core.Rule;

using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
	/// <summary>
	/// Base variant. Its R table mixes Rule_UnMove entries, Rule_Move_R entries and
	/// address-specific Sinomcu rules. Its F and S tables map every address 0x00–0x0F to a Move
	/// rule, and D and E reuse those two tables unchanged.
	/// </summary>
	internal class MC30P6080_NY8A054A : AbstractConversionDefinition
	{
		/// <summary>
		/// Only forwards the move table, status map and config to the base constructor. The getters
		/// below later read them through the inherited MoveRegisterTable, RegisterStatus and Config
		/// members.
		/// </summary>
		internal MC30P6080_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>>	moveRegisterTable,
									Dictionary<RegisterTypes, List<bool>>			registerStatus,
									ConvertConfig									config)
											: base(moveRegisterTable, registerStatus, config)
		{ 
		}

		/// <summary>
		/// R table with 32 keys: 0x00–0x0F and 0x40–0x4F. Rule_Move_R entries also receive
		/// MoveRegisterTable. Rule_UnMove entries get only status, config and a byte argument; for
		/// example, 0x05 is given 0x0F and 0x0B is given 0x7F. Some Sinomcu rules take a byte plus
		/// false, and others take only status and config.
		/// </summary>
		protected override Dictionary<byte, IConvertRule> RegisterR
		{
			get
			{
				// A new dictionary and new rule objects are created on every read, so two reads of
				// RegisterR return distinct instances. The collection initializer calls Add, so a
				// repeated key in this list would throw ArgumentException when the getter runs,
				// not when the code compiles.
				return new Dictionary<byte, IConvertRule>{
					{ 0x00, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x01, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x02, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x03, new Rule_Sinomcu_R3(this.RegisterStatus, this.Config, 0x3F, false) },
					{ 0x04, new Rule_Sinomcu_R4(this.RegisterStatus, this.Config) },
					{ 0x05, new Rule_UnMove(this.RegisterStatus, this.Config, 0x0F) },
					{ 0x06, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x07, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x08, new Rule_Sinomcu_R8_Fourth(this.RegisterStatus, this.Config) },
					{ 0x09, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x0A, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3F) },
					{ 0x0B, new Rule_UnMove(this.RegisterStatus, this.Config, 0x7F) },                       
					{ 0x0C, new Rule_Sinomcu_RC(this.RegisterStatus, this.Config, 0x37, false) },
					{ 0x0D, new Rule_Sinomcu_RD(this.RegisterStatus, this.Config, 0x3F, false) },
					{ 0x0E, new Rule_Sinomcu_RE(this.RegisterStatus, this.Config, 0x07) },
					{ 0x0F, new Rule_Sinomcu_RF(this.RegisterStatus, this.Config, 0x07, false) },
					{ 0x40, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x41, new Rule_Sinomcu_R41(this.RegisterStatus, this.Config) },
					{ 0x42, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x43, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x44, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x45, new Rule_Sinomcu_R45(this.RegisterStatus, this.Config, 0x0F, false) },
					{ 0x46, new Rule_Sinomcu_R46(this.RegisterStatus, this.Config, 0x3F, false) },
					{ 0x47, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x48, new Rule_Sinomcu_R48_Second(this.RegisterStatus, this.Config) },
					{ 0x49, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x4A, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x4B, new Rule_Sinomcu_R4B(this.RegisterStatus, this.Config) },
					{ 0x4C, new Rule_Sinomcu_R4C(this.RegisterStatus, this.Config) },
					{ 0x4D, new Rule_Sinomcu_R4D(this.RegisterStatus, this.Config) },
					{ 0x4E, new Rule_Sinomcu_R4E(this.RegisterStatus, this.Config) },
					{ 0x4F, new Rule_Sinomcu_R4F(this.RegisterStatus, this.Config) }
				};
			}
		}

		/// <summary>
		/// F table: all 16 addresses 0x00–0x0F map to Rule_Move_F built with the move table, status
		/// and config. No address here gets a specific rule or a byte argument.
		/// </summary>
		protected override Dictionary<byte, IConvertRule> RegisterF
		{
			get
			{
				// Built fresh on every read. The 16 Rule_Move_F objects are separate instances
				// even though each is constructed with the same three arguments. The trailing
				// comma after the 0x0F entry is allowed by the initializer syntax.
				return new Dictionary<byte, IConvertRule>{
					{ 0x00, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x01, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x02, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x03, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x04, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x05, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x06, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x07, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x08, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x09, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x0A, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x0B, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x0C, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x0D, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x0E, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x0F, new Rule_Move_F(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
				};
			}
		}

		/// <summary>
		/// S table with the same shape as the F table: each of 0x00–0x0F maps to Rule_Move_S.
		/// Neither D nor E overrides it, so this is the S table for all three variants.
		/// </summary>
		protected override Dictionary<byte, IConvertRule> RegisterS
		{
			get
			{
				// Two entries per source line is only layout. The keys still run 0x00 to 0x0F once
				// each, and a new Rule_Move_S object is built for each key on every read.
				return new Dictionary<byte, IConvertRule>{
					{ 0x00, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) }, { 0x01, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x02, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) }, { 0x03, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x04, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) }, { 0x05, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x06, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) }, { 0x07, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x08, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) }, { 0x09, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x0A, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) }, { 0x0B, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x0C, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) }, { 0x0D, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x0E, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) }, { 0x0F, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) }
				};
			}
		}
	}

	/// <summary>
	/// Variant derived from A that overrides only RegisterR. Three R entries differ from A. 0x0A is
	/// given 0xBF instead of 0x3F, which adds bit 0x80. 0x0E and 0x0F are given 0x27 instead of
	/// 0x07, which adds bit 0x20. All other R entries, and the inherited F and S tables, match A.
	/// </summary>
	internal class MC30P6080_NY8A054D : MC30P6080_NY8A054A
	{
		/// <summary>
		/// Same forwarding constructor as A, so the three arguments reach
		/// AbstractConversionDefinition unchanged through A's constructor.
		/// </summary>
		internal MC30P6080_NY8A054D(List<KeyValuePair<RegisterTypes, List<byte>>>	moveRegisterTable,
									Dictionary<RegisterTypes, List<bool>>			registerStatus,
									ConvertConfig									config)
											: base(moveRegisterTable, registerStatus, config)
		{ 
		}

		/// <summary>
		/// Restates the whole R table instead of adjusting base.RegisterR. A change to an entry
		/// shared with A therefore has to be repeated here, and in E, to affect these variants.
		/// </summary>
		protected override Dictionary<byte, IConvertRule> RegisterR
		{
			get
			{
				// Uses the same 32 keys as A's R table, so any address that finds a rule for A
				// also finds one here. Only the rule arguments at 0x0A, 0x0E and 0x0F differ.
				return new Dictionary<byte, IConvertRule>
				{
					{ 0x00, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x01, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x02, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x03, new Rule_Sinomcu_R3(this.RegisterStatus, this.Config, 0x3F, false) },
					{ 0x04, new Rule_Sinomcu_R4(this.RegisterStatus, this.Config) },
					{ 0x05, new Rule_UnMove(this.RegisterStatus, this.Config, 0x0F) },
					{ 0x06, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x07, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x08, new Rule_Sinomcu_R8_Fourth(this.RegisterStatus, this.Config) },
					{ 0x09, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x0A, new Rule_UnMove(this.RegisterStatus, this.Config, 0xBF) },
					{ 0x0B, new Rule_UnMove(this.RegisterStatus, this.Config, 0x7F) },                       
					{ 0x0C, new Rule_Sinomcu_RC(this.RegisterStatus, this.Config, 0x37, false) },
					{ 0x0D, new Rule_Sinomcu_RD(this.RegisterStatus, this.Config, 0x3F, false) },
					{ 0x0E, new Rule_Sinomcu_RE(this.RegisterStatus, this.Config, 0x27) },
					{ 0x0F, new Rule_Sinomcu_RF(this.RegisterStatus, this.Config, 0x27, false) },
					{ 0x40, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x41, new Rule_Sinomcu_R41(this.RegisterStatus, this.Config) },
					{ 0x42, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x43, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x44, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x45, new Rule_Sinomcu_R45(this.RegisterStatus, this.Config, 0x0F, false) },
					{ 0x46, new Rule_Sinomcu_R46(this.RegisterStatus, this.Config, 0x3F, false) },
					{ 0x47, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x48, new Rule_Sinomcu_R48_Second(this.RegisterStatus, this.Config) },
					{ 0x49, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x4A, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x4B, new Rule_Sinomcu_R4B(this.RegisterStatus, this.Config) },
					{ 0x4C, new Rule_Sinomcu_R4C(this.RegisterStatus, this.Config) },
					{ 0x4D, new Rule_Sinomcu_R4D(this.RegisterStatus, this.Config) },
					{ 0x4E, new Rule_Sinomcu_R4E(this.RegisterStatus, this.Config) },
					{ 0x4F, new Rule_Sinomcu_R4F(this.RegisterStatus, this.Config) }
				};
			}
		}
	}

	/// <summary>
	/// Variant derived from D that again overrides only RegisterR. Its R table matches D except at
	/// 0x08, which uses Rule_Sinomcu_R8_Sixth instead of Rule_Sinomcu_R8_Fourth. It keeps D's 0xBF
	/// argument at 0x0A and its 0x27 arguments at 0x0E and 0x0F. F and S still come from A through
	/// D.
	/// </summary>
	internal class MC30P6080_NY8A054E : MC30P6080_NY8A054D
	{
		/// <summary>
		/// Forwards its arguments through D's constructor to A's and then to the base class, with
		/// no extra setup.
		/// </summary>
		internal MC30P6080_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>>	moveRegisterTable,
									Dictionary<RegisterTypes, List<bool>>			registerStatus,
									ConvertConfig									config)
											: base(moveRegisterTable, registerStatus, config)
		{ 
		}

		/// <summary>
		/// Like D, lists all 32 R entries in full rather than reusing base.RegisterR. Edits to D's
		/// table are therefore not picked up here and must be copied by hand.
		/// </summary>
		protected override Dictionary<byte, IConvertRule> RegisterR
		{
			get
			{
				// A new dictionary and new rule objects on each read, as in the other getters. The
				// one entry that differs from D is the rule type at 0x08.
				return new Dictionary<byte, IConvertRule>
				{
					{ 0x00, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x01, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x02, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x03, new Rule_Sinomcu_R3(this.RegisterStatus, this.Config, 0x3F, false) },
					{ 0x04, new Rule_Sinomcu_R4(this.RegisterStatus, this.Config) },
					{ 0x05, new Rule_UnMove(this.RegisterStatus, this.Config, 0x0F) },
					{ 0x06, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x07, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x08, new Rule_Sinomcu_R8_Sixth(this.RegisterStatus, this.Config) },
					{ 0x09, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
					{ 0x0A, new Rule_UnMove(this.RegisterStatus, this.Config, 0xBF) },
					{ 0x0B, new Rule_UnMove(this.RegisterStatus, this.Config, 0x7F) },                       
					{ 0x0C, new Rule_Sinomcu_RC(this.RegisterStatus, this.Config, 0x37, false) },
					{ 0x0D, new Rule_Sinomcu_RD(this.RegisterStatus, this.Config, 0x3F, false) },
					{ 0x0E, new Rule_Sinomcu_RE(this.RegisterStatus, this.Config, 0x27) },
					{ 0x0F, new Rule_Sinomcu_RF(this.RegisterStatus, this.Config, 0x27, false) },
					{ 0x40, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x41, new Rule_Sinomcu_R41(this.RegisterStatus, this.Config) },
					{ 0x42, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x43, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x44, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x45, new Rule_Sinomcu_R45(this.RegisterStatus, this.Config, 0x0F, false) },
					{ 0x46, new Rule_Sinomcu_R46(this.RegisterStatus, this.Config, 0x3F, false) },
					{ 0x47, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x48, new Rule_Sinomcu_R48_Second(this.RegisterStatus, this.Config) },
					{ 0x49, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x4A, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
					{ 0x4B, new Rule_Sinomcu_R4B(this.RegisterStatus, this.Config) },
					{ 0x4C, new Rule_Sinomcu_R4C(this.RegisterStatus, this.Config) },
					{ 0x4D, new Rule_Sinomcu_R4D(this.RegisterStatus, this.Config) },
					{ 0x4E, new Rule_Sinomcu_R4E(this.RegisterStatus, this.Config) },
					{ 0x4F, new Rule_Sinomcu_R4F(this.RegisterStatus, this.Config) }
				};
			}
		}
	}
}
