/*
 * Collects the foreground, BG1, BG2, infrared-receive, macro, subroutine and sentence paths into
 * one sequence and walks each of them with a LabelVisitor. Each label step it finds becomes a
 * QCodeLabel in the label service. A label whose name already belongs to a path, macro,
 * subroutine, sentence or an earlier label is reported to the error collector as
 * EXISTS_LABEL_SAME_NAME and is not registered. Labels are registered as soon as they are found,
 * so when a name repeats, the first label reached keeps it and every later one is reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using QInfos = Quaneno.QCode.Compiler.NY6.Model.Paths.QCodePath;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
  class ScanLabelTask : IPostParsingTask
  {
    #region Task members
    public IProgressHandler Progress { get; set; } = new NullProgressHandler();
    #endregion

    public ScanLabelTask(IServiceProvider provider)
      : base()
    {
      this.provider = provider;
    }

    private IServiceProvider provider;

    #region IPostParsingTask members

    public void Execute()
    {
      this.Progress.ProgressChange(0);

      IErrorCollect ec = provider.GetService<IErrorCollect>();
      IPathService pathService = provider.GetService<IPathService>();
      IIrReceivePathService irService = provider.GetService<IIrReceivePathService>();
      IMacroService macroService = provider.GetService<IMacroService>();
      ISubroutineService subService = provider.GetService<ISubroutineService>();
      ISentenceService sentenceService = provider.GetService<ISentenceService>();
      ILabelService labelService = provider.GetService<ILabelService>();

      LabelVisitor v = new LabelVisitor(provider);
      // The sequence is built lazily and walked in this order: foreground, BG1, BG2, infrared,
      // macros, subroutines, sentences. This order decides which of two labels with the same name
      // is registered and which is reported.
      IEnumerable<IQCodePath> paths = pathService.Paths.Cast<IQCodePath>()
        .Concat(pathService.Bg1Paths.Cast<IQCodePath>())
        .Concat(pathService.Bg2Paths.Cast<IQCodePath>())
        .Concat(irService.Paths.Cast<IQCodePath>())

        .Concat(macroService.Macros.Cast<IQCodePath>())
        .Concat(subService.Subroutines.Cast<IQCodePath>())
        .Concat(sentenceService.Sentences.Cast<IQCodePath>());

      foreach (IQCodePath path in paths)
      {
        path.Accept(v);
      }

      this.Progress.ProgressChange(100);
    }
    #endregion

    /// <summary>
    /// Resolves the same services from the provider once, in its constructor, and checks each
    /// visited step against them.
    /// </summary>
    class LabelVisitor : QCodeModelWalker
    {
      IErrorCollect ec;
      IPathService pathService;
      IIrReceivePathService irService;
      IMacroService macroService;
      ISubroutineService subService;
      ISentenceService sentenceService;
      ILabelService labelService;
      public LabelVisitor(IServiceProvider provider)
        : base()
      {
        ec = provider.GetService<IErrorCollect>();
        pathService = provider.GetService<IPathService>();
        irService = provider.GetService<IIrReceivePathService>();
        macroService = provider.GetService<IMacroService>();
        subService = provider.GetService<ISubroutineService>();
        sentenceService = provider.GetService<ISentenceService>();
        labelService = provider.GetService<ILabelService>();
      }
      public override void VisitStep(IQCodeStep step)
      {
        // The base walk runs before this step's own label check.
        base.VisitStep(step);
        var stepLabel = step as StepSystemFunctionLabel;
        if (stepLabel == null) return;

        string name = stepLabel.Label;
        // Infrared paths are matched by a case-insensitive name comparison over the whole
        // collection. The other collections are checked through their services' Exists methods.
        // Including labelService catches a second label with a name that was already registered
        // earlier in the walk.
        if (pathService.Exists(name, ThreadType.FG) || 
          pathService.Exists(name, ThreadType.BG1) ||
          pathService.Exists(name, ThreadType.BG2) ||
          irService.Paths.Any(r => string.Compare(name, ((IQCodePath)r).Name, true) == 0)||
          macroService.Exists(name) || subService.Exists(name) ||
          sentenceService.Exists(name)||
          labelService.Exists(name))
        {
          //既にパス、ラベル、マクロ、サブルーチン、文等に定義されている
          ec.Add(stepLabel.Location, QCodeErrorId.EXISTS_LABEL_SAME_NAME, name);
          return;
        }
        //トークンを作成してトークンサービスに登録する
        QCodeLabel label = new QCodeLabel(
          stepLabel.Location,
          stepLabel.Label,
          stepLabel.ParentPath);
        // Once this label is added, later labels with the same name fail the labelService.Exists
        // check above.
        labelService.Add(label);
      }
    }
  }
}
