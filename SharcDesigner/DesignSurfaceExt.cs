/*
 * Hosts one editable control-panel document on a Windows Forms design surface, built on the base
 * DesignSurface. CreateRootComponent must run first: it starts the loader, stores it in _loader
 * for IsModified, and gives each allowed root type its default color and size. After that,
 * CreateControl adds sized and placed children under that root. The Use* methods swap the
 * DesignerOptionService to change how controls are placed, and a TabOrderHooker toggles tab-order
 * mode. A single ControlAssignmentManager, created with the designer host, holds each control's
 * real-time assignments; the assign command, GetControlMapping and the XML save and load all work
 * through it.
 */
using System;
using System.CodeDom;
using System.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Web.UI.Design;
using System.Reflection;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using SharcDesignerVDSP;
using System.Security;

namespace SharcDesigner
{
	/// <summary>
	/// The DesignSurfaceExt extends the class DesignSurface from System.Design. This class
	/// represents an entire designer document, including all designers,  components, and the user
	/// interface for the design surface itself.
	/// </summary>
    public class DesignSurfaceExt : DesignSurface, IDesignSurfaceExt
	{
        /// <summary>
        /// Holds the loader for the root document. CreateRootComponent sets it when it starts a
        /// load, and IsModified reads its modified flag.
        /// </summary>
        private BasicDesignerLoader _loader = null;
   
        /// <summary>
        /// Created on first read of the TabOrder property, so it starts out null until tab order is
        /// first used.
        /// </summary>
        private TabOrderHooker      _tabOrder;
		/// <summary>
		/// True between InvokeTabOrder and DisposeTabOrder; SwitchTabOrder reads it to decide which
		/// of the two to call.
		/// </summary>
		private bool				_tabOrderMode;

		private UndoEngineExt				_undoEngine;
		private NameCreationServiceImp		_nameCreationService;
		private DesignerSerializationServiceImpl _designerSerializationService;
		private CodeDomComponentSerializationService _codeDomComponentSerializationService;
		private MenuCommandServiceImpl		_designerMenuService;
		private ResourceServiceImpl			_resourceService;
		/// <summary>
		/// The one assignment store for this surface, created in the constructor with the designer
		/// host. DoAssign, GetControlMapping, SetControlParameters and the XML save and load all
		/// share it.
		/// </summary>
		private ControlAssignmentManager	_assignmentMgr;

        /// <summary>
        /// Creates the design surface, its assignment manager and its services.
        /// </summary>
        public DesignSurfaceExt()
        {
            // The base DesignSurface constructor has already run and registered its designer host,
            // so the host can be handed to the assignment manager before InitServices.
            IDesignerHost designerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
            _assignmentMgr = new ControlAssignmentManager(designerHost);
            InitServices();
        }

        /// <summary>
        /// Mono's serializer writes a decimal (a NumericUpDown's values) through an InstanceDescriptor
        /// over an int[], which it cannot write, and the undo engine writes the whole panel when a
        /// dropped control's Parent is set; so decimals are written as literals.
        /// </summary>
        static DesignSurfaceExt()
        {
            TypeDescriptor.AddAttributes(typeof(decimal), new DesignerSerializerAttribute(typeof(DecimalSerializer), typeof(CodeDomSerializer)));
        }

        private class DecimalSerializer : CodeDomSerializer
        {
            public override object Serialize(IDesignerSerializationManager manager, object value) => new CodePrimitiveExpression(value);
        }

        #region Properties

        /// <summary>
        /// Gets or sets the BasicDesignerLoader.
        /// </summary>
        /// <value>The BasicDesignerLoader.</value>
        /// <example>
        /// 	<code>
        /// Loader = null;
        /// </code>
        /// </example>
        public BasicDesignerLoader Loader
        {
            get { return _loader; }
            set { _loader = value; }
        }

