/*
 * Main window of the module designer. It hosts docked panels for the DSP library, parameters, cell
 * builder, property grid and toolbox around a tabbed form design surface. Toolbar clicks and
 * shortcut keys go either to project commands (new, open, save, section mapping, library
 * generation) or to edit actions forwarded to the panels and the current design surface. A project
 * is saved as one XML document built from each panel's own section plus the surface configuration,
 * assignments and code-section map. LoadData sends each element back to its owner by name. Library
 * generation checks the panels, gathers their data into the shared buildInfo and hands it to
 * DLLBuilder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections;

using Microsoft.Win32;

using System.ComponentModel;							// Required for Component
using System.ComponentModel.Design;					// Required for IDesignerHost
using System.Windows.Forms.Design;					// Required fro IDesignerHost service
using System.Reflection;								// Required for Assembly Info
using CustomControls;								// Required for Dummy Control
using System.CodeDom;								// Required for Code CompileUnit
using System.CodeDom.Compiler;						// Required for Code Dom Provider
using System.Xml;
using System.Runtime.InteropServices;




using Infragistics.Win;			
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinDock;

using RALDARENCtrls;

using Analog.Logging;

namespace SharcDesignerVDSP
{
	public class SharcDesignerMain : Form
	{	
		public string projname = null;
		
		/// <summary>
		/// True right after a save, open or new project; Open, NewProject and closing AND it with
		/// the surface's modified flag before deciding whether to prompt.
		/// </summary>
		private bool saved;
		/// <summary>
		/// Gates the save prompt on closing; set true in the constructor.
		/// </summary>
		bool dispwarmsg;
		/// <summary>
		/// Code section name to integer section position. New names enter at 0; this is the only
		/// map persisted by SaveSectionInfo and read back by OpenSectionInfo.
		/// </summary>
		Hashtable hCodeSectionMapping;
		
		/// <summary>
		/// Data section name to integer position, built the same way as the code map but created
		/// only by FillDefaultSectionMap.
		/// </summary>
		Hashtable hDataSectionMapping;

		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
		private System.Windows.Forms.Panel SharcDesignerMain_Fill_Panel;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _SharcDesignerMain_Toolbars_Dock_Area_Left;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _SharcDesignerMain_Toolbars_Dock_Area_Right;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _SharcDesignerMain_Toolbars_Dock_Area_Top;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _SharcDesignerMain_Toolbars_Dock_Area_Bottom;
		private Infragistics.Win.UltraWinTabControl.UltraTabControl designerTab;
		private System.Windows.Forms.PropertyGrid propertyGrid1;
		private Toolbox toolbox1;
		private Infragistics.Win.UltraWinDock.AutoHideControl _SharcDesignerMainAutoHideControl;
		private Infragistics.Win.UltraWinDock.UltraDockManager ultraDockManager1;
		private Infragistics.Win.UltraWinDock.UnpinnedTabArea _SharcDesignerMainUnpinnedTabAreaBottom;
		private Infragistics.Win.UltraWinDock.UnpinnedTabArea _SharcDesignerMainUnpinnedTabAreaTop;
		private Infragistics.Win.UltraWinDock.UnpinnedTabArea _SharcDesignerMainUnpinnedTabAreaRight;
		private Infragistics.Win.UltraWinDock.UnpinnedTabArea _SharcDesignerMainUnpinnedTabAreaLeft;
		private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow2;
		private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
		private ParamCtl paramCtl1;
		private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow3;
		private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea4;
		private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea7;
		private DlbCtrl dlbCtrl1;
		private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow4;
		private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea9;
		private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea2;
		private CellBuilderDlg cellBuilderDlg1;
		private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow5;
		private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea5;
		private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
		private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea3;
		private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea8;
		private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
		private System.ComponentModel.IContainer components;
		
		public delegate void DLLDataSource(DLLBuilderInfo buildInfo);

		/// <summary>
		/// Build data shared across the library panel, cell builder and DLLBuilder; passed by ref
		/// so those callees can fill it in.
		/// </summary>
		DLLBuilderInfo buildInfo;
		/// <summary>
		/// Holds the full path of the project file, not a directory; NewProject sets it to
		/// string.Empty so the next Save goes through SaveAs.
		/// </summary>
		string currentdir;
		string guiName;

		/// <summary>
		/// The current design surface; AddTabForNewHost replaces it whenever a project is created
		/// or loaded.
		/// </summary>
		private DesignSurfaceExt surface;
		/// <summary>
		/// Selection service of the current surface, resubscribed each time a new surface is made.
		/// </summary>
		private ISelectionService _selectionService;

		public SharcDesignerMain()
		{
			dispwarmsg = true;
			// The platform path and icon registration are set up before InitializeComponent builds
			// the controls.
			IfxCtl.PlatformPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			IfxCtl.RegisterIcons();
			InitializeComponent();
			// Replaces the caption that InitializeComponent assigns.
			this.Text = "Sigma Studio SHARC with SigmaStudio Core 4.0 Framework"; 
			AddTabForNewHost("Design", null);
		}		

		/// <summary>
		/// Batch build: opens the project, then generates the library into output.
		/// </summary>
		public SharcDesignerMain(string input, string output, bool dispmsg) : this()
		{
			Open(input, dispmsg);
			GenerateLibrary(true, output, dispmsg);
		}
		 
		/// <summary>
		/// Raised by the library panel when a method is selected; refreshes parameter and memory
		/// lists, shows the module's properties, then resets both section maps to 0 for the new
		/// section set.
		/// </summary>
		void MyDlbObj_MethodChanged(object sender, EventArgs e)
		{
			if (this.paramCtl1 != null)
			{
				this.paramCtl1.RefreshParameterList((sender as DlbCtrl).ParameterInfo, (sender as DlbCtrl).MemSizeInfo);
			}

			if (this.propertyGrid1 != null)
			{
				propertyGrid1.SelectedObject = (sender as DlbCtrl).ModuleProperties;
				propertyGrid1.Refresh();
			}

			FillDefaultSectionMap();
		}

		private void MyDlbObj_MemSizeRead(object sender, EventArgs e)
		{
			if ((this.paramCtl1 != null) && (dlbCtrl1.MemSizeInfo != null))
			{
				this.paramCtl1.RefreshMemSizeList(dlbCtrl1.MemSizeInfo);
			}

		}

		/// <summary>
		/// Walks from the selected grid item up to the root, then collapses the Parameters &gt;
		/// Variable node if both exist.
		/// </summary>
		void SetPropGridforUpdate(object sender, EventArgs e)
		{
			GridItem ctrlnode = propertyGrid1.SelectedGridItem;

			if (ctrlnode != null)
			{
				while (ctrlnode.Parent != null)
					ctrlnode = ctrlnode.Parent;

				if ((ctrlnode != null) && (ctrlnode.GridItems["Parameters"] != null) && (ctrlnode.GridItems["Parameters"].GridItems["Variable"] != null))
					ctrlnode.GridItems["Parameters"].GridItems["Variable"].Expanded = false;
			}
		}
		
		/// <summary>
		/// Disposes the components container, which owns the toolbar and dock managers.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null))
				components.Dispose();
			
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		
		/// <summary>
		/// Builds the toolbar tools, their shortcuts, and the dock layout that places each panel in
		/// its own docking area.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharcDesignerVDSP.SharcDesignerMain));
			Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("MenuToolBar");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_File_MenuTool");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_Edit_MenuTool");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool3 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_Tools_MenuTool");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool4 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_Help_MenuTool");
			Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar2 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("ToolsToolBar");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_NewProject_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Open_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Save_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Undo_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Redo_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Cut_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Copy_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Paste_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Export_DLL_Tool");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool5 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_File_MenuTool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_NewProject_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Open_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Save_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_SaveAs_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Exit_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Exit_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Load_Store_Tool");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool6 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_Tools_MenuTool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Export_DLL_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_SectionMap_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Export_DLL_Tool");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Save_Tool");
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_SaveAs_Tool");
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Define_Cell_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool23 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Open_Tool");
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool24 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Search_Param_Tool");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool7 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_Edit_MenuTool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool25 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Undo_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool26 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Redo_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool27 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Cut_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool28 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Copy_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool29 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Paste_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool30 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Delete_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool31 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Select_All_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool32 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Undo_Tool");
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool33 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Redo_Tool");
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool34 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Cut_Tool");
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool35 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Copy_Tool");
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool36 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Paste_Tool");
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool37 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Delete_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool38 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Select_All_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool39 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_WindowCommands_Tool");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool8 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_Help_MenuTool");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool9 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_MRMapBank_Menu");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool10 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_External_MenuTool");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool11 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_MRMap_Tool");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool12 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_MRMapSetting");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool40 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_MemoryConfigurations_Tool");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool13 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_MRMapBank_Menu");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool41 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_0_GENERIC_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool42 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_0_CURRENT_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool43 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_0_IVALUE_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool44 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_0_REALTIME_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool45 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_1_GENERIC_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool46 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_1_CURRENT_Tool");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool14 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_MRMap_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool47 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_1_IVALUE_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool48 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_1_REALTIME_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool49 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_2_GENERIC_Tool");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool15 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_External_MenuTool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool50 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Store_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool51 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Load_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool52 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_0_GENERIC_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool53 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_0_CURRENT_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool54 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_0_IVALUE_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool55 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_0_REALTIME_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool56 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_1_GENERIC_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool57 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_1_CURRENT_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool58 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_1_IVALUE_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool59 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_1_REALTIME_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool60 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_2_GENERIC_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool61 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Store_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool62 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_Load_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool63 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_MemoryConfigurations_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool64 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_NewProject_Tool");
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool16 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("PopUpMenuTool_MRMapSetting");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool65 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_AddPowerControl_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool66 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_ChangeClockConfigVariable_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool67 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_AddPowerControl_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool68 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_RemovePowerControl_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool69 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_ChangeClockConfigVariable_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool70 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_ChangeFlagConfigVariable_Tool");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool71 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool_SectionMap_Tool");
			Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("11c1d3e2-ea7b-4f2b-8749-ce21bdb44e67"));
			Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane2 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedBottom, new System.Guid("d9521ff3-24e8-4f46-ab9c-bc460f38df7a"));
			Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("5b5ce971-4e7d-4f98-ae29-74eae90f9830"), new System.Guid("11c1d3e2-ea7b-4f2b-8749-ce21bdb44e67"), 0, new System.Guid("d9521ff3-24e8-4f46-ab9c-bc460f38df7a"), 0);
			Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane2 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("488c86c5-f616-41cc-8e82-6229b61792cf"), new System.Guid("490ffd0f-c2c9-4f1b-8507-99d57af8bc20"), -1, new System.Guid("d9521ff3-24e8-4f46-ab9c-bc460f38df7a"), -1);
			Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane3 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("82191ec4-d0f1-4830-b087-6398f02bb6bd"));
			Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane4 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("c1c4425d-e11a-415a-b2f4-4edc12d84167"));
			Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane5 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedLeft, new System.Guid("f9f05411-5354-4f91-96eb-d561d85d4d3c"));
			Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane3 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("5026b4b0-b79d-4c7d-9039-1e539246044c"), new System.Guid("82191ec4-d0f1-4830-b087-6398f02bb6bd"), 0, new System.Guid("f9f05411-5354-4f91-96eb-d561d85d4d3c"), 0);
			Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane6 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("572703fe-ed38-48fd-b003-9bc0e4bda96b"));
			Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane7 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedRight, new System.Guid("97d23066-798d-40d9-a7d3-b90ff73e2816"));
			Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane4 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("e1d0f7ae-467e-4e32-abdc-d9c094051ecb"), new System.Guid("572703fe-ed38-48fd-b003-9bc0e4bda96b"), 0, new System.Guid("97d23066-798d-40d9-a7d3-b90ff73e2816"), 0);
			Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane8 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedRight, new System.Guid("e0edb1a7-7df7-4c5d-8c56-f37b0a3ee9a5"));
			Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane5 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("ace041e7-eace-417b-9497-08f64b4cf634"), new System.Guid("c1c4425d-e11a-415a-b2f4-4edc12d84167"), 1, new System.Guid("e0edb1a7-7df7-4c5d-8c56-f37b0a3ee9a5"), 1);
			this.paramCtl1 = new SharcDesignerVDSP.ParamCtl();
			this.cellBuilderDlg1 = new SharcDesignerVDSP.CellBuilderDlg();
			this.dlbCtrl1 = new SharcDesignerVDSP.DlbCtrl();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.toolbox1 = new SharcDesignerVDSP.Toolbox();
			this.SharcDesignerMain_Fill_Panel = new System.Windows.Forms.Panel();
			this.designerTab = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
			this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this._SharcDesignerMain_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._SharcDesignerMain_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._SharcDesignerMain_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._SharcDesignerMain_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
			this._SharcDesignerMainUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
			this._SharcDesignerMainUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
			this._SharcDesignerMainUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
			this._SharcDesignerMainUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
			this._SharcDesignerMainAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
			this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.dockableWindow2 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.dockableWindow3 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.dockableWindow5 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.dockableWindow4 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.windowDockingArea7 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.windowDockingArea4 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.windowDockingArea2 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.windowDockingArea9 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.windowDockingArea5 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.windowDockingArea8 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.windowDockingArea3 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.SharcDesignerMain_Fill_Panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.designerTab)).BeginInit();
			this.designerTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
			this.dockableWindow1.SuspendLayout();
			this.dockableWindow2.SuspendLayout();
			this.dockableWindow3.SuspendLayout();
			this.dockableWindow5.SuspendLayout();
			this.dockableWindow4.SuspendLayout();
			this.windowDockingArea4.SuspendLayout();
			this.windowDockingArea5.SuspendLayout();
			this.windowDockingArea3.SuspendLayout();
			this.windowDockingArea1.SuspendLayout();
			this.SuspendLayout();
			// 
			// paramCtl1
			// 
			this.paramCtl1.Location = new System.Drawing.Point(0, 26);
			this.paramCtl1.MemSize = ((System.Collections.ArrayList)(resources.GetObject("paramCtl1.MemSize")));
			this.paramCtl1.Name = "paramCtl1";
			this.paramCtl1.Size = new System.Drawing.Size(577, 326);
			this.paramCtl1.TabIndex = 0;
			this.paramCtl1.Tables = ((System.Collections.ArrayList)(resources.GetObject("paramCtl1.Tables")));
			this.paramCtl1.Leave += new System.EventHandler(this.paramCtl1_Leave);
			// 
			// cellBuilderDlg1
			// 
			this.cellBuilderDlg1.Location = new System.Drawing.Point(0, 26);
			this.cellBuilderDlg1.Name = "cellBuilderDlg1";
			this.cellBuilderDlg1.Size = new System.Drawing.Size(510, 326);
			this.cellBuilderDlg1.TabIndex = 0;
			// 
			// dlbCtrl1
			// 
			this.dlbCtrl1.Location = new System.Drawing.Point(0, 26);
			this.dlbCtrl1.Name = "dlbCtrl1";
			this.dlbCtrl1.Size = new System.Drawing.Size(248, 285);
			this.dlbCtrl1.TabIndex = 0;
			this.dlbCtrl1.ArrangeParamGrid += new System.EventHandler(this.SetPropGridforUpdate);
			this.dlbCtrl1.ShowModuleProperty += new System.EventHandler(this.dlbCtrl1_ShowModuleProperty);
			this.dlbCtrl1.SelectMethod += new System.EventHandler(this.MyDlbObj_MethodChanged);
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Location = new System.Drawing.Point(0, 26);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(248, 285);
			this.propertyGrid1.TabIndex = 1;
			// 
			// toolbox1
			// 
			this.toolbox1.BackColor = System.Drawing.Color.White;
			this.toolbox1.DesignerHost = null;
			this.toolbox1.FilePath = null;
			this.toolbox1.Location = new System.Drawing.Point(0, 26);
			this.toolbox1.Name = "toolbox1";
			this.toolbox1.SelectedCategory = null;
			this.toolbox1.Size = new System.Drawing.Size(173, 285);
			this.toolbox1.TabIndex = 0;
			// 
			// SharcDesignerMain_Fill_Panel
			// 
			this.SharcDesignerMain_Fill_Panel.Controls.Add(this.designerTab);
			this.SharcDesignerMain_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
			this.SharcDesignerMain_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SharcDesignerMain_Fill_Panel.Location = new System.Drawing.Point(253, 48);
			this.SharcDesignerMain_Fill_Panel.Name = "SharcDesignerMain_Fill_Panel";
			this.SharcDesignerMain_Fill_Panel.Size = new System.Drawing.Size(408, 311);
			this.SharcDesignerMain_Fill_Panel.TabIndex = 0;
			// 
			// designerTab
			// 
			this.designerTab.Controls.Add(this.ultraTabSharedControlsPage1);
			this.designerTab.Dock = System.Windows.Forms.DockStyle.Fill;
			this.designerTab.Location = new System.Drawing.Point(0, 0);
			this.designerTab.Name = "designerTab";
			this.designerTab.SharedControlsPage = this.ultraTabSharedControlsPage1;
			this.designerTab.Size = new System.Drawing.Size(408, 311);
			this.designerTab.TabIndex = 0;
			this.designerTab.ViewStyle = Infragistics.Win.UltraWinTabControl.ViewStyle.Office2003;
			// 
			// ultraTabSharedControlsPage1
			// 
			this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(2, 21);
			this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
			this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(404, 288);
			// 
			// _SharcDesignerMain_Toolbars_Dock_Area_Left
			// 
			this._SharcDesignerMain_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._SharcDesignerMain_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
			this._SharcDesignerMain_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._SharcDesignerMain_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._SharcDesignerMain_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 48);
			this._SharcDesignerMain_Toolbars_Dock_Area_Left.Name = "_SharcDesignerMain_Toolbars_Dock_Area_Left";
			this._SharcDesignerMain_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 668);
			this._SharcDesignerMain_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// ultraToolbarsManager1
			// 
			this.ultraToolbarsManager1.DesignerFlags = 1;
			this.ultraToolbarsManager1.DockWithinContainer = this;
			this.ultraToolbarsManager1.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
			this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
			this.ultraToolbarsManager1.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
			ultraToolbar1.DockedColumn = 0;
			ultraToolbar1.DockedRow = 0;
			ultraToolbar1.FloatingSize = new System.Drawing.Size(102, 40);
			ultraToolbar1.IsMainMenuBar = true;
			ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool1,
            popupMenuTool2,
            popupMenuTool3,
            popupMenuTool4});
			ultraToolbar1.Text = "Menu Bar";
			ultraToolbar2.DockedColumn = 0;
			ultraToolbar2.DockedRow = 1;
			buttonTool4.InstanceProps.IsFirstInGroup = true;
			buttonTool6.InstanceProps.IsFirstInGroup = true;
			buttonTool9.InstanceProps.IsFirstInGroup = true;
			ultraToolbar2.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            buttonTool3,
            buttonTool4,
            buttonTool5,
            buttonTool6,
            buttonTool7,
            buttonTool8,
            buttonTool9});
			ultraToolbar2.Text = "ToolsToolBar";
			this.ultraToolbarsManager1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1,
            ultraToolbar2});
			popupMenuTool5.SharedPropsInternal.Caption = "PopUpMenuTool_File_MenuTool";
			buttonTool10.InstanceProps.IsFirstInGroup = true;
			buttonTool12.InstanceProps.IsFirstInGroup = true;
			buttonTool14.InstanceProps.IsFirstInGroup = true;
			popupMenuTool5.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool10,
            buttonTool11,
            buttonTool12,
            buttonTool13,
            buttonTool14});
			buttonTool15.SharedPropsInternal.Caption = "ButtonTool_Exit_Tool";
			buttonTool16.SharedPropsInternal.Caption = "ButtonTool_Load_Store_Tool";
			popupMenuTool6.SharedPropsInternal.Caption = "PopUpMenuTool_Tools_MenuTool";
			popupMenuTool6.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool17,
            buttonTool18});
			appearance1.Image = resources.GetObject("appearance1.Image");
			buttonTool19.SharedPropsInternal.AppearancesSmall.Appearance = appearance1;
			buttonTool19.SharedPropsInternal.Caption = "Generate Library";
			buttonTool19.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.F7;
			appearance2.Image = resources.GetObject("appearance2.Image");
			buttonTool20.SharedPropsInternal.AppearancesSmall.Appearance = appearance2;
			buttonTool20.SharedPropsInternal.Caption = "ButtonTool_Save_Tool";
			buttonTool20.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageOnlyOnToolbars;
			buttonTool20.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			appearance3.Image = resources.GetObject("appearance3.Image");
			buttonTool21.SharedPropsInternal.AppearancesSmall.Appearance = appearance3;
			buttonTool21.SharedPropsInternal.Caption = "ButtonTool_SaveAs_Tool";
			buttonTool21.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			buttonTool21.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftS;
			buttonTool22.SharedPropsInternal.Caption = "ButtonTool_Define_Cell_Tool";
			appearance4.Image = resources.GetObject("appearance4.Image");
			buttonTool23.SharedPropsInternal.AppearancesSmall.Appearance = appearance4;
			buttonTool23.SharedPropsInternal.Caption = "ButtonTool_Open_Tool";
			buttonTool23.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageOnlyOnToolbars;
			buttonTool23.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			buttonTool24.SharedPropsInternal.Caption = "ButtonTool_Search_Param_Tool";
			popupMenuTool7.SharedPropsInternal.Caption = "PopUpMenuTool_Edit_MenuTool";
			buttonTool27.InstanceProps.IsFirstInGroup = true;
			buttonTool31.InstanceProps.IsFirstInGroup = true;
			popupMenuTool7.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool25,
            buttonTool26,
            buttonTool27,
            buttonTool28,
            buttonTool29,
            buttonTool30,
            buttonTool31});
			appearance5.Image = resources.GetObject("appearance5.Image");
			buttonTool32.SharedPropsInternal.AppearancesSmall.Appearance = appearance5;
			buttonTool32.SharedPropsInternal.Caption = "ButtonTool_Undo_Tool";
			buttonTool32.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
			appearance6.Image = resources.GetObject("appearance6.Image");
			buttonTool33.SharedPropsInternal.AppearancesSmall.Appearance = appearance6;
			buttonTool33.SharedPropsInternal.Caption = "ButtonTool_Redo_Tool";
			buttonTool33.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
			appearance7.Image = resources.GetObject("appearance7.Image");
			buttonTool34.SharedPropsInternal.AppearancesSmall.Appearance = appearance7;
			buttonTool34.SharedPropsInternal.Caption = "ButtonTool_Cut_Tool";
			buttonTool34.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			appearance8.Image = resources.GetObject("appearance8.Image");
			buttonTool35.SharedPropsInternal.AppearancesSmall.Appearance = appearance8;
			buttonTool35.SharedPropsInternal.Caption = "ButtonTool_Copy_Tool";
			buttonTool35.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			appearance9.Image = resources.GetObject("appearance9.Image");
			buttonTool36.SharedPropsInternal.AppearancesSmall.Appearance = appearance9;
			buttonTool36.SharedPropsInternal.Caption = "ButtonTool_Paste_Tool";
			buttonTool36.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			buttonTool37.SharedPropsInternal.Caption = "ButtonTool_Delete_Tool";
			buttonTool37.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.Del;
			buttonTool38.SharedPropsInternal.Caption = "ButtonTool_Select_All_Tool";
			buttonTool38.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			buttonTool39.SharedPropsInternal.Caption = "ButtonTool_WindowCommands_Tool";
			popupMenuTool8.SharedPropsInternal.Caption = "PopUpMenuTool_Help_MenuTool";
			buttonTool40.InstanceProps.IsFirstInGroup = true;
			popupMenuTool8.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool9,
            popupMenuTool10,
            popupMenuTool11,
            popupMenuTool12,
            buttonTool40});
			popupMenuTool13.SharedPropsInternal.Caption = "PopUpMenuTool_MRMapBank_Menu";
			buttonTool44.InstanceProps.IsFirstInGroup = true;
			popupMenuTool13.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool41,
            buttonTool42,
            buttonTool43,
            buttonTool44,
            buttonTool45,
            buttonTool46});
			popupMenuTool14.SharedPropsInternal.Caption = "PopUpMenuTool_MRMap_Tool";
			popupMenuTool14.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool47,
            buttonTool48,
            buttonTool49});
			popupMenuTool15.SharedPropsInternal.Caption = "PopUpMenuTool_External_MenuTool";
			popupMenuTool15.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool50,
            buttonTool51});
			buttonTool52.SharedPropsInternal.Caption = "ButtonTool_0_GENERIC_Tool";
			buttonTool53.SharedPropsInternal.Caption = "ButtonTool_0_CURRENT_Tool";
			buttonTool54.SharedPropsInternal.Caption = "ButtonTool_0_IVALUE_Tool";
			buttonTool55.SharedPropsInternal.Caption = "ButtonTool_0_REALTIME_Tool";
			buttonTool56.SharedPropsInternal.Caption = "ButtonTool_1_GENERIC_Tool";
			buttonTool57.SharedPropsInternal.Caption = "ButtonTool_1_CURRENT_Tool";
			buttonTool58.SharedPropsInternal.Caption = "ButtonTool_1_IVALUE_Tool";
			buttonTool59.SharedPropsInternal.Caption = "ButtonTool_1_REALTIME_Tool";
			buttonTool60.SharedPropsInternal.Caption = "ButtonTool_2_GENERIC_Tool";
			buttonTool61.SharedPropsInternal.Caption = "ButtonTool_Store_Tool";
			buttonTool62.SharedPropsInternal.Caption = "ButtonTool_Load_Tool";
			buttonTool63.SharedPropsInternal.Caption = "ButtonTool_MemoryConfigurations_Tool";
			appearance10.Image = resources.GetObject("appearance10.Image");
			buttonTool64.SharedPropsInternal.AppearancesSmall.Appearance = appearance10;
			buttonTool64.SharedPropsInternal.Caption = "ButtonTool_NewProject_Tool";
			buttonTool64.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			popupMenuTool16.SharedPropsInternal.Caption = "PopUpMenuTool_MRMapSetting";
			popupMenuTool16.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool65,
            buttonTool66});
			buttonTool67.SharedPropsInternal.Caption = "AddPowerControl";
			buttonTool68.SharedPropsInternal.Caption = "RemovePowerControl";
			buttonTool69.SharedPropsInternal.Caption = "ChangeClockConfigVariable";
			buttonTool70.SharedPropsInternal.Caption = "ChangeFlagConfigVariable";
			buttonTool71.SharedPropsInternal.Caption = "ButtonTool_SectionMap_Tool";
			this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool5,
            buttonTool15,
            buttonTool16,
            popupMenuTool6,
            buttonTool19,
            buttonTool20,
            buttonTool21,
            buttonTool22,
            buttonTool23,
            buttonTool24,
            popupMenuTool7,
            buttonTool32,
            buttonTool33,
            buttonTool34,
            buttonTool35,
            buttonTool36,
            buttonTool37,
            buttonTool38,
            buttonTool39,
            popupMenuTool8,
            popupMenuTool13,
            popupMenuTool14,
            popupMenuTool15,
            buttonTool52,
            buttonTool53,
            buttonTool54,
            buttonTool55,
            buttonTool56,
            buttonTool57,
            buttonTool58,
            buttonTool59,
            buttonTool60,
            buttonTool61,
            buttonTool62,
            buttonTool63,
            buttonTool64,
            popupMenuTool16,
            buttonTool67,
            buttonTool68,
            buttonTool69,
            buttonTool70,
            buttonTool71});
			this.ultraToolbarsManager1.BeforeShortcutKeyProcessed += new Infragistics.Win.UltraWinToolbars.BeforeShortcutKeyProcessedEventHandler(this.BeforeShortcutKeyProcessed);
			this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.OnToolBarClick);
			// 
			// _SharcDesignerMain_Toolbars_Dock_Area_Right
			// 
			this._SharcDesignerMain_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._SharcDesignerMain_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
			this._SharcDesignerMain_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._SharcDesignerMain_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._SharcDesignerMain_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(1092, 48);
			this._SharcDesignerMain_Toolbars_Dock_Area_Right.Name = "_SharcDesignerMain_Toolbars_Dock_Area_Right";
			this._SharcDesignerMain_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 668);
			this._SharcDesignerMain_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _SharcDesignerMain_Toolbars_Dock_Area_Top
			// 
			this._SharcDesignerMain_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._SharcDesignerMain_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
			this._SharcDesignerMain_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._SharcDesignerMain_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._SharcDesignerMain_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._SharcDesignerMain_Toolbars_Dock_Area_Top.Name = "_SharcDesignerMain_Toolbars_Dock_Area_Top";
			this._SharcDesignerMain_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(1092, 48);
			this._SharcDesignerMain_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _SharcDesignerMain_Toolbars_Dock_Area_Bottom
			// 
			this._SharcDesignerMain_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._SharcDesignerMain_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
			this._SharcDesignerMain_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._SharcDesignerMain_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._SharcDesignerMain_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 716);
			this._SharcDesignerMain_Toolbars_Dock_Area_Bottom.Name = "_SharcDesignerMain_Toolbars_Dock_Area_Bottom";
			this._SharcDesignerMain_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(1092, 0);
			this._SharcDesignerMain_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// ultraDockManager1
			// 
			this.ultraDockManager1.AutoHideDelay = 10;
			this.ultraDockManager1.CompressUnpinnedTabs = false;
			dockAreaPane1.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.HorizontalSplit;
			dockAreaPane1.DockedBefore = new System.Guid("d9521ff3-24e8-4f46-ab9c-bc460f38df7a");
			dockAreaPane1.FloatingLocation = new System.Drawing.Point(169, 558);
			dockAreaPane1.Size = new System.Drawing.Size(900, 95);
			dockAreaPane2.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.HorizontalSplit;
			dockAreaPane2.DockedBefore = new System.Guid("82191ec4-d0f1-4830-b087-6398f02bb6bd");
			dockAreaPane2.FloatingLocation = new System.Drawing.Point(169, 558);
			dockableControlPane1.Control = this.paramCtl1;
			dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(116, 35, 753, 312);
			dockableControlPane1.Size = new System.Drawing.Size(106, 100);
			dockableControlPane1.Text = "Parameters";
			dockableControlPane2.Control = this.cellBuilderDlg1;
			dockableControlPane2.OriginalControlBounds = new System.Drawing.Rectangle(376, 168, 362, 385);
			dockableControlPane2.Size = new System.Drawing.Size(94, 96);
			dockableControlPane2.Text = "Cell Builder";
			dockAreaPane2.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1,
            dockableControlPane2});
			dockAreaPane2.Size = new System.Drawing.Size(1092, 352);
			dockAreaPane3.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
			dockAreaPane3.DockedBefore = new System.Guid("c1c4425d-e11a-415a-b2f4-4edc12d84167");
			dockAreaPane3.FloatingLocation = new System.Drawing.Point(473, 204);
			dockAreaPane3.Size = new System.Drawing.Size(144, 580);
			dockAreaPane4.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
			dockAreaPane4.DockedBefore = new System.Guid("f9f05411-5354-4f91-96eb-d561d85d4d3c");
			dockAreaPane4.FloatingLocation = new System.Drawing.Point(754, 152);
			dockAreaPane4.Size = new System.Drawing.Size(144, 580);
			dockAreaPane5.DockedBefore = new System.Guid("572703fe-ed38-48fd-b003-9bc0e4bda96b");
			dockAreaPane5.FloatingLocation = new System.Drawing.Point(473, 204);
			dockableControlPane3.Control = this.dlbCtrl1;
			dockableControlPane3.OriginalControlBounds = new System.Drawing.Rectangle(82, 68, 200, 274);
			dockableControlPane3.Size = new System.Drawing.Size(100, 100);
			dockableControlPane3.Text = "Dsp Library";
			dockAreaPane5.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane3});
			dockAreaPane5.Size = new System.Drawing.Size(248, 311);
			dockAreaPane6.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.HorizontalSplit;
			dockAreaPane6.DockedBefore = new System.Guid("97d23066-798d-40d9-a7d3-b90ff73e2816");
			dockAreaPane6.FloatingLocation = new System.Drawing.Point(844, 193);
			dockAreaPane6.Size = new System.Drawing.Size(95, 568);
			dockAreaPane7.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
			dockAreaPane7.DockedBefore = new System.Guid("e0edb1a7-7df7-4c5d-8c56-f37b0a3ee9a5");
			dockAreaPane7.FloatingLocation = new System.Drawing.Point(844, 193);
			dockableControlPane4.Control = this.propertyGrid1;
			dockableControlPane4.OriginalControlBounds = new System.Drawing.Rectangle(949, 197, 130, 130);
			dockableControlPane4.Size = new System.Drawing.Size(100, 100);
			dockableControlPane4.Text = "Parameter Settings";
			dockAreaPane7.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane4});
			dockAreaPane7.Size = new System.Drawing.Size(248, 311);
			dockAreaPane8.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
			dockAreaPane8.FloatingLocation = new System.Drawing.Point(844, 193);
			dockableControlPane5.Control = this.toolbox1;
			dockableControlPane5.OriginalControlBounds = new System.Drawing.Rectangle(35, 161, 176, 283);
			dockableControlPane5.Size = new System.Drawing.Size(100, 100);
			dockableControlPane5.Text = "Toolbox";
			dockAreaPane8.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane5});
			dockAreaPane8.Size = new System.Drawing.Size(173, 311);
			this.ultraDockManager1.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1,
            dockAreaPane2,
            dockAreaPane3,
            dockAreaPane4,
            dockAreaPane5,
            dockAreaPane6,
            dockAreaPane7,
            dockAreaPane8});
			this.ultraDockManager1.HostControl = this;
			this.ultraDockManager1.ShowCloseButton = false;
			this.ultraDockManager1.WindowStyle = Infragistics.Win.UltraWinDock.WindowStyle.Office2003;
			// 
			// _SharcDesignerMainUnpinnedTabAreaLeft
			// 
			this._SharcDesignerMainUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this._SharcDesignerMainUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._SharcDesignerMainUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 48);
			this._SharcDesignerMainUnpinnedTabAreaLeft.Name = "_SharcDesignerMainUnpinnedTabAreaLeft";
			this._SharcDesignerMainUnpinnedTabAreaLeft.Owner = this.ultraDockManager1;
			this._SharcDesignerMainUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 668);
			this._SharcDesignerMainUnpinnedTabAreaLeft.TabIndex = 5;
			// 
			// _SharcDesignerMainUnpinnedTabAreaRight
			// 
			this._SharcDesignerMainUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
			this._SharcDesignerMainUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._SharcDesignerMainUnpinnedTabAreaRight.Location = new System.Drawing.Point(1092, 48);
			this._SharcDesignerMainUnpinnedTabAreaRight.Name = "_SharcDesignerMainUnpinnedTabAreaRight";
			this._SharcDesignerMainUnpinnedTabAreaRight.Owner = this.ultraDockManager1;
			this._SharcDesignerMainUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 668);
			this._SharcDesignerMainUnpinnedTabAreaRight.TabIndex = 6;
			// 
			// _SharcDesignerMainUnpinnedTabAreaTop
			// 
			this._SharcDesignerMainUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
			this._SharcDesignerMainUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._SharcDesignerMainUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 48);
			this._SharcDesignerMainUnpinnedTabAreaTop.Name = "_SharcDesignerMainUnpinnedTabAreaTop";
			this._SharcDesignerMainUnpinnedTabAreaTop.Owner = this.ultraDockManager1;
			this._SharcDesignerMainUnpinnedTabAreaTop.Size = new System.Drawing.Size(1092, 0);
			this._SharcDesignerMainUnpinnedTabAreaTop.TabIndex = 7;
			// 
			// _SharcDesignerMainUnpinnedTabAreaBottom
			// 
			this._SharcDesignerMainUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._SharcDesignerMainUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._SharcDesignerMainUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 716);
			this._SharcDesignerMainUnpinnedTabAreaBottom.Name = "_SharcDesignerMainUnpinnedTabAreaBottom";
			this._SharcDesignerMainUnpinnedTabAreaBottom.Owner = this.ultraDockManager1;
			this._SharcDesignerMainUnpinnedTabAreaBottom.Size = new System.Drawing.Size(1092, 0);
			this._SharcDesignerMainUnpinnedTabAreaBottom.TabIndex = 8;
			// 
			// _SharcDesignerMainAutoHideControl
			// 
			this._SharcDesignerMainAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._SharcDesignerMainAutoHideControl.Location = new System.Drawing.Point(0, 0);
			this._SharcDesignerMainAutoHideControl.Name = "_SharcDesignerMainAutoHideControl";
			this._SharcDesignerMainAutoHideControl.Owner = this.ultraDockManager1;
			this._SharcDesignerMainAutoHideControl.Size = new System.Drawing.Size(0, 0);
			this._SharcDesignerMainAutoHideControl.TabIndex = 9;
			// 
			// dockableWindow1
			// 
			this.dockableWindow1.Controls.Add(this.paramCtl1);
			this.dockableWindow1.Location = new System.Drawing.Point(0, 5);
			this.dockableWindow1.Name = "dockableWindow1";
			this.dockableWindow1.Owner = this.ultraDockManager1;
			this.dockableWindow1.Size = new System.Drawing.Size(577, 352);
			this.dockableWindow1.TabIndex = 54;
			// 
			// dockableWindow2
			// 
			this.dockableWindow2.Controls.Add(this.cellBuilderDlg1);
			this.dockableWindow2.Location = new System.Drawing.Point(582, 5);
			this.dockableWindow2.Name = "dockableWindow2";
			this.dockableWindow2.Owner = this.ultraDockManager1;
			this.dockableWindow2.Size = new System.Drawing.Size(510, 352);
			this.dockableWindow2.TabIndex = 55;
			// 
			// dockableWindow3
			// 
			this.dockableWindow3.Controls.Add(this.dlbCtrl1);
			this.dockableWindow3.Location = new System.Drawing.Point(0, 0);
			this.dockableWindow3.Name = "dockableWindow3";
			this.dockableWindow3.Owner = this.ultraDockManager1;
			this.dockableWindow3.Size = new System.Drawing.Size(248, 311);
			this.dockableWindow3.TabIndex = 56;
			// 
			// dockableWindow5
			// 
			this.dockableWindow5.Controls.Add(this.propertyGrid1);
			this.dockableWindow5.Location = new System.Drawing.Point(5, 0);
			this.dockableWindow5.Name = "dockableWindow5";
			this.dockableWindow5.Owner = this.ultraDockManager1;
			this.dockableWindow5.Size = new System.Drawing.Size(248, 311);
			this.dockableWindow5.TabIndex = 57;
			// 
			// dockableWindow4
			// 
			this.dockableWindow4.Controls.Add(this.toolbox1);
			this.dockableWindow4.Location = new System.Drawing.Point(5, 0);
			this.dockableWindow4.Name = "dockableWindow4";
			this.dockableWindow4.Owner = this.ultraDockManager1;
			this.dockableWindow4.Size = new System.Drawing.Size(173, 311);
			this.dockableWindow4.TabIndex = 58;
			// 
			// windowDockingArea7
			// 
			this.windowDockingArea7.Dock = System.Windows.Forms.DockStyle.Fill;
			this.windowDockingArea7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.windowDockingArea7.Location = new System.Drawing.Point(4, 4);
			this.windowDockingArea7.Name = "windowDockingArea7";
			this.windowDockingArea7.Owner = this.ultraDockManager1;
			this.windowDockingArea7.Size = new System.Drawing.Size(900, 95);
			this.windowDockingArea7.TabIndex = 0;
			// 
			// windowDockingArea4
			// 
			this.windowDockingArea4.Controls.Add(this.dockableWindow2);
			this.windowDockingArea4.Controls.Add(this.dockableWindow1);
			this.windowDockingArea4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.windowDockingArea4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.windowDockingArea4.Location = new System.Drawing.Point(0, 359);
			this.windowDockingArea4.Name = "windowDockingArea4";
			this.windowDockingArea4.Owner = this.ultraDockManager1;
			this.windowDockingArea4.Size = new System.Drawing.Size(1092, 357);
			this.windowDockingArea4.TabIndex = 24;
			// 
			// windowDockingArea2
			// 
			this.windowDockingArea2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.windowDockingArea2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.windowDockingArea2.Location = new System.Drawing.Point(4, 4);
			this.windowDockingArea2.Name = "windowDockingArea2";
			this.windowDockingArea2.Owner = this.ultraDockManager1;
			this.windowDockingArea2.Size = new System.Drawing.Size(144, 580);
			this.windowDockingArea2.TabIndex = 0;
			// 
			// windowDockingArea9
			// 
			this.windowDockingArea9.Dock = System.Windows.Forms.DockStyle.Fill;
			this.windowDockingArea9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.windowDockingArea9.Location = new System.Drawing.Point(0, 20);
			this.windowDockingArea9.Name = "windowDockingArea9";
			this.windowDockingArea9.Owner = this.ultraDockManager1;
			this.windowDockingArea9.Size = new System.Drawing.Size(144, 580);
			this.windowDockingArea9.TabIndex = 38;
			// 
			// windowDockingArea5
			// 
			this.windowDockingArea5.Controls.Add(this.dockableWindow3);
			this.windowDockingArea5.Dock = System.Windows.Forms.DockStyle.Left;
			this.windowDockingArea5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.windowDockingArea5.Location = new System.Drawing.Point(0, 48);
			this.windowDockingArea5.Name = "windowDockingArea5";
			this.windowDockingArea5.Owner = this.ultraDockManager1;
			this.windowDockingArea5.Size = new System.Drawing.Size(253, 311);
			this.windowDockingArea5.TabIndex = 43;
			// 
			// windowDockingArea8
			// 
			this.windowDockingArea8.Dock = System.Windows.Forms.DockStyle.Fill;
			this.windowDockingArea8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.windowDockingArea8.Location = new System.Drawing.Point(4, 4);
			this.windowDockingArea8.Name = "windowDockingArea8";
			this.windowDockingArea8.Owner = this.ultraDockManager1;
			this.windowDockingArea8.Size = new System.Drawing.Size(95, 568);
			this.windowDockingArea8.TabIndex = 0;
			// 
			// windowDockingArea3
			// 
			this.windowDockingArea3.Controls.Add(this.dockableWindow5);
			this.windowDockingArea3.Dock = System.Windows.Forms.DockStyle.Right;
			this.windowDockingArea3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.windowDockingArea3.Location = new System.Drawing.Point(839, 48);
			this.windowDockingArea3.Name = "windowDockingArea3";
			this.windowDockingArea3.Owner = this.ultraDockManager1;
			this.windowDockingArea3.Size = new System.Drawing.Size(253, 311);
			this.windowDockingArea3.TabIndex = 48;
			// 
			// windowDockingArea1
			// 
			this.windowDockingArea1.Controls.Add(this.dockableWindow4);
			this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Right;
			this.windowDockingArea1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.windowDockingArea1.Location = new System.Drawing.Point(661, 48);
			this.windowDockingArea1.Name = "windowDockingArea1";
			this.windowDockingArea1.Owner = this.ultraDockManager1;
			this.windowDockingArea1.Size = new System.Drawing.Size(178, 311);
			this.windowDockingArea1.TabIndex = 49;
			// 
			// SharcDesignerMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1092, 716);
			this.Controls.Add(this._SharcDesignerMainAutoHideControl);
			this.Controls.Add(this.SharcDesignerMain_Fill_Panel);
			this.Controls.Add(this.windowDockingArea1);
			this.Controls.Add(this.windowDockingArea3);
			this.Controls.Add(this.windowDockingArea5);
			this.Controls.Add(this.windowDockingArea4);
			this.Controls.Add(this._SharcDesignerMainUnpinnedTabAreaBottom);
			this.Controls.Add(this._SharcDesignerMainUnpinnedTabAreaTop);
			this.Controls.Add(this._SharcDesignerMainUnpinnedTabAreaRight);
			this.Controls.Add(this._SharcDesignerMainUnpinnedTabAreaLeft);
			this.Controls.Add(this._SharcDesignerMain_Toolbars_Dock_Area_Left);
			this.Controls.Add(this._SharcDesignerMain_Toolbars_Dock_Area_Right);
			this.Controls.Add(this._SharcDesignerMain_Toolbars_Dock_Area_Top);
			this.Controls.Add(this._SharcDesignerMain_Toolbars_Dock_Area_Bottom);
			this.KeyPreview = true;
			this.Name = "SharcDesignerMain";
			this.Text = "DortaTor";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SharcDesignerMain_FormClosing);
			this.SharcDesignerMain_Fill_Panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.designerTab)).EndInit();
			this.designerTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
			this.dockableWindow1.ResumeLayout(false);
			this.dockableWindow2.ResumeLayout(false);
			this.dockableWindow3.ResumeLayout(false);
			this.dockableWindow5.ResumeLayout(false);
			this.dockableWindow4.ResumeLayout(false);
			this.windowDockingArea4.ResumeLayout(false);
			this.windowDockingArea5.ResumeLayout(false);
			this.windowDockingArea3.ResumeLayout(false);
			this.windowDockingArea1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// Clears the design-surface selection before showing the module properties, so the
		/// selection-change handler that the clear may raise cannot overwrite what the grid shows
		/// afterwards.
		/// </summary>
		private void dlbCtrl1_ShowModuleProperty(System.Object sender, System.EventArgs e)
		{
			if (this.propertyGrid1 != null)
			{
				if (_selectionService != null)
				{
					_selectionService.SetSelectedComponents(null);
				}

				propertyGrid1.SelectedObject = (sender as DlbCtrl).ModuleProperties;
				propertyGrid1.Refresh();
			}
		}

		// catch for short cut key
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// KeyPreview is on, so the form sees these keys first; ModifierKeys must equal exactly
			// Control, so Ctrl+Shift+C does not match.
			if (e.KeyCode == Keys.C)
			{
				if (Control.ModifierKeys == Keys.Control)
				{
					ProcessShortCut("ButtonTool_Copy_Tool"); 
				}
			}

			if(e.KeyCode == Keys.X)
			{
				if (Control.ModifierKeys == Keys.Control)
				{
					ProcessShortCut("ButtonTool_Cut_Tool"); 
				}
			}

			if (e.KeyCode == Keys.V)
			{
				if (Control.ModifierKeys == Keys.Control)
				{
					ProcessShortCut("ButtonTool_Paste_Tool"); 
				}
			}

			if (e.KeyCode == Keys.A)
			{
				if (Control.ModifierKeys == Keys.Control)
				{
					ProcessShortCut("ButtonTool_Select_All_Tool"); 
				}
			}
			
			// Delete is handled with no modifier check.
			if (e.KeyCode == Keys.Delete)
			{
				ProcessShortCut("ButtonTool_Delete_Tool");
			}

		}

		/// <summary>
		/// Forwards an edit command to the design surface only when focus is inside the first
		/// visible tab page; VisibleTabs[0] assumes at least one design tab exists.
		/// </summary>
		private void ProcessShortCut(string scevent)
		{
			switch(scevent)
			{
				case "ButtonTool_Copy_Tool":
				case "ButtonTool_Cut_Tool":
				case "ButtonTool_Select_All_Tool":
				case "ButtonTool_Paste_Tool":
					if(designerTab.VisibleTabs[0].TabPage.ContainsFocus)
					{
						PerformAction(scevent);
					}
					break;
				case "ButtonTool_Delete_Tool":
					if(designerTab.VisibleTabs[0].TabPage.ContainsFocus)
					{
						PerformAction(scevent);
					}
					break;
				default:
					break;
			}

		}

		/// <summary>
		/// Dispatches toolbar clicks by tool key; keys with no case of their own (undo, redo and
		/// others) go straight to the design surface through PerformAction.
		/// </summary>
		private void OnToolBarClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
		{
			switch(e.Tool.Key)
			{
				case "ButtonTool_Exit_Tool":		
					this.Close();
					break;
				case "ButtonTool_Export_DLL_Tool":
					GenerateLibrary(false, "", true);
					break;
				case "ButtonTool_NewProject_Tool":
					NewProject();
					break;
				case "ButtonTool_Save_Tool":
					Save(false);			
					break;
				case "ButtonTool_SaveAs_Tool":
					SaveAs();				
					break;
				case "ButtonTool_Open_Tool":
					Open();		
					break;
				case "ButtonTool_SectionMap_Tool":
					MapMemorySections();
					break;

				// Short Cut use
				case "ButtonTool_Copy_Tool":
				case "ButtonTool_Cut_Tool":
				case "ButtonTool_Select_All_Tool":
				case "ButtonTool_Paste_Tool":
				case "ButtonTool_Delete_Tool":
					// Edit commands always reach the cell builder and parameter panels, but reach
					// the design surface only when it has focus.
					cellBuilderDlg1.PerformAction(e.Tool.Key.Substring(11, e.Tool.Key.Length - 16).Replace("_", ""));
					paramCtl1.PerformAction(e.Tool.Key.Substring(11, e.Tool.Key.Length - 16).Replace("_", ""));

					if(designerTab.VisibleTabs[0].TabPage.ContainsFocus)
					{
						PerformAction(e.Tool.Key);
					}
					break;

				default:
					PerformAction(e.Tool.Key);
					break;			
			}
	
		}

		/// <summary>
		/// While the property grid is active, edit shortcuts are cancelled so the keys go to the
		/// grid's own text editing instead of the toolbar; any exception while reading the tool is
		/// ignored.
		/// </summary>
		private void BeforeShortcutKeyProcessed(object sender, BeforeShortcutKeyProcessedEventArgs e)
		{
			if (this.ActiveControl == this.propertyGrid1)
			{
				try
				{
					if ((e.Tool.SharedPropsInternal.Shortcut == Shortcut.Del) ||
						(e.Tool.SharedPropsInternal.Shortcut == Shortcut.CtrlA) ||
						(e.Tool.SharedPropsInternal.Shortcut == Shortcut.CtrlX) ||
						(e.Tool.SharedPropsInternal.Shortcut == Shortcut.CtrlC) ||
						(e.Tool.SharedPropsInternal.Shortcut == Shortcut.CtrlV))
						e.Cancel = true;

				}
				catch
				{}
			}
		}
		
		private void MapMemorySections()
		{
			List<ArrayList> sections;
			
			if(dlbCtrl1.ModuleSelected == false)
			{
				SigmaMessageBox.Show("No Files Selected", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// Index 0 of the returned list holds code section names and index 1 holds data section
			// names.
			sections = dlbCtrl1.GetSectionList(ref buildInfo);

			// Adds sections found since the last reset while keeping positions already chosen.
			RefillSectionMap();

			// The dialog receives the same Hashtable instances, so any change it makes is what
			// later generation and Save use.
			SectionMapDlg dlg = new SectionMapDlg(hCodeSectionMapping, sections[0], hDataSectionMapping, sections[1]);
			dlg.ShowDialog();
		
		}
		
		/// <summary>
		/// Rebuilds both maps from scratch with every name at position 0; duplicates are skipped,
		/// e.g. code sections a, b, a give {a:0, b:0}.
		/// </summary>
		private void FillDefaultSectionMap()
		{
			List<ArrayList> sections;
			sections = dlbCtrl1.GetSectionList(ref buildInfo);
			
			hCodeSectionMapping = new Hashtable();


			foreach (string s in sections[0])
			{
				if (!(hCodeSectionMapping.Contains(s)))
				{
					hCodeSectionMapping.Add(s, 0);
				}
			}

			hDataSectionMapping = new Hashtable();

			foreach (string s in sections[1])
			{
				if (!(hDataSectionMapping.Contains(s)))
				{
					hDataSectionMapping.Add(s, 0);
				}
			}
		}

		/// <summary>
		/// Adds only names not yet present, each at 0, leaving existing positions alone; both
		/// tables must already exist or Contains throws.
		/// </summary>
		private void RefillSectionMap()
		{
			List<ArrayList> sections;
			sections = dlbCtrl1.GetSectionList(ref buildInfo);

			foreach (string s in sections[0])
			{
				if (!(hCodeSectionMapping.Contains(s)))
				{
					hCodeSectionMapping.Add(s, 0);
				}
			}

			foreach (string s in sections[1])
			{
				if (!(hDataSectionMapping.Contains(s)))
				{
					hDataSectionMapping.Add(s, 0);
				}
			}
		}

		/// <summary>
		/// Generate Library
		/// </summary>
		private void GenerateLibrary(bool skip, String filename, bool dispmsg)
		{
			// Each check returns early, in order: a module must be selected, all equations must
			// verify, cells must be defined, then panel data must gather without error.
			if(dlbCtrl1.ModuleSelected == false)
			{
				SigmaMessageBox.Show("No Files Selected", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			if(!(paramCtl1.VerifyAllEquations()))
				return;

			if(!cellBuilderDlg1.IsDataDefined)
			{
				SigmaMessageBox.Show("Cells Not Defined", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}	

			buildInfo = new DLLBuilderInfo();
			if(GUIBuilderGetData(buildInfo) == false)
				return;

			// save current directory for dll builder temp files
			String savedir = System.IO.Directory.GetCurrentDirectory();
			// With skip set, the output goes to the directory of the given filename, falling back
			// to the current directory when that directory does not exist; the toolbar path always
			// passes false.
			if(skip)
			{
				String directory = Path.GetDirectoryName(filename);
				if(System.IO.Directory.Exists(directory))
					CreateDLL(Path.GetFileNameWithoutExtension(filename), directory, dispmsg);
				else
					CreateDLL(Path.GetFileNameWithoutExtension(filename), savedir, dispmsg);
			}
			else
			{
				SaveFileDialog dlg = new SaveFileDialog();

				dlg.AddExtension = true;
				dlg.Filter = "Dynamic Library (*.dll)|*.dll";
				if(dlg.ShowDialog() != DialogResult.OK)
				{
					try
					{
						// On cancel, removes the generated control source named after
						// buildInfo.ctrlName at the drive root, ignoring any failure.
						File.Delete("\\" + buildInfo.ctrlName + ".cs");
					}
					catch
					{}
					return; // cancelled, exit here.
				}

				// The file dialog can change the process's current directory, so it is set back
				// first because the DLL builder writes temporary files there.
				System.IO.Directory.SetCurrentDirectory(savedir);
				CreateDLL(Path.GetFileNameWithoutExtension(dlg.FileName), Path.GetDirectoryName(dlg.FileName), dispmsg);
			}
		}
		
		/// <summary>
		/// The currentdir parameter shadows the field of the same name; an exception from the
		/// builder is shown to the user when messages are on, and is passed on to the caller
		/// otherwise.
		/// </summary>
		public void CreateDLL(String name, string currentdir, bool bDisplayMsg)
		{
			try
			{
                DLLBuilder dllb = new DLLBuilder(buildInfo, name, currentdir);
				dllb.CreateDLL(bDisplayMsg);
			}
			catch(Exception ex)
			{
				if(!bDisplayMsg)
					throw;
				SigmaMessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Generating from GUI
		/// </summary>
		private bool GUIBuilderGetData(DLLBuilderInfo buildInfo)
		{
			// Gathers data in three stages, each in its own try; the first failure returns false,
			// with a message for the first two stages and none for the third.
			try
			{
				if(paramCtl1 != null)
				{
					buildInfo.aParamPacks = paramCtl1.GetAllParameterPackages(false);
					buildInfo.rtParameters = paramCtl1.GetRunTimeParameters();
					buildInfo.rtBuffers = paramCtl1.GetRunTimeBuffers();
					buildInfo.rtParamDependencies = paramCtl1.GetVariableDependencies();
					buildInfo.rtBufferDependencies = paramCtl1.GetBufferDependencies();
					buildInfo.rtSizeParamDependencies = paramCtl1.GetSizeParamDependencies();
					buildInfo.rtSizeBufferDependencies = paramCtl1.GetSizeBufferDependencies();
					// Memory sizes are looked up in the parameter panel by these exact label
					// strings.
					buildInfo.stateMem = paramCtl1.GetMemorySize("Internal State Memory");
					buildInfo.stateBMem = paramCtl1.GetMemorySize("Internal State matrix B Memory");
					buildInfo.stateCMem = paramCtl1.GetMemorySize("Internal State matrix C Memory");
					buildInfo.extPreStateMem = paramCtl1.GetMemorySize("PreStateExtMem");
					buildInfo.scratchDMMem = paramCtl1.GetMemorySize("Scratch DM Memory");
					buildInfo.scratchPMMem = paramCtl1.GetMemorySize("Scratch PM Memory");

                    if (buildInfo.aParamPacks == null)
						return false;
				}
			}
			catch
			{
				SigmaMessageBox.Show("C# lib Param list error", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Import from dlb content and build c# lib here
			try
			{
				if(dlbCtrl1 != null)
				{
					// The code map is topped up with any new sections before the library panel
					// uses it to place code.
					RefillSectionMap();
					dlbCtrl1.GetAssemblyInfo(ref buildInfo, hCodeSectionMapping);
					
					if(buildInfo.aCode == null)
						return false;
				}
			}
			catch
			{
				SigmaMessageBox.Show("Invalid DLB File", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			//import cell builder v2 data to gui builder 
			try
			{
				if(cellBuilderDlg1 != null)
					cellBuilderDlg1.GetAssemblyInfo(ref buildInfo);

				// The designed form is taken as a CodeDom unit from the surface loader together
				// with its root control name and event mapping.
				buildInfo.ctrlCompileUnit = GetCodeCompileUnit(); 
				buildInfo.ctrlName = GetControlName();	
				// The control's definition goes to <ctrlName>.ctrl in the current directory, which
				// the builder embeds in the library and then deletes; the project stays unsaved.
				BasicHostLoader loader = (BasicHostLoader)((IDesignSurfaceExt)surface).Loader;
				bool modified = loader.IsModified;
				File.WriteAllText(buildInfo.ctrlName + ".ctrl", loader.Save());
				loader.IsModified = modified;

                buildInfo.algControlEvents = GetControlMapping();
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Collects the non-null run-time control names from the surface's event mapping and hands
		/// them to the parameter panel.
		/// </summary>
		void GetListofActiveRTParams(object sender, EventArgs e)
		{
			//Get list of all active Run time parameters

			ArrayList ctrlParams = new ArrayList();

			List<AlgControlEventData> evdata = GetControlMapping();
			
			foreach (AlgControlEventData x in evdata)
			{
				if(x._rtControlName != null)
					ctrlParams.Add(x._rtControlName);			
			}

			//send the run being mapped to the param tab
			if(paramCtl1 != null)
				paramCtl1.GetActiveRTParams(ctrlParams);
		}

		/// <summary>
		/// Store the code section mapping
		/// </summary>
		private void SaveSectionInfo(XmlTextWriter f)
		{
			// Nothing is written for a null or empty map. Otherwise the count comes first, then
			// one name/position pair per entry in Hashtable order, e.g. {a:0, b:1} gives 2, a, 0,
			// b, 1; OpenSectionInfo relies on this exact sequence.
			if(hCodeSectionMapping != null && hCodeSectionMapping.Count > 0)
			{
                //Start CodeSectionInfo
				f.WriteStartElement("CodeSectionInfo");
				f.WriteElementString("FunctionsCount", hCodeSectionMapping.Count.ToString());
				foreach (string s in hCodeSectionMapping.Keys)
				{
					f.WriteElementString("FunctionName", s);
					f.WriteElementString("SectionPosition", hCodeSectionMapping[s].ToString()); 
				}
                    
                //End CodeSectionInfo 
				f.WriteEndElement();
			}
		}

		/// <summary>
		/// Restore the code section mapping
		/// </summary>
		private void OpenSectionInfo(XmlTextReader textReader)
		{
			
			// Expects the reader on the CodeSectionInfo start tag; Read moves to the first child
			// and each ReadElementString consumes one element. A bad number or duplicate name
			// throws, which the caller's catch ends silently.
			if(textReader.Name == "CodeSectionInfo")
			{
                //Start CodeSectionInfo
				textReader.Read();
				// The loaded map replaces the current one rather than merging into it.
				hCodeSectionMapping = new Hashtable();
				int count = Int32.Parse(textReader.ReadElementString("FunctionsCount"));
				for (int i = 0; i < count; i++)
				{
					string s = textReader.ReadElementString("FunctionName");
					int pos = Int32.Parse(textReader.ReadElementString("SectionPosition"));
					hCodeSectionMapping.Add(s, pos);
				}
			}
		}
		
		public void Save(bool saveas)
		{
			// if not currently open save as.
			if(string.IsNullOrEmpty(currentdir))
			{
				SaveAs();
				return; 
			}

			// Overwrites the file named by currentdir.
			XmlTextWriter textWriter = new XmlTextWriter(currentdir, null);
			textWriter.Formatting = Formatting.Indented;

			textWriter.WriteStartDocument(false);
            
            //Start of Project
			textWriter.WriteStartElement("STUdioDocument");

			dlbCtrl1.Save(textWriter, saveas);

			cellBuilderDlg1.Save(textWriter);

			// The loader's configuration is inserted with WriteRaw, so it goes in unescaped and
			// must already be well-formed XML; LoadData reads it back with ReadInnerXml.
			string configuration = ((BasicHostLoader)((IDesignSurfaceExt)surface).Loader).Save();
			textWriter.WriteStartElement("Configuration");
			textWriter.WriteRaw(configuration);
			textWriter.WriteEndElement();

			// Configuration is written before Assignments, so on load LoadGUI builds the surface
			// before LoadAssignments applies assignments to it.
			surface.SaveAssignments(textWriter);

            paramCtl1.Save(textWriter);

			SaveSectionInfo(textWriter);

			textWriter.WriteEndElement();
			
            //end of Project
			textWriter.WriteEndDocument();
			
            
			textWriter.Close();

			GiveNameToProject(currentdir);
			saved = true;

			this.Text = "Analog IfX - " + Path.GetFileName(currentdir);
		}

		public bool SaveAs()
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.AddExtension = true;
			dlg.Filter = "STUdio files (*.stu)|*.stu";

			if(dlg.ShowDialog() == DialogResult.OK)
			{
				// Moves the process's current directory to the project folder before saving.
				System.IO.Directory.SetCurrentDirectory(Path.GetDirectoryName(dlg.FileName));
				currentdir = dlg.FileName;
				Save(true);
				return true;
			}
			else
			{
				return false;
			}
		}

		public void Open()
		{
			// The AND can only turn saved from true to false, never back.
			saved &= !IsModified();

			if(!saved)
			{
				// SavePrompt returns true for Cancel or a save that did not complete, which aborts
				// the open; Yes saves first and No continues without saving.
				if(SavePrompt())
				{
					return;
				}
			}

			OpenFileDialog dlg = new OpenFileDialog();
			dlg.AddExtension = true;
			dlg.Filter = "STUdio files (*.stu)|*.stu";

			if(dlg.ShowDialog() == DialogResult.OK)
			{
				System.IO.Directory.SetCurrentDirectory(Path.GetDirectoryName(dlg.FileName));

				LoadData(dlg.FileName, true);

				if(currentdir == dlg.FileName)
					this.Text = "Analog IfX - " + Path.GetFileName(dlg.FileName);

				saved = true;
			}
		}

		/// <summary>
		/// A filename with no directory part, e.g. "proj.stu", yields an empty directory that does
		/// not exist, so it is tried as current directory + "\proj.stu"; if a directory part
		/// exists, the file must be there or an exception is thrown.
		/// </summary>
		public void Open(String filename, bool dispmsg)
		{
			String current = System.IO.Directory.GetCurrentDirectory();
			if(System.IO.Directory.Exists(Path.GetDirectoryName(filename)))
			{
				if(System.IO.File.Exists(filename))
				{
					LoadData(filename, dispmsg);
				}
				else
				{
					throw new Exception("Project file does not exist!");
				}
			}
			else if(System.IO.File.Exists(current + "\\" + filename))
			{
				LoadData(current + "\\" + filename, dispmsg);
			}
			else 
			{
				throw new Exception("Project file does not exist!");
			}

			// Marks the project saved once loading returns, whatever LoadData did.
			saved = true;		
        }

		public void LoadData(String filename, bool dispmsg)
		{
			string configString = "";
			// A missing file is ignored without a message.
			if (File.Exists(filename))
			{
				try
				{
					System.IO.Directory.SetCurrentDirectory(System.IO.Directory.GetParent(filename).FullName);
				}
				catch
				{
				}

				// Later saves write back to the file just opened.
				currentdir = filename;
				GiveNameToProject(filename);

				XmlTextReader textReader = new XmlTextReader(filename);

				try
				{
					// Each recognised element is handed to its owner; ReadInnerXml consumes the
					// whole Configuration element, so reading continues after it.
					while (textReader.Read())
					{
						textReader.MoveToElement();
					
						if ((textReader.Name == "CellInfo") && (textReader.NodeType == XmlNodeType.Element))
						{
							cellBuilderDlg1.LoadData(textReader);
						}
						else if ((textReader.Name == "Configuration") && (textReader.NodeType == XmlNodeType.Element))
						{
							configString = textReader.ReadInnerXml();
							LoadGUI(configString);
						}
						else if ((textReader.Name == "ParameterData") && (textReader.NodeType == XmlNodeType.Element))
						{
							paramCtl1.LoadData(textReader);
						}
						else if ((textReader.Name == "ADIBRIDGE") && (textReader.NodeType == XmlNodeType.Element))
						{
							// When the library fails to load, the reader is closed and loading
							// stops before control parameters are applied and before the caption
							// changes.
							if (dlbCtrl1.LoadData(textReader, dispmsg) == false)
							{
								textReader.Close();
								return;
							}
						}
						else if ((textReader.Name == "AssignmentList") && (textReader.NodeType == XmlNodeType.Element))
						{
							LoadAssignments(textReader);
						}
						else if ((textReader.Name == "CodeSectionInfo") && (textReader.NodeType == XmlNodeType.Element))
						{
							OpenSectionInfo(textReader);
						}

					}
	
					if(paramCtl1 != null)
					{
						// Pushes the loaded run-time parameters to the new surface, with an empty
						// buffer list.
						SetControlParameters(paramCtl1.ActiveRunTimeParams, new List<string>());
					}

				}
				catch(Exception ex)
				{
					// A project that fails to load leaves a new, empty one, as NewProject makes.
					textReader.Close();
					ClearAllWindowsAndSettings();
					if(dispmsg)
						SigmaMessageBox.Show(Path.GetFileName(filename) + "  could not be loaded: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				textReader.Close();

				this.Text = "Analog IfX - " + Path.GetFileName(filename);
			}
		}

		/// <summary>
		/// Keeps the text after the last backslash, e.g. C:\work\eq.stu gives eq.stu; a path
		/// without a backslash leaves guiName unchanged.
		/// </summary>
		public void GiveNameToProject(String directory)
		{
			int pos = directory.LastIndexOf(@"\");
			if(pos >= 0)
				guiName = directory.Substring(pos + 1);
		}

		private void SharcDesignerMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			saved &= !IsModified();
			
			// Cancel in the prompt, or a save that did not complete, keeps the form open; No closes
			// without saving.
			if(!saved && dispwarmsg)
			{
				if(SavePrompt())
				{
					e.Cancel = true;
					return;
				}
			}
		}

		private bool SavePrompt()
		{
			bool rval = false;
			// Returns true when the user picks Cancel, or Yes and the save does not complete.
			DialogResult dlgResult = SigmaMessageBox.Show("Save Project?", "Error",MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
			if(dlgResult == DialogResult.Yes)
			{	
				Cursor.Current = Cursors.WaitCursor;
				Save(false);
				Cursor.Current = Cursors.Default;
				if(!saved)
					rval = true;
			}
			else if(dlgResult == DialogResult.Cancel)
			{
				rval = true;
			}

			return rval;
		}
	
		private void ChangesMade(object sender, EventArgs e)
		{
			saved = false;
		}

		private void NewProject()
		{
			saved &= !IsModified();

			if(!saved)
			{
				if(SavePrompt())
				{
					return;
				}
			}
			
			ClearAllWindowsAndSettings();
			saved = true;
		}

		/// <summary>
		/// Leaves a new, empty project: no path, cleared panels and one new design tab.
		/// </summary>
		private void ClearAllWindowsAndSettings()
		{
			// An empty path makes the next Save go through SaveAs.
			currentdir = string.Empty;

			dlbCtrl1.ClearAll();

			paramCtl1.ClearAll();

			cellBuilderDlg1.ClearAll();

			AddTabForNewHost("Design", null);

			// The loop exits after one pass, so only the first visible tab's page is removed; with
			// the old surface's tab ahead of the newly added one, only the new design tab remains.
			foreach(UltraTab tab in designerTab.VisibleTabs)
			{
				designerTab.Controls.Remove(tab.TabPage);
				break;
			}

			this.Text = "Analog IfX";
		}

		/// <summary>
		/// Builds a design surface with a 150x150 white UserControl root, hosts its view in a new
		/// tab page and makes it current. A null loader gives a blank form; otherwise the loader
		/// restores a saved one.
		/// </summary>
		private DesignSurfaceExt AddTabForNewHost(string tabText, BasicHostLoader loader)
		{
			surface = new DesignSurfaceExt();
			surface.UseSnapLines();

			// Surface Host Service
			surface.AddService( typeof(System.Drawing.Design.IToolboxService), toolbox1);
			surface.AddService( typeof(System.Windows.Forms.PropertyGrid), propertyGrid1);

			// Adding service for Event Binding
			System.ComponentModel.Design.IServiceContainer container = surface.GetService(typeof(IDesignerHost)) as IServiceContainer;						// Surface container
			// The event binding service uses the host's service container, which lets the property
			// grid's Events tab bind handlers.
			surface.AddService(typeof(System.ComponentModel.Design.IEventBindingService), new EventBindingServiceImp(container));	// Adding op service for surface

			UserControl UC = (UserControl)surface.CreateRootComponent(typeof(System.Windows.Forms.UserControl), new Size(150, 150), loader);
			if (UC == null)
			{
				// The surface field has already been replaced when this returns null.
				return null;
			}

			UC.BackColor = Color.White;

			propertyGrid1.ToolbarVisible = true;
			propertyGrid1.HelpVisible = true;
			propertyGrid1.Site = UC.Site;
			
			Control ctl = surface.GetView();

			// The toolbox drops new controls into this surface's designer host.
			toolbox1.DesignerHost = surface.GetIDesignerHost();

			UltraTabPageControl tabPage = new UltraTabPageControl();
			ctl.Parent = tabPage;
			ctl.Dock = DockStyle.Fill;

			ctl.BackColor = SystemColors.Control;

			designerTab.Controls.Add(tabPage);

			tabPage.Tab.Text = tabText;

			surface.GetUndoEngineExt().Enabled = true;

			_selectionService = (ISelectionService)surface.GetIDesignerHost().GetService(typeof(ISelectionService));
			if (_selectionService != null)
			{
				_selectionService.SelectionChanged += new EventHandler(OnSelectionChanged);
			}

			return surface;
		}




		/// <summary>
		/// Mirrors the surface selection in the property grid: no selection clears it, otherwise it
		/// shows the primary selection.
		/// </summary>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			if (_selectionService == null) return;
			IDesignSurfaceExt selectedSurface = surface;
			if (selectedSurface != null)
			{
				ISelectionService ss = null;
				ss = selectedSurface.GetIDesignerHost().GetService(typeof(ISelectionService)) as ISelectionService;

				// Clear selections
				if (ss.SelectionCount == 0)
				{
					propertyGrid1.SelectedObject = null;
					return;
				}
				propertyGrid1.SelectedObject = ss.PrimarySelection;

				IServiceProvider designLoader = null;
				if (ss.PrimarySelection is System.ComponentModel.Component)
				{
					designLoader = (ss.PrimarySelection as System.ComponentModel.Component).Site;
				}

				// Site is reset first so a selection that is not a Component does not keep the
				// previous component's site.
				propertyGrid1.Site = null;

				if (designLoader != null)
				{
					propertyGrid1.Site = (ISite)designLoader;
					// With the component's site set, the Events tab can list and bind that
					// component's events.
					propertyGrid1.PropertyTabs.AddTabType(typeof(System.Windows.Forms.Design.EventsTab));
				}
			}
		}

		/// <summary>
		/// Throws if the surface or its loader is missing; GUIBuilderGetData catches that and
		/// returns false.
		/// </summary>
		public System.CodeDom.CodeCompileUnit GetCodeCompileUnit()
		{
			return ((BasicHostLoader)((IDesignSurfaceExt)surface).Loader).GetCodeCompileUnit();
		}

		/// <summary>
		/// Forwards a command key to the surface; exceptions are ignored, so an unsupported command
		/// or missing surface does nothing.
		/// </summary>
		public void PerformAction(string text)
		{
			try
			{
                ((IDesignSurfaceExt)surface).DoAction(text);
			}
			catch
			{
			}
			
		}

		/// <summary>
		/// Falls back to the loader's control name when reading RootControlName from the surface
		/// throws.
		/// </summary>
		public string GetControlName()
		{
			try
			{
				return ((IDesignSurfaceExt)surface).RootControlName;
			}
			catch
			{
				
				return ((BasicHostLoader)((IDesignSurfaceExt)surface).Loader).GetControlName();
			}
		}

		/// <summary>
		/// Returns false when the surface cannot be queried, for example when none exists yet.
		/// </summary>
		public bool IsModified()
		{
			try
			{
				return ((IDesignSurfaceExt)surface).IsModified;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Return the control mapping data structure containing a list of run time methods and their corresponding events
		/// with references to those run time methods
		/// </summary>
		public List<AlgControlEventData> GetControlMapping()
		{
			// No exception handling here, so this throws when there is no surface.
			return ((IDesignSurfaceExt)surface).GetControlMapping();
		}

		/// <summary>
		/// Reads a list of real time parameters and real time buffers and sets both GUI and CellBuilder Builder
		/// accordingly with variable settings from real time parameters and buffer lists
		/// </summary>
		/// <param name="realTimeParamList"></param>
		/// <param name="realTimeBufferList"></param>
		public void SetControlParameters(List<string> realTimeParamList, List<string> realTimeBufferList)
		{
			// Exceptions are swallowed, so parameters are dropped silently when there is no
			// surface.
			try
			{
                ((IDesignSurfaceExt)surface).SetControlParameters(realTimeParamList, realTimeBufferList);
			}
			catch
			{}
		}

		public void LoadAssignments(XmlTextReader reader)
		{
			try
			{
				((IDesignSurfaceExt)surface).LoadAssignments(reader);
			}
			catch
			{}
		}

		/// <summary>
		/// LoadData passes the inner XML of the Configuration element here, not a path; it builds a
		/// new surface from it, then removes the first visible tab page as NewProject does.
		/// </summary>
		public void LoadGUI(string fileName)
		{
			BasicHostLoader loader = new BasicHostLoader(fileName);

			//closing current visible tab
			AddTabForNewHost("Design", loader);

			foreach(UltraTab tab in designerTab.VisibleTabs)
			{
				designerTab.Controls.Remove(tab.TabPage);
				break;
			}
		}

		/// <summary>
		/// When focus leaves the parameter panel, its active run-time parameters and buffers are
		/// pushed to the design surface.
		/// </summary>
		private void paramCtl1_Leave(object sender, EventArgs e)
		{
			if(paramCtl1 != null)
			{
				SetControlParameters(paramCtl1.ActiveRunTimeParams, paramCtl1.ActiveRunTimeBuffers);
			}
		}
	}
}
