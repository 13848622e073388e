/*
 * Turns the IO expander, PWM and program config settings read from services into a flat list of
 * named Nyasm definitions. Collect gets the services from the provider and runs the collectors in
 * a fixed order. Each collector appends through add_define to the one shared defs list, so
 * definition order follows call order. Software expander slots 0 to 3 are translated to hardware
 * ids with GetHwExpId, and per-expander defines are keyed by hardware id. Ids that no enabled slot
 * maps to get Disable or default values. Most values are bitmasks built per port or per hardware
 * id by OR-ing 1 shifted by a pin or channel number.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    /// <summary>
    /// Collect must run before Definitions is read; it never clears defs, so a second call appends
    /// a second full set.
    /// </summary>
    class IoExpanderCollector: INyasmDefinitionProvider, INyasmContentProvider, INyasmTableProvider
    {
        /// <summary>
        /// Shared output of every collector below; the Definitions getter returns this same list
        /// object.
        /// </summary>
        List<INyasmDefinition> defs = new List<INyasmDefinition>();
        List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }
        public IEnumerable<INyasmCodeCollection> Tables
        {
            get { return tables; }
        }
        public void Collect(IServiceProvider provider)
        {
            // The provider must supply this service, and IProgramConfigService and IPwmIoService
            // further down; each is dereferenced directly.
            IIoExpanderService ioe = provider.GetService<IIoExpanderService>();
            bool enabled = ioe.Enabled;

            // The master switch depends only on the service's overall Enabled flag, not on any
            // individual slot.
            add_define("IOExpander", enabled? FirmwareApi.Enable : FirmwareApi.Disable);

            collect_options(ioe, provider.GetService<IProgramConfigService>());
            collect_dkey(ioe);
            // e2h maps hardware id to software slot for enabled slots only. If two slots share a
            // hardware id, the higher slot wins because it is written last. Example: slots 0 and 2
            // enabled with hardware ids 1 and 0 give {1:0, 0:2}.
            var e2h = new Dictionary<int, int>();
            for (int i = 0; i < 4; i++)
            {
                if (ioe.IsEnabled(i))
                {
                    e2h[ioe.GetHwExpId(i)] = i;
                }
            }
            // Iterates hardware ids, so each id 0 to 3 gets either the enabled defines built from
            // its slot's pin mapping or the Disable set, never both.
            for (int i = 0; i < 4; i++)
            {
                if (e2h.ContainsKey(i))
                {
                    collect_enabled_expander_defs(ioe, i, e2h[i]);
                }
                else
                {
                    collect_disabled_expander_defs(ioe, i);
                }
            }
            // PWM defines are collected last from their own service and keyed by hardware id like
            // the rest.
            collect_pwm_defs(ioe, provider.GetService<IPwmIoService>());
        }

        /// <summary>
        /// Emits the global defines: which hardware ids are present, the SCL/SDA wiring, the
        /// debounce time and the per-id pause flags.
        /// </summary>
        private void collect_options(IIoExpanderService service, IProgramConfigService config)
        {
            // Holds hardware ids of enabled slots; IOE_ID{i} below is keyed by hardware id i, not
            // by slot.
            var eid = new List<int>();
            for (int i = 0; i < 4; i++)
            {
                if (service.IsEnabled(i))
                {
                    eid.Add(service.GetHwExpId(i));
                }
            }
            for (int i = 0; i < 4; i++)
            {
                add_define(string.Format("IOE_ID{0}",i), eid.Contains(i)?FirmwareApi.Enable:FirmwareApi.Disable);
            }

            // All four wiring defines stay Disable when the expander feature is off, so the SCL
            // and SDA pins are read only when it is on.
            var cfgIoe = FirmwareApi.Disable;
            var cfgDat = FirmwareApi.Disable;
            var cfgSda = FirmwareApi.Disable;
            var cfgScl = FirmwareApi.Disable;
            if (service.Enabled)
            {
                // Both the data and control port defines come from the SCL port; SDA contributes
                // only its bit mask.
                cfgDat = service.SCL.Port.AsExpression();
                cfgIoe = (service.SCL.Port.ToString()+"IO").AsExpression();
                // Masks of the pin numbers: an SDA pin number of 3 gives 1<<3 = 8.
                cfgSda = (1<<service.SDA.Feet).AsExpression();
                cfgScl = (1 << service.SCL.Feet).AsExpression();
            }
            add_define("C_IOE_Scl", cfgScl);
            add_define("C_IOE_Sda", cfgSda);
            add_define("P_IOE_Ctrl", cfgIoe);
            add_define("P_IOE_Data", cfgDat);

            // The debounce time is written even when the expander feature is off.
            add_define("D_IOE_DKEY_DbTime",service.DebounceInMs.AsExpression());

            var dkey = new List<int>();
            // Maps each per-slot pause option to its software slot; the pause flag ends up on that
            // slot's hardware id.
            var pauseCId = new Dictionary<ConfigId, int>()
            {
                {ConfigId.EXP0_KEY_PAUSE,0},
                {ConfigId.EXP1_KEY_PAUSE,1},
                {ConfigId.EXP2_KEY_PAUSE,2},
                {ConfigId.EXP3_KEY_PAUSE,3},
            };
            foreach (var pau in pauseCId)
            {
                // A set pause option marks its slot's hardware id without checking IsEnabled; the
                // Contains check keeps each id in the list once.
                if (config.IsAnySet(pau.Key))
                {
                    var hwid = service.GetHwExpId(pau.Value);
                    if (!dkey.Contains(hwid))
                    {
                        dkey.Add(hwid);
                    }
                }
            }
            for (int i = 0; i < 4; i++)
            {
                add_define(string.Format("IOE{0}_DKEY_Pause", i), dkey.Contains(i) ? FirmwareApi.Enable : FirmwareApi.Disable);
            }
        }

        /// <summary>
        /// Builds the five per-port init masks for one enabled expander, reading pins from software
        /// slot sw_id and naming defines by hardware id hw_id.
        /// </summary>
        private void collect_enabled_expander_defs(IIoExpanderService service, int hw_id,int sw_id)
        {
            add_define(string.Format("IOE{0}_INIT",hw_id), FirmwareApi.Enable);
            var mapping = service.GetPinMapping(sw_id);

            // One running mask per port for each define. Each pin loads the current masks for its
            // port, ORs in its own bits and writes them back, so pins on the same port accumulate.
            var port0_pullinit = new Dictionary<MicronPort, int>();
            var port0_ctrlinit = new Dictionary<MicronPort, int>();
            var port0_datainit = new Dictionary<MicronPort, int>();
            var port1_pullsta = new Dictionary<MicronPort, int>();
            var port1_outputsta = new Dictionary<MicronPort, int>();
            foreach (var pin in mapping.Pins)
            {
                int p0pu = 0, p0ctrl = 0, p0data = 0, p1pd = 0, p1od = 0;
                if (port0_pullinit.ContainsKey(pin.Port))
                {
                    p0pu = port0_pullinit[pin.Port];
                }
                if (port0_ctrlinit.ContainsKey(pin.Port))
                {
                    p0ctrl = port0_ctrlinit[pin.Port];
                }
                if (port0_datainit.ContainsKey(pin.Port))
                {
                    p0data = port0_datainit[pin.Port];
                }
                if (port1_pullsta.ContainsKey(pin.Port))
                {
                    p1pd = port1_pullsta[pin.Port];
                }
                if (port1_outputsta.ContainsKey(pin.Port))
                {
                    p1od = port1_outputsta[pin.Port];
                }
               

                // Port0 masks depend on mode. An Input pin sets its Ctrl bit, plus Pull and Data
                // bits for Pull input, or only the Pull bit for OD. An Output pin sets its Data
                // bit only when its initial state is Low. Example: a Pull input on pin 2 and a Low
                // output on pin 5 of one port give CtrlInit 4, PullInit 4, DataInit 36.
                switch(pin.Mode){
                    case PinMode.Input:
                        p0ctrl |= 1 << pin.Feet;
                        switch (pin.InputMode)
                        {
                            case PinInputMode.Normal:
                                break;
                            case PinInputMode.Pull:
                                p0pu |= 1 << pin.Feet;
                                p0data |= 1 << pin.Feet;
                                break;
                            case PinInputMode.OD:
                                p0pu |= 1 << pin.Feet;
                                break;
                        }
                        break;
                    case PinMode.Output:
                        switch (pin.OutputInitState)
                        {
                            case OutputInitial.Low:
                                p0data |= 1 << pin.Feet;
                                break;
                        }
                        break;
                }

                // The PullSta and OutputSta masks ignore pin mode and look only at InputMode Pull
                // and OutputInitState Low, so any pin with a Low initial state sets its OutputSta
                // bit.
                switch (pin.InputMode)
                {
                    case PinInputMode.Pull:
                        p1pd |= 1 << pin.Feet;
                        break;
                    case PinInputMode.Normal:
                        break;
                    case PinInputMode.OD:
                        break;
                    case PinInputMode._None:
                        break;
                }
                switch (pin.OutputInitState)
                {
                    case OutputInitial.Low:
                        p1od |= 1 << pin.Feet;
                        break;
                    case OutputInitial.High:
                        break;
                }
                port0_pullinit[pin.Port] = p0pu;
                port0_datainit[pin.Port] = p0data;
                port0_ctrlinit[pin.Port] = p0ctrl;
                port1_pullsta[pin.Port] = p1pd;
                port1_outputsta[pin.Port] = p1od;
            }
            // Defines are emitted for each port the helper lists for the slot. The second out
            // value of TryGetCodegenParam is the port number used in the define name.
            var ports = IoExpanderHelper.GetExpanderPorts(sw_id);
            foreach (var swp in ports)
            {
                int hwp,pid;
                service.TryGetCodegenParam(swp, out hwp, out pid);
                add_define(string.Format("IOE{0}_P{1}_PullInit", hw_id, pid), port0_pullinit[swp].AsExpression());
                add_define(string.Format("IOE{0}_P{1}_DataInit", hw_id, pid), port0_datainit[swp].AsExpression());
                add_define(string.Format("IOE{0}_P{1}_CtrlInit", hw_id, pid), port0_ctrlinit[swp].AsExpression());
                add_define(string.Format("IOE{0}_P{1}_PullSta", hw_id, pid), port1_pullsta[swp].AsExpression());
                add_define(string.Format("IOE{0}_P{1}_OutputSta", hw_id, pid), port1_outputsta[swp].AsExpression());
            }               
            // The power-on trigger flag is chosen by software slot; the true default applies only
            // to a slot outside 0 to 3, which Collect never passes.
            var pot = true;

            switch(sw_id){
                case 0:
                    pot=service.PowerOnTrigger0;
                    break;
                case 1:
                    pot = service.PowerOnTrigger1;
                    break;
                case 2:
                    pot = service.PowerOnTrigger2;
                    break;
                case 3:
                    pot = service.PowerOnTrigger3;
                    break;
            }
            add_define(string.Format("IOE{0}_DKEY_POT",hw_id), pot?FirmwareApi.Enable:FirmwareApi.Disable);
        }

        /// <summary>
        /// Writes Disable for the init, port-state and power-on defines of a hardware id with no
        /// enabled slot, covering ports P0 and P1.
        /// </summary>
        private void collect_disabled_expander_defs(IIoExpanderService service, int hw_id)
        {
            add_define(string.Format("IOE{0}_INIT", hw_id), FirmwareApi.Disable);
            add_define(string.Format("IOE{0}_P0_PullInit", hw_id), FirmwareApi.Disable);
            add_define(string.Format("IOE{0}_P0_CtrlInit", hw_id), FirmwareApi.Disable);
            add_define(string.Format("IOE{0}_P0_DataInit", hw_id), FirmwareApi.Disable);
            add_define(string.Format("IOE{0}_P1_PullInit", hw_id), FirmwareApi.Disable);
            add_define(string.Format("IOE{0}_P1_CtrlInit", hw_id), FirmwareApi.Disable);
            add_define(string.Format("IOE{0}_P1_DataInit", hw_id), FirmwareApi.Disable);
            add_define(string.Format("IOE{0}_P1_PullSta", hw_id), FirmwareApi.Disable);
            add_define(string.Format("IOE{0}_P1_OutputSta", hw_id), FirmwareApi.Disable);
            add_define(string.Format("IOE{0}_DKEY_POT", hw_id), FirmwareApi.Disable);
        }

        /// <summary>
        /// Appends without checking for an existing name, so a key written twice appears twice, in
        /// write order.
        /// </summary>
        private void add_define(string key, INyasmExpression value)
        {
            defs.Add(new NyasmDefinition() { Name = key, Value = value });
        }

        private void collect_pwm_defs(IIoExpanderService service, IPwmIoService pio)
        {
            // Deferred query over the expander PWM hardware pins; each foreach below enumerates it
            // afresh.
            var pins = from p in pio.HwPins where p.IsExpanderPin() select p;
            List<int> expm = new List<int>();


            foreach (var pin in pins)
            {
                int port;
                int swid;
                // The first out value is passed to GetHwExpId as a software slot; the second is
                // not used here.
                service.TryGetCodegenParam(pin.Port, out port, out swid);
                var hwid = service.GetHwExpId(port);
                if (!expm.Contains(hwid))
                {
                    expm.Add(hwid);
                }
            }
            // IOE{i}_PWM_CH is enabled for each hardware id with at least one expander PWM pin.
            for (int i = 0; i < 4; i++)
            {
                add_define(string.Format("IOE{0}_PWM_CH", i), expm.Contains(i) ? FirmwareApi.Enable : FirmwareApi.Disable);
            }

            // Frame rates are read for every software slot, enabled or not, and stored by hardware
            // id. A later slot with the same hardware id overwrites an earlier one.
            var fr_speed=new Dictionary<int,PWMFrameRate>();
            for (int i = 0; i < 4; i++)
            {
               var fspeed =PWMFrameRate.RATE_7_80KHZ;
                switch(i){
                    case 0:
                        fspeed = service.HwFrameRate0;
                        break;
                    case 1:
                        fspeed = service.HwFrameRate1;
                        break;
                    case 2:
                        fspeed = service.HwFrameRate2;
                        break;
                    case 3:
                        fspeed = service.HwFrameRate3;
                        break;
                }
                int hw = service.GetHwExpId(i);
                fr_speed[hw] = fspeed;
            }
            for (int i = 0; i < 4; i++)
            {
                // Hardware ids with no stored rate, or with an enum value the switch does not
                // list, keep the 7.8 kHz constant.
                INyasmExpression fr = FirmwareApi.PwmFrameRate7_8k;
                if (fr_speed.ContainsKey(i))
                {
                    switch (fr_speed[i])
                    { 
                        case PWMFrameRate.RATE_3_90KHZ:
                            fr=FirmwareApi.PwmFrameRate3_9k;
                            break;
                        case PWMFrameRate.RATE_7_80KHZ:
                            fr = FirmwareApi.PwmFrameRate7_8k;
                            break;
                        case PWMFrameRate.RATE_62_50KHZ:
                            fr = FirmwareApi.PwmFrameRate62_5k;
                            break;
                    }
                }
                add_define(string.Format("IOE{0}_PWM_FR", i), fr);
            }


            // For each hardware id, pinconfig collects a bit for each PWM channel in use, and
            // busyLows a bit for each channel whose pin is not OutputBusyLow.
            var pinconfig = new Dictionary<int, int>();
            var busyLows = new Dictionary<int, int>();
            foreach (var pin in pins)
            {
                var port = IoExpanderHelper.GetExpanderSwId(pin.Port);
                var hwid = service.GetHwExpId(port);
                var hwpwmid=IoExpanderHelper.GetHwPwmChannel(pin);
                var conf=0;
                var mp = service.GetPinMapping(port);
                // First throws if the slot's mapping has no pin whose Name equals this hardware
                // pin, so every expander PWM pin must appear in its slot's mapping.
                var swpinconf = (from p in mp.Pins where p.Name == pin select p).First();
                var busylow = 0;

                if (pinconfig.ContainsKey(hwid))
                {
                    conf = pinconfig[hwid];
                }
                if (busyLows.ContainsKey(hwid))
                {
                    busylow = busyLows[hwid];
                }

                conf |= 1 << hwpwmid;
                pinconfig[hwid] = conf;

                // The bit is set when OutputBusyLow is false. Example: channels 0 and 2 in use
                // with only channel 2 busy-low give PwmMask 5 and PwmCfg 1.
                if (!swpinconf.OutputBusyLow)
                {
                    busylow |= 1 << hwpwmid;
                }
                busyLows[hwid] = busylow;
            }

            // Hardware ids without PWM pins get Disable for both the mask and cfg defines.
            for(int i=0;i<4;i++){
                if (pinconfig.ContainsKey(i))
                {
                    add_define(string.Format("IOE{0}_PwmMask", i), pinconfig[i].AsExpression());
                }
                else
                {
                    add_define(string.Format("IOE{0}_PwmMask", i),FirmwareApi.Disable);
                }
                if (busyLows.ContainsKey(i))
                {
                    add_define(string.Format("IOE{0}_PwmCfg", i), busyLows[i].AsExpression());
                }
                else
                {
                    add_define(string.Format("IOE{0}_PwmCfg", i), FirmwareApi.Disable);
                }
            }


            // Timer pins are folded the same way into a per-hardware-id channel mask. Ids without
            // timer pins get 0 rather than Disable.
            var timers=from p in pio.GetTimerHwPins() where p.IsExpanderPin() select p;
            var tmrcfg=new Dictionary<int,int>();

            foreach(var tmr in timers){
                int port,exp;
                // As above, the first out value is treated as the software slot for GetHwExpId.
                service.TryGetCodegenParam(tmr.Port, out port, out exp);
                var hwid = service.GetHwExpId(port);
                var conf = 0;

                if (tmrcfg.ContainsKey(hwid))
                {
                    conf = tmrcfg[hwid];
                }
                conf |= 1 << IoExpanderHelper.GetHwPwmChannel(tmr);
                tmrcfg[hwid] = conf;
            }

            for(var i=0;i<4;i++){
                add_define(string.Format("IOE{0}_PwmTMR", i),tmrcfg.ContainsKey(i) ? tmrcfg[i].AsExpression() : 0.AsExpression());
            }
        }
        

        /// <summary>
        /// Emits direct-key enable and default-state masks per port for each hardware id, taken
        /// from the DirectInputPins of the slot that maps to it.
        /// </summary>
        private void collect_dkey(IIoExpanderService service)
        {
            // Keyed by hardware id; as in Collect, the later slot wins when two enabled slots
            // share one.
            var expp = new Dictionary<int, IoExpanderPinMapping>();
            for (int i = 0; i < 4; i++)
            {
                if (service.IsEnabled(i))
                {
                    expp[service.GetHwExpId(i)] = service.GetPinMapping(i);
                }
            }
            for (int i = 0; i < 4; i++)
            {
                if (expp.ContainsKey(i))
                {
                    var epm = expp[i];
                    var port_key = new Dictionary<int, int>();
                    var port_val = new Dictionary<int, int>();
                    // The second out value of TryGetCodegenParam keys the per-port masks, and
                    // DKEY_En gets one bit per direct input pin.
                    foreach (var pin in epm.DirectInputPins)
                    {
                        int swid, tport;
                        service.TryGetCodegenParam(pin.Port, out tport, out swid);
                        var inde = 0;
                        if (port_key.ContainsKey(swid))
                        {
                            inde = port_key[swid];
                        }
                        inde |= 1 << pin.Feet;
                        port_key[swid] = inde;

                        var state = 0;
                        if (port_val.ContainsKey(swid))
                        {
                            state = port_val[swid];
                        }

                        // The matching mapping pin is found by port and pin number; a pin that is
                        // not HighTrigger sets its DefState bit. Example: low-trigger pins 0 and 1
                        // on one port give DKEY_En 3 and DefState 3.
                        var pm = epm.Pins.Where(p => p.Port == pin.Port && p.Feet == pin.Feet).FirstOrDefault();
                        if (!pm.HighTrigger)
                        {
                            state |= 1 << pin.Feet;
                        }
                        port_val[swid] = state;
                    }
                    var ports=IoExpanderHelper.GetExpanderPorts(i);
                    foreach(var swp in ports){
                        int tport, port;
                        service.TryGetCodegenParam(swp, out tport, out port);
                        var pval = 0;
                        // A listed port with no direct input pins gets DKEY_En 0 and DefState 63,
                        // the same state value the absent-id branch writes.
                        var pst = 63;
                        if (port_key.ContainsKey(port))
                        {
                            pval = port_key[port];
                        }
                        if (port_val.ContainsKey(port))
                        {
                            pst = port_val[port];
                        }
                        add_define(string.Format("IOE{0}_P{1}_DKEY_En", i, port), pval.AsExpression());
                        add_define(string.Format("IOE{0}_P{1}_DKEY_DefState", i, port), pst.AsExpression());
                    }
                }
                else
                {
                    // Hardware ids with no enabled slot get Disable enables and the 63 default
                    // state for ports P0 and P1.
                    add_define(string.Format("IOE{0}_P0_DKEY_En", i), FirmwareApi.Disable);
                    add_define(string.Format("IOE{0}_P0_DKEY_DefState", i), (63).AsExpression());
                    add_define(string.Format("IOE{0}_P1_DKEY_En", i), FirmwareApi.Disable);
                    add_define(string.Format("IOE{0}_P1_DKEY_DefState", i), (63).AsExpression());
                }
            }
        }
    }
}