        /// <summary>
        /// Gets the IsModified. Returns true if loader is not null and loader is a BasicHostLoader
        /// and it is modified, false else.
        /// </summary>
        /// <value>The IsModified.</value>		
        public bool IsModified
        {
            get
            {
                // Short-circuits on a null loader, so a surface with no loaded document reports
                // that it is not modified.
                return (_loader != null) &&
                    (_loader as BasicHostLoader).IsModified; 
            }
        }

        // Returns true if we are in tab order mode (set in designer window system menu)
        public bool IsTabOrderMode
        {
            get { return _tabOrderMode;  }
        }

        public TabOrderHooker TabOrder
        {
            get
            { 
                // Lazy creation means InvokeTabOrder and DisposeTabOrder get an instance even if
                // no TabOrderHooker was assigned through the setter.
                if (_tabOrder == null)
                    _tabOrder = new TabOrderHooker();
                return _tabOrder; 
            }
            set { _tabOrder = value; }
        }



        #endregion

        #region Methods

        /// <summary>
        /// Switches the TabOrderMode.
        /// { bool IsTabOrderMode }
        /// </summary>
        public void SwitchTabOrder()
        {
            // Toggles the mode: a first call hooks tab order and sets the flag, and the next call
            // goes the other way.
            if (!IsTabOrderMode)
                 InvokeTabOrder();
            else DisposeTabOrder();
        }

        /// <summary>
        /// Sets the snap lines.
        /// </summary>
        public void UseSnapLines()
        {
            // The DesignerOptionService in this container decides how dragged controls are placed.
            // This method replaces it with one built for snap lines.
            IServiceContainer conta = this.GetService(typeof(IServiceContainer)) as IServiceContainer;
            DesignerOptionService optionService =
                conta.GetService(typeof(DesignerOptionService)) as DesignerOptionService;

            if (optionService != null)
            {
                // The old registration is removed first because IServiceContainer.AddService
                // throws when a service of that type is already present.
                conta.RemoveService(typeof(DesignerOptionService));
            }

            DesignerOptionService dos = new DesignerOptionServiceExt4SnapLines();
            conta.AddService(typeof(DesignerOptionService), dos);
        }

        /// <summary>
        /// Sets the grid.
        /// </summary>
        /// <param name="gridSize">Size of the grid.</param>
        public void UseGrid(Size gridSize)
        {
            // Uses the same replace step as UseSnapLines, but the new option service is built from
            // gridSize.
            IServiceContainer conta = this.GetService(typeof(IServiceContainer)) as IServiceContainer;
            DesignerOptionService optionService =
                conta.GetService(typeof(DesignerOptionService)) as DesignerOptionService;

            if (optionService != null)
            {
                conta.RemoveService(typeof(DesignerOptionService));
            }

            DesignerOptionService dos = new DesignerOptionServiceExt4Grid(gridSize);
            conta.AddService(typeof(DesignerOptionService), dos);
                    
        }

        /// <summary>
        /// Sets only a grid and no snapping to this.
        /// </summary>
        /// <param name="gridSize">Size of the grid.</param>
        public void UseGridWithoutSnapping(Size gridSize)
        {
            // Uses the same replace step, with an option service built from gridSize that draws
            // the grid without snapping to it.
            IServiceContainer conta = this.GetService(typeof(IServiceContainer)) as IServiceContainer;
            DesignerOptionService optionService =
                conta.GetService(typeof(DesignerOptionService)) as DesignerOptionService;

            if (optionService != null)
            {
                conta.RemoveService(typeof(DesignerOptionService));
            }

            DesignerOptionService dos = new DesignerOptionServiceExt4GridWithoutSnapping(gridSize);
            conta.AddService(typeof(DesignerOptionService), dos);
                             
        }

        /// <summary>
        /// Removes all indicators and lets the designer  be free with no constraints.
        /// </summary>
        public void UseNoGuides()
        {
            // Uses the same replace step. The last Use* call made is the one in effect, because
            // each call drops the previous option service.
            IServiceContainer conta = this.GetService(typeof(IServiceContainer)) as IServiceContainer;
            DesignerOptionService optionService =
                conta.GetService(typeof(DesignerOptionService)) as DesignerOptionService;

            if (optionService != null)
            {
                conta.RemoveService(typeof(DesignerOptionService));
            }

            DesignerOptionService dos = new DesignerOptionServiceExt4NoGuides();
            conta.AddService(typeof(DesignerOptionService), dos); 
        }

