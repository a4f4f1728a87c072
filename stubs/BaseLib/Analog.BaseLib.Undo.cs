// Stand-in for the host's Analog.BaseLib.Undo: undoable actions and the document's history.
using System.Collections.Generic;

namespace Analog.BaseLib.Undo
{
    public interface IUndoAction
    {
        bool Do();
        bool Undo();
        bool Redo();
        string Name { get; set; }
        bool IsDone { get; }
    }

    /// <summary>The document's undo history: Add runs the action and keeps it for Undo/Redo.</summary>
    public class UndoHistory
    {
        private readonly List<IUndoAction> done = new List<IUndoAction>();
        private readonly Stack<IUndoAction> undone = new Stack<IUndoAction>();

        public bool IsBusy { get; private set; }

        public void Add(IUndoAction action)
        {
            IsBusy = true;
            try
            {
                if (action.Do())
                {
                    done.Add(action);
                    undone.Clear();
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        public bool Undo()
        {
            if (done.Count == 0) return false;
            IUndoAction a = done[done.Count - 1];
            done.RemoveAt(done.Count - 1);
            undone.Push(a);
            return a.Undo();
        }

        public bool Redo()
        {
            if (undone.Count == 0) return false;
            IUndoAction a = undone.Pop();
            done.Add(a);
            return a.Redo();
        }
    }
}
