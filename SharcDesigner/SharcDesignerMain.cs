/*
 * Hosts the main window of the wrapper-library designer: docked panes for module selection,
 * parameter binding, library settings, a property grid and a toolbox surround a tabbed design
 * surface. Toolbar clicks arrive as tool keys in ProcessShortcuts, which routes them either to
 * project commands (new, open, save, build, section mapping) or to the design surface. The panes
 * and the surface share state through fields. buildInfo is filled step by step by
 * GetGUIBuilderData and then handed to the DLL builder, while boolSaved tracks unsaved edits for
 * the save prompts. Projects are written as one XML document whose elements LoadData reads back by
 * name, and the three-argument constructor runs open and build without user interaction.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinDock;
using Analog.Logging;

namespace SharcDesigner {
    /// <summary>
    /// Main Form for the GUI Builder
    /// </summary>
    public class SharcDesignerMain : Form {
        private UltraToolbarsManager ultraToolbarsManager1;
        private UltraToolbarsDockArea _SharcDesignerMain_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _SharcDesignerMain_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _SharcDesignerMain_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _SharcDesignerMain_Toolbars_Dock_Area_Bottom;
        private UltraTabControl designerTab;
        private AutoHideControl _SharcDesignerMainAutoHideControl;
        private UltraDockManager ultraDockManager1;
        private UnpinnedTabArea _SharcDesignerMainUnpinnedTabAreaBottom;
        private UnpinnedTabArea _SharcDesignerMainUnpinnedTabAreaTop;
        private UnpinnedTabArea _SharcDesignerMainUnpinnedTabAreaRight;
        private UnpinnedTabArea _SharcDesignerMainUnpinnedTabAreaLeft;
        private DockableWindow dockableWindow2;
        private DockableWindow dockableWindow1;
        private DockableWindow dockableWindow3;
        private WindowDockingArea windowDockingArea4;
        private WindowDockingArea windowDockingArea7;
        private DockableWindow dockableWindow4;
        private WindowDockingArea windowDockingArea9;
        private WindowDockingArea windowDockingArea2;
        private DockableWindow dockableWindow5;
        private WindowDockingArea windowDockingArea5;
        private WindowDockingArea windowDockingArea1;
        private WindowDockingArea windowDockingArea3;
        private WindowDockingArea windowDockingArea8;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private PropertyGrid pgdProperties;
        private Panel pnlMainFillPanel;
        /// <summary>
        /// Module picker pane; its pin type arrays, section list and DLM flag drive pin counts,
        /// section mapping and the module part of buildInfo.
        /// </summary>
        private DlbCtrl frmModuleSelection;
        /// <summary>
        /// Library settings pane; it fills the labelling scheme and growth data in buildInfo that
        /// UpdatePropertyClass and FillInputOutputPinDetails read.
        /// </summary>
        private CellBuilderDlg frmModuleProperties;
        /// <summary>
        /// Parameter binding pane; it supplies the active run-time parameters and buffers that are
        /// pushed to the design surface.
        /// </summary>
        private ParamCtl frmParamCtrl;
        private Toolbox toolbox1;
        /// <summary>
        /// Section mapping dialog, kept for the form's lifetime so the mapping survives between
        /// openings and can be saved and loaded with the project.
        /// </summary>
        private SectionMapDlg dlg;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Build description collected from every pane by the Get*AssemblyInfo methods and passed
        /// as a whole to DLLBuilder; each build overwrites its fields rather than starting from a
        /// new instance.
        /// </summary>
        private DLLBuilderInfo buildInfo = new DLLBuilderInfo();
        /// <summary>
        /// Object shown in the property grid for the module; it is rebuilt from cellProp on every
        /// UpdateModuleProperty, so pin labels are read from here when saving and building.
        /// </summary>
        private CellProperties oSelectedModule = new CellProperties();
        /// <summary>
        /// Working copy refilled by UpdatePropertyClass from the module selection and the pin label
        /// lists before it is turned into oSelectedModule.
        /// </summary>
        private CellProperties cellProp = new CellProperties();
        /// <summary>
        /// False once any pane reports a change; PromptForSave and Open also fold in the design
        /// surface's own modified state before deciding whether to ask.
        /// </summary>
        private bool boolSaved = true;
        /// <summary>
        /// When false, as in the non-interactive constructor with dispmsg false, PromptForSave
        /// never shows the save question.
        /// </summary>
        private bool boolDisplayWarning = true;
        /// <summary>
        /// Pin labels read from a project file; they are reset to empty lists whenever another
        /// module is selected, and are consumed by UpdatePropertyClass.
        /// </summary>
        private System.Collections.ArrayList PinLabel;
        private System.Collections.ArrayList PinLabelIn;
        private System.Collections.ArrayList PinLabelOut;
        /// <summary>
        /// Set only by FindDLLNameandPath, just before CreateDLL uses them.
        /// </summary>
        private string __DLL_Name;
        private string __DLL_Path;
        /// <summary>
        /// Path handed to the module pane as the DLM path during each build; it stays empty unless
        /// the one-argument constructor sets it.
        /// </summary>
        private string __LibDyn_Path = String.Empty;
        /// <summary>
        /// Holds the full path of the project file, not a folder; empty means the project has never
        /// been saved, which makes Save fall back to SaveAs.
        /// </summary>
        private string currentdir = "";
        private string guiName = "Untitled";
        /// <summary>
        /// Design surface of the visible tab; AddTabForNewHost replaces it, so every surface helper
        /// below always works on the newest one.
        /// </summary>
        private DesignSurfaceExt surface;
        /// <summary>
        /// Selection service of the current surface, subscribed in AddTabForNewHost;
        /// ClearControlSelection and DesignerControlSelectionChanged do nothing while it is null.
        /// </summary>
        private ISelectionService _selectionService;
        /// <summary>
        /// Interactive start with an empty, untitled design surface and save warnings enabled.
        /// </summary>
        public SharcDesignerMain() {
            InitializeComponent();

            boolDisplayWarning = true;
            AddTabForNewHost("Untitled", null);
        }
        /// <summary>
        /// Interactive start that also keeps a DLM path for later builds; it is stored before
        /// InitializeComponent so it is in place before any build.
        /// </summary>
        public SharcDesignerMain(string sDLLPath) {
            __LibDyn_Path = sDLLPath;
            InitializeComponent();

            boolDisplayWarning = true;
            AddTabForNewHost("Untitled", null);
        }
        /// <summary>
        /// Non-interactive build: loads the input project and builds straight to the output file
        /// without a file dialog. Open throws when the input cannot be found, so construction fails
        /// in that case.
        /// </summary>
        public SharcDesignerMain(string input, string output, bool dispmsg) {
            InitializeComponent();

            boolDisplayWarning = dispmsg;
            AddTabForNewHost("Untitled", null);
            // The project must be loaded before the build, because GenerateAssembly reads
            // everything from the panes.
            Open(input, dispmsg);
            GenerateAssembly(true, output, dispmsg);
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Builds the toolbar, menus and dock layout. The tool keys given here ("Save",
        /// "RALDAREN_Visa_Code", "Align Top" and so on) are the strings ProcessShortcuts switches on, so
        /// a renamed key also needs its case changed there. Menu entries and the standard toolbar
        /// reuse the keys of the root tools, which carry the captions, images and shortcuts such as
        /// F7 for the build and Ctrl+S for save.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharcDesignerMain));
            Infragistics.Win.UltraWinToolbars.UltraToolbar mainMenuToolbar = new Infragistics.Win.UltraWinToolbars.UltraToolbar("FileMenu");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupFileInstance = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("&File");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupEditInstance = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("E&dit");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupToolsInstance = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Tools");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupViewInstance = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("&View");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupHelpInstance = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("He&lp");
            Infragistics.Win.UltraWinToolbars.UltraToolbar StandardToolbar = new Infragistics.Win.UltraWinToolbars.UltraToolbar("StandardToolbar");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolbarNew = new Infragistics.Win.UltraWinToolbars.ButtonTool("&New");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolbarOpen = new Infragistics.Win.UltraWinToolbars.ButtonTool("Open");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolbarSave = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolbarUndo = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolbarRedo = new Infragistics.Win.UltraWinToolbars.ButtonTool("Redo");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolbarCut = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolbarCopy = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolbarPaste = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolbarBuild = new Infragistics.Win.UltraWinToolbars.ButtonTool("RALDAREN_Visa_Code");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool FileMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("&File");
            Infragistics.Win.UltraWinToolbars.ButtonTool fileNew = new Infragistics.Win.UltraWinToolbars.ButtonTool("&New");
            Infragistics.Win.UltraWinToolbars.ButtonTool fileOpen = new Infragistics.Win.UltraWinToolbars.ButtonTool("Open");
            Infragistics.Win.UltraWinToolbars.ButtonTool fileSave = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
            Infragistics.Win.UltraWinToolbars.ButtonTool fileSaveAs = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save As...");
            Infragistics.Win.UltraWinToolbars.ButtonTool fileExit = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
            Infragistics.Win.UltraWinToolbars.ButtonTool ExitTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
            Infragistics.Win.UltraWinToolbars.ButtonTool ProjectSettingsTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("ProjectSettings");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool ToolsMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Tools");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolsBuild = new Infragistics.Win.UltraWinToolbars.ButtonTool("RALDAREN_Visa_Code");
            Infragistics.Win.UltraWinToolbars.ButtonTool BuildTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("RALDAREN_Visa_Code");
            Infragistics.Win.Appearance appearance42 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool SaveTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
            Infragistics.Win.Appearance appearance43 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool SaveAsTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save As...");
            Infragistics.Win.Appearance appearance44 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool LoadLayoutTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Load Layout...");
            Infragistics.Win.UltraWinToolbars.ButtonTool OpenTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Open");
            Infragistics.Win.Appearance appearance45 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool LayoutTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Layout");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool EditMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("E&dit");
            Infragistics.Win.UltraWinToolbars.ButtonTool editUndo = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
            Infragistics.Win.UltraWinToolbars.ButtonTool editRedo = new Infragistics.Win.UltraWinToolbars.ButtonTool("Redo");
            Infragistics.Win.UltraWinToolbars.ButtonTool editCut = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.UltraWinToolbars.ButtonTool editCopy = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.UltraWinToolbars.ButtonTool editPaste = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.UltraWinToolbars.ButtonTool editDelete = new Infragistics.Win.UltraWinToolbars.ButtonTool("Delete");
            Infragistics.Win.UltraWinToolbars.ButtonTool editSelectAll = new Infragistics.Win.UltraWinToolbars.ButtonTool("Select All");
            Infragistics.Win.UltraWinToolbars.ButtonTool UndoTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Undo");
            Infragistics.Win.Appearance appearance46 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool RedoTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Redo");
            Infragistics.Win.Appearance appearance47 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool CutTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Cut");
            Infragistics.Win.Appearance appearance48 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool CopyTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Copy");
            Infragistics.Win.Appearance appearance49 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool PasteTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Paste");
            Infragistics.Win.Appearance appearance50 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool DeleteTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Delete");
            Infragistics.Win.UltraWinToolbars.ButtonTool SelectAllTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Select All");
            Infragistics.Win.UltraWinToolbars.ButtonTool BuildLogTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Dsp Build-Log");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool ViewMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("&View");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool viewAlign = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Align");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool viewCenter = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Center");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool viewMakeSame = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Make Same");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool viewToolbars = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("&Toolbars");
            Infragistics.Win.UltraWinToolbars.ButtonTool viewTabOrder = new Infragistics.Win.UltraWinToolbars.ButtonTool("SetTabOrder");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool AlignMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Align");
            Infragistics.Win.UltraWinToolbars.ButtonTool alignTop = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align Top");
            Infragistics.Win.UltraWinToolbars.ButtonTool alignBottom = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align Bottom");
            Infragistics.Win.UltraWinToolbars.ButtonTool alignLeft = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align Left");
            Infragistics.Win.UltraWinToolbars.ButtonTool alignRight = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align Right");
            Infragistics.Win.UltraWinToolbars.ButtonTool alignHorizontally = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align Horizontally");
            Infragistics.Win.UltraWinToolbars.ButtonTool alignVertically = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align Vertically");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool MakeSameMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Make Same");
            Infragistics.Win.UltraWinToolbars.ButtonTool makeSameHeight = new Infragistics.Win.UltraWinToolbars.ButtonTool("Make Same Height");
            Infragistics.Win.UltraWinToolbars.ButtonTool makeSameSize = new Infragistics.Win.UltraWinToolbars.ButtonTool("Make Same Size");
            Infragistics.Win.UltraWinToolbars.ButtonTool makeSameWidth = new Infragistics.Win.UltraWinToolbars.ButtonTool("Make Same Width");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool CenterMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Center");
            Infragistics.Win.UltraWinToolbars.ButtonTool centerHorizontally = new Infragistics.Win.UltraWinToolbars.ButtonTool("Center Horizontally");
            Infragistics.Win.UltraWinToolbars.ButtonTool centerVertically = new Infragistics.Win.UltraWinToolbars.ButtonTool("Center Vertically");
            Infragistics.Win.UltraWinToolbars.ButtonTool AlignTopTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align Top");
            Infragistics.Win.UltraWinToolbars.ButtonTool AlignBottomTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align Bottom");
            Infragistics.Win.UltraWinToolbars.ButtonTool AlignLeftTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align Left");
            Infragistics.Win.UltraWinToolbars.ButtonTool AlignRightTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align Right");
            Infragistics.Win.UltraWinToolbars.ButtonTool AlignHorizontallyTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align Horizontally");
            Infragistics.Win.UltraWinToolbars.ButtonTool AlignVerticallyTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Align Vertically");
            Infragistics.Win.UltraWinToolbars.ButtonTool MakeSameHeightTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Make Same Height");
            Infragistics.Win.UltraWinToolbars.ButtonTool MakeSameSizeTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Make Same Size");
            Infragistics.Win.UltraWinToolbars.ButtonTool MakeSameWidthTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Make Same Width");
            Infragistics.Win.UltraWinToolbars.ButtonTool CenterHorizontallyTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Center Horizontally");
            Infragistics.Win.UltraWinToolbars.ButtonTool CenterVerticallyTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Center Vertically");
            Infragistics.Win.UltraWinToolbars.ButtonTool TabOrderTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("SetTabOrder");
            Infragistics.Win.UltraWinToolbars.ButtonTool NewTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("&New");
            Infragistics.Win.Appearance appearance51 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool ToolbarsMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("&Toolbars");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolbarsStandard = new Infragistics.Win.UltraWinToolbars.ButtonTool("StandardToolbar");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolbarsAlign = new Infragistics.Win.UltraWinToolbars.ButtonTool("AlignToolbar");
            Infragistics.Win.UltraWinToolbars.ButtonTool StandardToolbarTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("StandardToolbar");
            Infragistics.Win.UltraWinToolbars.ButtonTool ToolboxToolbarTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolboxToolbar");
            Infragistics.Win.UltraWinToolbars.ButtonTool AlignToolbarTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("AlignToolbar");
            Infragistics.Win.UltraWinToolbars.ButtonTool FoldersToolbarTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("foldersToolbar");
            Infragistics.Win.UltraWinToolbars.ButtonTool SectionMappingTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonSectionMapping");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool HelpMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("He&lp");
            Infragistics.Win.UltraWinToolbars.ButtonTool helpAbout = new Infragistics.Win.UltraWinToolbars.ButtonTool("&About");
            Infragistics.Win.UltraWinToolbars.ButtonTool AboutTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("&About");
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("3b1f6c2e-8d4a-4f7e-9a21-5c0e7d3b9f41"));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane2 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedBottom, new System.Guid("95a899a5-27f3-40e1-bc5f-b782e3020e03"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("a7d2e913-46bc-4e58-b0f3-1c9e28d7a605"), new System.Guid("3b1f6c2e-8d4a-4f7e-9a21-5c0e7d3b9f41"), 0, new System.Guid("95a899a5-27f3-40e1-bc5f-b782e3020e03"), 0);
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane2 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("5e8c0b47-d1f2-4a93-87e6-2b4f91c0d3a8"), new System.Guid("c94a17d3-6b5e-4f02-a8c1-7e3d05b2f916"), -1, new System.Guid("95a899a5-27f3-40e1-bc5f-b782e3020e03"), -1);
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane3 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("0f6b83e2-9c47-41d5-b2a8-e4d16c75903b"));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane4 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("fe431f05-eb91-426f-883f-14e5e2b72c04"));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane5 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedLeft, new System.Guid("5a0bd9cd-1d5b-42cf-9a8b-4c0ef4174539"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane3 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("8e21d4f7-3a6c-4b90-95e2-d07c1a84b36f"), new System.Guid("0f6b83e2-9c47-41d5-b2a8-e4d16c75903b"), 0, new System.Guid("5a0bd9cd-1d5b-42cf-9a8b-4c0ef4174539"), 0);
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane6 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.Floating, new System.Guid("992db885-cab9-4534-82d5-668616d3df0c"));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane7 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedRight, new System.Guid("ac525d05-9ec4-40ea-9d9c-0001c8c3e2ec"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane4 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("d3a95e08-71bf-4c2d-8f46-9b12e0c7a5d4"), new System.Guid("992db885-cab9-4534-82d5-668616d3df0c"), 0, new System.Guid("ac525d05-9ec4-40ea-9d9c-0001c8c3e2ec"), 0);
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane8 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedRight, new System.Guid("02591798-1ba4-4ebb-987d-a4ed36ca567d"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane5 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("62c7f0b9-e8a3-4d51-a6b7-34f8c19e2d05"), new System.Guid("fe431f05-eb91-426f-883f-14e5e2b72c04"), 1, new System.Guid("02591798-1ba4-4ebb-987d-a4ed36ca567d"), 1);
            this.frmParamCtrl = new ParamCtl();
            this.frmModuleProperties = new CellBuilderDlg();
            this.frmModuleSelection = new DlbCtrl();
            this.pgdProperties = new System.Windows.Forms.PropertyGrid();
            this.toolbox1 = new Toolbox();
            this.dlg = new SectionMapDlg();
            this.pnlMainFillPanel = new System.Windows.Forms.Panel();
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
            this.pnlMainFillPanel.SuspendLayout();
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
            // frmParamCtrl
            // 
            this.frmParamCtrl.Location = new System.Drawing.Point(0, 26);
            this.frmParamCtrl.MemSize = ((System.Collections.ArrayList)(resources.GetObject("frmParamCtrl.MemSize")));
            this.frmParamCtrl.Name = "frmParamCtrl";
            this.frmParamCtrl.Size = new System.Drawing.Size(577, 326);
            this.frmParamCtrl.TabIndex = 0;
            this.frmParamCtrl.Tables = ((System.Collections.ArrayList)(resources.GetObject("frmParamCtrl.Tables")));
            this.frmParamCtrl.ChangesMade += new System.EventHandler(this.Project_Unsaved_Changes);
            this.frmParamCtrl.Leave += new System.EventHandler(this.DesignerSurface_Update_RTParams);
            this.frmParamCtrl.UpdateActiveRTParamList+=new EventHandler(ActiveRTParams_List_Requested);
            // 
            // frmModuleProperties
            // 
            this.frmModuleProperties.Location = new System.Drawing.Point(0, 26);
            this.frmModuleProperties.Name = "frmModuleProperties";
            this.frmModuleProperties.Size = new System.Drawing.Size(510, 326);
            this.frmModuleProperties.TabIndex = 0;
            this.frmModuleProperties.LabelingSchemeChanged += new System.EventHandler(this.SettingsWindow_LebellingSchemeChanged);
            this.frmModuleProperties.ChangesMade += new System.EventHandler(this.Project_Unsaved_Changes);
            // 
            // frmModuleSelection
            // 
            this.frmModuleSelection.Location = new System.Drawing.Point(0, 26);
            this.frmModuleSelection.Name = "frmModuleSelection";
            this.frmModuleSelection.Size = new System.Drawing.Size(248, 285);
            this.frmModuleSelection.TabIndex = 0;
            this.frmModuleSelection.ShowModuleProperty += new System.EventHandler(this.PropertyGrid_Show_ModuleProperty);
            this.frmModuleSelection.SelectMethodChanged += new System.EventHandler(this.ExternalModule_Selection_Changed);
            // 
            // pgdProperties
            // 
            this.pgdProperties.Location = new System.Drawing.Point(0, 26);
            this.pgdProperties.Name = "pgdProperties";
            this.pgdProperties.Size = new System.Drawing.Size(248, 285);
            this.pgdProperties.TabIndex = 1;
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
            // dlg
            // 
            this.dlg.ClientSize = new System.Drawing.Size(669, 435);
            this.dlg.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.dlg.Location = new System.Drawing.Point(88, 116);
            this.dlg.MaximizeBox = false;
            this.dlg.Name = "dlg";
            this.dlg.Text = "Section Mapping";
            this.dlg.Visible = false;
            // 
            // pnlMainFillPanel
            // 
            this.pnlMainFillPanel.Controls.Add(this.designerTab);
            this.pnlMainFillPanel.Cursor = System.Windows.Forms.Cursors.Default;
            this.pnlMainFillPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMainFillPanel.Location = new System.Drawing.Point(253, 48);
            this.pnlMainFillPanel.Name = "pnlMainFillPanel";
            this.pnlMainFillPanel.Size = new System.Drawing.Size(408, 311);
            this.pnlMainFillPanel.TabIndex = 0;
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
            mainMenuToolbar.DockedColumn = 0;
            mainMenuToolbar.DockedRow = 0;
            mainMenuToolbar.FloatingSize = new System.Drawing.Size(102, 40);
            mainMenuToolbar.IsMainMenuBar = true;
            mainMenuToolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupFileInstance,
            popupEditInstance,
            popupToolsInstance,
            popupViewInstance,
            popupHelpInstance});
            mainMenuToolbar.Text = "Main Menu";
            StandardToolbar.DockedColumn = 0;
            StandardToolbar.DockedRow = 1;
            toolbarUndo.InstanceProps.IsFirstInGroup = true;
            toolbarCut.InstanceProps.IsFirstInGroup = true;
            toolbarBuild.InstanceProps.IsFirstInGroup = true;
            StandardToolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            toolbarNew,
            toolbarOpen,
            toolbarSave,
            toolbarUndo,
            toolbarRedo,
            toolbarCut,
            toolbarCopy,
            toolbarPaste,
            toolbarBuild});
            StandardToolbar.Text = "StandardToolbar";
            this.ultraToolbarsManager1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            mainMenuToolbar,
            StandardToolbar});
            // File menu
            FileMenu.SharedPropsInternal.Caption = "&File";
            fileNew.InstanceProps.IsFirstInGroup = true;
            fileSave.InstanceProps.IsFirstInGroup = true;
            fileExit.InstanceProps.IsFirstInGroup = true;
            FileMenu.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            fileNew,
            fileOpen,
            fileSave,
            fileSaveAs,
            fileExit});
            ExitTool.SharedPropsInternal.Caption = "Exit";
            ProjectSettingsTool.SharedPropsInternal.Caption = "ProjectSettings";
            // Tools menu
            ToolsMenu.SharedPropsInternal.Caption = "Tools";
            ToolsMenu.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            toolsBuild, new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonSectionMapping")});
            appearance42.Image = resources.GetObject("appearance42.Image");
            BuildTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance42;
            BuildTool.SharedPropsInternal.Caption = "Dsp Build";
            BuildTool.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.F7;
            appearance43.Image = resources.GetObject("appearance43.Image");
            SaveTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance43;
            SaveTool.SharedPropsInternal.Caption = "Save";
            SaveTool.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            SaveTool.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            appearance44.Image = resources.GetObject("appearance44.Image");
            SaveAsTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance44;
            SaveAsTool.SharedPropsInternal.Caption = "Save As...";
            SaveAsTool.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            SaveAsTool.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftS;
            LoadLayoutTool.SharedPropsInternal.Caption = "Load Layout...";
            appearance45.Image = resources.GetObject("appearance45.Image");
            OpenTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance45;
            OpenTool.SharedPropsInternal.Caption = "Open";
            OpenTool.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            OpenTool.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            LayoutTool.SharedPropsInternal.Caption = "Layout";
            // Edit menu
            EditMenu.SharedPropsInternal.Caption = "E&dit";
            editCut.InstanceProps.IsFirstInGroup = true;
            editSelectAll.InstanceProps.IsFirstInGroup = true;
            EditMenu.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            editUndo,
            editRedo,
            editCut,
            editCopy,
            editPaste,
            editDelete,
            editSelectAll});
            appearance46.Image = resources.GetObject("appearance46.Image");
            UndoTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance46;
            UndoTool.SharedPropsInternal.Caption = "Undo";
            UndoTool.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
            appearance47.Image = resources.GetObject("appearance47.Image");
            RedoTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance47;
            RedoTool.SharedPropsInternal.Caption = "Redo";
            RedoTool.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
            appearance48.Image = resources.GetObject("appearance48.Image");
            CutTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance48;
            CutTool.SharedPropsInternal.Caption = "Cut";
            CutTool.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
            appearance49.Image = resources.GetObject("appearance49.Image");
            CopyTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance49;
            CopyTool.SharedPropsInternal.Caption = "Copy";
            CopyTool.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            appearance50.Image = resources.GetObject("appearance50.Image");
            PasteTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance50;
            PasteTool.SharedPropsInternal.Caption = "Paste";
            PasteTool.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
            DeleteTool.SharedPropsInternal.Caption = "Delete";
            DeleteTool.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.Del;
            SelectAllTool.SharedPropsInternal.Caption = "Select All";
            SelectAllTool.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
            BuildLogTool.SharedPropsInternal.Caption = "Dsp Build-Log";
            // View menu
            ViewMenu.SharedPropsInternal.Caption = "&View";
            viewTabOrder.InstanceProps.IsFirstInGroup = true;
            ViewMenu.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            viewAlign,
            viewCenter,
            viewMakeSame,
            viewToolbars,
            viewTabOrder});
            AlignMenu.SharedPropsInternal.Caption = "Align";
            alignRight.InstanceProps.IsFirstInGroup = true;
            AlignMenu.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            alignTop,
            alignBottom,
            alignLeft,
            alignRight,
            alignHorizontally,
            alignVertically});
            MakeSameMenu.SharedPropsInternal.Caption = "Make Same";
            MakeSameMenu.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            makeSameHeight,
            makeSameSize,
            makeSameWidth});
            CenterMenu.SharedPropsInternal.Caption = "Center";
            CenterMenu.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            centerHorizontally,
            centerVertically});
            AlignTopTool.SharedPropsInternal.Caption = "Align Top";
            AlignBottomTool.SharedPropsInternal.Caption = "Align Bottom";
            AlignLeftTool.SharedPropsInternal.Caption = "Align Left";
            AlignRightTool.SharedPropsInternal.Caption = "Align Right";
            AlignHorizontallyTool.SharedPropsInternal.Caption = "Align Horizontally";
            AlignVerticallyTool.SharedPropsInternal.Caption = "Align Vertically";
            MakeSameHeightTool.SharedPropsInternal.Caption = "Make Same Height";
            MakeSameSizeTool.SharedPropsInternal.Caption = "Make Same Size";
            MakeSameWidthTool.SharedPropsInternal.Caption = "Make Same Width";
            CenterHorizontallyTool.SharedPropsInternal.Caption = "Center Horizontally";
            CenterVerticallyTool.SharedPropsInternal.Caption = "Center Vertically";
            TabOrderTool.SharedPropsInternal.Caption = "SetTabOrder";
            appearance51.Image = resources.GetObject("appearance51.Image");
            NewTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance51;
            NewTool.SharedPropsInternal.Caption = "&New";
            NewTool.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            // Toolbars menu
            ToolbarsMenu.SharedPropsInternal.Caption = "&Toolbars";
            ToolbarsMenu.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            toolbarsStandard,
            toolbarsAlign});
            StandardToolbarTool.SharedPropsInternal.Caption = "&Builder Toolbar";
            ToolboxToolbarTool.SharedPropsInternal.Caption = "&Toolbox Toolbar";
            AlignToolbarTool.SharedPropsInternal.Caption = "&Algorithm Toolbar";
            FoldersToolbarTool.SharedPropsInternal.Caption = "&Folders Toolbar";
            SectionMappingTool.SharedPropsInternal.Caption = "ButtonSectionMapping";
            // Help menu
            HelpMenu.SharedPropsInternal.Caption = "He&lp";
            HelpMenu.SharedPropsInternal.CustomizerCaption = "He&lp";
            HelpMenu.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            helpAbout});
            AboutTool.SharedPropsInternal.Caption = "&About";
            AboutTool.SharedPropsInternal.CustomizerCaption = "&About";
            this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            FileMenu,
            ExitTool,
            ProjectSettingsTool,
            ToolsMenu,
            BuildTool,
            SaveTool,
            SaveAsTool,
            LoadLayoutTool,
            OpenTool,
            LayoutTool,
            EditMenu,
            UndoTool,
            RedoTool,
            CutTool,
            CopyTool,
            PasteTool,
            DeleteTool,
            SelectAllTool,
            BuildLogTool,
            ViewMenu,
            AlignMenu,
            MakeSameMenu,
            CenterMenu,
            AlignTopTool,
            AlignBottomTool,
            AlignLeftTool,
            AlignRightTool,
            AlignHorizontallyTool,
            AlignVerticallyTool,
            MakeSameHeightTool,
            MakeSameSizeTool,
            MakeSameWidthTool,
            CenterHorizontallyTool,
            CenterVerticallyTool,
            TabOrderTool,
            NewTool,
            ToolbarsMenu,
            StandardToolbarTool,
            ToolboxToolbarTool,
            AlignToolbarTool,
            FoldersToolbarTool,
            SectionMappingTool,
            HelpMenu,
            AboutTool});
            this.ultraToolbarsManager1.BeforeShortcutKeyProcessed += new Infragistics.Win.UltraWinToolbars.BeforeShortcutKeyProcessedEventHandler(this.ShortcutKey_Before_Processed);
            this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.MainToolbar_Click);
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
            dockAreaPane1.DockedBefore = new System.Guid("95a899a5-27f3-40e1-bc5f-b782e3020e03");
            dockAreaPane1.FloatingLocation = new System.Drawing.Point(169, 558);
            dockAreaPane1.Size = new System.Drawing.Size(900, 95);
            dockAreaPane2.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.HorizontalSplit;
            dockAreaPane2.DockedBefore = new System.Guid("0f6b83e2-9c47-41d5-b2a8-e4d16c75903b");
            dockAreaPane2.FloatingLocation = new System.Drawing.Point(169, 558);
            dockableControlPane1.Control = this.frmParamCtrl;
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(116, 35, 753, 312);
            dockableControlPane1.Size = new System.Drawing.Size(106, 100);
            dockableControlPane1.Text = "Binding";
            dockableControlPane2.Control = this.frmModuleProperties;
            dockableControlPane2.OriginalControlBounds = new System.Drawing.Rectangle(376, 168, 362, 385);
            dockableControlPane2.Size = new System.Drawing.Size(94, 96);
            dockableControlPane2.Text = "Library Properties";
            dockAreaPane2.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1,
            dockableControlPane2});
            dockAreaPane2.Size = new System.Drawing.Size(1092, 352);
            dockAreaPane3.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
            dockAreaPane3.DockedBefore = new System.Guid("fe431f05-eb91-426f-883f-14e5e2b72c04");
            dockAreaPane3.FloatingLocation = new System.Drawing.Point(473, 204);
            dockAreaPane3.Size = new System.Drawing.Size(144, 580);
            dockAreaPane4.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
            dockAreaPane4.DockedBefore = new System.Guid("5a0bd9cd-1d5b-42cf-9a8b-4c0ef4174539");
            dockAreaPane4.FloatingLocation = new System.Drawing.Point(754, 152);
            dockAreaPane4.Size = new System.Drawing.Size(144, 580);
            dockAreaPane5.DockedBefore = new System.Guid("992db885-cab9-4534-82d5-668616d3df0c");
            dockAreaPane5.FloatingLocation = new System.Drawing.Point(473, 204);
            dockableControlPane3.Control = this.frmModuleSelection;
            dockableControlPane3.OriginalControlBounds = new System.Drawing.Rectangle(82, 68, 200, 274);
            dockableControlPane3.Size = new System.Drawing.Size(100, 100);
            dockableControlPane3.Text = "Library Selection";
            dockAreaPane5.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane3});
            dockAreaPane5.Size = new System.Drawing.Size(248, 311);
            dockAreaPane6.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.HorizontalSplit;
            dockAreaPane6.DockedBefore = new System.Guid("ac525d05-9ec4-40ea-9d9c-0001c8c3e2ec");
            dockAreaPane6.FloatingLocation = new System.Drawing.Point(844, 193);
            dockAreaPane6.Size = new System.Drawing.Size(95, 568);
            dockAreaPane7.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
            dockAreaPane7.DockedBefore = new System.Guid("02591798-1ba4-4ebb-987d-a4ed36ca567d");
            dockAreaPane7.FloatingLocation = new System.Drawing.Point(844, 193);
            dockableControlPane4.Control = this.pgdProperties;
            dockableControlPane4.OriginalControlBounds = new System.Drawing.Rectangle(949, 197, 130, 130);
            dockableControlPane4.Size = new System.Drawing.Size(100, 100);
            dockableControlPane4.Text = "Properties";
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
            this.dockableWindow1.Controls.Add(this.frmParamCtrl);
            this.dockableWindow1.Location = new System.Drawing.Point(0, 5);
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.Owner = this.ultraDockManager1;
            this.dockableWindow1.Size = new System.Drawing.Size(577, 352);
            this.dockableWindow1.TabIndex = 54;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Controls.Add(this.frmModuleProperties);
            this.dockableWindow2.Location = new System.Drawing.Point(582, 5);
            this.dockableWindow2.Name = "dockableWindow2";
            this.dockableWindow2.Owner = this.ultraDockManager1;
            this.dockableWindow2.Size = new System.Drawing.Size(510, 352);
            this.dockableWindow2.TabIndex = 55;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Controls.Add(this.frmModuleSelection);
            this.dockableWindow3.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow3.Name = "dockableWindow3";
            this.dockableWindow3.Owner = this.ultraDockManager1;
            this.dockableWindow3.Size = new System.Drawing.Size(248, 311);
            this.dockableWindow3.TabIndex = 56;
            // 
            // dockableWindow5
            // 
            this.dockableWindow5.Controls.Add(this.pgdProperties);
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
            this.Controls.Add(this.pnlMainFillPanel);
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
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "SharcDesignerMain";
            this.Text = "GUI Builder";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AlgorithmDesigner_Project_Closing);
            this.pnlMainFillPanel.ResumeLayout(false);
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

        /// <summary>
        /// Runs when another module is picked. Pin labels are reset first so UpdatePropertyClass
        /// does not reuse labels of the previous module, and the parameter table is refilled from
        /// the sender, which must be the module selection pane.
        /// </summary>
        private void ExternalModule_Selection_Changed(object sender, EventArgs e) {
            ClearAssignedPinLabel();
            LoadParameterTable(sender);
            ClearControlSelection();
            UpdateModuleProperty();

            // Don't update section map for DLMs
            if (!IsDynamicLoadableModule()) {
                // Clears and refills the section map so mappings of the previous module do not
                // carry over.
                FillDefaultSectionMap();
            }

            FlagUnsavedChanges();
        }

        /// <summary>
        /// Hides any designer selection so the property grid can show the module properties
        /// instead.
        /// </summary>
        private void PropertyGrid_Show_ModuleProperty(object sender, EventArgs e) {
            ClearControlSelection();
            DisplayModuleProperty();
        }

        private void ShortcutKey_Before_Processed(object sender, Infragistics.Win.UltraWinToolbars.BeforeShortcutKeyProcessedEventArgs e) {
            CancelKeyPressEvent(e);
        }

        private void MainToolbar_Click(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e) {
            ProcessShortcuts(e.Tool.Key);
        }

        /// <summary>
        /// Answers the parameter pane's request by sending back the names of run-time parameters
        /// already bound to controls on the surface.
        /// </summary>
        private void ActiveRTParams_List_Requested(object sender, EventArgs e) {
            ArrayList activeRTParams = GetActiveRTParams();
            if (activeRTParams != null) {
                SetActiveRTParames(activeRTParams);
            }
        }

        /// <summary>
        /// When focus leaves the parameter pane, its current parameters and buffers are pushed to
        /// the surface so controls can be bound to them.
        /// </summary>
        private void DesignerSurface_Update_RTParams(object sender, EventArgs e) {
            UpdateRTParamList();
        }

        private void Project_Unsaved_Changes(object sender, EventArgs e) {
            FlagUnsavedChanges();
        }

        /// <summary>
        /// PromptForSave returns true when the user chose Cancel or the save did not complete, which
        /// keeps the window open.
        /// </summary>
        private void AlgorithmDesigner_Project_Closing(object sender, FormClosingEventArgs e) {
            if (PromptForSave()) {
                e.Cancel = true;
            }
        }

        private void DesignerSurface_Selection_Changed(object sender, EventArgs e) {
            DesignerControlSelectionChanged();
        }

        #endregion

        private void SettingsWindow_LebellingSchemeChanged(object sender, EventArgs e) {
            UpdateModuleProperty();
        }

        /// <summary>
        /// Starts over only when the user did not cancel the save question; otherwise the current
        /// project stays untouched.
        /// </summary>
        private void OpenNewProject() {
            
            if (PromptForSave()) {
                return;
            }
            ClearAllWindowsAndSettings();
        }

        /// <summary>
        /// Resets every pane, replaces the design tab and forgets the project file path, so the
        /// next Save asks for a name.
        /// </summary>
        private void ClearAllWindowsAndSettings() {
            ClearModuleSelectionWindow();
            ClearParamControlWindow();
            ClearSettingsWindow();
            ClearDesignerTab();
            ClearGeneralProperties();
        }

        private void ClearModuleSelectionWindow() {
            frmModuleSelection.ClearAll();
        }

        private void ClearParamControlWindow() {
            frmParamCtrl.ClearAll();
        }

        private void ClearSettingsWindow() {
            frmModuleProperties.RestoreDefaults();
        }

        /// <summary>
        /// The new tab is added before the old one is removed, so a surface always exists. The loop
        /// removes only the first visible tab, which is the old page; the new surface stays in the
        /// surface field.
        /// </summary>
        private void ClearDesignerTab() {
            AddTabForNewHost("Untitled", null);
            foreach (UltraTab oTab in designerTab.VisibleTabs) {
                designerTab.Controls.Remove(oTab.TabPage);
                break;
            }
        }

        private void ClearGeneralProperties() {
            currentdir = String.Empty;
            this.Text = "GUI Builder";
            boolSaved = true;
        }

        private void FlagUnsavedChanges() {
            boolSaved = false;
        }

        /// <summary>
        /// Dispatches tool keys from the toolbar and menus. Keys not listed are ignored;
        /// "RALDAREN_Visa_Code" is the interactive build, which shows the file dialog and the final
        /// message.
        /// </summary>
        private void ProcessShortcuts(String Key) {
            switch (Key) {
                case "Exit":
                    this.Close();
                    break;
                case "RALDAREN_Visa_Code":
                    GenerateAssembly(false, "", true);
                    break;
                case "&New":
                    OpenNewProject();
                    break;
                case "Save":
                    Save(false);
                    break;
                case "Save As...":
                    SaveAs();
                    break;
                case "Open":
                    Open();
                    break;
                case "ButtonSectionMapping":
                    MapMemorySections();
                    break;
                case "Cut":
                case "Copy":
                case "Select All":
                case "Paste":
                case "Delete":
                    // Clipboard and delete commands go to the panes as well as the surface,
                    // because the focused pane may be one of them.
                    ProcessShortCut(Key);
                    break;
                case "StandardToolbar":
                case "toolboxToolbar":
                case "AlignToolbar":
                case "foldersToolbar":
                case "Align Top":
                case "Align Bottom":
                case "Align Left":
                case "Align Right":
                case "Align Horizontally":
                case "Align Vertically":
                case "Make Same Height":
                case "Make Same Size":
                case "Make Same Width":
                case "Center Horizontally":
                case "Center Vertically":
                case "SetTabOrder":
                case "Undo":
                case "Redo":
                    // Layout, tab order and undo commands act only on the design surface.
                    PerformAction(Key);
                    break;
                case "&About":
                    AboutDesigner about = new AboutDesigner();
                    about.Show();
                    break;
            }
        }

        private void UpdateRTParamList() {
            if (frmParamCtrl != null) {
                SetControlParameters(frmParamCtrl.ActiveRunTimeParams,
                                    frmParamCtrl.ActiveRunTimeBuffers);
            }
        }

        /// <summary>
        /// While the property grid has focus, the delete, select-all and clipboard shortcuts are
        /// cancelled so those keys go to the grid's editing instead of running the matching
        /// designer tool. Errors reading the tool's shortcut are ignored.
        /// </summary>
        private void CancelKeyPressEvent(Infragistics.Win.UltraWinToolbars.BeforeShortcutKeyProcessedEventArgs e) {

            //Keys..Delete
            //Ctrl.A = SelectAll
            //Ctrl.X = Cut
            //Ctrl.C = Copy
            //Ctrl.V = Paste

            if (this.ActiveControl == pgdProperties) {
                try {
                    if (e.Tool.SharedPropsInternal.Shortcut == Shortcut.Del ||
                        e.Tool.SharedPropsInternal.Shortcut == Shortcut.CtrlA ||
                        e.Tool.SharedPropsInternal.Shortcut == Shortcut.CtrlX ||
                        e.Tool.SharedPropsInternal.Shortcut == Shortcut.CtrlC ||
                        e.Tool.SharedPropsInternal.Shortcut == Shortcut.CtrlV) {
                        e.Cancel = true;
                    }
                }
                catch { ;}
            }
        }

        /// <summary>
        /// The sender must be the module selection pane; a different sender makes the cast yield
        /// null and the call throw.
        /// </summary>
        private void LoadParameterTable(object sender) {
            if (frmParamCtrl != null) {
                frmParamCtrl.RefreshParameterList((sender as DlbCtrl).ParameterInfo);
            }
        }

        private void DisplayModuleProperty() {
            if (pgdProperties != null) {
                pgdProperties.SelectedObject = oSelectedModule;
                pgdProperties.Refresh();
            }
        }

        /// <summary>
        /// Order matters: the settings pane is read first so buildInfo holds the current labelling
        /// scheme and growth data, then cellProp is rebuilt from it and a new CellProperties made
        /// from cellProp is shown in the grid.
        /// </summary>
        private void UpdateModuleProperty() {
            GetSettingsAssemblyInfo();
            UpdatePropertyClass();
            oSelectedModule = new CellProperties(cellProp);
            DisplayModuleProperty();
            UpdateGrowthWindowPinCount();
        }

        /// <summary>
        /// Counts come from the pin type arrays of the selected module; a null array leaves the
        /// previous count in place.
        /// </summary>
        private void UpdateGrowthWindowPinCount() {
            if (frmModuleSelection.IPPinType != null) {
                frmModuleProperties.InputPinCount = frmModuleSelection.IPPinType.Length;
            }

            if (frmModuleSelection.OPPinType != null) {
                frmModuleProperties.OutputPinCount = frmModuleSelection.OPPinType.Length;
            }
        }

        private void ClearControlSelection() {
            if (_selectionService != null)
                _selectionService.SetSelectedComponents(null);
        }

        /// <summary>
        /// Each pane acts on the command itself; the surface only gets it when the first design tab
        /// holds the focus, so keys typed in a pane do not also change the layout.
        /// </summary>
        private void ProcessShortCut(String scevent) {
            frmModuleProperties.PerformAction(scevent);
            frmParamCtrl.PerformAction(scevent);
            if (designerTab.VisibleTabs[0].TabPage.ContainsFocus) {
                PerformAction(scevent);
            }
        }

        #region DesignerHost_Functions


        /// <summary>
        /// Collects the run-time control name of every surface mapping that has one; mappings
        /// without a bound parameter are skipped, and the list is empty rather than null when
        /// nothing is bound.
        /// </summary>
        private ArrayList GetActiveRTParams() {
            ArrayList activeParamList = new ArrayList();
            List<AlgControlEventData> algcontrolevents = GetControlMapping();
            foreach (AlgControlEventData algcontrolitem in algcontrolevents) {
                if (algcontrolitem._rtControlName != null) {
                    activeParamList.Add(algcontrolitem._rtControlName);
                }
            }
            return activeParamList;
        }

        private void SetActiveRTParames(ArrayList activeRTparams) {
            if (frmParamCtrl != null) {
                frmParamCtrl.SetActiveRTParams(activeRTparams);
            }
        }

        /// <summary>
        /// Section mapping needs a selected module; the dialog is refilled from it each time, then
        /// shown modally.
        /// </summary>
        private void MapMemorySections() {
            if (!VerifyModuleSelection()) {
                return;
            }
            FillSectionMap();
            dlg.ShowDialog();
        }

        /// <summary>
        /// Clears the dialog before refilling, so a new module starts from its own default mapping.
        /// </summary>
        private void FillDefaultSectionMap() {
            dlg.clear();
            FillSectionMap();
        }

        private void FillSectionMap() {
            List<ArrayList> _sectionlist = frmModuleSelection.GetSectionList();
            dlg.RefillMapList(_sectionlist);
        }

        private void ClearAssignedPinLabel() {
            PinLabel = new System.Collections.ArrayList();
            PinLabelIn = new System.Collections.ArrayList();
            PinLabelOut = new System.Collections.ArrayList();
        }


        /// <summary>
        /// With the pin labelling scheme on, the maximum pin counts include growth. For example,
        /// two input pins with MaxGrowth 4 and InputGrowth 2 give 2 + (4 - 1) * 2 = 8 inputs. When
        /// growth set B is growable, the maximum outputs are taken from B instead of A. Without the
        /// scheme only the combined PinLabel list is passed.
        /// </summary>
        private void UpdatePropertyClass() {
            GrowthInfo oGrowthInfoA = buildInfo.aGrowthInfoA;
            GrowthInfo oGrowthInfoB = buildInfo.aGrowthInfoB;
            int numInputs = 0;
            int numOutputs = 0;

            if (buildInfo.bPinLabelScheme) {
                int maxInputs = (frmModuleSelection.IPPinType.Length) + (oGrowthInfoA.MaxGrowth - 1) * oGrowthInfoA.InputGrowth;
                int maxOutputs = (frmModuleSelection.OPPinType.Length) + (oGrowthInfoA.MaxGrowth - 1) * oGrowthInfoA.OutputGrowth;
                if (oGrowthInfoB.Growable) {
                    maxOutputs = (frmModuleSelection.OPPinType.Length) + (oGrowthInfoB.MaxGrowth - 1) * oGrowthInfoB.OutputGrowth;
                }
                cellProp.SetMaxValues(frmModuleSelection.IPPinType, frmModuleSelection.OPPinType, numInputs, numOutputs, frmModuleSelection.ProcessorFamily,
                                     frmModuleSelection.ModuleFile, frmModuleSelection.SelectedModule, PinLabelIn, PinLabelOut,
                                     frmModuleSelection.IsVisaCode, maxInputs, maxOutputs);
            }
            else {
                cellProp.SetValues(frmModuleSelection.IPPinType, frmModuleSelection.OPPinType, numInputs, numOutputs, frmModuleSelection.ProcessorFamily,
                                   frmModuleSelection.ModuleFile, frmModuleSelection.SelectedModule, PinLabel,
                                   frmModuleSelection.IsVisaCode);
            }
        }

        /// <summary>
        /// Builds the pin map from the module's pin type arrays, with keys such as "pin_0_in" and
        /// "pin_1_out" mapped to each pin's type. Growth-locked pins are added in the first pass
        /// and the others in the second, so each pin is added exactly once and Dictionary.Add never
        /// meets a duplicate key. Null arrays add nothing.
        /// </summary>
        private void FillInputOutputPinDetails() {
            GrowthInfo oGrowthInfoA = buildInfo.aGrowthInfoA;
            GrowthInfo oGrowthInfoB = buildInfo.aGrowthInfoB;
            buildInfo.ins_and_outs = new Dictionary<string, int>();

            // Don't grow if the queried index doesn't grow
            bool inputGrowthLocked = false;
            bool outputGrowthLocked = false;


            if ((oGrowthInfoA.Growable && oGrowthInfoA.InputGrowth == 0) || (!oGrowthInfoA.Growable)) {
                //Fill Input pins
                if (frmModuleSelection.IPPinType != null) {
                    for (int i = 0; i < frmModuleSelection.IPPinType.Length; i++) {
                        buildInfo.ins_and_outs.Add("pin_" + i.ToString() + "_in", frmModuleSelection.IPPinType[i]);
                    }
                }
                inputGrowthLocked = true;
            }
            if ((oGrowthInfoA.Growable && oGrowthInfoA.OutputGrowth == 0) || (!oGrowthInfoA.Growable)) {
                //Fill Output pins
                if (frmModuleSelection.OPPinType != null) {
                    for (int i = 0; i < frmModuleSelection.OPPinType.Length; i++) {
                        buildInfo.ins_and_outs.Add("pin_" + i.ToString() + "_out", frmModuleSelection.OPPinType[i]);
                    }
                }
                outputGrowthLocked = true;
            }
            // If input pins have not been added because of growth, add them
            if (!inputGrowthLocked && frmModuleSelection.IPPinType != null) {
                for (int i = 0; i < frmModuleSelection.IPPinType.Length; i++) {
                    buildInfo.ins_and_outs.Add("pin_" + i.ToString() + "_in", frmModuleSelection.IPPinType[i]);
                }
            }
            // If output pins have not been added because of growth, add them
            if (!outputGrowthLocked && frmModuleSelection.OPPinType != null) {
                for (int i = 0; i < frmModuleSelection.OPPinType.Length; i++) {
                    buildInfo.ins_and_outs.Add("pin_" + i.ToString() + "_out", frmModuleSelection.OPPinType[i]);
                }
            }
        }

        /// <summary>
        /// Copies every label into aPinLabel. With the labelling scheme on, the first MaxIP labels
        /// are the inputs and the next MaxOP the outputs: MaxIP 3 and MaxOP 2 give inputs from
        /// labels 0 to 2 and outputs from labels 3 and 4. The label list must hold at least MaxIP +
        /// MaxOP entries, or the indexing throws.
        /// </summary>
        private void FillInputOutputPinLabels() {
            buildInfo.aPinLabel = new ArrayList();
            for (int i = 0; i < oSelectedModule.PinLabel.Count; i++) {
                buildInfo.aPinLabel.Add(oSelectedModule.PinLabel[i].Label);
            }


            if (buildInfo.bPinLabelScheme) {

                buildInfo.aInPinLabel = new ArrayList();
                for (int j = 0; j < oSelectedModule.MaxIP; j++) {
                    buildInfo.aInPinLabel.Add(oSelectedModule.PinLabel[j].Label);
                }

                buildInfo.aOutPinLabel = new ArrayList();
                for (int j = 0; j < oSelectedModule.MaxOP; j++) {
                    buildInfo.aOutPinLabel.Add(oSelectedModule.PinLabel[j + oSelectedModule.MaxIP].Label);
                }
            }

        }

        private Boolean GetParameterAssemblyInfo() {
            if (frmParamCtrl != null) {
                return frmParamCtrl.GetAssemblyInfo(ref buildInfo);
            }
            return false;
        }

        private Boolean IsDynamicLoadableModule() {
            return frmModuleSelection.IsDLM;
        }

        /// <summary>
        /// The section mapping from the dialog and the DLM path go to the module pane with
        /// buildInfo, so FillSectionMap must run before this call.
        /// </summary>
        private Boolean GetModuleAssemblyInfo(string sDLMPath) {
            if (frmModuleSelection != null) {
                return frmModuleSelection.GetAssemblyInfo(ref buildInfo, dlg.CodeSectionMapping, sDLMPath);
            }
            return false;
        }

        private Boolean GetSettingsAssemblyInfo() {
            if (frmModuleProperties != null) {
                return frmModuleProperties.GetAssemblyInfo(ref buildInfo);
            }
            return false;
        }

        /// <summary>
        /// Takes the serialized control tree, root control name and control-to-parameter mapping
        /// from the surface; any exception makes the build stop with false.
        /// </summary>
        private Boolean GetDesignSurfaceAssmeblyInfo() {
            try {
                buildInfo.ctrlCompileUnit = GetCodeCompileUnit();
                buildInfo.ctrlName = GetControlName();
                buildInfo.algControlEvents = GetControlMapping();
            }
            catch {
                return false;
            }
            return true;
        }

        private Boolean VerifyModuleSelection() {
            return frmModuleSelection.IsModuleSelected();
        }

        private Boolean VerifyParameterEquations() {
            return (frmParamCtrl.VerifyAllEquations());
        }

        private Boolean VerifyAllPropertiesAssigned() {
            return (frmModuleProperties.AllPropertiesAssigned());
        }

        /// <summary>
        /// Gathers the build description in a fixed order: parameters, section map, module,
        /// settings, design surface, then pin details and labels. The pin steps come last because
        /// they read growth and labelling data written by the settings step. The first failing step
        /// ends it with false.
        /// </summary>
        private Boolean GetGUIBuilderData(string sDLMPath) {
            if (!GetParameterAssemblyInfo()) {
                return false;
            }

            // Don't update section map for DLMs
            if (!IsDynamicLoadableModule()) {
                FillSectionMap();
            }

            if (!GetModuleAssemblyInfo(sDLMPath)) {
                return false;
            }
            if (!GetSettingsAssemblyInfo()) {
                return false;
            }
            if (!GetDesignSurfaceAssmeblyInfo()) {
                return false;
            }
            FillInputOutputPinDetails();
            FillInputOutputPinLabels();

            return true;
        }

        /// <summary>
        /// With the dialog skipped, the name and folder come from the given file name: "Gain.dll"
        /// yields the name "Gain" and an empty folder, which does not exist, so the current
        /// directory is used. When the dialog is cancelled it tries to delete a DLL named after the
        /// control, ignores any error there and returns false.
        /// </summary>
        private Boolean FindDLLNameandPath(bool bSkipFileDialog, string sFileName) {
            bool bDLLBuildStatus = true;

            if (bSkipFileDialog) {
                __DLL_Name = Path.GetFileNameWithoutExtension(sFileName);
                string sDLLDir = Path.GetDirectoryName(sFileName);
                // Check directory exists
                if (Directory.Exists(sDLLDir)) {
                    __DLL_Path = sDLLDir;
                }
                else {
                    // Let's stick it in cwd
                    __DLL_Path = Directory.GetCurrentDirectory();
                }
            }
            else {
                SaveFileDialog oSaveFileDialog = new SaveFileDialog();
                oSaveFileDialog.AddExtension = true;
                oSaveFileDialog.Title = "Build Wrapper Library";
                oSaveFileDialog.InitialDirectory = "";
                oSaveFileDialog.Filter = "Dynamic Link Library(*.dll) |*.dll |All Files(*.*)|*.*";
                oSaveFileDialog.RestoreDirectory = true;
                if (oSaveFileDialog.ShowDialog() != DialogResult.OK) {
                    try {
                        File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), buildInfo.ctrlName + ".dll"));
                    }
                    catch
                    { ;}
                    bDLLBuildStatus = false;
                }
                else {
                    __DLL_Name = Path.GetFileNameWithoutExtension(oSaveFileDialog.FileName);
                    __DLL_Path = Path.GetDirectoryName(oSaveFileDialog.FileName);
                }
            }
            return bDLLBuildStatus;

        }
        /// <summary>
        /// An exception from the builder is shown to the user when messages are on, and is passed
        /// on to the caller otherwise.
        /// </summary>
        private void CreateDLL(bool bDisplayMsg) {
            try {
                DLLBuilder builder = new DLLBuilder(buildInfo, __DLL_Name, __DLL_Path);
                builder.CreateDLL(bDisplayMsg);
            }
            catch (Exception ex) {
                if (!bDisplayMsg) {
                    throw;
                }
                SigmaMessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Each check returns quietly on failure, in order: module selected, parameter equations
        /// valid, all settings assigned, build data collected, output name found. Only then is the
        /// DLL created. With skip true no file dialog is shown and filename sets the output.
        /// </summary>
        private void GenerateAssembly(bool skip, string filename, bool bDisplayFinalMessage) {
            if (!VerifyModuleSelection()) {
                return;
            }
            if (!VerifyParameterEquations()) {
                return;
            }
            if (!VerifyAllPropertiesAssigned()) {
                return;
            }
            if (!GetGUIBuilderData(__LibDyn_Path)) {
                return;
            }

            if (!FindDLLNameandPath(skip, filename)) {
                return;
            }
            CreateDLL(bDisplayFinalMessage);
        }

        #endregion

        /// <summary>
        /// Saves only after CheckAndConvertSSG succeeds. An unsaved project goes through SaveAs,
        /// which sets the path and calls back here with saveas true.
        /// </summary>
        public void Save(bool saveas) {
            if (!frmModuleSelection.CheckAndConvertSSG()) {
                return;
            }
            if (currentdir == String.Empty) {
                SaveAs();
                return;
            }

            // Element order under the root is module selection, PinLabelNames, settings,
            // SichController, assignments, parameter control and section mapping. LoadData
            // dispatches on these element names.
            XmlTextWriter textWriter = new XmlTextWriter(currentdir, null);
            textWriter.Formatting = System.Xml.Formatting.Indented;
            textWriter.WriteStartDocument(false);
            textWriter.WriteStartElement("ADISGTXml");
            frmModuleSelection.Save(textWriter, saveas);
            
            SaveLabels(textWriter);
            frmModuleProperties.Save(textWriter);
            string _ser = ((BasicHostLoader)surface.Loader).Save();
            textWriter.WriteStartElement("SichController");
            // The surface's serialized form is written unescaped as child content, so LoadData can
            // take it back with ReadInnerXml.
            textWriter.WriteRaw(_ser);
            textWriter.WriteEndElement();
            surface.SaveAssignments(textWriter);
            frmParamCtrl.Save(textWriter);
            dlg.SaveSectionInfo(textWriter);
            textWriter.WriteEndElement();
            textWriter.WriteEndDocument();
            textWriter.Close();
            GiveNameToProject(currentdir);
            this.Text = "GUI Builder  -  " + Path.GetFileName(currentdir);
            boolSaved = true;
        }

        /// <summary>
        /// The project's folder becomes the current directory before saving, the same as in Open
        /// and LoadData. Returns false when the user cancels.
        /// </summary>
        public bool SaveAs() {
            SaveFileDialog oSaveFileDialog = new SaveFileDialog();
            oSaveFileDialog.AddExtension = true;
            oSaveFileDialog.Filter = "GUI Project Files(*.sdgui)|*.sgui|All(*.*)|*";
            if (oSaveFileDialog.ShowDialog() == DialogResult.OK) {
                Directory.SetCurrentDirectory(Path.GetDirectoryName(oSaveFileDialog.FileName));
                currentdir = oSaveFileDialog.FileName;
                Save(true);
                return true;
            }
            return false;
        }

        public void Open() {
        	
            // Once false, boolSaved stays false until a save or load; surface edits only add to
            // the unsaved state.
            boolSaved &=!IsModified();
            if (!boolSaved) {
                if (SavePrompt()) {
                    return;
                }
            }
            
            OpenFileDialog open = new OpenFileDialog();
            open.AddExtension = true;
            open.Filter = "GUI Project Files(*.sdgui)|*.sgui|All(*.*)|*";
            if (open.ShowDialog() == DialogResult.OK)
            {
				// Projects whose folder path is longer than 180 characters are refused before
				// anything is loaded.
				if (Path.GetDirectoryName(open.FileName).Length > 180) {
					SigmaMessageBox.Show(open.SafeFileName + "  Path too long. Please remove unnecessary subfolders to reduce levels of directory.","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
					return;
				}
                Directory.SetCurrentDirectory(Path.GetDirectoryName(open.FileName));
                LoadData(open.FileName, true);
                if (currentdir == open.FileName) {
                    this.Text = "GUI Builder  -  " + Path.GetFileName(open.FileName);
                }
                boolSaved = true;
            }
        }

        /// <summary>
        /// Resolves the file in two ways. When the folder part exists the file must exist there, or
        /// it throws. Otherwise the name is tried under the current directory: "Gain.sgui" has an
        /// empty folder part, so current directory + "\Gain.sgui" is loaded. If neither works it
        /// throws.
        /// </summary>
        public void Open(string filename, bool dispmsg) {
            string d = Directory.GetCurrentDirectory();
            if (Directory.Exists(Path.GetDirectoryName(filename))) {
                if (File.Exists(filename)) {
                    LoadData(filename, dispmsg);
                }
                else
                    throw new System.Exception("Input is not valid");
            }
            else if (File.Exists(d + @"\" + filename)) {
                LoadData(d + @"\" + filename, dispmsg);
            }
            else
                throw new System.Exception("Input is not valid");
            boolSaved = true;
        }

        /// <summary>
        /// Does nothing when the file is missing. The current directory is set before parsing;
        /// when the content fails to load, the panes and the stored project path are reset.
        /// </summary>
        public void LoadData(string filename, bool dispmsg) {
            string s = "";
            if (File.Exists(filename)) {
                try {
                    Directory.SetCurrentDirectory(Directory.GetParent(filename).FullName);
                }
                catch { ;}
                string directory = filename;
                currentdir = directory;
                GiveNameToProject(directory);
                XmlTextReader textReader = new XmlTextReader(filename);
                // No resolver is set, so the reader does not load external resources named in the
                // file.
                textReader.XmlResolver = null;
                try {
                    while (textReader.Read()) {
                        textReader.MoveToElement();
                        if (textReader.Name == "_ADIAMSSG" || textReader.Name == "IADSPAM") {
                            if (textReader.NodeType == XmlNodeType.Element) {
                                // A false result from the module pane aborts the load at once; the
                                // reader is closed and the window title is left unchanged.
                                if (!frmModuleSelection.LoadData(textReader, dispmsg)) {
                                    textReader.Close();
                                    return;
                                }
                                // Skips the other element checks for this node.
                                continue;
                            }
                        }
                        if (textReader.Name == "PinLabelNames" && textReader.NodeType == XmlNodeType.Element) {
                            LoadLabels(textReader);
                        }
                        else if (textReader.Name == "WizardSettings" && textReader.NodeType == XmlNodeType.Element) {
                            frmModuleProperties.LoadData(textReader);
                        }
                        else if (textReader.Name == "SichController" && textReader.NodeType == XmlNodeType.Element) {
                            // ReadInnerXml moves the reader past the SichController element, so
                            // the loop resumes after it and LoadGUI builds a new surface from the
                            // markup.
                            s = textReader.ReadInnerXml();
                            LoadGUI(s);
                        }
                        else if (textReader.Name == "ControlAssignments" && textReader.NodeType == XmlNodeType.Element) {
                            LoadAssignments(textReader);
                        }
                        else if (textReader.Name == "ParameterControl" && textReader.NodeType == XmlNodeType.Element) {
                            frmParamCtrl.LoadData(textReader);
                        }
                        else if (textReader.Name == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(20830) && textReader.NodeType == XmlNodeType.Element) {
                            dlg.OpenSectionInfo(textReader);
                        }
                    }
                    if (frmParamCtrl != null) {
                        // After every section is read, the loaded parameter names go to the
                        // surface with an empty buffer list, and the module properties are rebuilt
                        // from the loaded labels and settings.
                        SetControlParameters(frmParamCtrl.ActiveRunTimeParams, new List<string>());
                    }
                    UpdateModuleProperty();
                }
                catch (Exception ex) {
                    textReader.Close();
                    ClearAllWindowsAndSettings();
                    if (dispmsg) {
                        SigmaMessageBox.Show(Path.GetFileName(filename) + "  could not be loaded: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return;
                }
                textReader.Close();
                this.Text = "GUI Builder  -  " + Path.GetFileName(filename);
            }
        }

        /// <summary>
        /// Keeps the text after the last backslash, so "proj\Gain.sgui" gives "Gain.sgui". A path
        /// without a backslash leaves guiName unchanged.
        /// </summary>
        public void GiveNameToProject(string directory) {
            int index = directory.LastIndexOf('\\');
            if (index >= 0)
                guiName = directory.Substring(index + 1);
        }

        /// <summary>
        /// Writes the label count followed by every label. The input and output counts are added
        /// only under the labelling scheme, and LoadLabels uses them to split the list.
        /// </summary>
        void SaveLabels(XmlTextWriter f) {
            f.WriteStartElement("PinLabelNames");
            f.WriteElementString("PinLabelNamesCount", oSelectedModule.PinLabel.Count.ToString());
            {
                if (oSelectedModule.PinLabel.Count > 0) {
                    for (int i = 0; i < oSelectedModule.PinLabel.Count; i++) {
                        f.WriteElementString("PinLabelName", oSelectedModule.PinLabel[i].Label);
                    }
                }
            }
            if (buildInfo.bPinLabelScheme)
            {
                f.WriteElementString("NumOfInputPins", oSelectedModule.MaxIP.ToString());
                f.WriteElementString("NumOfOutputPins", oSelectedModule.MaxOP.ToString());
            }
            f.WriteEndElement();
        }

        /// <summary>
        /// The first Read moves from the PinLabelNames start tag onto its count element. A count of
        /// zero leaves PinLabel as it was.
        /// </summary>
        void LoadLabels(XmlTextReader textReader) {
            textReader.Read();
            int count = int.Parse(textReader.ReadElementString("PinLabelNamesCount"));
            if (count > 0) {
                PinLabel = new System.Collections.ArrayList();
                for (int i = 0; i < count; i++) {
                    String pinlabel = textReader.ReadElementString("PinLabelName");
                    PinLabel.Add(pinlabel);
                }
            }
            // The scheme flag is optional; when the element is not there the exception is absorbed
            // and reading goes on.
            try
            {
                bool.Parse(textReader.ReadElementString("PinLabelSchemeFlag"));
            }
            catch { ;}

            // Splits the labels as SaveLabels wrote them: count 5 with 3 inputs and 2 outputs
            // gives inputs from labels 0 to 2 and outputs from labels 3 and 4. When the counts are
            // missing, as for projects saved without the labelling scheme, both lists become
            // empty.
            try {
                int pinin = int.Parse(textReader.ReadElementString("NumOfInputPins"));
                if (pinin > 0) {
                    PinLabelIn = new System.Collections.ArrayList();
                    for (int i = 0; i < pinin; i++) {
                        String pinlabelin = (String)PinLabel[i];
                        PinLabelIn.Add(pinlabelin);
                    }
                }

                int pinout = int.Parse(textReader.ReadElementString("NumOfOutputPins"));
                if (pinout > 0) {
                    PinLabelOut = new System.Collections.ArrayList();
                    for (int i = 0; i < pinout; i++) {
                        String pinlabelout = (String)PinLabel[i + pinin];
                        PinLabelOut.Add(pinlabelout);
                    }
                }

            }
            catch {
                PinLabelIn = new ArrayList();
                PinLabelOut = new ArrayList();
            }
        }
        /// <summary>
        /// Returns true when the user pressed Cancel or the save did not complete; callers then
        /// abort. No question is shown when nothing changed or warnings are off.
        /// </summary>
        private bool PromptForSave() {
            bool bCancel = false;
            boolSaved &= !IsModified();
            if (!boolSaved && boolDisplayWarning) {
                if (SavePrompt()) {
                    bCancel = true;
                }
            }

            return bCancel;
        }

        /// <summary>
        /// Yes saves under a wait cursor, No goes on without saving; Cancel, or a save that did not
        /// complete, returns true.
        /// </summary>
        private bool SavePrompt() {
            bool f = false;
            DialogResult result = SigmaMessageBox.Show("Do you want to save the changes before you continue?", "Save GUI Builder Project",
                                            MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
            if (result == DialogResult.Yes) {
                Cursor.Current = Cursors.WaitCursor;
                Save(false);
                Cursor.Current = Cursors.Default;
                if (!boolSaved) {
                    f = true;
                }
            }
            if (result == DialogResult.Cancel) {
                f = true;
            }

            return f;
        }

        /// <summary>
        /// Creates a new design surface, registers the toolbox, the property grid and an event
        /// binding service on it, and then creates a 150 by 150 root UserControl. A null loader
        /// gives an empty root, while a BasicHostLoader fills it from saved markup. The view goes
        /// into a new tab page with undo enabled. The surface field and the selection service now
        /// belong to this new surface.
        /// </summary>
        private DesignSurfaceExt AddTabForNewHost(string tabText, BasicHostLoader loader) {

            surface = new DesignSurfaceExt();
            surface.UseSnapLines();
            surface.AddService(typeof(IToolboxService), toolbox1);
            surface.AddService(typeof(PropertyGrid), pgdProperties);

            IServiceContainer serviceContainer = surface.GetService(typeof(IServiceContainer)) as IServiceContainer;
            surface.AddService(typeof(IEventBindingService), new EventBindingServiceImp(serviceContainer));

            UserControl rootForm =
                            (UserControl)surface.CreateRootComponent(typeof(UserControl), new Size(150, 150), loader);

            if (rootForm == null)
                return null;

            rootForm.BackColor = Color.White;
            pgdProperties.ToolbarVisible = true;
            pgdProperties.HelpVisible = true;
            pgdProperties.Site = rootForm.Site;
            Control View = surface.GetView();
            toolbox1.DesignerHost = surface.GetIDesignerHost();
            UltraTabPageControl tabPageControl = new UltraTabPageControl();
            View.Parent = tabPageControl;
            View.Dock = DockStyle.Fill;
            View.BackColor = SystemColors.Control;
            designerTab.Controls.Add(tabPageControl);
            tabPageControl.Tab.Text = tabText;
            surface.GetUndoEngineExt().Enabled = true;

            _selectionService = (ISelectionService)(surface.GetIDesignerHost().GetService(typeof(ISelectionService)));
            if (_selectionService != null)
                _selectionService.SelectionChanged += new EventHandler(DesignerSurface_Selection_Changed);

            return surface;
        }

        /// <summary>
        /// Shows the primary selected component in the property grid and gives the grid that
        /// component's site, so its editors can reach designer services. The binding tab is added
        /// only when such a site exists, and an empty selection clears the grid.
        /// </summary>
        private void DesignerControlSelectionChanged() {
            if (_selectionService == null) {
                return;
            }
            IDesignSurfaceExt t = surface;
            if (t != null) {
                System.ComponentModel.Design.ISelectionService s = null;
                s = t.GetIDesignerHost().GetService(typeof(ISelectionService)) as ISelectionService;

                if (s.SelectionCount == 0) {
                    pgdProperties.SelectedObject = null;
                    return;
                }

                pgdProperties.SelectedObject = s.PrimarySelection;

                IServiceProvider pSvrProvider = null;
                if (s.PrimarySelection is Component) {
                    pSvrProvider = ((Component)s.PrimarySelection).Site;
                }

                pgdProperties.Site = null;
                if (pSvrProvider != null) {
                    pgdProperties.Site = (ISite)pSvrProvider;

                    // Inject Binding Support for VS 2005.
                    pgdProperties.PropertyTabs.AddTabType(typeof(Win32.DesignerSite.BindingTab));
                }
            }
        }

        private System.CodeDom.CodeCompileUnit GetCodeCompileUnit() {
            return ((BasicHostLoader)surface.Loader).GetCodeCompileUnit();
        }

        private void PerformAction(String text) {
            try {
                surface.DoAction(text);
            }
            catch { ;}
        }

        /// <summary>
        /// Falls back to asking the loader when reading the root name from the surface throws.
        /// </summary>
        private String GetControlName() {
            try {
                return surface.RootControlName;
            }
            catch {
                return ((BasicHostLoader)surface.Loader).GetControlName();
            }
        }

        /// <summary>
        /// An exception from the surface counts as unmodified.
        /// </summary>
        private Boolean IsModified() {
            try {
                return surface.IsModified;
            }
            catch {
                return false;
            }
        }

        private List<AlgControlEventData> GetControlMapping() {
            return surface.GetControlMapping();
        }

        /// <summary>
        /// Errors from the surface are ignored, so a failed update leaves the controls' parameter
        /// lists as they were.
        /// </summary>
        private void SetControlParameters(List<string> realTimeParamList, List<string> realTimeBufferList) {

            try {
                surface.SetControlParameters(realTimeParamList,
                                                    realTimeBufferList);
            }
            catch { ;}
        }

        private void LoadAssignments(System.Xml.XmlTextReader reader) {
            try {
                surface.LoadAssignments(reader);
            }
            catch { ;}
        }
        /// <summary>
        /// The name is the inner markup read from the project file, not a path. As in
        /// ClearDesignerTab, the new tab is added first and only the first visible, older tab is
        /// removed.
        /// </summary>
        private void LoadGUI(String fileName) {
            BasicHostLoader loader = new BasicHostLoader(fileName);

            AddTabForNewHost("Untitled", loader);
            foreach (UltraTab oTab in designerTab.VisibleTabs) {
                designerTab.Controls.Remove(oTab.TabPage);
                break;
            }
        }
    }
}
