/*
 * Plain data holders passed to a module-building tool: one record per control event of an
 * algorithm cell, and one set of fields describing a whole cell. The cell fields run from naming
 * and toolbox placement through code arrays, runtime parameter and buffer tables and pin labels to
 * memory placement. Neither type has behaviour beyond constructor defaults and display text, so
 * callers fill and read the public fields directly. The string fields get non-null defaults, but
 * every list, dictionary and array list starts null and must be assigned before use.
 */
using System.Collections.Generic;
using System.Collections;
using Analog.BaseLib.IC;
using System.CodeDom;

using Northwoods.Go;
using System.Drawing;
using Analog.BaseLib;

namespace SharcDesignerVDSP
{
    public class AlgControlEventData
                {
            public string _eventName;
            public string _controlName;
            public string _controlTypeName;
            public string _uiDataName;
            public string _propertyName;
                   public string _rtControlName;
            /// <summary>
            /// Set to true in the constructor, so an event counts as a parameter event unless a
            /// caller clears it.
            /// </summary>
            public bool _isParamEvent;
                   public string _eventType;
            public AlgControlEventData()
            {
                   _isParamEvent = true;
                   _eventType = "";
            }

            /// <summary>
            /// Returns only the event name, so any control that displays these records through
            /// ToString shows that name.
            /// </summary>
            public override string ToString()
            {
                  return _eventName;
             }
        }

        // This class contains all information needed for the DLLBuilder Tool
        public class DLLBuilderInfo
        {
            public string cellName;
            public string toolboxCategory;
            public string treetoolboxCategory;
            public string description;
            public string tooltip;
            public string cellfriendlyName;
            public string algfriendlyName;
            public string stackType;
            public string precision;
            public bool IsBlockProcessing;
            public string assemblyCode;
            public List<Package> aParamPacks;
            public List<string> aDPSs;
            /// <summary>
            /// These map runtime parameter and buffer names to numeric values; the four dependency
            /// tables below map a name to the list of names tied to it.
            /// </summary>
            public Dictionary<string, double> rtParameters;
            public Dictionary<string, double> rtBuffers;
            public Dictionary<string, int> ins_and_outs;
            public Dictionary<string, List<string>> rtParamDependencies;
            public Dictionary<string, List<string>> rtBufferDependencies;
            public Dictionary<string, List<string>> rtSizeParamDependencies;
            public Dictionary<string, List<string>> rtSizeBufferDependencies;
            public CodeCompileUnit ctrlCompileUnit;
            public string ctrlName;
            public List<AlgControlEventData> algControlEvents;
            /// <summary>
            /// The fields ending in A and B, and the array lists with a B suffix, are kept as
            /// parallel pairs, and the constructor initialises none of them.
            /// </summary>
            public GrowthInfo aGrowthInfoA;
            public GrowthInfo aGrowthInfoB;
            public System.Collections.ArrayList aCode;
            public System.Collections.ArrayList aCodeB;
            public System.Collections.ArrayList aRelInfo;
            public System.Collections.ArrayList aDtaSectCodeRelInfo;
            public System.Collections.ArrayList aDtaSectDataRelInfo;
            public System.Collections.ArrayList aGlobTab;
            public System.Collections.ArrayList aGlobTabB;
            public System.Collections.ArrayList aGlobBuff;
            public long nInitCodeOffset;
            public System.Collections.ArrayList aPinLabel;
            public System.Collections.ArrayList aInPinLabel;
            public System.Collections.ArrayList aOutPinLabel;
            public bool bPinLabelScheme;
            public bool bIsVISA;
            public string paramMem;
            public string stateMem;
            public string extPreStateMem;
            public string stateBMem;
            public string stateCMem;
            public string scratchDMMem;
            public string scratchPMMem;
            public int paramArrangeType;
            public DLLBuilderInfo()
            {
                  toolboxCategory = string.Empty;
                  treetoolboxCategory = string.Empty;
                  description = string.Empty;
                  tooltip = string.Empty;
                  cellfriendlyName = string.Empty;
                  algfriendlyName = string.Empty;
                  // The numeric format and word width default to these strings when the caller
                  // sets nothing.
                  stackType = "Fixed Point";
                  precision = "32-Bit";
                  assemblyCode = string.Empty;
                  ctrlName = string.Empty;
                  // Starts at -1 rather than zero, so an offset that was never set can be told
                  // apart from a real offset of zero.
                  this.nInitCodeOffset = -1;
            }
        }
        }
