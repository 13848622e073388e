using System.Collections.Generic;
using Miviria.TextEditor.Document;

namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    ///  监视窗口中的树视图节点抽象类。
    /// The abstract class of the tree view node in the watch pad.
    /// </summary>
    public abstract class AbstractNode
    {
        /// <summary>
        /// String fields start as empty strings, not null. ItemPage calls ToString on Page, so a
        /// null Page set through the setter would throw there.
        /// </summary>
        private string name = string.Empty;
        private string address = string.Empty;
        private string text = string.Empty;
        private string type = string.Empty;
        private string condition = string.Empty;
        private string page = string.Empty;
        /// <summary>
        /// Null unless a subclass sets it. ItemIcon draws whatever is stored here.
        /// </summary>
        private System.Drawing.Image image;
        /// <summary>
        /// False by default. ItemEnableCheckBox reads and writes this value.
        /// </summary>
        private bool isEnable;
        /// <summary>
        /// ItemText draws the value red when this is set, unless the row is an error node or the
        /// tree node's own TextChanged is set.
        /// </summary>
        private bool _textChanged;
        /// <summary>
        /// 文本行（断点节点中用）
        /// text line (usd in the breakpoint node).
        /// </summary>
        private LineSegment lineSegment;
        /// <summary>
        /// 子节点(结构体数组用)。
        /// Child nodes(use in the structure array).
        /// </summary>
        private IEnumerable<AbstractNode> childNodes;
        
        /// <summary>
        /// 节点的图像。
        /// The image of the node.
        /// </summary>
        public System.Drawing.Image Image
        {
            get { return image; }
            // Only subclasses choose the icon.
            protected set { image = value; }
        }
        
        /// <summary>
        /// 节点的名字。
        /// The name of the node.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        
        /// <summary>
        /// 节点的地址。
        /// The address of the node.
        /// </summary>
        public string Address
        {
            get { return address; }
            set { address = value; }
        }
        
        /// <summary>
        /// 节点的值。
        /// The value of the node.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value;}
        }
        
        /// <summary>
        /// 节点的类型。
        /// The type of the node.
        /// </summary>
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        
        /// <summary>
        /// 节点的条件（用在断点中）。
        /// The condition of the node(use in breakpoints).
        /// </summary>
        public string Condition
        {
            get {return condition;}
            set {condition = value;}
        }
        
        /// <summary>
        /// 节点值所在的页面，主要用于指针。
        /// The page which the node value is in, it is useful to pointer.
        /// </summary>
        public string Page
        {
            // ItemPage treats the value "--" as not editable.
            get { return page; }
            set { page = value; }
        }
        
        /// <summary>
        /// 文本行，用在断点中。
        /// The text line, which is used in breakpoints.
        /// </summary>
        public LineSegment LineSegment
        {
            // ItemName draws the source line only when this is non-null and not deleted.
            get { return lineSegment; }
            set { lineSegment = value; }
        }

        /// <summary>
        /// 子节点: 用在结构数组中。
        /// The child nodes, use in structure and array.
        /// </summary>
        public IEnumerable<AbstractNode> ChildNodes
        {
            // Null unless assigned; no child collection is created here.
            get {return childNodes;}
            set {childNodes = value;}
        }
        
        /// <summary>
        /// 监视项是否可用，主要用在断点节点中。
        /// Whether the watch item can be used, it is useful to breakpoint nodes.
        /// </summary>
        public bool IsEnable
        {
            get {return isEnable;}
            set {isEnable = value;}
        }
        
        /// <summary>
        /// 监视项值是否改变。
        /// Whether the watch item value is changed.
        /// </summary>
        public bool TextChanged
        {
            get { return _textChanged; }
            set { _textChanged = value; }
        }
        
        /// <summary>
        /// 抽象节点类的构造函数。
        /// The constructor of the abstracnode class.
        /// </summary>
        protected AbstractNode(){}
    }
}
