/*
 * Sets up the shared SHARC settings form for the ADSP-2136x family. The constructor that takes a
 * control list names the processor, blocks instrument bus selection and supplies the in/out mode
 * and adapter version lists. It does this before the base brings its entries into state. The
 * parameterless constructor assigns none of these, so a form built that way has no processor name
 * and no item lists.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using SharcPubLib;

namespace SharcPubLib.Forms
{
    public class Sharc2136xReg : SharcICForm
    {
        /// <summary>
        /// Required Designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        [System.Diagnostics.DebuggerStepThrough()]
        public Sharc2136xReg()
        {
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public Sharc2136xReg(System.Collections.ArrayList ControlArr)
            : base(ControlArr)
        {

            //  Control initialisierungen 
            this.Init();

            //  Entries in richtigen Zustand versetzen
            this.UpdateEntries(ControlArr, true, 0);
            base.FollowUpdateEntries();
        }

        private void Init()
        {
            //' Prozessorbezeichnung setzen
            this.Processor = "ADSP-2136x";

            //'VISA-Auswahl sperren
            this.EnableVISASelection = false;

            //' Adressmode-Items erstellen
            this.InitInOutModes();

            // API-Version
            this.InitAPIVersions();

        }

        private void InitInOutModes()
        {
            //' Adressmode-Items
            System.Collections.ArrayList TempItems = new System.Collections.ArrayList();
            TempItems.Add("Normal");
            TempItems.Add("Slave");
            TempItems.Add("No/Bus do DSP Control");
            TempItems.Add("Enable Input Mode");
            TempItems.Add("Enable Output Mode");
            // Replaces the whole mode list with these five entries, kept in insertion order.
            this.AddInOutItems = TempItems;
        }

        private void InitAPIVersions()
        {
            //' API-Versions-Items
            System.Collections.ArrayList TempItems = new System.Collections.ArrayList();
            TempItems.Add("USB-EZ110 Rev 1.08");
            TempItems.Add("USB-EZ100 Rev 2.08");
            // Two adapter versions, kept in the order added.
            this.APIVersionItems = TempItems;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing) {
            // Disposes the container only when disposing is true and it is not null; the base
            // always disposes afterwards.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
