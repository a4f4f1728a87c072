/*
 * Sets up the shared SHARC settings form for one processor family. The constructor that takes a
 * control list fills in the processor name, turns on instrument bus selection and supplies the
 * in/out mode and adapter version lists. Only after that does it let the base bring its entries
 * into state. The parameterless constructor does none of this, so it leaves the name and both
 * lists unset.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;

namespace SharcPubLib.Forms
{
    public class Sharc2146xReg : SharcICForm
    {
        /// <summary>
        /// Required Designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        [System.Diagnostics.DebuggerStepThrough()]
        public Sharc2146xReg()
        {
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public Sharc2146xReg(System.Collections.ArrayList ControlArr)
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
            this.Processor = "ADSP-2146x";

            //'VISA-Auswahl freigeben
            this.EnableVISASelection = true;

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
            // Hands the base a fresh list of five modes each time, in the order they were added.
            this.AddInOutItems = TempItems;
        }

        private void InitAPIVersions()
        {
            //' API-Versions-Items
            System.Collections.ArrayList TempItems = new System.Collections.ArrayList();
            TempItems.Add("USB-EZ110 Rev 1.08");
            TempItems.Add("USB-EZ100 Rev 2.08");
            // Two adapter versions, offered in the order they were added.
            this.APIVersionItems = TempItems;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing) {
            // The container is disposed only on an explicit dispose and only when it is set; base
            // disposal always runs.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
