/*
 * Builds NY45 assembly that sends direct-input pin edges to scenario paths according to the
 * current input state ID. Collect first scans every input state's paths, skips those used by
 * matrix keys, and groups the remaining branch targets per pin into falling and rising entries. It
 * then emits, in this order: a shared exit routine that jumps to @@main, one pair of four-operand
 * tables per port, and per-pin dispatch code for falling edges and then for rising edges. Routines
 * exposes the collected code, so it has content only after Collect has run.
 */
namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors;

using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;


using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// NY45用の直接入力(DirectKey)のスキャン定義を提供する。
/// </summary>
internal class DirectkeyDefinitionCollector : INyasmRoutineProvider, INyasmContentProvider
{
    /// <inheritdoc/>
    public IEnumerable<INyasmCodeCollection> Routines => _codes;

    /// <inheritdoc/>
    public void Collect(IServiceProvider provider)
    {
        // NY45用IO割り当て情報
        var io = provider.GetService<INY45IoInfo>();

        // シナリオ中に記述された入力状態の情報
        var inputStates = provider.GetService<IInputStateService>();

        // シナリオに記述された入力状態の最大IDを取得
        var max_id = 0;
        // マトリクスキーに消費される入力状態の数
        var matrixKeyCount = io.MatrixPins.Count();

        // max_id is taken over all input states, not only those with direct-key paths. It decides
        // whether every pin below uses one-level or two-level dispatch.
        foreach (var inputState in inputStates.Items)
        {
            // シナリオ記述された入力状態のID最大値を取得
            if (inputState.Id > max_id)
            {
                max_id = inputState.Id;
            }

            // 直接入力ピンの立ち上がり・立ち下がりそれぞれに対する分岐先情報を
            // Key: PinName, Value: ScankeyEntry の形で追加する
            foreach (var cfg in inputState.Paths.Select((o, index) => new Tuple<IQCodeInputStatePath, int>(o, index)))
            {
                var path = cfg.Item1;
                // Paths are positional: the first matrixKeyCount entries belong to matrix keys,
                // and the rest map in order onto direct input pins. With three matrix pins, path
                // index 4 gives direct pin index 1.
                var index = cfg.Item2 - matrixKeyCount;

                if (index < 0) { continue; }

                // ElementAtOrDefault yields null for paths beyond the last direct pin, so those
                // extra paths are dropped instead of throwing.
                var pin = io.DirectInputPins.ElementAtOrDefault(index);

                if (pin == null) { continue; }
                if (path.IsNoPath) { continue; }

                var up_path = path.UpPath;
                var down_path = path.DownPath;

                // For a high-trigger pin the meanings of the two edges are reversed, so the up and
                // down targets are swapped before they are filed.
                if (pin.HighTrigger)
                {
                    up_path = path.DownPath;
                    down_path = path.UpPath;
                }

                // uppath分岐先が設定されている場合だけ追加
                if (!string.IsNullOrEmpty(up_path) && string.Compare("x", up_path, true) != 0)
                {
                    // An empty target, or "x" in either letter case, means no branch. The up
                    // target is recorded under the falling entries, keyed by pin and tagged with
                    // the state ID.
                    if (!_fallingEntries.ContainsKey(pin.Name))
                    {
                        _fallingEntries[pin.Name] = new ScankeyEntry();
                    }
                    _fallingEntries[pin.Name].AddStatePath(inputState.Id, up_path);
                }

                // downpath分岐先が設定されている場合だけ追加
                if (!string.IsNullOrEmpty(down_path) && string.Compare("x", down_path, true) != 0)
                {
                    // The down target is recorded the same way under the rising entries.
                    if (!_risingEntries.ContainsKey(pin.Name))
                    {
                        _risingEntries[pin.Name] = new ScankeyEntry();
                    }
                    _risingEntries[pin.Name].AddStatePath(inputState.Id, down_path);
                }
            }
        }

        // 暗黙の戻り先
        // l_dk_exit:
        // XJMP @@main
        var exitLabelCode = new NyasmCodeCollection()
            .AddCode(new NyasmLabel("l_dk_exit"))
            .AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("@@main")))
            .AddCode(NyasmLineSeparator.Instance);

        // The exit routine is added first. Every dispatch block below ends with JMP l_dk_exit, so
        // a state with no matching branch falls back to @@main.
        _codes.Add(exitLabelCode);

        // ポートごとの立ち下がり・立ち上がりの分岐テーブル
        // 下記に対応するASMを生成する(分岐先が無い脚は @@main)
        // m_dkey_PORT_falling m_dkey_PORT0_falling m_dkey_PORT1_falling m_dkey_PORT2_falling m_dkey_PORT3_falling
        // m_dkey_PORT_rising m_dkey_PORT0_rising m_dkey_PORT1_rising m_dkey_PORT2_rising m_dkey_PORT3_rising
        var labelCode = new NyasmCodeCollection();

        // One pair of tables is emitted for each distinct port of the direct pins. If none of a
        // port's pins has entries, all four operands are @@main.
        foreach (var port in io.DirectInputPins.Select(o => o.Port).Distinct())
        {
            // Feet is used directly as an index into these four flags, so it must be 0 to 3.
            var target_falling_flags = new bool[4];// Micron ポート当たり、脚数は最大4脚
            var target_rising_flags = new bool[4];// Micron ポート当たり、脚数は最大4脚

            foreach (var keyvalue in _fallingEntries.Where(o => o.Key.Port == port))
            {
                var pinname = keyvalue.Key;

                target_falling_flags[pinname.Feet] = true;
            }

            foreach (var keyvalue in _risingEntries.Where(o => o.Key.Port == port))
            {
                var pinname = keyvalue.Key;

                target_rising_flags[pinname.Feet] = true;
            }

            // Operand n names the per-pin label m_dkey_{port}n_falling when that foot has a
            // falling entry, and @@main otherwise. For example, if only foot 2 is set, the
            // operands are @@main, @@main, m_dkey_{port}2_falling, @@main.
            labelCode.AddCode(new NyasmCommand($"m_dkey_{port}_falling",
                new NyasmIdentifierExpression((target_falling_flags[0]) ? $"m_dkey_{port}0_falling" : (string)"@@main"),
                new NyasmIdentifierExpression((target_falling_flags[1]) ? $"m_dkey_{port}1_falling" : (string)"@@main"),
                new NyasmIdentifierExpression((target_falling_flags[2]) ? $"m_dkey_{port}2_falling" : (string)"@@main"),
                new NyasmIdentifierExpression((target_falling_flags[3]) ? $"m_dkey_{port}3_falling" : (string)"@@main"))
            );

            labelCode.AddCode(new NyasmCommand($"m_dkey_{port}_rising",
                new NyasmIdentifierExpression((target_rising_flags[0]) ? $"m_dkey_{port}0_rising" : (string)"@@main"),
                new NyasmIdentifierExpression((target_rising_flags[1]) ? $"m_dkey_{port}1_rising" : (string)"@@main"),
                new NyasmIdentifierExpression((target_rising_flags[2]) ? $"m_dkey_{port}2_rising" : (string)"@@main"),
                new NyasmIdentifierExpression((target_rising_flags[3]) ? $"m_dkey_{port}3_rising" : (string)"@@main"))
            );
        }

        // The table block is empty when there are no direct pins, and in that case it is not
        // added.
        if (labelCode.CodeCount > 0)
        {
            labelCode.AddCode(NyasmLineSeparator.Instance);
            _codes.Add(labelCode);
        }

        // 立ち下がり時の分岐先
        // 入力状態IDが15を超える場合は上位4ビットで m_dkey_PORTNUM_falling_HIGH に振り分け、
        // 下位4ビットでシナリオのパスへ分岐する
        var fallingCodeCollection = new NyasmCodeCollection();

        foreach (var keyvalue in _fallingEntries)
        {
            var pinname = keyvalue.Key;
            var entry = keyvalue.Value;
            fallingCodeCollection
                .AddCode(new NyasmLabel($"m_dkey_{pinname.Port}{pinname.Feet}_falling"));


            // This holds the high-nibble values found in this pin's state IDs, in first-seen
            // order. Each value becomes its own sublabel.
            var eventLabels = new List<int>();

            // IDs above 15 span two registers. INPUT_STATE2 selects a sublabel by the ID's high
            // nibble, and INPUT_STATE1 selects the target by its low nibble. For ID 37, the first
            // CAJE compares 2 and jumps to the _falling_2 sublabel, where CAJE 5 jumps to the
            // path.
            if (max_id > 15)
            {
                foreach (var statepath in entry.StatePaths)
                {
                    var eventLabelNumber = (statepath.Item1 >> 4) & 0xf;

                    if (eventLabels.Contains(eventLabelNumber) == false)
                    {
                        eventLabels.Add(eventLabelNumber);
                    }
                }

                fallingCodeCollection
                .AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE2_PAGE)))
                .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE2)));

                foreach (var eventLabel in eventLabels)
                {
                    // CAJE 0 m_dkey_PORT_pin_falling_0
                    // CAJE 1 m_dkey_PORT_pin_falling_1
                    // CAJE 2 m_dkey_PORT_pin_falling_2
                    // CAJE 3 m_dkey_PORT_pin_falling_3
                    fallingCodeCollection
                        .AddCode(new NyasmCommand(
                            AsmCommandNY45.CAJE,
                            CodegenHelper.AsExpression(eventLabel),
                            CodegenHelper.AsExpression($"m_dkey_{pinname.Port}{pinname.Feet}_falling_{eventLabel}")));
                }

                // This jump is reached when INPUT_STATE2 matches none of the recorded high
                // nibbles, so the state has no branch for this edge.
                fallingCodeCollection
                .AddCode(new NyasmCommand(AsmCommandNY45.JMP, CodegenHelper.AsExpression("l_dk_exit")))
                .AddCode(NyasmLineSeparator.Instance);
            }
            else
            {
                // When every ID is at most 15, every high nibble is 0. A single sublabel _0 then
                // holds all entries and directly follows the pin label, so execution falls through
                // into it.
                eventLabels.Add(0);
            }

            foreach (var labelid in eventLabels)
            {
                fallingCodeCollection
                    .AddCode(new NyasmLabel($"m_dkey_{pinname.Port}{pinname.Feet}_falling_{labelid}"))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE1_PAGE)))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE1)));

                // This selects the state paths whose high nibble equals the current sublabel. Each
                // CAJE then compares the low nibble of the ID against the loaded INPUT_STATE1
                // value.
                foreach (var statepath in entry.StatePaths.Where(o => ((o.Item1 >> 4) & 0xf) == labelid))
                {
                    // CAJE 0 idx, labelname
                    // CAJE 1 idx, labelname
                    // CAJE 2 idx, labelname
                    // CAJE 3 idx, labelname
                    fallingCodeCollection
                        .AddCode(new NyasmCommand(
                            AsmCommandNY45.CAJE,
                            CodegenHelper.AsExpression(statepath.Item1 & 0xf),
                            getTargetPath(provider, statepath.Item2)));
                }

                // This jump is reached when no low nibble matches within the sublabel.
                fallingCodeCollection
                    .AddCode(new NyasmCommand(AsmCommandNY45.JMP, CodegenHelper.AsExpression("l_dk_exit")))
                    .AddCode(NyasmLineSeparator.Instance);
            }
        }

        // The falling block is added only when at least one pin has a falling entry.
        if (fallingCodeCollection.CodeCount > 0)
        {
            _codes.Add(fallingCodeCollection);
        }

        // 立ち上がり時の分岐先
        // 入力状態IDが15を超える場合は上位4ビットで m_dkey_PORTNUM_rising_HIGH に振り分け、
        // 下位4ビットでシナリオのパスへ分岐する
        var risingCodeCollection = new NyasmCodeCollection();

        // This mirrors the falling block, using the rising entries and the _rising label suffixes,
        // and reads the same two state registers.
        foreach (var keyvalue in _risingEntries)
        {
            var pinname = keyvalue.Key;
            var entry = keyvalue.Value;
            risingCodeCollection.AddCode(new NyasmLabel($"m_dkey_{pinname.Port}{pinname.Feet}_rising"));

            var eventLabels = new List<int>();

            if (max_id > 15)
            {
                foreach (var statepath in entry.StatePaths)
                {
                    var eventLabelNumber = (statepath.Item1 >> 4) & 0xf;

                    if (eventLabels.Contains(eventLabelNumber) == false)
                    {
                        eventLabels.Add(eventLabelNumber);
                    }
                }

                risingCodeCollection
                .AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE2_PAGE)))
                .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE2)));

                foreach (var eventLabel in eventLabels)
                {
                    // CAJE 0 m_dkey_PORT_pin_rising_0
                    // CAJE 1 m_dkey_PORT_pin_rising_1
                    // CAJE 2 m_dkey_PORT_pin_rising_2
                    // CAJE 3 m_dkey_PORT_pin_rising_3
                    risingCodeCollection
                    .AddCode(new NyasmCommand(
                        AsmCommandNY45.CAJE,
                        CodegenHelper.AsExpression(eventLabel),
                        CodegenHelper.AsExpression($"m_dkey_{pinname.Port}{pinname.Feet}_rising_{eventLabel}")));
                }

                risingCodeCollection
                .AddCode(new NyasmCommand(AsmCommandNY45.JMP, CodegenHelper.AsExpression("l_dk_exit")))
                .AddCode(NyasmLineSeparator.Instance);
            }
            else
            {
                eventLabels.Add(0);
            }

            foreach (var labelid in eventLabels)
            {
                risingCodeCollection
                    .AddCode(new NyasmLabel($"m_dkey_{pinname.Port}{pinname.Feet}_rising_{labelid}"))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE1_PAGE)))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE1)));

                foreach (var statepath in entry.StatePaths.Where(o => ((o.Item1 >> 4) & 0xf) == labelid))
                {
                    risingCodeCollection
                        .AddCode(new NyasmCommand(
                            AsmCommandNY45.CAJE,
                            CodegenHelper.AsExpression(statepath.Item1 & 0xf),
                            getTargetPath(provider, statepath.Item2)));
                }

                risingCodeCollection
                    .AddCode(new NyasmCommand(AsmCommandNY45.JMP, CodegenHelper.AsExpression("l_dk_exit")))
                    .AddCode(NyasmLineSeparator.Instance);
            }
        }

        // The rising block is added only when at least one pin has a rising entry.
        if (risingCodeCollection.CodeCount > 0)
        {
            _codes.Add(risingCodeCollection);
        }
    }



    /// <summary>
    /// パス名が前景パスならパスラベル名に、それ以外なら背景パスラベル名に変換して返す。
    /// </summary>
    /// <param name="provider"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    INyasmExpression getTargetPath(IServiceProvider provider, string name)
    {
        // The path service decides whether the name is a foreground path. Any other name is
        // formatted as a background path label.
        var marge = provider.GetService<IPathService>();

        if (marge.ContainsFgPath(name)) { return CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(name)); }

        return CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(name));
    }

    /// <summary>
    /// ポート、脚、立ち上がりか立ち下がりか、ステータス別になったエントリ
    /// </summary>
    private Dictionary<PinName, ScankeyEntry> _fallingEntries = [];
    /// <summary>
    /// This is the rising counterpart of _fallingEntries. It is filled from down targets, or from
    /// up targets when the pin is high-trigger.
    /// </summary>
    private Dictionary<PinName, ScankeyEntry> _risingEntries = [];

    /// <summary>
    /// このクラスが出力する Nyasm コードのコレクション
    /// </summary>
    private List<INyasmCodeCollection> _codes = [];
}
