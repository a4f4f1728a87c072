/*
 * Supplies designer option services that set the layout surface's mouse behaviour: snap lines
 * only, a grid with snapping, a grid without snapping, or no guides at all. Each service fills the
 * root option collection with a "Mouse" group that has no backing object and a "Dialog" group
 * backed by a DesignerOptions object. The designer reads its settings from that object. The grid
 * services keep the size passed to their constructor and use it every time they fill the
 * collection.
 */
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Drawing;

namespace SharcDesigner
{
    #region Service4SnapLines Service Class
    class DesignerOptionServiceExt4SnapLines : DesignerOptionService
    {
         public DesignerOptionServiceExt4SnapLines()
		{
		}

        /// <summary>
        /// Grid settings are not set here, so GridSize, SnapToGrid and ShowGrid keep their
        /// DesignerOptions defaults.
        /// </summary>
        protected override void PopulateOptionCollection(DesignerOptionCollection options)
        {
            // The method returns early for every collection except the root, so the groups are
            // added only once, at the top level.
            if (!(options.Parent == null))
                return; // only want globals
            DesignerOptions dialogOptions = new DesignerOptions();
            dialogOptions.UseSnapLines = true;
            dialogOptions.UseSmartTags = true;
            // The null value gives this group no properties of its own. It only holds the "Dialog"
            // group that sits under it.
            DesignerOptionCollection mouseOptions = CreateOptionCollection(options, "Mouse", null);
            CreateOptionCollection(mouseOptions, "Dialog", dialogOptions);
        }
    }
    #endregion
    #region Service4Grid Service Class
    class DesignerOptionServiceExt4Grid : DesignerOptionService
    {
        /// <summary>
        /// This is set only in the constructor, so a different grid size needs a new service
        /// instance.
        /// </summary>
        private System.Drawing.Size _gridSize;
		public DesignerOptionServiceExt4Grid(System.Drawing.Size gridSize)
		{
			_gridSize = gridSize;
		}

		protected override void PopulateOptionCollection(DesignerOptionCollection options)
		{
			if (!(options.Parent == null))
				return; // only want globals
            DesignerOptions dialogOptions = new DesignerOptions();
			dialogOptions.GridSize = _gridSize;
			dialogOptions.SnapToGrid = true;
			dialogOptions.ShowGrid = true;
            dialogOptions.UseSnapLines = false;
            dialogOptions.UseSmartTags = true;
			DesignerOptionCollection mouseOptions = CreateOptionCollection(options, "Mouse", null);
			CreateOptionCollection(mouseOptions, "Dialog", dialogOptions);
		}
    }
    #endregion
    #region Service4GridWithoutSnapping Service Class
    class DesignerOptionServiceExt4GridWithoutSnapping : DesignerOptionService
    {
        private System.Drawing.Size _gridSize;
		public DesignerOptionServiceExt4GridWithoutSnapping(System.Drawing.Size gridSize)
		{
			_gridSize = gridSize;
		}

		protected override void PopulateOptionCollection(DesignerOptionCollection options)
		{
			if (!(options.Parent == null))
				return; // only want globals
            DesignerOptions dialogOptions = new DesignerOptions();
			dialogOptions.GridSize = _gridSize;
			// This matches the grid service above, except that snapping is off while the grid is
			// still shown.
			dialogOptions.SnapToGrid = false;
			dialogOptions.ShowGrid = true;
            dialogOptions.UseSnapLines = false;
            dialogOptions.UseSmartTags = true;
			DesignerOptionCollection mouseOptions = CreateOptionCollection(options, "Mouse", null);
			CreateOptionCollection(mouseOptions, "Dialog", dialogOptions);
		}
    }
    #endregion
    #region Service4NoGuides Service Class
    class DesignerOptionServiceExt4NoGuides : DesignerOptionService
    {
		public DesignerOptionServiceExt4NoGuides()
		{
        }
   		protected override void PopulateOptionCollection(DesignerOptionCollection options)
		{
			if (!(options.Parent == null))
				return; // only want globals
            DesignerOptions dialogOptions = new DesignerOptions();
            // The grid is hidden and snapping is off, so this size has no visible effect under
            // these settings.
            dialogOptions.GridSize = new System.Drawing.Size(8,8);
			dialogOptions.SnapToGrid = false;
			dialogOptions.ShowGrid = false;
			dialogOptions.UseSnapLines = false;
            dialogOptions.UseSmartTags = true;
			DesignerOptionCollection mouseOptions = CreateOptionCollection(options, "Mouse", null);
			CreateOptionCollection(mouseOptions, "Dialog", dialogOptions);
		}
	}
    #endregion

}
