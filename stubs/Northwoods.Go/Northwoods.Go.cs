// Stand-in for the Northwoods.Go diagram library (not served by any registry): the types and
// members the project calls, on Windows Forms. Nodes and ports keep their own text and links.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    /// <summary>Carries the previous and new values of a changed object for undo and redo.</summary>
    public class GoChangedEventArgs : EventArgs
    {
        public int SubHint;
    }

    /// <summary>A right-click menu opened on a view.</summary>
    public class GoContextMenu : ContextMenu
    {
        public GoView View;

        public GoContextMenu(GoView view)
        {
            View = view;
        }

        /// <summary>Opens the menu at the point; a view that handles MenuShowing opens it itself.</summary>
        public new void Show(Control control, Point pos)
        {
            if (View != null && View.HandlesMenus)
                View.OnMenuShowing(this, pos);
            else
                base.Show(control, pos);
        }
    }

    /// <summary>A Windows Forms control shown in a view as a diagram object.</summary>
    public class GoControl : GoObject
    {
        private Control control;

        public virtual Control Control
        {
            get => control;
            set => control = value;
        }

        public override RectangleF Bounds
        {
            get => base.Bounds;
            set
            {
                base.Bounds = value;
                if (control != null) control.Bounds = Rectangle.Round(value);
            }
        }
    }

    /// <summary>Maps originals to copies while a selection is copied into a document.</summary>
    public class GoCopyDictionary : Hashtable
    {
        public GoDocument SourceDocument;
        public GoDocument DestinationDocument;
    }

    /// <summary>A diagram: the top-level objects of one view.</summary>
    public class GoDocument : IEnumerable
    {
        private readonly List<GoObject> objects = new List<GoObject>();
        public string Name = "";
        /// <summary>Whatever the host keeps with the document (the host keeps its view here).</summary>
        public object UserObject;

        public virtual void Add(GoObject obj)
        {
            if (!objects.Contains(obj)) objects.Add(obj);
            obj.Document = this;
        }

        public virtual void Remove(GoObject obj)
        {
            if (obj == null) return;
            objects.Remove(obj);
            if (obj is GoLink link) link.Unlink();
            obj.Document = null;
        }

        public int Count => objects.Count;

        public IEnumerator GetEnumerator() => objects.GetEnumerator();
    }

    /// <summary>A mouse event in a view.</summary>
    public class GoInputEventArgs : EventArgs
    {
        public Point ViewPoint;
    }

    /// <summary>A link between two ports.</summary>
    public class GoLink : GoObject, IGoLink
    {
        private IGoPort from, to;

        public IGoPort FromPort
        {
            get => from;
            set { (from as GoPort)?.RemoveLink(this); from = value; (from as GoPort)?.AddLink(this); }
        }

        public IGoPort ToPort
        {
            get => to;
            set { (to as GoPort)?.RemoveLink(this); to = value; (to as GoPort)?.AddLink(this); }
        }

        public void Unlink()
        {
            FromPort = null;
            ToPort = null;
        }
    }

    /// <summary>A node: a group of child objects with a text.</summary>
    public class GoNode : GoObject
    {
        private string text = "";

        public virtual string Text
        {
            get => text;
            set => text = value;
        }

        /// <summary>Called by the view on a right click; true when the node showed its own menu.</summary>
        public virtual bool OnContextClick(GoInputEventArgs evt, GoView view)
        {
            return false;
        }
    }

    /// <summary>The base of everything drawn in a view: bounds and place in a document.</summary>
    public class GoObject
    {
        // Spots: where on an object a location refers to.
        public const int NoSpot = 0, Middle = 1, TopLeft = 2, TopRight = 4, BottomRight = 8, BottomLeft = 16,
            MiddleTop = 32, MiddleRight = 64, MiddleBottom = 128, MiddleLeft = 256;

        private RectangleF bounds = new RectangleF(0, 0, 10, 10);
        public GoDocument Document;
        public GoObject Parent;
        public bool Visible = true;
        public object UserObject;

        public virtual RectangleF Bounds
        {
            get => bounds;
            set { bounds = value; Parent?.LayoutChildren(this); }
        }

        public float Left { get => Bounds.X; set => Position = new PointF(value, Top); }
        public float Top { get => Bounds.Y; set => Position = new PointF(Left, value); }
        public float Right => Bounds.Right;
        public float Bottom => Bounds.Bottom;
        public float Width { get => Bounds.Width; set => Bounds = new RectangleF(Bounds.Location, new SizeF(value, Height)); }
        public float Height { get => Bounds.Height; set => Bounds = new RectangleF(Bounds.Location, new SizeF(Width, value)); }
        public SizeF Size { get => Bounds.Size; set => Bounds = new RectangleF(Bounds.Location, value); }

        public virtual PointF Position
        {
            get => Bounds.Location;
            set => Bounds = new RectangleF(value, Bounds.Size);
        }

        public virtual PointF Location
        {
            get => Position;
            set => Position = value;
        }

        /// <summary>The point of the given spot on this object's bounds.</summary>
        public virtual PointF GetSpotLocation(int spot)
        {
            RectangleF r = Bounds;
            float x = r.X, y = r.Y;
            if (spot == Middle || spot == MiddleTop || spot == MiddleBottom) x += r.Width / 2;
            if (spot == TopRight || spot == BottomRight || spot == MiddleRight) x += r.Width;
            if (spot == Middle || spot == MiddleLeft || spot == MiddleRight) y += r.Height / 2;
            if (spot == BottomLeft || spot == BottomRight || spot == MiddleBottom) y += r.Height;
            return new PointF(x, y);
        }

        /// <summary>Moves the object so that the given spot lies at the given point.</summary>
        public virtual void SetSpotLocation(int spot, PointF pt)
        {
            PointF now = GetSpotLocation(spot);
            Position = new PointF(Position.X + pt.X - now.X, Position.Y + pt.Y - now.Y);
        }

        public virtual void LayoutChildren(GoObject childchanged)
        {
        }

        public virtual void ChangeValue(GoChangedEventArgs e, bool undo)
        {
        }

        /// <summary>Asks the views that show the object to repaint it.</summary>
        public virtual void InvalidateViews()
        {
        }

        public virtual void Remove()
        {
            Document?.Remove(this);
        }
    }

    /// <summary>A connection point of a node, holding its links.</summary>
    public class GoPort : GoObject, IGoPort
    {
        private readonly List<IGoLink> links = new List<IGoLink>();

        public GoPortLinkEnumerator Links => new GoPortLinkEnumerator(links);

        public int LinksCount => links.Count;

        internal void AddLink(IGoLink l)
        {
            if (!links.Contains(l))
            {
                links.Add(l);
                OnLinkChanged(l, 0, 0, null, RectangleF.Empty, 0, null, RectangleF.Empty);
            }
        }

        internal void RemoveLink(IGoLink l)
        {
            links.Remove(l);
        }

        public virtual bool IsValidLink(IGoPort to)
        {
            return to != null && to != this;
        }

        public virtual void OnLinkChanged(IGoLink l, int subhint, int oldInt, object oldVal, RectangleF oldRect, int newInt, object newVal, RectangleF newRect)
        {
        }
    }

    /// <summary>Walks the links of one port.</summary>
    public struct GoPortLinkEnumerator : IEnumerator
    {
        private readonly IGoLink[] links;
        private int index;

        public GoPortLinkEnumerator(IEnumerable<IGoLink> l)
        {
            links = new List<IGoLink>(l).ToArray();
            index = -1;
        }

        public IGoLink Current => links[index];

        object IEnumerator.Current => Current;

        public int Count => links.Length;

        public GoPortLinkEnumerator GetEnumerator() => this;

        public bool MoveNext() => ++index < links.Length;

        public void Reset() => index = -1;
    }

    /// <summary>A filled rectangle.</summary>
    public class GoRectangle : GoObject
    {
        public Brush Brush = Brushes.White;
        public Pen Pen = Pens.Black;
    }

    /// <summary>A text label.</summary>
    public class GoText : GoObject
    {
        public virtual string Text { get; set; } = "";
        public bool Editable;
        public bool Bold;
        public float FontSize = 8;
        public Font Font = new Font("Arial", 8f);
        public Color TextColor = Color.Black;
    }

    /// <summary>The control that shows a document.</summary>
    public class GoView : Control
    {
        public GoDocument Document = new GoDocument();

        /// <summary>Raised instead of opening a context menu when handled (a host that opens menus its own way).</summary>
        public event Action<GoContextMenu, Point> MenuShowing;

        public bool HandlesMenus => MenuShowing != null;

        internal void OnMenuShowing(GoContextMenu menu, Point pos) => MenuShowing?.Invoke(menu, pos);
    }

    public interface IGoLink
    {
        IGoPort FromPort { get; }
        IGoPort ToPort { get; }
    }

    public interface IGoPort
    {
        int LinksCount { get; }
    }
}
