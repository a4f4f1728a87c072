/*
 * An undoable command that switches a branch block to another pin mode by rebuilding its top
 * algorithm. Do records the block's global name and current pin selection, then removes the top
 * algorithm and adds a fresh one of type _tAlg on _sDspName. It applies the new selection,
 * attaches a new input and output pin, and keeps the block's location. Do then drops its cell
 * reference, so Undo and Redo find the block again by its recorded name and rebuild it the same
 * way with the old or new selection. _bIsDone tracks which state is current, and Undo and Redo
 * each act only from the opposite state.
 */
using System;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Undo;
using Analog.BaseLib;
using System.Drawing;

namespace SharcPubLib
{
    internal class ChangePinTypeUndoAction : IUndoAction
    {
        /// <summary>
        /// Display name; Do appends the block name and mode to whatever was set through Name.
        /// </summary>
        string _strActionName;
        /// <summary>
        /// True while the new mode is applied; Do sets it from RemoveAlgorithm's result, and Undo
        /// and Redo toggle it.
        /// </summary>
        bool _bIsDone;
        /// <summary>
        /// Block to change, used only by Do, which clears it afterwards.
        /// </summary>
        BaseCell _cell;
        IDesignDoc _doc;
        /// <summary>
        /// Algorithm type and processor name used for every rebuild, in Do, Undo and Redo alike.
        /// </summary>
        Type _tAlg;
        string _sDspName;
        /// <summary>
        /// Selection read from the block before Do replaces it; Undo restores it.
        /// </summary>
        string _sPinType;
        /// <summary>
        /// Selection applied by Do and Redo.
        /// </summary>
        string _sModPinType;
        /// <summary>
        /// Global name of the block, the only way back to it once Do clears _cell.
        /// </summary>
        string _strObjName;

