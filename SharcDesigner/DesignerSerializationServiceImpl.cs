/*
 * Implements designer clipboard serialization by delegating to the ComponentSerializationService
 * resolved from the given provider: Serialize writes only Control objects into a new store, and
 * Deserialize turns such a store back into components.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

namespace SharcDesigner
{
	class DesignerSerializationServiceImpl : IDesignerSerializationService
	{
		IServiceProvider	_serviceProvider;

		public DesignerSerializationServiceImpl( IServiceProvider serviceProvider )
		{
			_serviceProvider = serviceProvider;
		}

		public System.Collections.ICollection Deserialize( object serializationData )
		{
			// Any data that is not a SerializationStore becomes null here and falls through to the
			// empty array.
			SerializationStore store = serializationData as SerializationStore;
			if ( store != null )
			{
				ComponentSerializationService css = _serviceProvider.GetService( typeof( ComponentSerializationService ) ) as ComponentSerializationService;
				return css.Deserialize( store );
			}

			//Error
			return new object[] { };
		}

		public object Serialize( System.Collections.ICollection objects )
		{
			ComponentSerializationService css = _serviceProvider.GetService( typeof( ComponentSerializationService ) ) as ComponentSerializationService;

			SerializationStore storeReturn = null;

			using ( SerializationStore store = css.CreateStore() )
			{
				//Write only controls
				foreach ( object o in objects )
				{
					// Components that are not Controls are skipped, so a selection with none
					// yields an empty store.
					if ( o is Control )
					{
						css.Serialize( store, o );
					}
				}

				//Save result
				storeReturn = store;
			}

			return storeReturn;
		}
	}
}
