// Stand-in for the Northwoods.Go diagram library (not served by any registry): the types and
// members the project calls, on Windows Forms. Nodes and ports keep their own text and links.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public class GoObject
    {
    }

    public class GoNode : GoObject
    {
        public virtual string Text { get; set; }
    }

    public class GoPort : GoObject
    {
    }
}