        /// <summary>
        /// The Undo and Redo cases in DoAction call through this accessor.
        /// </summary>
        public UndoEngineExt GetUndoEngineExt()
        {
            return _undoEngine; 
        }
      


        /// <summary>
		/// Generates a skeleton for a new window. To do this, it accesses IDesignerHost.
		/// </summary>
		/// <param name="controlType"></param>
		/// <param name="controlSize"></param>
		/// <param name="loader"></param>
		/// <returns></returns>
		public IComponent CreateRootComponent(Type controlType, Size controlSize, BasicDesignerLoader loader)
		{
			IDesignerHost designerHost;

			try
			{		
				// With no designer host nothing can be built, so null is returned at once.
				designerHost = GetIDesignerHost();

				if (designerHost == null)
					return null;
								
				// If a root already exists it is returned and no second load starts, so repeated
				// calls give back the same root.
				if (designerHost.RootComponent != null)
					return designerHost.RootComponent;

                BasicHostLoader hostLoader;

                // With no caller loader, a BasicHostLoader for controlType is built and started
                // with BeginLoad, which hands the surface to the loader to fill the host. The
                // loader is then kept for IsModified.
                if (loader == null)
                {
                    hostLoader = new BasicHostLoader(controlType);
                    BeginLoad(hostLoader);

                    Loader = hostLoader;
                }
                else if (loader is BasicHostLoader)
                {
                    hostLoader = loader as BasicHostLoader; 
                    BeginLoad(hostLoader);

                    Loader = loader; 
                }

				// LoadErrors collects the failures the base surface saw during BeginLoad. The
				// throw lands in the catch below, so the caller receives null.
				if (LoadErrors.Count > 0)
				{					
					throw new Exception("DesignSurfaceExt.CreateRootComponent()\n\nThe root component of type " + controlType.ToString() + " could not be created.");
				}

				IDesignerHost dh = GetIDesignerHost();

				// A caller-supplied loader gets its root back as loaded, without the color and
				// size defaults below.
				if (loader != null)
				{
					return dh.RootComponent;
				}

				// The type is compared exactly, so a subclass of Control, UserControl or Form does
				// not match any branch and ends in the throw, which the catch turns into null.
				Type t = designerHost.RootComponent.GetType();
				Control rootView = null;  
			    
				// Set as BackColor LightGray and initial Size controlSize.
				if (t == typeof(Control))
                {
                    // View is the root designer's view control. Size is set through its
                    // PropertyDescriptor rather than directly, so the change goes through the
                    // component model instead of bypassing it.
                    rootView = View as Control;
					rootView.BackColor = Color.LightGray;		
					PropertyDescriptorCollection rootProperties = TypeDescriptor.GetProperties(rootView);
					PropertyDescriptor rootSize = rootProperties.Find("Size", false);
					if (rootSize != null)
					{
						rootSize.SetValue(dh.RootComponent, controlSize);
					}
				}
				else if (t == typeof(UserControl))
                {
                    // Same as the Control case, but the background is DarkGray.
                    rootView = View as Control;
					rootView.BackColor = Color.DarkGray;
					PropertyDescriptorCollection rootProperties = TypeDescriptor.GetProperties(rootView);
					PropertyDescriptor rootSize = rootProperties.Find("Size", false);
					if (rootSize != null)
					{
						rootSize.SetValue(dh.RootComponent, controlSize);
					}         
				}
				else if (t == typeof(Form))
                {
                    // A Form root keeps the size it was loaded with; only its background
                    // color is set, and controlSize is ignored.
                    rootView = View as Control;
					rootView.BackColor = Color.White; 
				}
				else
				{
					throw new Exception("DesignSurfaceExt.CreateRootComponent()\n\nThe root component can only be of type \nControl, UserControl or Form. Now root component is of type \n" + t.ToString());
				}

                ((Loader as BasicHostLoader)).IsModified = false;

				return dh.RootComponent;					
				}	
			catch
			{
				// Any failure ends here and becomes a null result, including the two exceptions
				// thrown inside the try.
				return null;
			}
		}
		
