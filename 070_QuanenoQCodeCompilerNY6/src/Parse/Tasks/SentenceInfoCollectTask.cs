/*
 * For every sentence, walks its steps and has each step call collectInformation once for each
 * thread kind the sentence is used in, in the order BG1, BG2, then FG. Before each call, the
 * step's ParentPath and BgPath or FgPath point to a new, empty path object of that kind.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
  class SentenceInfoCollectTask : IPostParsingTask
  {
    #region Task members
    public IProgressHandler Progress { get; set; } = new NullProgressHandler();
    #endregion

    public SentenceInfoCollectTask(IServiceProvider provider)
      : base()
    {
      this.provider = provider;
    }

    private IServiceProvider provider;

    #region IPostParsingTask members
    public void Execute()
    {
      ISentenceService sentenceService = provider.GetService<ISentenceService>();

      foreach (var sentence in sentenceService.Sentences)
      {
        MyVisitor v = new MyVisitor();
        // The lambda captures the current sentence, so each visitor's steps are collected against
        // their own sentence.
        v.Handler= s => collectStep(s, sentence);
        sentence.Accept(v);
      }
    }
    #endregion

    /// <summary>
    /// Each flag that is set causes its own collectInformation call. A sentence used in all three
    /// thread kinds leaves each step with FgPath set and BgPath null. A sentence used in none
    /// leaves its steps unchanged.
    /// </summary>
    private void collectStep(Step s, QCodeSentence sentence)
    {
      if (sentence.UsedInBg1)
      {
        s.ParentPath = s.BgPath = new QCodeBgPath1();
        s.FgPath = null;
        s.collectInformation(provider);
      }
      if (sentence.UsedInBg2)
      {
        s.ParentPath = s.BgPath = new QCodeBgPath2();
        s.FgPath = null;
        s.collectInformation(provider);
      }
      if (sentence.UsedInFg)
      {
        s.ParentPath = s.FgPath = new QCodePath();
        s.BgPath = null;
	s.collectInformation(provider);
      }
    }

    class MyVisitor : NY6ModelWalker
    {
      public Action<Step> Handler;
      public override void VisitStep(IQCodeStep step)
      {
        base.VisitStep(step);
        Handler?.Invoke(step as Step);
      }
    }
  }
}
