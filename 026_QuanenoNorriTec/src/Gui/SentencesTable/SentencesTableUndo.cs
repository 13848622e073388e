using Quaneno.NorriTec.Core;
using Quaneno.Undo;

namespace Quaneno.NorriTec.Gui.SentencesTable
{
    /// <summary>
    /// 내의 Undo 명령들을 위한 추상 클래스입니다.
    /// </summary>
    internal abstract class AbstractDataUndo : IUndoable
    {
        /// <summary>
        /// A null table passed to the constructor is kept as null here; Src substitutes an empty
        /// table when it is read.
        /// </summary>
        private readonly ISentencesTable src = null;

        protected ISentencesTable Src
        {
            get
            {
                // A fresh NullSentencesTable is returned on every read, so Undo on an undo built
                // without a table does nothing instead of throwing.
                if (src == null)
                    return new NullSentencesTable();
                else
                    return this.src;
            } // get
        } // Src

        /// <summary>
        /// Src may be null; every subclass reaches the table only through the Src property.
        /// </summary>
        public AbstractDataUndo(ISentencesTable Src)
        {
            this.src = Src;
        } // AbstractDataUndo

        public abstract void Undo();

        public abstract void Redo();
    } // AbstractDataUndo

    /// <summary>
    /// Step 추가를 취소, 재실행 하는 Undo 명령입니다.
    /// </summary>
    internal class AddDataUndo : AbstractDataUndo
    {
        private IStep step = null;
        /// <summary>
        /// The name identifies the sentence whose step is removed on Undo.
        /// </summary>
        private readonly string sentenceName = "";
        /// <summary>
        /// -1 means no position was given; Undo then calls the DeleteStep overload without an
        /// index.
        /// </summary>
        private readonly int index = -1;

        /// <summary>
        /// Without an index, Undo deletes through the overload that takes only the sentence name.
        /// </summary>
        public AddDataUndo(ISentencesTable Src, string SentenceName, IStep Step)
            : base(Src)
        {
            this.sentenceName = SentenceName;
            this.step = Step;
        } // AddDataUndo

        /// <summary>
        /// Index is the position the step was added at; passing -1 here behaves like the
        /// constructor without an index.
        /// </summary>
        public AddDataUndo(ISentencesTable Src, string SentenceName, int Index, IStep Step)
            : base(Src)
        {
            this.sentenceName = SentenceName;
            this.index = Index;
            this.step = Step;
        } // AddDataUndo

        /// <summary>
        /// Undo removes the added step by position when one was recorded; the step object itself is
        /// not passed to the table.
        /// </summary>
        public override void Undo()
        {
            if (index != -1)
                Src.DeleteStep(sentenceName, index);
            else
                Src.DeleteStep(sentenceName);
        } // Undo

        public override void Redo()
        {
        } // Redo
    } // AddDataUndo

    /// <summary>
    /// 데이터 삭제 명령을 취소, 재실행 하는 undo 명령입니다.
    /// </summary>
    internal class RemoveDataUndo : AbstractDataUndo
    {
        private readonly string sentenceName = "";
        private readonly int index = -1;

        public RemoveDataUndo(ISentencesTable Src, string SentenceName, int Index)
            : base(Src)
        {
            this.sentenceName = SentenceName;
            this.index = Index;
        } // RemoveDataUndo

        public RemoveDataUndo(ISentencesTable Src, string SentenceName)
            : base(Src)
        {
            this.sentenceName = SentenceName;
        } // RemoveDataUndo

        public RemoveDataUndo(ISentencesTable Src)
            : base(Src)
        {
        } // RemoveDataUndo

        public override void Undo()
        {
        } // Undo

        public override void Redo()
        {
        } // Redo
    } // RemoveDataUndo

    /// <summary>
    /// 프로퍼티 변경 명령을 취소, 재실행 하는 undo 명령입니다.
    /// </summary>
    internal class PropertiesChangedUndo : AbstractDataUndo
    {
        public PropertiesChangedUndo(ISentencesTable Src, IStep Step)
            : base(Src)
        {
        }

        public override void Undo()
        {
        } // Undo

        public override void Redo()
        {
        } // Redo
    } // PropertiesChangedUndo
} // end of namespace Quaneno.NorriTec.Gui
