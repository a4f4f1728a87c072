/*
 * Supplies four designer option sets for the dialog layout surface, each a DesignerOptionService
 * that fills the root option collection with an RALDAREN node and a DialogDesigner child wrapping a
 * DesignerOptions object. The variants differ only in those settings: snap lines, a visible grid
 * with snapping, a visible grid without snapping, or no guides at all. The two grid variants take
 * their grid size from the constructor, and all four keep smart tags on.
 */
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Drawing;

namespace SharcDesignerVDSP
{
    /// <summary>
    /// Sets only snap lines and smart tags; grid settings keep the DesignerOptions defaults.
    /// </summary>
    class DesignerOptionServiceExt4SnapLines : DesignerOptionService
    {
        /// <summary>
        /// A simple constructor
        /// </summary>
        public DesignerOptionServiceExt4SnapLines() 
        { 
        }

        /// <summary>
        /// Overridden method from DesignerOptionService
        /// </summary>
        /// <param name="options">the options collection to populate</param>
        protected override void PopulateOptionCollection(DesignerOptionCollection options)
        {
            // Only the root collection, which has no parent, is populated; calls for any child
            // collection return without adding anything.
            if (options.Parent != null)
            {
                return;
            }
            DesignerOptions op = new DesignerOptions();
            op.UseSnapLines = true;
            op.UseSmartTags = true;

            // RALDAREN is a grouping node with no value; the DialogDesigner child carries op, whose
            // properties become the option values.
            DesignerOptionCollection doc = base.CreateOptionCollection(options, "RALDAREN", null);
            base.CreateOptionCollection(doc, "DialogDesigner", op);
        }
    }

    class DesignerOptionServiceExt4Grid : DesignerOptionService
    {
        /// <summary>
        /// Grid cell size fixed at construction and applied each time the options are populated.
        /// </summary>
        private Size _gridSize;
        /// <summary>
        /// A simple constructor
        /// </summary>
        public DesignerOptionServiceExt4Grid(Size gridSize)
        {
            _gridSize = gridSize;
        }

        /// <summary>
        /// Overridden method from DesignerOptionService
        /// </summary>
        /// <param name="options">the options collection to populate</param>
        protected override void PopulateOptionCollection(DesignerOptionCollection options)
        {
            if (options.Parent != null)
            {
                return;
            }
            DesignerOptions op = new DesignerOptions();
            op.GridSize = _gridSize;
            // Snapping to the grid takes the place of snap lines, which are turned off below.
            op.SnapToGrid = true;
            op.ShowGrid = true;
            op.UseSnapLines = false;
            op.UseSmartTags = true;

            DesignerOptionCollection doc = base.CreateOptionCollection(options, "RALDAREN", null);
            base.CreateOptionCollection(doc, "DialogDesigner", op);
        }
    }

    class DesignerOptionServiceExt4GridWithoutSnapping : DesignerOptionService
    {
        private Size _gridSize;
        /// <summary>
        /// A simple constructor
        /// </summary>
        public DesignerOptionServiceExt4GridWithoutSnapping(Size gridSize)
        {
            _gridSize = gridSize;
        }

        /// <summary>
        /// Overridden method from DesignerOptionService
        /// </summary>
        /// <param name="options">the options collection to populate</param>
        protected override void PopulateOptionCollection(DesignerOptionCollection options)
        {
            if (options.Parent != null)
            {
                return;
            }
            DesignerOptions op = new DesignerOptions();
            op.GridSize = _gridSize;
            // Same as the grid variant except that controls are not snapped, so the grid is only a
            // visual guide.
            op.SnapToGrid = false;
            op.ShowGrid = true;
            op.UseSnapLines = false;
            op.UseSmartTags = true;

            DesignerOptionCollection doc = base.CreateOptionCollection(options, "RALDAREN", null);
            base.CreateOptionCollection(doc, "DialogDesigner", op);
        }
    }

    class DesignerOptionServiceExt4NoGuides : DesignerOptionService
    {
        /// <summary>
        /// A simple constructor
        /// </summary>
        public DesignerOptionServiceExt4NoGuides()
        {
        }

        /// <summary>
        /// Overridden method from DesignerOptionService
        /// </summary>
        /// <param name="options">the options collection to populate</param>
        protected override void PopulateOptionCollection(DesignerOptionCollection options)
        {
            if (options.Parent != null)
            {
                return;
            }
            DesignerOptions op = new DesignerOptions();
            op.GridSize = new Size(8, 8);
            // Grid, snapping and snap lines are all off, so controls are placed freely; only smart
            // tags stay on.
            op.SnapToGrid = false;
            op.ShowGrid = false;
            op.UseSnapLines = false;
            op.UseSmartTags = true;

            DesignerOptionCollection doc = base.CreateOptionCollection(options, "RALDAREN", null);
            base.CreateOptionCollection(doc, "DialogDesigner", op);
        }
    }
}
