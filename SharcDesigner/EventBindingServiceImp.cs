/*
 * Supplies an event-binding service whose hooks all do nothing: method names come back empty, no
 * existing methods are offered, and every request to show code returns false.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.ComponentModel.Design;

namespace SharcDesigner
{
	public class EventBindingServiceImp : EventBindingService
	{
		public EventBindingServiceImp(IServiceProvider myhost): base (myhost)
		{
		}

		protected override string CreateUniqueMethodName(IComponent component, EventDescriptor e)
		{
			return "";
		}

		protected override ICollection GetCompatibleMethods(EventDescriptor e)
		{
			// A new empty list is built on each call, so the event dropdown never lists existing
			// handlers.
			return new ArrayList();
		}

		protected override bool ShowCode(IComponent component, EventDescriptor e, string methodName)
		{
			return false;
		}

		protected override bool ShowCode(int lineNumber)
		{
			return false;
		}

		protected override bool ShowCode()
		{
			return false;
		}
	}
}
