/*
 * Decides which named Nyasm routine definitions a program needs, based on boolean feature flags in
 * the program config. Each method is a lazy iterator: it reads the config only when enumerated and
 * yields one NyasmDefinition for each routine, setting only its Name. Where a method has a shared
 * routine, it is yielded before the per-channel variants (FG, BG1, BG2, or numbered 1 to 3) whose
 * own flags hold. No method yields the same name twice in one pass, and a config with none of a
 * method's flags yields an empty sequence.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    internal partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider, INyasmContentProvider
  {
    /// <summary>
    /// Yields at most one definition, CALL1_Function, when any of the listed foreground flags is
    /// set. Background flags do not take part, so a config that uses only BG1 or BG2 features
    /// yields nothing here.
    /// </summary>
    public virtual IEnumerable<INyasmDefinition> GetDefinitions_Call( IProgramConfig config, IOptionService options )
    {
      if ( config.hasFgDelay ||
        config.hasFgPlayM ||
        config.hasFgPlayMR ||
        config.hasFgPlayMS ||
        config.hasFgPlayT ||
        config.hasFgPlayTR ||
        config.hasFgPlayTS ||
        config.hasFgPlayV ||
        config.hasFgPlayVR1 ||
        config.hasFgPlayVR2 ||
        config.hasFgPlayVR3 ||
        config.hasFgPlayVS ||
        config.hasFgIrTx ||
        config.hasFgPlayA ||
        config.hasFgPlayAS ||
        config.hasFgWaitAN ||
        config.hasFgWaitVN ||
        config.hasFgWaitDN ||
        config.hasFgWaitMN ||
        config.hasFgWaitTN ||
        config.hasFgToneOutput ||
        config.hasFgPwmOut ||
         config.hasFgWaitPN
      )

        yield return new NyasmDefinition { Name = "CALL1_Function" };
    }

    public virtual IEnumerable<INyasmDefinition> GetDefinitions_Skip( IProgramConfig config, IOptionService options )
    {
      // The shared WaitAN routine comes in when any channel waits. The hasAllWaitAN flag tested
      // below is not part of this test, so on its own it yields only ALL_WaitAN_Function.
      if ( config.hasFgWaitAN ||
           config.hasBg1WaitAN ||
           config.hasBg2WaitAN
      )

        yield return new NyasmDefinition { Name = "WaitAN_Function" };

      // Each channel's routine depends only on its own flag. For example, hasFgWaitAN alone yields
      // WaitAN_Function and then FG_WaitAN_Function.
      if ( config.hasFgWaitAN
      )

        yield return new NyasmDefinition { Name = "FG_WaitAN_Function" };

      if ( config.hasBg1WaitAN
      )

        yield return new NyasmDefinition { Name = "BG1_WaitAN_Function" };

      if ( config.hasBg2WaitAN
      )

        yield return new NyasmDefinition { Name = "BG2_WaitAN_Function" };

      // This test is independent of the earlier ones and can yield even when WaitAN_Function was
      // not yielded.
      if ( config.hasAllWaitAN
      )

        yield return new NyasmDefinition { Name = "ALL_WaitAN_Function" };
    }

    public virtual IEnumerable<INyasmDefinition> GetDefinitions_Action( IProgramConfig config, IOptionService options )
    {
      // The outer test also accepts pause, resume and wait flags. A config with only hasPauseA
      // therefore yields Action_Function and nothing else, because the inner test accepts only
      // play flags.
      if ( config.hasFgPlayA ||
           config.hasFgPlayAS ||
           config.hasBg1PlayA ||
           config.hasBg1PlayAS ||
           config.hasBg2PlayA ||
           config.hasBg2PlayAS ||
           config.hasPauseA ||
           config.hasResumeA ||
           config.hasFgWaitAN ||
           config.hasBg1WaitAN ||
           config.hasBg2WaitAN ||

           config.hasFgPlayA_AIO ||
           config.hasBg1PlayA_AIO ||
           config.hasBg2PlayA_AIO ||
           config.hasFgPlayAS_AIO ||
           config.hasBg1PlayAS_AIO ||
           config.hasBg2PlayAS_AIO
      )
      {
        yield return new NyasmDefinition { Name = "Action_Function" };

        // This test only decides whether the per-variant checks below run. Every flag it lists
        // also has its own test below.
        if ( config.hasFgPlayA ||
             config.hasFgPlayAS ||
             config.hasBg1PlayA ||
             config.hasBg1PlayAS ||
             config.hasBg2PlayA ||
             config.hasBg2PlayAS ||

             config.hasFgPlayA_AIO ||
             config.hasBg1PlayA_AIO ||
             config.hasBg2PlayA_AIO ||
             config.hasFgPlayAS_AIO ||
             config.hasBg1PlayAS_AIO ||
             config.hasBg2PlayAS_AIO
        )
        {
          if ( config.hasFgPlayA
          )

            yield return new NyasmDefinition { Name = "FG_PlayA_Function" };

          if ( config.hasBg1PlayA
          )

            yield return new NyasmDefinition { Name = "BG1_PlayA_Function" };

          if ( config.hasBg2PlayA
          )

            yield return new NyasmDefinition { Name = "BG2_PlayA_Function" };

          if ( config.hasFgPlayAS
          )

            yield return new NyasmDefinition { Name = "FG_PlayAS_Function" };

          if ( config.hasBg1PlayAS
          )

            yield return new NyasmDefinition { Name = "BG1_PlayAS_Function" };

          if ( config.hasBg2PlayAS
          )

            yield return new NyasmDefinition { Name = "BG2_PlayAS_Function" };

                  //AIO

                  if (config.hasFgPlayA_AIO
                  )

                      yield return new NyasmDefinition { Name = "FG_PlayA_VIO_Function" };

                  // The AIO flags yield names containing VIO. Code that looks for these
                  // definitions must use the yielded names.
                  if (config.hasBg1PlayA_AIO
                  )

                      yield return new NyasmDefinition { Name = "BG1_PlayA_VIO_Function" };

                  if (config.hasBg2PlayA_AIO
                  )

                      yield return new NyasmDefinition { Name = "BG2_PlayA_VIO_Function" };

                  if (config.hasFgPlayAS_AIO
                 )

                      yield return new NyasmDefinition { Name = "FG_PlayAS_VIO_Function" };

                  if (config.hasBg1PlayAS_AIO
                 )

                      yield return new NyasmDefinition { Name = "BG1_PlayAS_VIO_Function" };

                  if (config.hasBg2PlayAS_AIO
                 )

                      yield return new NyasmDefinition { Name = "BG2_PlayAS_VIO_Function" };
        }
      }
    }

    public virtual IEnumerable<INyasmDefinition> GetDefinitions_ResumeD( IProgramConfig config, IOptionService options )
    {
      // A plain resume on a channel that also has a delay brings in the shared resume routine.
      // GetDefinitions_PauseD makes the matching test with pause flags.
      if ( config.hasResumeD1 ||
           config.hasResumeD2 ||
           config.hasResumeD3 ||
           ( config.hasResume1 && config.hasFgDelay ) ||
           ( config.hasResume2 && config.hasBg1Delay ) ||
           ( config.hasResume3 && config.hasBg2Delay )
      )
        yield return new NyasmDefinition { Name = "ResumeD_Function" };

      // A channel routine needs that channel's delay flag, even when the explicit ResumeD flag is
      // set. For example, hasResumeD2 without hasBg1Delay yields ResumeD_Function but not
      // ResumeD2_Function, while hasResume2 with hasBg1Delay yields both.
      if ( ( config.hasResumeD1 || config.hasResume1 ) && config.hasFgDelay
      )
        yield return new NyasmDefinition { Name = "ResumeD1_Function" };

      if ( ( config.hasResumeD2 || config.hasResume2 ) && config.hasBg1Delay
      )
        yield return new NyasmDefinition { Name = "ResumeD2_Function" };

      if ( ( config.hasResumeD3 || config.hasResume3 ) && config.hasBg2Delay
      )
        yield return new NyasmDefinition { Name = "ResumeD3_Function" };
    }

    public virtual IEnumerable<INyasmDefinition> GetDefinitions_PauseD( IProgramConfig config, IOptionService options )
    {
      // Same structure as the resume tests: a plain pause counts only on a channel that has a
      // delay, and an explicit PauseD flag counts on its own.
      if ( config.hasPauseD1 ||
           config.hasPauseD2 ||
           config.hasPauseD3 ||
           ( config.hasPause1 && config.hasFgDelay ) ||
           ( config.hasPause2 && config.hasBg1Delay ) ||
           ( config.hasPause3 && config.hasBg2Delay )
      )
        yield return new NyasmDefinition { Name = "PauseD_Function" };

      // Pairs FG with 1, BG1 with 2 and BG2 with 3, the same mapping the resume and stop methods
      // use.
      if ( ( config.hasPauseD1 || config.hasPause1 ) && config.hasFgDelay
      )
        yield return new NyasmDefinition { Name = "PauseD1_Function" };

      if ( ( config.hasPauseD2 || config.hasPause2 ) && config.hasBg1Delay
      )
        yield return new NyasmDefinition { Name = "PauseD2_Function" };

      if ( ( config.hasPauseD3 || config.hasPause3 ) && config.hasBg2Delay
      )
        yield return new NyasmDefinition { Name = "PauseD3_Function" };
    }

    public virtual IEnumerable<INyasmDefinition> GetDefinitions_StopD( IProgramConfig config, IOptionService options )
    {
      // Unlike pause and resume, the general hasStop flag brings in the shared routine without any
      // delay flag. A config with hasStop and no delay flags yields only StopD_Function.
      if ( config.hasStopD1 ||
           config.hasStopD2 ||
           config.hasStopD3 ||
           config.hasStop
      )
        yield return new NyasmDefinition { Name = "StopD_Function" };

      // hasStop fans out to every channel that has a delay. For example, hasStop with only
      // hasBg1Delay yields StopD_Function and StopD2_Function.
      if ( ( config.hasStopD1 || config.hasStop ) && config.hasFgDelay
      )
        yield return new NyasmDefinition { Name = "StopD1_Function" };

      if ( ( config.hasStopD2 || config.hasStop ) && config.hasBg1Delay
      )
        yield return new NyasmDefinition { Name = "StopD2_Function" };

      if ( ( config.hasStopD3 || config.hasStop ) && config.hasBg2Delay
      )
        yield return new NyasmDefinition { Name = "StopD3_Function" };
    }
  }
}
