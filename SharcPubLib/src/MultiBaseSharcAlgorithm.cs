/*
 * Abstract processing block that carries two independent repeat counts, N in the inherited _rep
 * and M in _repM. The constructor creates both repeaters, and Initialize must run the base setup
 * before handing _rep's panel to _repM so both counts share one panel. Serialization adds
 * RepCountM to the base data. RemovePins trims pins of one direction from the end of the pin list.
 */
using System;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Pin;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace SharcPubLib
{
	[Serializable]
	public abstract class MultiBaseSharcAlgorithm : BaseSharcAlgorithm, IMultiRepeaterAlgorithm
	{
        private MultiRepeaterAttribute _repAttr;
        protected BaseRepeater _repM;
        /// <summary>
        /// Per-key lists of controls, exposed unchanged through AlgMulticontrols.
        /// </summary>
        protected Dictionary<int, List<System.Windows.Forms.Control>> algmulticontrols;

		//==========================================================================================
		#region Constructors
		
		public MultiBaseSharcAlgorithm()
		{
		    algmulticontrols 	= new Dictionary<int, List<System.Windows.Forms.Control>>();
			algcontrols 		= new ArrayList();
			_pins 				= new ArrayList();
			_algCellIdx 		= -1;
			_text 				= null;
			// The two repeaters are built with indices 0 and 1, so N and M stay separate.
			_rep 				= new MultiRepeater(0);
			_repM 				= new MultiRepeater(1);
		}

		public MultiBaseSharcAlgorithm(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		    algmulticontrols 	= new Dictionary<int, List<System.Windows.Forms.Control>>();
			_rep 				= new MultiRepeater(0);
			_repM 				= new MultiRepeater(1);
			_rep.RepeatCount	= info.GetInt64("RepCount");
			_repM.RepeatCount	= info.GetInt64("RepCountM");
		}

		#endregion Constructors

		// ---------------------------------------------------------------------
		#region Serialization & de-serialization

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("RepCountM", RepCountM);
		}

		#endregion Serialization & de-serialization

		// ---------------------------------------------------------------------
		#region Accessors

		public override void Initialize(BaseCell cell, string sDspName, int iAlgCellIdx)
		{
			base.Initialize(cell, sDspName, iAlgCellIdx);
			// _rep.Panel exists only after the base Initialize, which is why this assignment
			// follows it.
			_repM.Panel = _rep.Panel;
			_repM.Initialize(cell, this);
		}

		public Panel RepPanelN
		{
			get { return _rep.Panel; }
		}

		public Panel RepPanelM
		{
			get { return _repM.Panel; }
		}

		public BaseRepeater RepeaterN
		{
			get { return _rep as BaseRepeater; }
		}

		public BaseRepeater RepeaterM
		{
			get { return _repM; }
		}

        public virtual MultiRepeaterAttribute MultiRepAttr
        {
            get
            {
                // The attribute is read from the runtime type on every access; _repAttr keeps only
                // the latest result.
                _repAttr = MultiRepeaterAttribute.GetAttr(this.GetType());
                return _repAttr;
            }
        }

		public virtual long RepCountN
		{
			get  { return _rep.RepeatCount; }
			set  { long c = value;  _rep.RepeatCount = c; }
		}

		public virtual long RepCountM
		{
			get  { return _repM.RepeatCount; }
			set  { long c = value;  _repM.RepeatCount = c; }
		}

		#endregion Accessors

		// ---------------------------------------------------------------------
		#region Pin maintenence methods

		public virtual void RemovePins(BasePin.PinDirection direction, int num)
		{
		    BasePin pin;
		    // Walking backwards keeps the indices of pins not yet visited valid after RemoveAt.
		    for (int i = base.PinCount - 1; i >= 0; i--)
            {
				pin = (BasePin)_pins[i];
				if (pin.Direction == direction)
				{
					// The post-decrement removes exactly num matching pins, e.g. num 2 removes two
					// and stops at the third; num 0 or less removes none.
					if (num-- <= 0) break;
					// Updates are suspended only around the removal from the cell.
					base.Cell.SuspendsUpdates = true;
					_cell.Remove(pin);
					base.Cell.SuspendsUpdates = false;
					_pins.RemoveAt(i);
				}
			} 
		}

		#endregion Pin maintenence methods
        public Dictionary<int, List<System.Windows.Forms.Control>> AlgMulticontrols
        {
            get
            {
                return algmulticontrols;
            }
        }
    }
}
