/*
 * Turns the designer's tab-order view on and off by creating and disposing a TabOrder type loaded
 * by name through reflection. The single _tabOrder instance is the shared state. HookTabOrder
 * creates it when absent and disposes it when present, so repeated calls toggle the view.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.ComponentModel.Design;

namespace SharcDesignerVDSP
{
	/// <summary>
	/// This class is used to hook/unhook tab order behavior.
	/// After a call to HookTabOrder, you can use ITabOrderingService
	/// to navigate between parent/child controls on the designer.
	/// 
	/// Use DisposeTabOrder to disable the tab order behavior.
	/// </summary>
	public class TabOrderHooker
	{
		/// Private reference to the taborder
		private object _tabOrder;
	
		/// Public method call to hook the behavior of the taborder
		public void HookTabOrder(IDesignerHost host)
		{
			// Checked outside the try, so this exception reaches the caller unwrapped.
			if (host.RootComponent == null)
			{
				throw new Exception("Error: 5013");
			}

			try 
			{
				Assembly asm = typeof(System.Windows.Forms.Design.ControlDesigner).Assembly;
				Type tabOrderType = asm.GetType("System.Windows.Forms.Design.TabOrder");

				if (_tabOrder == null)
					_tabOrder = Activator.CreateInstance(tabOrderType, new object[] {host});
				else
					DisposeTabOrder();
			}
			catch (Exception ex)
			{
				// Any load, lookup or construction failure is rethrown with the original as the
				// inner exception.
				throw new Exception("Error: Cannot create TabIndex.\r\n", ex);
			}
		}
	
		/// Public method to hook the disposing of table order
		public void DisposeTabOrder()
		{
			if (_tabOrder == null)
				return;

			try 
			{
				Assembly asm = typeof(System.Windows.Forms.Design.ControlDesigner).Assembly;
				Type tabOrderType = asm.GetType("System.Windows.Forms.Design.TabOrder");

				// Dispose(true) is invoked through reflection with public and non-public instance
				// binding; the field is cleared only if this succeeds.
				tabOrderType.InvokeMember("Dispose", 
					BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Public
					, null, _tabOrder, new object[]{true});
			
				_tabOrder = null;
			}
			catch (Exception ex)
			{
				throw new Exception("Error: Cannot dispose TabOrder.\r\n", ex);
			}
		}
	}
}
