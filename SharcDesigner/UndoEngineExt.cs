/*
 * The design surface's undo engine: every undo unit the base UndoEngine records for a change on
 * the surface is kept on an undo stack; Undo reverts the newest and moves it to the redo stack,
 * Redo applies it again. A new change clears the redo stack.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace SharcDesigner
{
    public class UndoEngineExt : UndoEngine
    {
        private readonly Stack<UndoUnit> undoStack = new Stack<UndoUnit>();
        private readonly Stack<UndoUnit> redoStack = new Stack<UndoUnit>();

        public UndoEngineExt(IServiceProvider provider) : base(provider)
        {
        }

        public void Undo()
        {
            if (undoStack.Count == 0)
                return;
            UndoUnit unit = undoStack.Pop();
            unit.Undo();
            redoStack.Push(unit);
        }

        /// <summary>An undo unit reverts its own undo when run again.</summary>
        public void Redo()
        {
            if (redoStack.Count == 0)
                return;
            UndoUnit unit = redoStack.Pop();
            unit.Undo();
            undoStack.Push(unit);
        }

        protected override void AddUndoUnit(UndoUnit unit)
        {
            undoStack.Push(unit);
            redoStack.Clear();
        }
    }
}
