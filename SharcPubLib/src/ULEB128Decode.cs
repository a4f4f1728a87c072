/*
 * Decodes one unsigned LEB128 number starting at nStartOffset, taking seven bits per byte, lowest
 * group first, until it reaches a byte whose top bit is clear. For example, bytes E5 8E 26 give
 * 624485 with nLength 3.
 */
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
	/// <summary>
	/// Description of ULEB128Decode.
	/// </summary>
	public class ULEB128Decode
	{
		public uint		uiValue;
		public int		nLength;
				
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ULEB128Decode(byte[] aSectionData, int nStartOffset)
		{	
			byte bTemp;
			int nOffset = 0;
			
			do
			{
				bTemp =	aSectionData[nStartOffset++];
				nLength++;
				uiValue |= (uint)((bTemp & 127) << nOffset);
				nOffset += 7;
			}
			while ((bTemp & 128) != 0);							
		}
	}
}