		/// <summary>
		/// Create a control via IDesignerHost.
		/// </summary>
		/// <param name="controlType"></param>
		/// <param name="controlSize"></param>
		/// <param name="controlLocation"></param>
		/// <returns></returns>
		public Control CreateControl(Type controlType, Size controlSize, Point controlLocation)
		{	 
            try
            {
                IDesignerHost designerHost = GetIDesignerHost();

                if (designerHost == null)
                    return null;
				
                // Every new control is parented to the root, so without one nothing is created.
                if (designerHost.RootComponent == null)
                    return null;

                // CreateComponent sites the component in the host's container, where it gets the
                // name the document uses for it later (see the Site.Name reads in
                // GetControlMapping).
                IComponent component = designerHost.CreateComponent(controlType);

                if (component == null)
                    return null;
					
                IDesigner designer = designerHost.GetDesigner(component);

                if (designer == null)
                    return null;
	
                // Gives the designer the chance to apply its new-component defaults, as a toolbox
                // drop would. Null means no default property values are passed in.
                if (designer is IComponentInitializer)
                    ((IComponentInitializer)designer).InitializeNewComponent(null);

                // Size and Location go through descriptors so the designer sees the change. A
                // property that is not found is skipped, not treated as an error. For example,
                // typeof(Button) with 75x23 at 10,10 gives a 75x23 button at 10,10 inside the
                // root.
                PropertyDescriptorCollection componentProperties = TypeDescriptor.GetProperties(component);
					
                PropertyDescriptor sizeDescriptor = componentProperties.Find("Size", false);
                if (sizeDescriptor != null)
                {
                    sizeDescriptor.SetValue(component, controlSize);
                }
                    
                PropertyDescriptor locationDescriptor = componentProperties.Find("Location", false);
                    
                if (locationDescriptor != null)
                {
                    locationDescriptor.SetValue(component, controlLocation);
                }
					
                (component as Control).Parent = designerHost.RootComponent as Control;
                // The control has just been made a child of the root control, so it appears on the
                // design view.
                return (Control)component;
            }
            catch (Exception excp)
            {
                // Wraps the failure with the method name and keeps the cause as the inner
                // exception. Unlike CreateRootComponent, this method throws instead of returning
                // null.
                throw new Exception("Exception in method DesignSurfaceExt.CreateControl().",excp); 
            }
        }

		
		/// <summary>
		/// Gets the IDesignerHost service. This is a must to get access to all components of
		/// this control.
		/// </summary>
		/// <returns></returns>
		public IDesignerHost GetIDesignerHost()
		{
			// The cast of a null GetService result is null, so callers check the result for null,
			// as CreateRootComponent and CreateControl do.
			return (IDesignerHost)GetService(typeof(IDesignerHost));
		}
		
		/// <summary>
		/// Gets the UserControl.
		/// </summary>
		/// <returns></returns>
		public Control GetView()
		{
			// Dock is set to Fill on every call, so the view fills whatever container the caller
			// places it in.
			Control c = this.View as Control;
			c.Dock = DockStyle.Fill;
			return c;
		}

		/// <summary>
		/// Hooks tab order for all controls. 
		/// </summary>
		public void InvokeTabOrder()
		{
			// Hooks every component reachable from the designer host, then records the mode so
			// SwitchTabOrder knows to leave it next time.
			TabOrder.HookTabOrder(GetIDesignerHost());
			_tabOrderMode = true;
		}

		/// <summary>
		/// Removes tab order hook  for all controls. 
		/// </summary>
		public void DisposeTabOrder()
		{
			TabOrder.HookTabOrder(GetIDesignerHost());
			// Cleared so the next SwitchTabOrder goes back to InvokeTabOrder.
			_tabOrderMode = false;
		}

