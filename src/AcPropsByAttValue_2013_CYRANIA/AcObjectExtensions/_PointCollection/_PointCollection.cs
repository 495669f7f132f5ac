/*
 * Builds a new collection holding each point once, at its first position; the input stays
 * unchanged.
 */
using Autodesk.AutoCAD.Geometry;

namespace AcObjectExtensions
{
	public static class _PointCollection
	{
		public static Point3dCollection dtRemoveDoops(this Point3dCollection _points)
		{
			Point3dCollection _RetVal = new Point3dCollection();
			foreach (Point3d _p in _points)
			{
				if (!_RetVal.Contains(_p))
					_RetVal.Add(_p);
			}
			return _RetVal;
		}
	}
}
