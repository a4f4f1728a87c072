/*
 * Supplies the designer's event-binding service with overrides that produce no code: no method
 * name, no compatible methods, and no code view from any ShowCode overload.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;

namespace SharcDesignerVDSP
{
	/// Event binding service of the designer.
	/// All of the functions are stubs.
	public class EventBindingServiceImp : EventBindingService
	{
		/// Constructor
		public EventBindingServiceImp(IServiceProvider myhost) : base(myhost)
		{
		}

		/// Stubbed function
		protected override string CreateUniqueMethodName(IComponent component, EventDescriptor e)
		{
			// An empty string is returned whatever the component or event.
			return "";
		}

		/// Stubbed function
		protected override ICollection GetCompatibleMethods(EventDescriptor e)
		{
			// A new empty list is returned on each call, so callers never get null.
			return new ArrayList();
		}

		/// Stubbed function
		protected override bool ShowCode(IComponent component, EventDescriptor e, string methodName)
		{
			return false;
		}

		/// Stubbed function
		protected override bool ShowCode(int lineNumber)
		{
			return false;
		}

		/// Stubbed function
		protected override bool ShowCode()
		{
			return false;
		} 

	}


}
