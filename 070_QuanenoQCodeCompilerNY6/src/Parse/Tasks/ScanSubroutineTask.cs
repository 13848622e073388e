/*
 * Flags each subroutine by where it is called from. A SUBROUTINE step in a foreground, BG1, BG2,
 * infrared-receive path or a sentence sets UseLevel4 on the named subroutine. A SUBROUTINE step
 * inside another subroutine sets UseLevel5. Flags are only ever set to true here, so a subroutine
 * called from both kinds of place ends with both set, and the order of the loops does not change
 * the result. Steps that name no known subroutine are skipped without any error.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
  class ScanSubroutineTask : IPostParsingTask
  {
    #region Task members
    public IProgressHandler Progress { get; set; } = new NullProgressHandler();
    #endregion

    public ScanSubroutineTask(IServiceProvider provider)
      : base()
    {
      this.provider = provider;
    }

    private IServiceProvider provider;

    #region IPostParsingTask members

    public void Execute()
    {
      this.Progress.ProgressChange(0);

      IPathService pathService = provider.GetService<IPathService>();
      ISubroutineService subService = provider.GetService<ISubroutineService>();
      IIrReceivePathService irPathService = provider.GetService<IIrReceivePathService>();
      ISentenceService sentenceService = provider.GetService<ISentenceService>();

      //０番スレッドが呼ぶサブルーチンをチェック
      foreach (Step s in pathService.Paths.Cast<QCodePath>()
        .SelectMany(path => path.StepsImpl, (path, step) => new { path, step })
        .Where(a => a.step.Type == StepType.SUBROUTINE)
        .Select(a => a.step))
      {
        // Exists is checked before Get, so calls to unknown names are skipped in this task.
        if (subService.Exists(s.Name))
        {
          subService.Get(s.Name).UseLevel4 = true;
        }
      }

      //１番スレッドが呼ぶサブルーチンをチェック
      foreach (Step s in pathService.Bg1Paths.Cast<QCodeBgPath1>()
        .SelectMany(bg1 => bg1.StepsImpl, (bg1, step) => new { bg1, step })
        .Where(a => a.step.Type == StepType.SUBROUTINE)
        .Select(a => a.step))
      {
        if (subService.Exists(s.Name))
        {
          subService.Get(s.Name).UseLevel4 = true;
        }
      }
      //２番スレッドが呼ぶサブルーチンをチェック
      foreach (Step s in pathService.Bg2Paths.Cast<QCodeBgPath2>()
        .SelectMany(bg2 => bg2.StepsImpl, (bg2, step) => new { bg2, step })
        .Where(a => a.step.Type == StepType.SUBROUTINE)
        .Select(a => a.step))
      {
        if (subService.Exists(s.Name))
        {
          subService.Get(s.Name).UseLevel4 = true;
        }
      }
      //赤外線受信パスが呼ぶサブルーチンをチェック
      foreach (Step s in irPathService.Paths.Cast<IQCodeIrReceivePath>()
        .SelectMany(ir => ((IQCodePath)ir).Steps.OfType<Step>(), (ir, step) => new { ir, step })
        .Where(a => a.step.Type == StepType.SUBROUTINE)
        .Select(a => a.step))
      {
        // Infrared paths are read through Steps.OfType<Step>() rather than StepsImpl, so any entry
        // that is not a Step is skipped.
        if (subService.Exists(s.Name))
        {
          subService.Get(s.Name).UseLevel4 = true;
        }
      }

      //文が呼ぶサブルーチンをチェック
      foreach (Step s in sentenceService.Sentences.Cast<QCodeSentence>()
        .SelectMany(sentence => sentence.StepsImpl, (sentence, step) => new { sentence, step })
        .Where(a => a.step.Type == StepType.SUBROUTINE)
        .Select(a => a.step))
      {
        if (subService.Exists(s.Name))
        {
          subService.Get(s.Name).UseLevel4 = true;
        }
      }

      //サブルーチンで呼ばれてるサブルーチンをチェック
      foreach(QCodeSubroutine th in subService.Subroutines)
      {
        // Both names are lower-cased before comparing. For example, a subroutine "Foo" with a call
        // to "foo" counts as calling itself and is skipped.
        string thisName = th.Name.ToLower();
        foreach (Step bdy in th.StepsImpl.Where(o=>o.Type== StepType.SUBROUTINE))
        {
          string callName = bdy.Name.ToLower();
          // A subroutine that only calls itself never sets its own UseLevel5.
          if(callName == thisName) continue; //自分で自分を呼ぶ場合は除外する
          // The lower-cased call name is what is passed to Exists and Get.
          if(subService.Exists(callName))
          {
            subService.Get(callName).UseLevel5 = true;
          }
        }

      }

      this.Progress.ProgressChange(100);
    }
    #endregion
    
  }
}
