/*
 * Chooses and caches the native relocation wrapper that matches the process bitness, handing it
 * the folder given at construction, or the managed stand-in where the native library cannot load.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;

namespace SharcPubLib
{
	/// <summary>
	/// Description of LibDynFactory.
	/// </summary>
	public class LibDynFactory
	{
		/// <summary>
		/// Determines wheterh we are running on a 64bit system by evaluating the system pointer size.
		/// </summary>
		/// <returns>Value of the wether we are running on 64 or 32 bit OS</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool Is64Bit()
		{
			
			//C# == IntPtr.Size returns
			//4 - iff target platform == 32bit
			//8 - iff target platform == 64bit
			if(IntPtr.Size != 8)
			{
		    	return false; //32-bit OS
			} 
		
  			return true;  //64-bit OS
		}
		
		private ILibDyn instance;
		
		private string dllPath;

		/// <summary>
		/// Returns the target processtor specific loader.
		/// </summary>
		/// <returns>Value of the libdyn interface</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ILibDyn GetLibDyn()
		{
			// The wrapper is created on the first call and reused afterwards, so every call
			// returns the same instance.
			if(instance == null)
			{
				try
				{
				// IntPtr.Size reflects the running process, not Windows itself, so a 32-bit
				// process on 64-bit Windows gets LibDynX86.
				if(Is64Bit())
				{
					instance = new LibDynX64(dllPath);
				}
				else
				{
					instance = new LibDynX86(dllPath);
				}
				if(instance.Dyn_CheckFile() == IntPtr.Zero)
					instance = null;
				}
				catch(TypeLoadException)
				{
					instance = null;
				}
				// Where the native library cannot load (not installed, or no kernel32 off
				// Windows), the managed stand-in libdynsharc.dll beside this assembly does its work.
				if(instance == null)
					instance = (ILibDyn)Activator.CreateInstance(Type.GetType("SharcToolchain.LibDynSharc, libdynsharc", true));
			}
			
			return instance;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LibDynFactory()
		{
			dllPath = string.Empty;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LibDynFactory(string path)
		{
			dllPath = string.Empty;
			// A null path is stored as null and passed on to the wrapper constructor.
			dllPath = path;
		}
	}
}
