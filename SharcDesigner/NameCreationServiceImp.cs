/*
 * Creates default component names from the type name plus a number, and checks proposed names for
 * the designer.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace SharcDesigner
{
	internal class NameCreationServiceImp : INameCreationService
	{
		public NameCreationServiceImp()
		{
		}

		public string CreateName(IContainer container, Type type)
		{
			if (container == null)
				return string.Empty;

			ComponentCollection components = container.Components;

			// Scans the components of exactly this type whose site name starts with the type name,
			// and tracks the smallest and largest numeric suffix. Names whose suffix does not
			// parse are still counted but contribute no number.
			int lowestNum = Int32.MaxValue;
			int highestNum = Int32.MinValue;
			int usedCount = 0;
			for (int i = 0; i < components.Count; i++) 
			{
				Component comp = components[i] as Component;
				if (comp.GetType() == type) 
				{
					usedCount++;
					string name = comp.Site.Name;
					if (name.StartsWith(type.Name)) 
					{
						try {
							int suffix;
							suffix = int.Parse(name.Substring(type.Name.Length));
							if (suffix < lowestNum)
							{
								lowestNum = suffix;
							}

							if (suffix > highestNum)
							{
								highestNum = suffix;
							}
						}
						catch (Exception) 
						{
						}
					}
				}
			}

			// Example: with Button3 and Button5 present, the lowest suffix is 3, so Button2 is
			// returned; with Button1 and Button2, the lowest is 1, so highest plus one gives
			// Button3.
			if (usedCount == 0 || lowestNum == Int32.MaxValue) 
			{
				return type.Name + "1";
			}
			else if (lowestNum > 1) 
			{
				return type.Name + (lowestNum - 1);
			}
			else 
			{
				return type.Name + (highestNum + 1);
			}
		}

		public bool IsValidName(string name)
		{
			if (string.IsNullOrEmpty(name))
				return false;
			// Only emptiness, a leading letter and the System prefix are checked.
			if (!Char.IsLetter(name, 0))
				return false;
			if (name.StartsWith("System"))
				return false;
			return (true);
		}

		public void ValidateName(string name)
		{
			if (!IsValidName(name)) 
			{
				throw new ArgumentException("Invalid name: " + name);
			}
		}
	}
}
