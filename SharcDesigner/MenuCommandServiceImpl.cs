/*
 * Builds and shows the designer's right-click menu, enabling items according to which menu the
 * host asked for. Clicks go either to the standard cut, copy, paste and delete commands or to an
 * assignment dialog. The manager passed to the constructor decides whether the title item is
 * enabled, and it verifies and opens assignments when that item is clicked. Clicks are matched by
 * item caption, so the captions built in ShowContextMenu and the cases in MenuItemClicked must
 * stay identical.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.ComponentModel.Design;
using System.Collections;

namespace SharcDesigner
{
	internal class MenuCommandServiceImpl : MenuCommandService
	{
		private	ControlAssignmentManager assignMgr;

		public MenuCommandServiceImpl(IServiceProvider serviceProvider, ControlAssignmentManager mgr) : base(serviceProvider) 
		{
			assignMgr = mgr;
		}

		public override void ShowContextMenu(CommandID menuID, int x, int y)
		{
			ContextMenu menu = new ContextMenu();
			MenuItem titleItem = new MenuItem("S&harc Designer", new EventHandler(MenuItemClicked));
			MenuItem cutItem = new MenuItem("Cu&t", new EventHandler(MenuItemClicked));
			MenuItem copyItem = new MenuItem("&Copy", new EventHandler(MenuItemClicked));
			MenuItem pasteItem = new MenuItem("&Paste", new EventHandler(MenuItemClicked));
			MenuItem deleteItem = new MenuItem("&Delete", new EventHandler(MenuItemClicked));
			// The title item starts disabled and is enabled only when a single control of an
			// assignable type is selected; it is also the entry point to the assignment dialog.
			titleItem.Enabled = false;
			menu.MenuItems.Add(titleItem);
			menu.MenuItems.Add("-");
			menu.MenuItems.Add(cutItem);
			menu.MenuItems.Add(copyItem);
			menu.MenuItems.Add(pasteItem);
			menu.MenuItems.Add(deleteItem);

			try
			{
				IDesignerHost host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;

				// The container menu applies to no selection, so only paste can be used, and paste
				// stays enabled only when the clipboard holds OEM text.
				if(menuID.ID == System.Windows.Forms.Design.MenuCommands.ContainerMenu.ID)
				{
					cutItem.Enabled = false;
					copyItem.Enabled = false;
					deleteItem.Enabled = false; 
					IDataObject data = Clipboard.GetDataObject();
					if ((data == null) || !data.GetDataPresent(DataFormats.OemText))
						pasteItem.Enabled = false;
				}
				else if(menuID.ID == System.Windows.Forms.Design.MenuCommands.SelectionMenu.ID)
				{
					ISelectionService service = (ISelectionService) host.GetService(typeof(ISelectionService));
					if((service != null) && (service.GetSelectedComponents().Count == 1))
					{
						ICollection comps = service.GetSelectedComponents();
						IEnumerator enumer = comps.GetEnumerator();
						enumer.MoveNext();
						Control ctrl = enumer.Current as Control;
						if(ctrl != null && assignMgr.IsAssignableControlType(ctrl.GetType()))
							titleItem.Enabled = true;
					}
				}
				else
					return;
				// The menu appears only when the screen point, converted to the root control's
				// client coordinates, falls inside its client area; any exception in this
				// block also leaves it unshown.
				Control ctrl_ = host.RootComponent as Control;
				Point pt = ctrl_.PointToClient(new Point(x,y));
				if(ctrl_.ClientRectangle.Contains(pt))
					menu.Show(ctrl_, pt);
			}
			catch
			{
			}
		}

		private void MenuItemClicked(Object sender, EventArgs e)
		{
			MenuItem m = sender as MenuItem;
			if (m == null)
				return;
			switch(m.Text)
			{
				case "&Paste":
					this.GlobalInvoke(StandardCommands.Paste);
					break;
				case "&Delete":
					this.GlobalInvoke(StandardCommands.Delete);
					break;
				case "Cu&t":
					this.GlobalInvoke(StandardCommands.Cut);
					break;
				case "&Copy":
					this.GlobalInvoke(StandardCommands.Copy);
					break;
				case "S&harc Designer":
					DoAssign();
					break;
			}
		}

		private void DoAssign()
		{
			try
			{
				IDesignerHost host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
				ISelectionService service = (ISelectionService) host.GetService(typeof(ISelectionService));
				ICollection comps = service.GetSelectedComponents();
				if (comps.Count == 0)
					return;
				// Assignments are verified before the dialog opens, and only the first selected
				// component is passed; if that component is not a Control, null is passed.
				assignMgr.VerifyAssignments();
				IEnumerator enumer = comps.GetEnumerator();
				enumer.MoveNext();
				Control ctrl = enumer.Current as Control;
				assignMgr.AssignmentDialog(ctrl);
			}
			catch
			{
			}
		}
	}
}
