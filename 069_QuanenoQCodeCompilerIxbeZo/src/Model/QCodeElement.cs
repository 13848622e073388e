/*
 * Abstract base for model elements, giving each a source location that starts as no location and a
 * reference count that only rises through AddRefCount.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model {
  using Quaneno.Core;
  using Quaneno.QCode.Compiler.Model;
  using Quaneno.QCode.Syntax;
  using System;

  /// <summary>
  /// すべての要素の大元になるクラス
  /// 現状や>引数を持たない時常にシングルトンにするのであれば
  /// Locationプロパティくらいしかくくれない。わけだけどもクラスの大前提としてくくりたい。
  /// </summary>
  internal abstract class QCodeElement {
    public ITextLocation Location { get; set; } = Quaneno.QCode.Syntax.Location.NO_LOCATION;
    // 参照回数カウンタ
    private int refCount = 0;
    // 参照回数を外部に公開する
    public int RefCount { get { return refCount; } }
    /// <summary>
    /// 参照を加え、加えた回数をカウントアップします。
    /// </summary>
    /// <param name="provider"></param>
    public virtual void AddRefCount(IServiceProvider provider) {
      // Each base call adds one, so RefCount counts calls; an override that skips the base call
      // leaves it unchanged.
      refCount++;
    }
  }
}
