/*
 * The design surface of the designer window: a Windows Forms DesignSurface whose root control is
 * loaded by a BasicHostLoader (a new blank control or a saved configuration). It registers the
 * designer services (names, clipboard serialization, resources, undo and the context menu of
 * MenuCommandServiceImpl) and keeps one ControlAssignmentManager for the run-time bindings of its
 * controls, which the main window saves, loads and hands to the library build. DoAction runs the
 * edit tools of the main window (cut, copy, paste, delete, select all, undo, redo) and switches
 * the tab order view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace SharcDesignerVDSP
{
    /// <summary>
    /// What the main window asks of its design surface.
    /// </summary>
    public interface IDesignSurfaceExt
    {
        BasicDesignerLoader Loader { get; }
        bool IsModified { get; }
        string RootControlName { get; }
        void DoAction(string command);
        IDesignerHost GetIDesignerHost();
        List<AlgControlEventData> GetControlMapping();
        void SetControlParameters(List<string> realTimeParamList, List<string> realTimeBufferList);
        void LoadAssignments(XmlTextReader reader);
    }

    public class DesignSurfaceExt : DesignSurface, IDesignSurfaceExt
    {
        private BasicDesignerLoader _loader;
        private UndoEngineExt _undoEngine;
        private TabOrderHooker _tabOrder = new TabOrderHooker();
        private ControlAssignmentManager _assignmentMgr;

        public DesignSurfaceExt()
        {
            IDesignerHost host = GetIDesignerHost();
            _assignmentMgr = new ControlAssignmentManager(host);

            ServiceContainer.AddService(typeof(INameCreationService), new NameCreationServiceImp());
            ServiceContainer.AddService(typeof(ComponentSerializationService), new CodeDomComponentSerializationService(ServiceContainer));
            ServiceContainer.AddService(typeof(IDesignerSerializationService), new DesignerSerializationServiceImpl(ServiceContainer));
            ServiceContainer.AddService(typeof(IResourceService), new ResourceServiceImpl(host));
            ServiceContainer.AddService(typeof(ITypeResolutionService), new TypeResolutionService());
            _undoEngine = new UndoEngineExt(ServiceContainer);
            // Undo records only after AddTabForNewHost has loaded the root and enables it.
            _undoEngine.Enabled = false;
            ServiceContainer.AddService(typeof(UndoEngine), _undoEngine);
            ServiceContainer.AddService(typeof(IMenuCommandService), new MenuCommandServiceImpl(this, _assignmentMgr));
        }

        public BasicDesignerLoader Loader
        {
            get { return _loader; }
        }

        public bool IsModified
        {
            get { return _loader != null && ((BasicHostLoader)_loader).IsModified; }
        }

        public string RootControlName
        {
            get { return ((Control)GetIDesignerHost().RootComponent).Name; }
        }

        public IDesignerHost GetIDesignerHost()
        {
            return (IDesignerHost)GetService(typeof(IDesignerHost));
        }

        public UndoEngineExt GetUndoEngineExt()
        {
            return _undoEngine;
        }

        public Control GetView()
        {
            Control c = (Control)View;
            c.Dock = DockStyle.Fill;
            return c;
        }

        public void AddService(Type type, object serviceInstance)
        {
            ServiceContainer.AddService(type, serviceInstance);
        }

        /// <summary>
        /// Replaces the option service with one that shows snap lines.
        /// </summary>
        public void UseSnapLines()
        {
            ServiceContainer.RemoveService(typeof(DesignerOptionService));
            ServiceContainer.AddService(typeof(DesignerOptionService), new DesignerOptionServiceExt4SnapLines());
        }

        /// <summary>
        /// Loads the root: with no loader a new root of controlType at controlSize, otherwise the
        /// configuration the loader holds. Returns null when the load fails.
        /// </summary>
        public IComponent CreateRootComponent(Type controlType, Size controlSize, BasicHostLoader loader)
        {
            try
            {
                if (GetIDesignerHost().RootComponent != null)
                    return GetIDesignerHost().RootComponent;
                BasicHostLoader hostLoader = loader ?? new BasicHostLoader(controlType);
                BeginLoad(hostLoader);
                _loader = hostLoader;
                if (LoadErrors.Count > 0)
                    return null;
                if (loader == null)
                {
                    PropertyDescriptor size = TypeDescriptor.GetProperties(GetIDesignerHost().RootComponent).Find("Size", false);
                    if (size != null)
                        size.SetValue(GetIDesignerHost().RootComponent, controlSize);
                    hostLoader.IsModified = false;
                }
                return GetIDesignerHost().RootComponent;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Runs an edit tool of the main window on the surface; tool keys it does not know are
        /// ignored.
        /// </summary>
        public void DoAction(string command)
        {
            IMenuCommandService mcs = (IMenuCommandService)GetService(typeof(IMenuCommandService));
            switch (command)
            {
                case "ButtonTool_Cut_Tool": mcs.GlobalInvoke(StandardCommands.Cut); break;
                case "ButtonTool_Copy_Tool": mcs.GlobalInvoke(StandardCommands.Copy); break;
                case "ButtonTool_Paste_Tool": mcs.GlobalInvoke(StandardCommands.Paste); break;
                case "ButtonTool_Delete_Tool": mcs.GlobalInvoke(StandardCommands.Delete); break;
                case "ButtonTool_Select_All_Tool": mcs.GlobalInvoke(StandardCommands.SelectAll); break;
                case "ButtonTool_Undo_Tool": _undoEngine.Undo(); break;
                case "ButtonTool_Redo_Tool": _undoEngine.Redo(); break;
                // The window commands of the Edit menu switch the tab order view on and off.
                case "ButtonTool_WindowCommands_Tool": _tabOrder.HookTabOrder(GetIDesignerHost()); break;
            }
        }

        public List<AlgControlEventData> GetControlMapping()
        {
            List<AlgControlEventData> list = new List<AlgControlEventData>();
            List<Control> controls = _assignmentMgr.GetControlList();
            if (controls == null)
                return list;
            _assignmentMgr.VerifyAssignments();
            foreach (Control control in controls)
                list.AddRange(_assignmentMgr.GetControlAssignment(control));
            return list;
        }

        public void SetControlParameters(List<string> realTimeParamList, List<string> realTimeBufferList)
        {
            _assignmentMgr.SetParameters(realTimeParamList, realTimeBufferList);
        }

        public void SaveAssignments(XmlTextWriter f)
        {
            _assignmentMgr.Save(f);
        }

        public void LoadAssignments(XmlTextReader reader)
        {
            _assignmentMgr.Load(reader);
        }
    }
}
