/*
 * A pin that can carry several links. It decides which pin connections are permitted, copies its
 * transfer-function data to the pin at the far end of a chosen link, and lets a block whose
 * processor name is "Floating" take the processor name of whatever it is linked to. IsValidLink
 * runs as a chain of early rejections before a link exists. OnLinkChanged runs afterwards and
 * rewrites the owning algorithm's DspName, so later IsValidLink calls compare concrete names.
 */
using System;
using System.Linq;
using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Northwoods.Go;
using System.Drawing;



namespace SharcPubLib
{
    [Serializable]
    public class SplTP : BasePin, IAcceptMultipleLinks
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SplTP(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data, int pinAlgIdx)
            : base(dir, signal, data, pinAlgIdx)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SplTP(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendToOpposedPin(int link_index)
        {
            // Links are counted in enumeration order so link_index picks the n-th link; an index
            // outside the range matches nothing and the method then changes nothing.
            int i = 0;
            IBaseLink link;
            BasePin opposed_pin;
            foreach (IBaseLink iterator in Links)
            {
                link = (IBaseLink)iterator;
                if (i++ == link_index)
                {
                    // Example: with three links and link_index 1, only the second link's far pin
                    // receives this pin's TFarr, and that pin's algorithm then recalculates from
                    // it.
                    opposed_pin = (BasePin)link.GetOtherPort(this);
                    opposed_pin.TFarr = TFarr;
                    opposed_pin.Algorithm.CalculateTF();
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool IsValidLink(IGoPort to)
        {
            BasePin bp = default(BasePin);
            // Each check can only reject, so true is returned only after every rule below has
            // passed.
            if (to == this)
            {
                return false; // cannot connect a pin to itself
            }
            // Only this side may carry several links; the target pin must still be free.
            if (to.LinksCount != 0)
            {
                return false; // must be unconnected and have no links
            }
            if ((to is BasePin) == false)
            {
                return false;
            }
            bp = (BasePin)to;
            if (bp.Active == false)
            {
                return false;
            }
            // Two pins of the same algorithm never link, and this comparison also rejects a pair
            // whose algorithms are both null before the explicit null check below.
            if (Algorithm == bp.Algorithm)
            {
                return false;
            }
            // A link always joins an input to an output.
            if (base.Direction == bp.Direction)
            {
                return false;
            }
            if ((Signal != bp.Signal))
            {
                return false;
            }
            // Control connect only control
            if ((_data == BasePin.PinData.Control && bp.Data != BasePin.PinData.Control) || 
                _data != BasePin.PinData.Control && bp.Data == BasePin.PinData.Control)
            {
                return false;
            }
            if (Algorithm == null || bp.Algorithm == null)
            {
                return false;
            }
            // // make sure DspNames match (the algorithms are allowed to update names, when possible, to make things link correctly
            if (Algorithm.DspName != bp.Algorithm.DspName && Algorithm.DspName != "Floating" && bp.Algorithm.DspName != "Floating")
            {
                // "Floating" on either side matches any name: "Floating" against any other name
                // passes, while two different names that are not "Floating" fail.
                return false;
            }
            // Block 'USBi (SM64) (_USBBLKFIN) -> Fixed Output <self>' connection
            if (bp.Data == BasePin.PinData.Chained && Algorithm.FriendlyName == "Fixed Output" && bp.Algorithm.Dsp.TypeFriendlyName.ToLower().Contains("usbi"))
            {
                // Rejects a chained-data target when this block's friendly name is "Fixed Output"
                // and the target's processor type name contains the given text, compared in lower
                // case.
                return false;
            }
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnLinkChanged(IGoLink l, int subhint, int oldInt, object oldVal, RectangleF oldRect, int newInt, object newVal, RectangleF newRect)
        {
            // Acts only while this pin's block is still named "Floating", and ignores
            // notifications whose subhint is 1710; once the name is replaced, later link events
            // leave it alone.
            if (l != null && Algorithm != null && Algorithm.DspName == "Floating" && subhint != 1710)
            {
                if ((this == l.ToPort) && ((l.FromPort as BasePin) != null) && ((BasePin)l.FromPort).Algorithm != null)
                {
                    // Whichever end of the link this pin is on, the block takes the DspName of the
                    // algorithm at the other end, provided that pin and its algorithm exist.
                    Algorithm.DspName = ((BasePin)l.FromPort).Algorithm.DspName;
                }
                if ((this == l.FromPort) && ((l.ToPort as BasePin) != null) && ((BasePin)l.ToPort).Algorithm != null)
                {
                    Algorithm.DspName = ((BasePin)l.ToPort).Algorithm.DspName;
                }
            }
        }
    }
}
