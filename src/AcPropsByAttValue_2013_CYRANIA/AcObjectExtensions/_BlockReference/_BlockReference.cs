/*
 * Extension methods on block references that open the definition record through the caller's
 * transaction. One returns the definition's name. The other places each attribute reference again
 * from the matching attribute definition and leaves its value unchanged.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace AcObjectExtensions
{
	public static class _BlockReference
	{
		public static string dtGetName(this BlockReference _bref, Transaction _tr)
		{
			BlockTableRecord _btr = (BlockTableRecord)_tr.GetObject(_bref.BlockTableRecord, OpenMode.ForRead);
			return _btr.Name;
		}
		/// <summary>
		/// ATTSYNC: the attributes placed again from the block definition under the reference's transform, their values kept
		/// </summary>
		public static void dtAttsync(this BlockReference _bref, Transaction _tr)
		{
			// Tags are upper-cased here and below so the match ignores case; with duplicate tags
			// the last definition enumerated wins.
			Dictionary<string, AttributeDefinition> _attDefs = new Dictionary<string, AttributeDefinition>();
			BlockTableRecord _btr = (BlockTableRecord)_tr.GetObject(_bref.BlockTableRecord, OpenMode.ForRead);
			foreach (ObjectId _id in _btr)
			{
				AttributeDefinition _attDef = _tr.GetObject(_id, OpenMode.ForRead) as AttributeDefinition;
				if (_attDef != null)
					_attDefs[_attDef.Tag.ToUpper()] = _attDef;
			}
			foreach (ObjectId _refID in _bref.AttributeCollection)
			{
				if (_refID.IsErased) continue;
				// The final argument opens references on locked layers for writing too; references
				// with no matching definition keep their place.
				AttributeReference _attRef = (AttributeReference)_tr.GetObject(_refID, OpenMode.ForWrite, false, true);
				AttributeDefinition _attDef;
				if (_attDefs.TryGetValue(_attRef.Tag.ToUpper(), out _attDef))
				{
					// The definition position is in block coordinates: an unscaled, unrotated
					// reference at (10,0) moves a definition point (0,2) to (10,2).
					_attRef.Position = _attDef.Position.TransformBy(_bref.BlockTransform);
					_attRef.Rotation = _attDef.Rotation + _bref.Rotation;
				}
			}
		}
	}
}
