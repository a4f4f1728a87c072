using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Channel;
using Analog.BaseLib.IC;
using Analog.Logging;
using SharcPubLib;

namespace SharcTests
{
    // The board as the algorithm tests see it: every package written is kept, nothing is read.
    class Capture : HWDriver
    {
        public readonly List<Package> Written = new List<Package>();
        public override bool Write(Package pack) { Written.Add(pack); return true; }
        public override PackageReturn Read(Package pack) => null;
    }

    // The host's part for the algorithm jobs, as the host example joins them: an algorithm in a
    // host cell on a SharcDSP (or the IC given) of a fresh document, its packages caught.
    static class AlgorithmHost
    {
        internal static (BaseAlgorithm alg, Capture ic) Place(Type t, BaseCell cell, BaseIC ic = null)
        {
            SigmaMessageBox.SuppressDialogs = true;
            var doc = new Document(Path.Combine(Path.GetTempPath(), "alg-" + Guid.NewGuid().ToString("N"), "Demo.dsp"));
            ic = ic ?? new SharcDSP();
            ic.Name = "IC1";
            ic._doc = doc;
            doc.Add(ic);
            var capture = new Capture();
            ic.Driver = capture;
            cell.Text = t.Name;
            doc.Add(cell);
            BaseAlgorithm alg = cell.AddAlgorithm(t, ic.Name);
            alg.Text = t.Name;
            return (alg, capture);
        }

        // the code lines, trimmed, as the host takes them outside design mode
        internal static string[] CodeOf(BaseAlgorithm alg)
        {
            DspSystem.DesignMode = 0;
            try
            {
                return alg.Code.Cast<object>().Select(l => ((string)l).Trim()).ToArray();
            }
            finally
            {
                DspSystem.DesignMode = 1;
            }
        }
    }
}