		/// <summary>
		/// Prepares all needed services: the undo engine records changes through the component
		/// serialization service, and the clipboard commands go through the designer serialization
		/// service.
		/// </summary>
		private void InitServices()
		{
			// Each service block follows one pattern: remove any existing registration of the
			// type, then add the new instance. The false argument keeps the removal inside this
			// container and does not pass it to a parent.
			_nameCreationService = new NameCreationServiceImp();
			if (_nameCreationService != null)
			{
				ServiceContainer.RemoveService(typeof(INameCreationService), false);
				ServiceContainer.AddService(typeof(INameCreationService), _nameCreationService);
			}

			// The CodeDom serialization service is built on the surface's own service container,
			// so it resolves the other services it needs from there.
			_codeDomComponentSerializationService = new CodeDomComponentSerializationService(ServiceContainer);
			if (_codeDomComponentSerializationService != null)
			{
				ServiceContainer.RemoveService(typeof(ComponentSerializationService), false);
				ServiceContainer.AddService(typeof(ComponentSerializationService), _codeDomComponentSerializationService);
			}

			_designerSerializationService = new DesignerSerializationServiceImpl(ServiceContainer);
			if (_designerSerializationService != null)
			{
				ServiceContainer.RemoveService(typeof(IDesignerSerializationService), false);
				ServiceContainer.AddService(typeof(IDesignerSerializationService), _designerSerializationService);
			}

			// The serializers resolve the type names they read back through this service.
			ServiceContainer.RemoveService(typeof(ITypeResolutionService), false);
			ServiceContainer.AddService(typeof(ITypeResolutionService), new TypeResolutionService());

			// The resource service needs the designer host, so it is looked up here rather than
			// passed in.
			IDesignerHost designerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;

			_resourceService = new ResourceServiceImpl(designerHost);
			if (_resourceService != null)
			{
				ServiceContainer.RemoveService(typeof(IResourceService), false);
				ServiceContainer.AddService(typeof(IResourceService), _resourceService);
			}

			_undoEngine = new UndoEngineExt(ServiceContainer);
			_undoEngine.Enabled = false; // Engine is available only in run mode. In any other case
			// it has to be disabled.
			if (_undoEngine != null)
			{
				ServiceContainer.RemoveService(typeof(UndoEngine), false);
				ServiceContainer.AddService(typeof(UndoEngine), _undoEngine);
			}

			// The menu command service gets this surface and the assignment manager.
			_designerMenuService = new MenuCommandServiceImpl(this, _assignmentMgr);
			ServiceContainer.AddService(typeof(IMenuCommandService), _designerMenuService);
		}


        /// <summary>
        /// Adds a new service.
        /// </summary>
        /// <param name="type">Type of new service.</param>
        /// <param name="serviceInstance">The service instance.</param>
        public void AddService(Type type, object serviceInstance)
        {
            // Goes straight to the container, so adding a type that is already registered throws.
            // The Use* methods avoid this by removing the old service first.
            ServiceContainer.AddService(type, serviceInstance);
        }


