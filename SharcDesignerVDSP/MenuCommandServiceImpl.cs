/*
 * Replaces the designer's context menu with a fixed menu holding an assign entry, cut, copy, paste
 * and delete, and enables each entry according to which menu was requested, the selection and the
 * clipboard. Every entry shares one click handler, which either invokes the matching standard
 * designer command or asks the assignment manager from the constructor to verify assignments and
 * open its dialog.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Windows.Forms.Design;
using System.Collections;
using System.Drawing;
using System.Resources;

namespace SharcDesignerVDSP {
	/// <summary>
	/// Changes the design time user interface, by customizing the context
	/// menu.
	/// </summary>         

	internal class MenuCommandServiceImpl : MenuCommandService {
		private ControlAssignmentManager assignMgr;
       
		public MenuCommandServiceImpl(IServiceProvider serviceProvider,ControlAssignmentManager mgr) : base(serviceProvider) {
			
			assignMgr=mgr;
		}

		public override void ShowContextMenu(CommandID menuID, int x, int y) {

			
			ContextMenu menu = new ContextMenu();

			MenuItem psuedoDefault=new MenuItem("&Assign user interface...",new EventHandler(MenuItemClicked));
			MenuItem cutMenu=new MenuItem("&Cut",new EventHandler(MenuItemClicked));
			MenuItem copyMenu=new MenuItem("C&opy",new EventHandler(MenuItemClicked));
			MenuItem pasteMenu=new MenuItem("&Paste",new EventHandler(MenuItemClicked));
			MenuItem deleteMenu=new MenuItem("&Delete",new EventHandler(MenuItemClicked));

			// Assign stays disabled unless a selection menu has exactly one selected component
			// whose type the manager accepts.
			psuedoDefault.Enabled=false;
	            
			menu.MenuItems.Add(psuedoDefault);
			menu.MenuItems.Add("-");
			menu.MenuItems.Add(cutMenu);
			menu.MenuItems.Add(copyMenu);
			menu.MenuItems.Add(pasteMenu);
			menu.MenuItems.Add(deleteMenu);


			try {


				IDesignerHost host=GetService(typeof(IDesignerHost)) as IDesignerHost;

				// The container menu has no selection to act on, so only paste can stay enabled,
				// and only when the clipboard holds ControlAssignment data.
				if(menuID.ID == MenuCommands.ContainerMenu.ID) {
					cutMenu.Enabled=false;
					copyMenu.Enabled=false;
					deleteMenu.Enabled=false;
				
					IDataObject data=Clipboard.GetDataObject();
					if(data==null || !data.GetDataPresent("ControlAssignment")) {
						pasteMenu.Enabled=false;
					}
				}
				else if(menuID.ID == MenuCommands.SelectionMenu.ID) {
					ISelectionService selSvc=
						(ISelectionService)host.GetService(typeof(ISelectionService));

					if(selSvc !=null && selSvc.GetSelectedComponents().Count==1) {
						ICollection comps = selSvc.GetSelectedComponents();
						IEnumerator iter = comps.GetEnumerator();
						iter.MoveNext();
						Control target =iter.Current as Control;

						if(target != null && assignMgr.IsAssignableControlType(target.GetType())) {
							psuedoDefault.Enabled=true;
						}
					}
				}
				else {
					// Any other menu ID shows no menu at all.
					return;
				}
			
				
				Control container = (host.RootComponent as Control);
				
				
				// The screen point from x and y is converted relative to the root control, and the
				// menu appears only when that point lies within its client area.
				Point pt = container.PointToClient(new Point(x,y));
				if(!container.ClientRectangle.Contains(pt))
					return;
				
				
				menu.Show(container,pt);
			}
			catch {}

		}

		private void MenuItemClicked(object sender,System.EventArgs e) {
				MenuItem menu=sender as MenuItem;
			
				if(menu==null) {
					return;
				}
				// Dispatch compares item captions, so these strings must match the ones built in
				// ShowContextMenu exactly, mnemonic ampersands included.
				switch(menu.Text) {
					case "&Cut": GlobalInvoke(StandardCommands.Cut); break;
					case "C&opy": GlobalInvoke(StandardCommands.Copy); break;
					case "&Paste": GlobalInvoke(StandardCommands.Paste); break;
					case "&Delete": GlobalInvoke(StandardCommands.Delete); break;
					case "&Assign user interface...": DoAssign();
									 break;
					
				}
			
				
		}

		private void DoAssign() { 
			try {
				IDesignerHost host=GetService(typeof(IDesignerHost)) as IDesignerHost;
				ISelectionService selSvc=(ISelectionService)host.GetService(typeof(ISelectionService));

				ICollection comps = selSvc.GetSelectedComponents();

				if(comps.Count==0) {
					return;
				}
				// Assignments are verified before the dialog opens; with several components
				// selected, only the first is used.
				assignMgr.VerifyAssignments();

				IEnumerator iter = comps.GetEnumerator();
				iter.MoveNext();
				Control target =iter.Current as Control;	
			
				assignMgr.AssignmentDialog(target);
			}	catch  {}
		}
	}
}
