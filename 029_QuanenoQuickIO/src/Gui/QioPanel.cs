/*
 * Abstract base panel that exposes, as dependency properties, a dictionary of TelrevanNode lists
 * keyed by integer and a separate count. Neither property registers a change callback, so setting
 * them triggers nothing in this class.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Audio.Telrevan;

namespace Quaneno.Quick_IO.Gui
{
  /// <summary>
  /// Qio面板
  /// </summary>
  public abstract class QioPanel : UserControl
  {
    /// <summary>
    /// note 組合
    /// </summary>
    public static DependencyProperty SyncsProperty
        = DependencyProperty.Register(nameof(Syncs),
                                        typeof(Dictionary<int, List<TelrevanNode>>),
                                        typeof(QioPanel),
                                        new PropertyMetadata(new Dictionary<int, List<TelrevanNode>>() {{0, new List<TelrevanNode>()}}));
    /// <summary>
    /// 個數
    /// </summary>
    public static DependencyProperty SyncCountProperty
        = DependencyProperty.Register(nameof(SyncCount),
                                        typeof(int),
                                        typeof(QioPanel),
                                        new PropertyMetadata(0));

    /// <summary>
    /// note 組合
    /// </summary>
    public Dictionary<int, List<TelrevanNode>> Syncs
    {
      // Unless Syncs is set, the registered default holds key 0 mapped to an empty list, so reads
      // find that one empty entry rather than an empty dictionary.
      get => (Dictionary<int, List<TelrevanNode>>)GetValue(SyncsProperty);
      set => SetValue(SyncsProperty, value);
    }
    /// <summary>
    /// 個數
    /// </summary>
    public int SyncCount
    {
      get => (int)GetValue(SyncCountProperty);
      set => SetValue(SyncCountProperty, value);
    }
  }
}
