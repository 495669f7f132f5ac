/*
 * Gives the DXF name that the runtime class registers for a .NET type.
 */
using System;
using Autodesk.AutoCAD.Runtime;

namespace AcObjectExtensions
{
	public static class _Entity
	{
		public static string dtGetDxfName(this Type _TypeofObject)
		{
			return RXClass.GetClass(_TypeofObject).DxfName;
		}
	}
}
