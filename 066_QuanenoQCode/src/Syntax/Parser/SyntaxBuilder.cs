/*
 * Builds syntax tree nodes for the parser. Each Create method makes one concrete node type and
 * passes its children to AppendChildrenToNode, which appends single elements and flattens element
 * sequences in argument order. CreateNode<T> builds through the reflection creator held in
 * _creator, while the other methods construct their types directly. The tuple and array helpers
 * grow an existing node in place when the left operand already has that type, so chained operators
 * produce one flat node instead of a nested chain.
 */
using System.Collections.Generic;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Syntax.Parser
{
    internal class SyntaxBuilder
    {
        /// <summary>
        /// The name element becomes the section's only child, and the id goes to the constructor.
        /// </summary>
        public INode CreateSection(IElement name, SectionId id)
        {
            var section = new Section(id);
            section.AppendChildren(name);
            return section;
        }

        /// <summary>
        /// T only picks the runtime type handed to _creator through typeof(T). The children may mix
        /// single elements and element sequences.
        /// </summary>
        public INode CreateNode<T>(params object[] children)
            where T : INode
        {
            var node = _creator.CreateNode(typeof(T));
            this.AppendChildrenToNode(node, children);
            return node;
        }

        public IElement CreateOptionStatement(IElement key, IElement equal, IElement value)
        {
            // key is cast to IToken, so a key that is not a token throws InvalidCastException.
            // equal and value are optional here, and a null one is left out, so a key-only option
            // gets no further children.
            var statement = new DeclarationStatement((IToken)key);
            if (equal != null)
                statement.AppendChildren(equal);

            if (value != null)
                statement.AppendChildren(value);

            return statement;
        }

        public IElement CreateSubDeclarationStatement(
            IElement identifier,
            IElement lbrace,
            IElement stmtList,
            IElement rbrace)
        {
            var st = new OptionSubDeclarationStatement();
            st.Identifier = (IToken)identifier;
            // The identifier is stored in Identifier and also appended as the first child. Only
            // the Children of stmtList are spliced in, so the result reads identifier, lbrace,
            // each statement, rbrace.
            AppendChildrenToNode(st, identifier, lbrace, ((INode)stmtList).Children, rbrace);
            return st;
        }

        public DeclarationStatement CreateFileStatement(
            IElement key,
            IElement equal,
            IElement value)
        {
            // Unlike CreateOptionStatement, equal and value are appended here without null checks.
            var statement = new DeclarationStatement((IToken)key);
            statement.AppendChildren(equal);
            statement.AppendChildren(value);
            return statement;
        }

        /// <summary>
        /// This overload is for a file statement that has only a value: it wraps the value in a
        /// plain Statement with no key.
        /// </summary>
        public IElement CreateFileStatement(IElement value)
        {
            var statement = new Statement();
            statement.AppendChildren(value);
            return statement;
        }

        public CommandStep CreateCommand(IElement cmd, params IElement[] args)
        {
            var command = new CommandStep();
            // args arrives as an IElement array, which takes the sequence branch, so each argument
            // becomes a sibling child after the command element.
            AppendChildrenToNode(command, cmd, args);
            return command;
        }

        public IStepExtension CreateRepeatExtension(IElement star, IElement number)
        {
            var ext = new StepExtensionRepeat();
            AppendChildrenToNode(ext, star, number);
            return ext;
        }

        public IStepExtension CreateUnknownExtension(params IElement[] parameters)
        {
            var ext = new UnknownStepExtension();
            AppendChildrenToNode(ext, parameters);
            return ext;
        }

        /// <summary>
        /// An IElement is appended directly and an IEnumerable&lt;IElement&gt; is appended item by
        /// item. Anything else, including null, matches neither check and is skipped. When root is
        /// not an INode, a new Node gets root as its first child, and that wrapper is what receives
        /// the elements and is returned.
        /// </summary>
        public INode AppendChildrenToNode(IElement root, params object[] elements)
        {
            var node = root as INode;
            if (node == null)
            {
                node = new Node();
                AppendChildrenToNode(node, root);
            }

            foreach (var ele in elements)
            {
                if (ele is IElement)
                {
                    node.AppendChildren((IElement)ele);
                    continue;
                }

                if (ele is IEnumerable<IElement>)
                {
                    AppendElementToNode(node, (IEnumerable<IElement>)ele);
                    continue;
                }
            }

            return node;
        }

        public INode AppendElementToNode(IElement root, IEnumerable<IElement> elements)
        {
            var node = (INode)root;
            foreach (var item in elements)
            {
                node.AppendChildren(item);
            }

            return node;
        }

        /// <summary>
        /// For a:b:c, the first call gets (a, :, b) and creates a tuple with children a, :, b. The
        /// second call gets that tuple as old and appends :, c to it in place, giving a, :, b, :,
        /// c.
        /// </summary>
        public INode CreateOrAddRegTupleExpression(IElement old, IElement colon, IElement operand)
        {
            var tuple = old as RegTupleExpression;
            if (tuple != null)
            {
                this.AppendChildrenToNode(old, colon, operand);
                return (RegTupleExpression)old;
            }

            return this.CreateNode<RegTupleExpression>(old, colon, operand);
        }

        public INode CreateArrayExpression(IElement old, IElement colon, IElement operand)
        {
            var array = old as ArrayExpression;
            if (array != null)
            {
                this.AppendChildrenToNode(old, colon, operand);
                return (ArrayExpression)old;
            }

            return this.CreateNode<ArrayExpression>(old, colon, operand);
        }

        /// <summary>
        /// The children come out as the and-element, the left bracket, each item of children in
        /// order, and then the right bracket.
        /// </summary>
        public StepExtensionBg CreateBackgroundExtension(
            IElement element_and,
            IElement element_lb,
            IEnumerable<IElement> children,
            IElement element_rb)
        {
            var bg = new StepExtensionBg();
            this.AppendChildrenToNode(bg, element_and);
            this.AppendChildrenToNode(bg, element_lb);
            this.AppendChildrenToNode(bg, children);
            this.AppendChildrenToNode(bg, element_rb);
            return bg;
        }

        /// <summary>
        /// This creator is shared by every CreateNode&lt;T&gt; call on this builder.
        /// </summary>
        private ISyntaxReflectionCreator _creator = new CachedRefelectionCreator();
    }
}
