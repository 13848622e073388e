/*
 * Chooses the program's timebase when the user has not set the Timebase option explicitly. A VIO
 * timebase from the converted SPI file is used first. Failing that, 256 is used when any action
 * file exists. If neither applies, program.Option.Timebase is left as it was. When the option is
 * set, nothing is changed and only progress 0 and 100 are reported.
 */
namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    using System;
    using System.Linq;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.NY6.Model;
    using Quaneno.Core;
    

    class
    ChangeTimebaseTask
    :
    IPostParsingTask
    {
        /*
         * initialized at constructor
         */
        IServiceProvider
        provider;



        public IProgressHandler
        Progress
        {
            get;
            set;
        }
        =
        new NullProgressHandler();


        public
        ChangeTimebaseTask
        (
            IServiceProvider provider
        )
        {
            this.provider = provider;
        }


        public
        void
        Execute()
        {
            Progress.ProgressChange(0);

            var actionFileService
            =
            provider.GetService<IActionFileService>();

            var optionService
            =
            provider.GetService<IOptionService>()
            ;

            var program
            =
            provider.GetService<QCodeProgram>()
            ;

            // An explicitly set Timebase option takes precedence over both derived values, so the
            // whole derivation is skipped.
            if
            (
                !optionService.IsOptionSet(OptionId.Timebase)
            )
            {
                // int.MaxValue marks "no value found"; qactimebase uses the same sentinel, and
                // both are tested against it below.
                var viofiletimebase
                =
                int.MaxValue
                ;

                if
                (
                    program.SpiFile != null
                )
                {
                    var converedService = provider.GetService<IConvertedResultService>();

                    // The as-cast yields null when the converted result is not an
                    // IConvertedSpiInfo, and such a result is ignored just like one without VIO.
                    var convertedVIO
                    =
                    converedService[program.SpiFile] as Quaneno.QCode.Compiler.NY6.Infos.IConvertedSpiInfo
                    ;

                    if
                    (
                        convertedVIO != null
                        &&
                        convertedVIO.ContainsVIO
                    )
                    {
                        viofiletimebase
                        =
                        convertedVIO.ActionTimebase
                        ;
                    }
                }


                var qactimebase
                =
                int.MaxValue
                ;

                if
                (
                    actionFileService.ActionFiles.Any()
                )
                {
                    // The value is fixed and does not depend on how many action files there are or
                    // what they hold.
                    qactimebase
                    =
                    256
                    ;
                }


                /*
                 * vio needs to take precedence
                 */
                if
                (
                    viofiletimebase != int.MaxValue
                )
                {
                    // Example: an SPI file with VIO and ActionTimebase 128, plus action files
                    // present, gives 128; without the SPI VIO the same program gives 256.
                    program.Option.Timebase
                    =
                    viofiletimebase
                    ;
                }
                else
                if
                (
                    qactimebase != int.MaxValue
                )
                {
                    program.Option.Timebase
                    =
                    qactimebase
                    ;
                }
            }

            Progress.ProgressChange(100);
        }
    }
}
