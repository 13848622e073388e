/*
 * Chooses how IxbeZo instructions are encoded. Each BeginPass picks the MPG-tracking service when
 * config.IxbeZo_OptimizeMPG is set, and the AMPG service otherwise. SwitchToMPG and SwitchToAMPG
 * can change that choice partway through a pass. CombineAbsolute first runs the port-register
 * check unless config.NoCheckSfr is set, then forwards to whichever service is current. Once a
 * service has been created it is kept, so it holds its state and still receives every later
 * BeginPass, even while the other service is current.
 */
using Quaneno.Assembly.Chips;
using Quaneno.Core;
using System;
using Quaneno.Assembly.Asm.Configs;

#nullable enable
namespace Quaneno.Assembly.Asm.Service.details
{
    /// <summary>
    /// Front for the IxbeZo core that hands encoding to one of two page-select strategies, chosen
    /// per pass by config and switchable mid-source; both are created lazily and keep their own
    /// state.
    /// </summary>
    class InstructionServiceIxbeZo : IRiscInstructionService, IAddLabelHook
    {
        private readonly AsmConfigImp config;
        private readonly IErrorCollect ec;
        private InstructionServiceIxbeZo_AMPG? ampgService;
        private IRiscInstructionService? currentInstance;
        private InstructionServiceIxbeZo_MPG? mpgService;
        /// <summary>
        /// Built from config.IcBody when this object is constructed; its register table is loaded
        /// only on the first validation.
        /// </summary>
        private IxbeZoRegisterValidator registerValidator;

        public InstructionServiceIxbeZo(AsmConfigImp config, IErrorCollect ec)
        {
            this.ec = ec;
            this.config = config;
            this.registerValidator = new IxbeZoRegisterValidator(ec, config.IcBody);
        }

        public void AddInstHook(IRiscInstruction inst, int[] args, bool hasRelocation)
        {
        }

        public void BeginPass(AsmPass pass)
        {
            // Reading the property creates the chosen service if it does not exist yet, so the
            // forwarding below always reaches the current service's BeginPass.
            if (config.IxbeZo_OptimizeMPG)
            {
                currentInstance = MPG_Service;
            }
            else
            {
                currentInstance = AMPG_Service;
            }

            if (mpgService != null)
                mpgService.BeginPass(pass);
            if (ampgService != null)
                ampgService.BeginPass(pass);
        }

        public byte[] CombineAbsolute(IServiceProvider provider, IInstructionSet isa, IRiscInstruction inst, int[] args, ISymbol? symbol)
        {
            if (!config.NoCheckSfr)
            {
                registerValidator.ValidateInstWithAbsoluteAddress(inst, args);
            }
            // The null-forgiving access relies on BeginPass having run at least once; before that,
            // currentInstance is null.
            return currentInstance!.CombineAbsolute(provider, isa, inst, args, symbol);
        }

		public void LabelAddedHook(ISrcLoc srcLoc, string labelName)
		{
		}

		/// <summary>
		/// Both services implement IAddLabelHook, so the cast holds. The AMPG service ignores the
		/// label, while the MPG service drops the bank it was tracking.
		/// </summary>
		public void LabelAddingHook(string labelName)
		{
			((IAddLabelHook)currentInstance!).LabelAddingHook(labelName);
		}

		public void SwitchToAMPG()
		{
			currentInstance = AMPG_Service;
		}

		public void SwitchToMPG()
		{
			currentInstance = MPG_Service;
			// Clearing drops any bank value and history the MPG service kept from before it was
			// last switched away from.
			MPG_Service.ClearState();
		}

		private InstructionServiceIxbeZo_AMPG AMPG_Service
        {
            get
            {
                if (ampgService == null)
                {
                    ampgService = new InstructionServiceIxbeZo_AMPG(config);
                }
                return ampgService;
            }
        }

        private InstructionServiceIxbeZo_MPG MPG_Service
        {
            get
            {
                if (mpgService == null)
                {
                    mpgService = new InstructionServiceIxbeZo_MPG(config, ec);
                }
                return mpgService;
            }
        }
    }
}
