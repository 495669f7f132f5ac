/*
 * Extension that turns a short AutoCAD colour index into an ACI-method Color.
 */
using Autodesk.AutoCAD.Colors;

namespace AcObjectExtensions
{
	public static class _Color
	{
		public static Color dtConvertToAcColor(this short _ColorIndex)
		{
			return Color.FromColorIndex(ColorMethod.ByAci, _ColorIndex);
		}
	}
}
