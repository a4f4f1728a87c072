/*
 * Gives a Windows Forms design surface a per-culture cache of ResX readers and writers that all
 * wrap one in-memory stream, created lazily, and hands back that stream's bytes. A reader or
 * writer is made on the first request for a culture and reused after that. Reading Resources or
 * disposing first runs the close-and-clear step. That step only does its work when the configured
 * class library folder carries the expected marker; otherwise the cached readers and writers stay
 * open.
 */
using System;
using System.CodeDom;
using System.ComponentModel.Design;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Resources.Tools;
using System.Collections;
using System.Globalization;

namespace SharcDesignerVDSP
{
    /// <summary>
    /// Resource service that keeps ResX readers and writers per culture on an in-memory stream
    /// </summary>
    internal class ResourceServiceImpl : IResourceService, IDisposable
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ResourceServiceImpl(IDesignerHost host)
        {
            this.host = host;
            this.writers = new Hashtable();
            this.readers = new Hashtable();
        }
        #region Fields
        /// <summary>
        /// Keyed by CultureInfo; a culture missing from the table reads back as null, and that null
        /// is what triggers creating a new writer.
        /// </summary>
        private Hashtable writers;
        private Hashtable readers;
        private IDesignerHost host;
        /// <summary>
        /// Created by whichever of GetResourceReader or GetResourceWriter runs first, then shared
        /// by every reader and writer; it stays null until then.
        /// </summary>
        private MemoryStream ms;
        private bool disposed = false;
        #endregion
        #region Methods
        /// <summary>
        /// destructor
        /// </summary>
        ~ResourceServiceImpl()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Clear writers and readers collections
        /// </summary>
        private void SerializationComplete()
        {
            // Nothing is closed or cleared unless the folder setting is present and its
            // upper-cased text contains the marker, so in other setups repeated calls leave both
            // caches untouched.
            if ((ConfigSettings.GetClassLibFolder() != null) && (ConfigSettings.GetClassLibFolder().ToUpper().Contains(@"VDSP++")))
            {

                foreach (IResourceWriter writer in this.writers.Values)
                {
                    if (writer != null)
                    {
                        writer.Close();
                        writer.Dispose();
                    }
                }
                // Clearing after closing means a later request for the same culture builds a fresh
                // writer instead of returning a closed one.
                this.writers.Clear();
                foreach (IResourceReader reader in this.readers.Values)
                {
                    if (reader != null)
                    {
                        reader.Close();
                        reader.Dispose();
                    }
                }
                this.readers.Clear();

            }
        }
      
        /// <summary>
        /// byte-based resources
        /// </summary>
        public byte[] Resources
        {
            get
            {
                this.SerializationComplete();
                // Null when no reader or writer was ever requested.
                if (ms == null)
                {
                    return null;
                }
                return this.ms.ToArray();
            }
        }

        /// <summary>
        /// Create a ResX reader on the fly
        /// </summary>
        /// <param name="info">cultures established through a component designer</param>
        public IResourceReader GetResourceReader(CultureInfo info)
        {
            // A null culture key makes the Hashtable indexer throw ArgumentNullException before
            // anything is created.
            ResXResourceReader reader = (ResXResourceReader)readers[info];
            if (reader == null)
            {
                if (this.ms == null)
                {
                    this.ms = new MemoryStream();
                }
                reader = new ResXResourceReader(this.ms);
                // Add cannot hit a duplicate key here because the lookup above just returned null
                // for this culture.
                readers.Add(info, reader);
            }
            return reader;
        }

        /// <summary>
        /// Create a ResX writer on the fly
        /// </summary>
        /// <param name="info"> cultures established through a component designer</param>
        public IResourceWriter GetResourceWriter(CultureInfo info)
        {
            ResXResourceWriter writer = (ResXResourceWriter)writers[info];
            if (writer == null)
            {
                if (ms == null || !ms.CanWrite)
                {
                    ms = new MemoryStream();
                }
                writer = new ResXResourceWriter(ms);
                writers.Add(info, writer);
            }
            return writer;
        }
      
        /// <summary>
        /// IDisposable interface
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clear writers and readers collections
        /// </summary>
        private void Dispose(bool disposing)
        {
            // The disposing flag is not consulted, so the finalizer and Dispose run the same
            // cleanup, and setting disposed makes any second call do nothing.
            if (!this.disposed)
            {
                this.SerializationComplete();
            }
            this.disposed = true;
        }
        #endregion
    }
}