        /// <summary>
		/// Performs a system menu action.
		/// </summary>
		/// <param name="command"></param>
		public void DoAction(string command)
		{
			// A null or empty command does nothing.
			if (string.IsNullOrEmpty(command))
				return;
				
			// The menu command service is looked up on each call rather than cached.
			IMenuCommandService mcs = (IMenuCommandService)
				GetService(typeof(IMenuCommandService));
            
			try
			{
				// Command names must match the toolbar keys exactly, including case. For example,
				// "Align Left" runs StandardCommands.AlignLeft, but "align left" falls to the
				// default case and is ignored. GlobalInvoke runs whatever handler the menu service
				// has registered for that CommandID.
				switch(command)
                {
                    case "Cut":
                        mcs.GlobalInvoke(StandardCommands.Cut);
                        break; 
                    case "Copy":
                        mcs.GlobalInvoke(StandardCommands.Copy);
                        break; 
                    case "Paste":
                        mcs.GlobalInvoke(StandardCommands.Paste);
                        break; 
                    case "Delete":
                        mcs.GlobalInvoke(StandardCommands.Delete);
                        break; 
                    case "Select All":
                        mcs.GlobalInvoke(StandardCommands.SelectAll);
                        break; 
                    case "Align Left":
                        mcs.GlobalInvoke(StandardCommands.AlignLeft);
                        break; 
                    case "Align Vertically":
                        mcs.GlobalInvoke(StandardCommands.AlignVerticalCenters);
                        break; 
                    case "Align Right":
                        mcs.GlobalInvoke(StandardCommands.AlignRight);
                        break; 
                    case "Align Top":
                        mcs.GlobalInvoke(StandardCommands.AlignTop);
                        break; 
                    case "Align Horizontally":
                        mcs.GlobalInvoke(StandardCommands.AlignHorizontalCenters);
                        break; 
                    case "Align Bottom":
                        mcs.GlobalInvoke(StandardCommands.AlignBottom);
                        break; 
                    case "Make Same Width":
                        mcs.GlobalInvoke(StandardCommands.SizeToControlWidth);
                        break; 
                    case "Make Same Height":
                        mcs.GlobalInvoke(StandardCommands.SizeToControlHeight);
                        break; 
                    case "Make Same Size":
                        mcs.GlobalInvoke(StandardCommands.SizeToControl);
                        break; 
                    case "Center Horizontally":
                        mcs.GlobalInvoke(StandardCommands.CenterHorizontally);
                        break; 
                    case "Center Vertically":
                        mcs.GlobalInvoke(StandardCommands.CenterVertically);
                        break; 
                    case "Bring to front":
                        mcs.GlobalInvoke(StandardCommands.BringToFront);
                        break; 
                    case "Bring forward":
                        mcs.GlobalInvoke(StandardCommands.BringForward);
                        break; 
                    case "Send to back":
                        mcs.GlobalInvoke(StandardCommands.SendToBack);
                        break; 
                    case "Send backward":
                        mcs.GlobalInvoke(StandardCommands.SendBackward);
                        break; 
                    // Undo and Redo bypass the menu service and go to the undo engine. Tab order
                    // and Assign are handled inside this class.
                    case "Undo":
                        GetUndoEngineExt().Undo();
                        break;
                    case "Redo":
                        GetUndoEngineExt().Redo();
                        break;
                    case "SetTabOrder":
                        SwitchTabOrder();
                        break;
                    case "Assign":
                        DoAssign();
                        break;
                    default: // all non existing system menu commands are ignored.
                        break;
                }
			}
			catch(Exception excp)
			{
				// Rethrown with the command text in the message and the original exception as the
				// inner one, so a failed menu action shows which command it was.
				throw new Exception("DesignSurfaceExt.DoAction(\""+command+"\")",excp);	
			}
		}

		/// <summary>
		/// Assigns a control with
		/// - a template
		/// - an enable function
		/// - a vizualizer
		/// </summary>
		private void DoAssign()
		{
			try
			{
				IDesignerHost dh = GetService(typeof(IDesignerHost)) as IDesignerHost;
				// Assignments are made one control at a time, so the method returns quietly when
				// zero or several components are selected.
				ISelectionService ss = (ISelectionService)dh.GetService(typeof(ISelectionService));
				ICollection c = ss.GetSelectedComponents();
				if (c.Count != 1)
				{
					return;
				}

				// Verify the control list. Remove controls and assignments if control
				// is not part of design view.
				_assignmentMgr.VerifyAssignments();

				// The collection holds exactly one item here, so a single MoveNext reaches it.
				IEnumerator ie = c.GetEnumerator();
				ie.MoveNext();

				Control ctrl = ie.Current as Control;

				// Hands the selected control to the manager's dialog, where its assignments are
				// edited. Any exception in this method is rethrown with the method name, so a
				// failed assign reaches DoAction with its cause.
				_assignmentMgr.AssignmentDialog(ctrl);
			}
			catch (Exception excp)
			{
				throw new Exception("Exception in method DesignSurfaceExt.DoAssign().", excp);
			}
		}