        /// <summary>
        /// Prepares the switch of the block's top algorithm to the pin mode named modPinType.
        /// </summary>
        public ChangePinTypeUndoAction(BaseCell cell, string modPinType)
        {
            _cell = cell;
            _doc = cell.Document as IDesignDoc;
            _tAlg = cell.AlgStack[cell.AlgStack.Count - 1].GetType();
            _sDspName = cell.AlgStack[cell.AlgStack.Count - 1].DspName;
            _sModPinType = modPinType;
            _strActionName = "Change pin type";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Do()
        {
            int Lastindex;
            PointF pt;
            SplTCellP ibp1;
            SplTP ibp2;
            try
            {
                // An empty algorithm stack gives -1 and skips all work.
                Lastindex = _cell.AlgStack.Count - 1;
                if (Lastindex >= 0)
                {
                    _strObjName = _doc.GetGlobalName(_cell);
                    // For example, a Name of "Pin mode" on block B1 whose top algorithm is named
                    // "Mono" becomes "Pin mode - Block 'B1' set to Mono mode"; the friendly name
                    // comes from the algorithm on top before it is replaced.
                    this._strActionName += " - Block '" + _strObjName + "' set to " + _cell.AlgStack[Lastindex].FriendlyName + " mode";
                    // The old selection must be read before RemoveAlgorithm discards the algorithm
                    // that holds it.
                    _sPinType = ((ISplTConnection)_cell.AlgStack[Lastindex]).CurrentSelection;
                    // Location is saved before the rebuild and restored after it, so the block
                    // stays where it was.
                    pt = _cell.Location;
                    _bIsDone = _cell.RemoveAlgorithm();
                    // The new algorithm is then read at the same Lastindex, so the remove-and-add
                    // pair must leave the stack depth unchanged.
                    _cell.AddAlgorithm(_tAlg, _sDspName);
                    ((ISplTConnection)_cell.AlgStack[Lastindex]).ChangeSelection(_sModPinType);
                    // Pin signal and data come from the newly selected mode, so ChangeSelection
                    // must run before the pins are created; both pins get index 0.
                    ibp1 = new SplTCellP(BasePin.PinDirection.Input, ((ISplTConnection)_cell.AlgStack[Lastindex]).PinSignal, ((ISplTConnection)_cell.AlgStack[Lastindex]).PinData, 0);
                    ((SplTConnectionAlg)_cell.AlgStack[Lastindex]).AddPin((BasePin)ibp1);
                    ibp2 = new SplTP(BasePin.PinDirection.Output, ((ISplTConnection)_cell.AlgStack[Lastindex]).PinSignal, ((ISplTConnection)_cell.AlgStack[Lastindex]).PinData, 0);
                    ((SplTConnectionAlg)_cell.AlgStack[Lastindex]).AddPin((BasePin)ibp2);
                    _cell.Location = pt;
                    // From here on the block is reached only through _strObjName.
                    _cell = null;
                }
            }
            catch
            {
            }
            // Any exception is swallowed, and the result is whatever _bIsDone holds at that point.
            return _bIsDone;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Undo()
        {
            int Lastindex;
            BaseCell bc;
            PointF pt;
            SplTCellP ibp1;
            SplTP ibp2;
            // Undo acts only while the new mode is applied; otherwise it returns true at once.
            if (_bIsDone)
            {
                try
                {
                    // A block no longer found by name is skipped, yet the action is still marked
                    // undone.
                    bc = _doc.FindObject(_strObjName) as BaseCell;
                    if (bc != null)
                    {
                        Lastindex = bc.AlgStack.Count - 1;
                        if (Lastindex >= 0)
                        {
                            pt = bc.Location;
                            bc.RemoveAlgorithm();
                            bc.AddAlgorithm(_tAlg, _sDspName);
                            ((ISplTConnection)bc.AlgStack[Lastindex]).ChangeSelection(_sPinType);
                            ibp1 = new SplTCellP(BasePin.PinDirection.Input, ((ISplTConnection)bc.AlgStack[Lastindex]).PinSignal, ((ISplTConnection)bc.AlgStack[Lastindex]).PinData, 0);
                            ((SplTConnectionAlg)bc.AlgStack[Lastindex]).AddPin((BasePin)ibp1);
                            ibp2 = new SplTP(BasePin.PinDirection.Output, ((ISplTConnection)bc.AlgStack[Lastindex]).PinSignal, ((ISplTConnection)bc.AlgStack[Lastindex]).PinData, 0);
                            ((SplTConnectionAlg)bc.AlgStack[Lastindex]).AddPin((BasePin)ibp2);
                            bc.Location = pt;
                        }
                    }
                    _bIsDone = false;
                }
                catch
                {
                }
            }
            // True means the action ends up undone.
            return !_bIsDone;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Redo()
        {
            int Lastindex;
            BaseCell bc;
            PointF pt;
            SplTCellP ibp1;
            SplTP ibp2;
            // Runs only from the undone state and repeats Do's rebuild with _sModPinType.
            if (!_bIsDone)
            {
                try
                {
                    bc = _doc.FindObject(_strObjName) as BaseCell;
                    if (bc != null)
                    {
                        Lastindex = bc.AlgStack.Count - 1;
                        if (Lastindex >= 0)
                        {
                            pt = bc.Location;
                            bc.RemoveAlgorithm();
                            bc.AddAlgorithm(_tAlg, _sDspName);
                            ((ISplTConnection)bc.AlgStack[Lastindex]).ChangeSelection(_sModPinType);
                            ibp1 = new SplTCellP(BasePin.PinDirection.Input, ((ISplTConnection)bc.AlgStack[Lastindex]).PinSignal, ((ISplTConnection)bc.AlgStack[Lastindex]).PinData, 0);
                            ((SplTConnectionAlg)bc.AlgStack[Lastindex]).AddPin((BasePin)ibp1);
                            ibp2 = new SplTP(BasePin.PinDirection.Output, ((ISplTConnection)bc.AlgStack[Lastindex]).PinSignal, ((ISplTConnection)bc.AlgStack[Lastindex]).PinData, 0);
                            ((SplTConnectionAlg)bc.AlgStack[Lastindex]).AddPin((BasePin)ibp2);
                            bc.Location = pt;
                        }
                    }
                    // Marked done even when the block could not be found by name.
                    _bIsDone = true;
                }
                catch
                {
                }
            }
            return _bIsDone;
        }

        public string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._strActionName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._strActionName = value; }
        }

        /// <summary>
        /// Reports whether the new mode is currently applied.
        /// </summary>
        public bool IsDone
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _bIsDone; }
        }
    }
}
