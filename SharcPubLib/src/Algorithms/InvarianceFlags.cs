/*
 * The entries of the block template the generator blocks (ToneGenBlk, VCOBlk, WNoiseGenAlgBlk) list
 * in their Code: each names a step the code generator expands (register preserve and restore,
 * prologue and exit, loop counter, circular buffers). An entry is written as its own name.
 */
namespace SharcPubLib {

	/// <summary>How a generator block builds its code: from the math template of its base class or from its own block template.</summary>
	public enum ALG_TYPE {
		/// <summary>
		/// Declared first with no explicit value, so it is 0; a default-initialised ALG_TYPE field
		/// or default(ALG_TYPE) holds this member.
		/// </summary>
		BLOCK_ALGORITHM,
		/// <summary>
		/// Has the value 1; a cast from an integer is not checked against these two members, so a
		/// value such as 2 passes through with no name.
		/// </summary>
		MATH_ALGORITHM
	}

	/// <summary>
	/// All members are const, so each using assembly gets a copy of the text when it is compiled,
	/// and a changed value reaches other assemblies only once they are rebuilt. As a static class
	/// it cannot be instantiated.
	/// </summary>
	public static class InvarianceFlags {
		public const string circInput = "circInput";
		public const string circOutputMem = "circOutputMem";
		public const string circOutputMem0 = "circOutputMem0";
		public const string circState = "circState";
		public const string circStateMem = "circStateMem";
		public const string codeEntry = "codeEntry";
		public const string codeExit = "codeExit";
		public const string ConvertBlockIndexesToImmediate = "ConvertBlockIndexesToImmediate";
		public const string dataLocal = "dataLocal";
		public const string disableSaturationBit = "disableSaturationBit";
		public const string doNotPartition = "doNotPartition";
		public const string dontDestroyAX1 = "dontDestroyAX1";
		public const string dontDestroyCNTR = "dontDestroyCNTR";
		public const string dynamicMAC = "dynamicMAC";
		public const string endPrologue = "endPrologue";
		public const string fractMode = "fractMode";
		public const string haltCoreA = "haltCoreA";
		public const string invariantCode = "invariantCode";
		public const string lcntInit = "lcntInit";
		/// <summary>
		/// Seven llPreserve entries (AllDM, AllPM, DAG1, DataReg, LCNTR, MostDM, MostPM) have an
		/// llRestore entry with the same suffix. llPreserve16, 32 and 48 have no such entry, and
		/// llRestore and llRestoreCounter have no llPreserve entry of their own name.
		/// </summary>
		public const string llPreserve16 = "llPreserve16";
		public const string llPreserve32 = "llPreserve32";
		public const string llPreserve48 = "llPreserve48";
		public const string llPreserveAllDM = "llPreserveAllDM";
		public const string llPreserveAllPM = "llPreserveAllPM";
		public const string llPreserveDAG1 = "llPreserveDAG1";
		public const string llPreserveDataReg = "llPreserveDataReg";
		public const string llPreserveLCNTR = "llPreserveLCNTR";
		public const string llPreserveMostDM = "llPreserveMostDM";
		public const string llPreserveMostPM = "llPreserveMostPM";
		public const string llRestore = "llRestore";
		public const string llRestoreAllDM = "llRestoreAllDM";
		public const string llRestoreAllPM = "llRestoreAllPM";
		public const string llRestoreCounter = "llRestoreCounter";
		public const string llRestoreDAG1 = "llRestoreDAG1";
		public const string llRestoreDataReg = "llRestoreDataReg";
		public const string llRestoreLCNTR = "llRestoreLCNTR";
		public const string llRestoreMostDM = "llRestoreMostDM";
		public const string llRestoreMostPM = "llRestoreMostPM";
		public const string loadPreollIndex = "loadPreollIndex";
		public const string memoryCirc0 = "memoryCirc0";
		public const string memoryConfig1 = "memoryConfig1";
		public const string memoryPtrPin = "memoryPtrPin";
		public const string memoryReadPin = "memoryReadPin";
		public const string modSetGet = "modSetGet";
		public const string moduleMemory = "moduleMemory";
		public const string moduleNameLabel = "moduleNameLabel";
		public const string oscillatorENotation = "oscillatorENotation";
		public const string preollIndex = "preollIndex";
		public const string reserveMemoryFirst = "reserveMemoryFirst";
		/// <summary>
		/// Among the save and restore entries, saveCounter, saveDivide and saveTempReg0 to 2 each
		/// have a restore entry with the same suffix, while saveLoopCounter has none.
		/// restoreCircMem0, restoreSaturationBit, restoreSaturationFrom32, restoreSaturationFrom48
		/// and restoreSRegister have no save entry.
		/// </summary>
		public const string restoreCircMem0 = "restoreCircMem0";
		public const string restoreCounter = "restoreCounter";
		public const string restoreDivide = "restoreDivide";
		public const string restoreSaturationBit = "restoreSaturationBit";
		public const string restoreSaturationFrom32 = "restoreSaturationFrom32";
		public const string restoreSaturationFrom48 = "restoreSaturationFrom48";
		public const string restoreSRegister = "restoreSRegister";
		public const string restoreTempReg0 = "restoreTempReg0";
		public const string restoreTempReg1 = "restoreTempReg1";
		public const string restoreTempReg2 = "restoreTempReg2";
		public const string round = "round";
		public const string saveCounter = "saveCounter";
		public const string saveDivide = "saveDivide";
		public const string saveLoopCounter = "saveLoopCounter";
		public const string saveTempReg0 = "saveTempReg0";
		public const string saveTempReg1 = "saveTempReg1";
		public const string saveTempReg2 = "saveTempReg2";
		public const string splitMemory = "splitMemory";
		public const string stateLabelAccess = "stateLabelAccess";
		public const string toneValue = "toneValue";
		public const string yieldToStrands = "yieldToStrands";

		/// <summary>A register number as template text.</summary>
		public static string IntToString(int value) {
			// InvariantCulture keeps the text independent of the current culture; for example, 13
			// gives "13" and -2 gives "-2" with the invariant minus sign on any machine.
			return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
