/*
 * Walks a step tree, handing each step to the base visit and then going into the steps it wraps or
 * holds, so nested steps are reached without being returned themselves.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model {
  using Compiler.Model;
  using Quaneno.QCode;
  using Quaneno.QCode.Compiler.Model;
  using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
  using Quaneno.QCode.Compiler.Util;

  /// <summary>
  /// アクションモデルを巡回するウォーカ
  /// </summary>
  internal class IxbeZoModelWalker : QCodeModelWalker {
    /// <summary>
    /// 中には入るけどステップ自体は返さないくんを実装する
    /// repeatflagとYESNO系
    /// </summary>
    /// <param name="step"></param>
    public override void VisitStep(IQCodeStep step) {
      base.VisitStep(step);
      // A decorator wraps one step, which is visited after the decorator itself; returning here
      // keeps decorators out of the list handling below.
      if(step is StepBgDecorator) {
        (step as StepBgDecorator).Target.Accept(this);
        return;
      }
      if(step is StepRepeatDecorator) {
        (step as StepRepeatDecorator).TargetStep.Accept(this);
        return;
      }
      // ステップマネージャに実装する時のことを意識してこう実装する
      if(step is StepConditionalBase) {
        var yesNo = step as StepConditionalBase;
        // Either branch list may be null and is then skipped; all true steps are visited before
        // any false step.
        if(yesNo.TrueSteps != null) {
          foreach(var sub in yesNo.TrueSteps) {
            sub.Accept(this);
          }
        }
        if(yesNo.FalseSteps != null) {
          foreach(var sub in yesNo.FalseSteps) {
            sub.Accept(this);
          }
        }
      }

      if(step is StepRepeatSet) {
        var aset = step as StepRepeatSet;
        if(aset.Steps != null) {
          foreach(var sub in aset.Steps) {
            sub.Accept(this);
          }
        }
      }
    }
  }
}
