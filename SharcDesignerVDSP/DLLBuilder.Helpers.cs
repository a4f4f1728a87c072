/*
 * Helpers for a partial builder class: one turns a list of integers into one big-endian byte
 * array, one counts the parameter packages that belong to a group and are named in a given list,
 * and one tests whether a character is numeric.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Analog.BaseLib.IC;

namespace SharcDesignerVDSP
{
    public partial class DLLBuilder
    {
        /// <param name="input">
        /// Opcode array. switch to network format before storing in the memory.
        /// </param>
        /// <returns>Byte array containing network format.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private byte[] IntArr2ByteArr(ArrayList input)
        {
            // Stays null when the input list is null, so callers get null rather than an empty
            // array.
            byte[] ret_val = null;
            if (input != null)
            {
                int length = input.Count * 4;
                ret_val = new byte[length];
                byte[] temp;
                for (int i = 0; i < input.Count; ++i)
                {
                    // The cast unboxes each element, so any element that is not a boxed int throws
                    // InvalidCastException.
                    temp = BitConverter.GetBytes((int)input[i]);
                    // On a little-endian machine BitConverter gives the least significant byte
                    // first, and the bytes are written in reverse; for example 0x01020304 comes
                    // out as 01 02 03 04.
                    ret_val[(i * 4) + 0] = temp[3];
                    ret_val[(i * 4) + 1] = temp[2];
                    ret_val[(i * 4) + 2] = temp[1];
                    ret_val[(i * 4) + 3] = temp[0];
                }

            }
            return ret_val;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int GetNumberOfGroupMembers(int groupID, List<string> rtDep)
        {
            int retVal = 0;
            for (int i = 0; i < m_dllInfo.aParamPacks.Count; i++)
            {
                Package pack = m_dllInfo.aParamPacks[i];
                // Each package counts at most once, even if its name appears in rtDep more than
                // once.
                if((rtDep.Contains(pack.parameterName)) && (groupID == pack.deviceAddress))
                {
                    retVal++;
                }

            }
            return retVal;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsNumberChar(char c)
        {
            return char.IsNumber(c);
        }
    }
}