		/// <summary>
		/// Fills the params and buffers for editing.
		/// </summary>
		public void SetControlParameters(List<string> realTimeParamList,
			List<string> realTimeBufferList)
		{
			// Passes both name lists unchanged to the assignment manager.
			_assignmentMgr.SetParameters(realTimeParamList, realTimeBufferList); 
		}

        /// <summary>
        /// Builds a flat list of event records. For each control it adds the control's stored
        /// assignments first, then one or two default records chosen by control type. It returns
        /// null when the manager has no control list.
        /// </summary>
        public List<AlgControlEventData> GetControlMapping()
        {
            IDesignerHost dh = GetService(typeof(IDesignerHost)) as IDesignerHost;
            List<Control> control_list = _assignmentMgr.GetControlList();
            if (control_list == null)
                return null; 

            // Run before the list is read, as in DoAssign, so the records cover only controls
            // still present in the design view.
            _assignmentMgr.VerifyAssignments();

            List<AlgControlEventData> list = new List<AlgControlEventData>();

            foreach (Control control in control_list)
            {
                List<AlgControlEventData> assigned_list = _assignmentMgr.GetControlAssignment(control);
                if (assigned_list != null)
                {
                    list.AddRange(assigned_list);
                }

                // Determine real time control name
                string rt_name = string.Empty;

                // rt_name becomes the first non-empty real-time name among the control's
                // assignments. For example, names "", "Gain1", "Gain2" give "Gain1", and the
                // default records below reuse it.
                if (assigned_list != null)
                {
                    foreach (AlgControlEventData e in assigned_list)
                    {
                        if ((e._rtControlName != null) && (e._rtControlName != string.Empty))
                        {
                            rt_name = e._rtControlName;
                            break;
                        }
                    }
                }

                AlgControlEventData d = new AlgControlEventData();

                if (rt_name != string.Empty)
                {
                    d._rtControlName = rt_name;
                }
  
                // The match is on the full type name string, so controls from the CustomControls
                // and DigitalScopeControl namespaces are recognized by name alone. A subclass has
                // a different name, falls to the default case, and gets no default record.
                switch (control.GetType().FullName)
                {
                    case "System.Windows.Forms.Button":
                        // Site.Name is the control's name in the design document, which links each
                        // record to its control.
                        d._controlName   = dh.GetDesigner(control).Component.Site.Name;
                        d._eventName     = "OnClick";
                        list.Add(d);
                        break;
                    // A CheckBox yields two records, ON and OFF, both with an empty event type and
                    // the same rt_name.
                    case "System.Windows.Forms.CheckBox":
                        d._controlName   = dh.GetDesigner(control).Component.Site.Name;
                        d._eventName     = "OnCheckedChangedON";
                        d._eventType     = string.Empty;
                        list.Add(d);

                        // A fresh object is needed because the list holds a reference to the first
                        // record; reusing d would overwrite the ON entry.
                        d = new AlgControlEventData();
                        if (rt_name != string.Empty)
                        {
                            d._rtControlName = rt_name;
                        }

                        d._controlName   = dh.GetDesigner(control).Component.Site.Name;
                        d._eventName     = "OnCheckedChangedOFF";
                        d._eventType     = string.Empty;
                        list.Add(d);
                            
                        break;
                    case "System.Windows.Forms.RadioButton":
                    case "SharcDesigner.RALDARENRadioButton":
                        d._controlName   = dh.GetDesigner(control).Component.Site.Name;
                        d._eventName     = "OnValueChanged";
                        list.Add(d);
                        break;
                    case "System.Windows.Forms.Label":
                    case "CustomControls.ActiveLabel":
                        d._controlName   = dh.GetDesigner(control).Component.Site.Name;
                        d._eventName     = "OnCaptionTextChanged";
                        list.Add(d);
                        break;
                    case "System.Windows.Forms.PictureBox":
                        d._controlName   = dh.GetDesigner(control).Component.Site.Name;
                        d._eventName     = "OnImageChanged";
                        list.Add(d);
                        break;
                    case "System.Windows.Forms.TextBox":
                    case "CustomControls.ActiveTextBox":
                        d._controlName   = dh.GetDesigner(control).Component.Site.Name;
                        d._eventName     = "OnTextChanged";
                        list.Add(d);
                        break;
                    case "DigitalScopeControl.Plot":
                        d._controlName   = dh.GetDesigner(control).Component.Site.Name;
                        d._eventName     = "OnDrawPlot";
                        list.Add(d);
                        break;
                    case "CustomControls.RaldarenChannelViewCtrl":
                    case "SharcDesigner.RALDARENChannelView":
                        // For channel views, each of the two records takes its real-time name from
                        // the assignment whose event name matches, which overrides rt_name for the
                        // first record.
                        if (assigned_list != null)
                        {
                            foreach (AlgControlEventData e in assigned_list)
                            {
                                if ((e._rtControlName != null) && (e._rtControlName != string.Empty) && (e._eventName == "OnDrawFreqResponsePlot"))
                                {
                                    d._rtControlName = e._rtControlName;
                                    break;
                                }
                            }
                        }

                        d._controlName   = dh.GetDesigner(control).Component.Site.Name;
                        d._eventName     = "OnDrawFreqResponsePlot";
                        list.Add(d);

                        // Add now time response plot
                        d = new AlgControlEventData();

                        // The second record starts without rt_name, so it gets a real-time name
                        // only from a matching time-response assignment. For example, a single
                        // assignment (OnDrawTimeResponsePlot, "B") sets rt_name to "B", so both
                        // records carry "B". A single assignment (OnDrawFreqResponsePlot, "A")
                        // gives "A" to the first record and leaves the second with no real-time
                        // name.
                        if (assigned_list != null)
                        {
                            foreach (AlgControlEventData e in assigned_list)
                            {
                                if ((e._rtControlName != null) && (e._rtControlName != string.Empty) && (e._eventName == "OnDrawTimeResponsePlot"))
                                {
                                    d._rtControlName = e._rtControlName;
                                    break;
                                }
                            }
                        }

                        d._controlName   = dh.GetDesigner(control).Component.Site.Name;
                        d._eventName     = "OnDrawTimeResponsePlot";
                        list.Add(d);
                        break;
                    case "CustomControls.LiveFftControl":
                    case "SharcDesigner.RALDARENLiveFFT2":
                        d._controlName   = dh.GetDesigner(control).Component.Site.Name;
                        d._eventName     = "OnDrawPlot";
                        list.Add(d);
                        break;
                    case "CustomControls.BufferView":
                    case "SharcDesigner.RALDARENBufferView":
                    case "SharcDesigner.RALDARENPeakPlot":
                        d._controlName   = dh.GetDesigner(control).Component.Site.Name;
                        d._eventName     = "OnSetValue";
                        list.Add(d);
                        break;
                    // Any other control type contributes only its stored assignments, with no
                    // default record.
                    default:
                        break;
                }
            }
            // The order is control by control: stored assignments first, then that control's
            // default records.
            return list;
        }

        public string RootControlName
        {
            get
            {
                // Reads the name from the host's root component, cast to Control.
                IDesignerHost dh = GetService(typeof(IDesignerHost)) as IDesignerHost;
                Control rootControl = dh.RootComponent as Control;
                return rootControl.Name;
            }
        }

        public void SaveAssignments(XmlTextWriter f)
        {
            // Writes all assignments held by the manager to the caller's writer.
            _assignmentMgr.Save(f);
        }

        public void LoadAssignments(XmlTextReader reader)
        {
            // Reads assignments back through the same manager, as the counterpart of
            // SaveAssignments.
            _assignmentMgr.Load(reader);
        }

        #endregion
	}
}
