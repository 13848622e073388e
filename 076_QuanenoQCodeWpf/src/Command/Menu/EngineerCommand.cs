/*
 * Toggles the application's debug mode from a menu, but only after the Locker reports an unlock
 * for one of the two supported office types. It also exposes the resource-generation setting as a
 * bindable property that raises change notification when it is set.
 */
namespace Quaneno.QCode.Wpf.Command.Menu
{
    using Quaneno.Security;

    public class EngineerCommand : MenuCommand
    {
        public EngineerCommand() : base(null)
        {
            const OfficeType SupportOffices = OfficeType.EFun | OfficeType.Japan;

            Locker = new Locker
            {
                SupportOffices = SupportOffices,
            };
            // Subscribing before Check means an Unlock raised during Check is not missed.
            Locker.Unlock += Locker_Unlock;
            Locker.Check();
        }

        void Locker_Unlock(OfficeType office)
        {
            EngineerEnable = ((office == OfficeType.EFun) || (office == OfficeType.Japan));
            // The handler detaches itself, so only the first unlock sets EngineerEnable; until
            // then Execute does nothing.
            Locker.Unlock -= Locker_Unlock;
        }

        Locker Locker { get; }
        bool EngineerEnable { get; set; }

        public override void Execute(object parameter)
        {
            if (EngineerEnable)
            {
                ApplicationSetting.AsDebugMode = !ApplicationSetting.AsDebugMode;
                // Raising "Engineer" lets bindings reread the flipped AsDebugMode value.
                RaisePropertyChanged("Engineer");
            }
        }

        public bool Engineer { get { return ApplicationSetting.AsDebugMode; } }

        public bool GenKernal
        {
            get { return ApplicationSetting.GenerateResource; }
            set
            {
                if (ApplicationSetting.GenerateResource != value)
                {
                    ApplicationSetting.GenerateResource = value;
                    RaisePropertyChanged("GenKernal");
                }
            }
        }
    }
}
