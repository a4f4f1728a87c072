/*
 * Hands the designer ResX readers and writers per culture, all built over one shared memory stream
 * that is created on the first request. Reading Resources, disposing or finalizing closes and
 * disposes every cached reader and writer and empties both caches. After that, later requests
 * create fresh objects; a writer request replaces the closed stream with a new one.
 */
using System;
using System.IO;
using System.ComponentModel.Design;
using System.Collections;
using System.Globalization;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.Resources;
using System.Windows.Forms;

namespace SharcDesigner
{
	internal class ResourceServiceImpl : IResourceService, IDisposable 
	{

		private Hashtable writers, readers;
		private IDesignerHost host;
		private MemoryStream ms;
		private bool disposed;

		public ResourceServiceImpl(IDesignerHost host) {
			this.host = host;  
			this.writers = new Hashtable();
			this.readers = new Hashtable();
		}

		~ResourceServiceImpl() {
			this.Dispose(false);
		}

		private void SerializationComplete() {
			foreach(IResourceWriter writer in writers.Values) {
				if (writer != null) {
					writer.Close();
					writer.Dispose();
				}
			}
			writers.Clear();
			foreach(IResourceReader reader in readers.Values) {
				if (reader != null) {
					reader.Close();
					reader.Dispose();
				}
			}
			readers.Clear();
		}

		/// <SUMMARY>
		/// Returns a byte array containing language neutral resources
		/// </SUMMARY>
		/// <SEEALSO class="System.Resources.ResourceWriter" />
		/// <SEEALSO class="System.Resources.ResourceReader" />
		public byte[] Resources {
			get {
				SerializationComplete();
				// This is null until a reader or writer has been requested, since only those calls
				// create the stream.
				if (ms == null) 
				{
					return null;
				}
				return ms.ToArray();
			}
		}

		public IResourceReader GetResourceReader(CultureInfo info) {
			// A culture seen before gets its cached reader back; a new culture gets a new reader
			// over the shared stream.
			ResXResourceReader reader = (ResXResourceReader)readers[info];

			if (reader == null) {
				if (ms == null) {
					ms = new MemoryStream();
				}        
				reader = new ResXResourceReader(ms);
				readers.Add(info, reader);            
			} 
			return reader;
		}

		public IResourceWriter GetResourceWriter(CultureInfo info) {
			ResXResourceWriter writer = (ResXResourceWriter)writers[info];

			if (writer == null) {
				if (ms == null || !ms.CanRead) {
					ms = new MemoryStream();
				}        
				writer = new ResXResourceWriter(ms);
				writers.Add(info, writer);            
			}
			return writer;
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing) {
			// The disposed flag limits cleanup to one run, whether it comes from Dispose or from
			// the finalizer.
			if (!disposed) {
				SerializationComplete();
			}
			disposed = true;
		}
	}
}
