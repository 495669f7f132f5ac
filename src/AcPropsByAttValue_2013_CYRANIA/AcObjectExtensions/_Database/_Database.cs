using Autodesk.AutoCAD.DatabaseServices;

namespace AcObjectExtensions
{
	public static class _Database
	{
		/// <summary>
		/// id of the named layer; when it is missing, ObjectId.Null, or with _Create a new layer of that name
		/// </summary>
		public static ObjectId dtGetLayerTableRecord(this Database _db, Transaction _tr, string _LayerName, bool _Create)
		{
			LayerTable _lt = (LayerTable)_tr.GetObject(_db.LayerTableId, OpenMode.ForRead);
			if (_lt.Has(_LayerName))
				return _lt[_LayerName];
			if (!_Create)
				return ObjectId.Null;

			LayerTableRecord _ltr = new LayerTableRecord();
			_ltr.Name = _LayerName;
			_lt.UpgradeOpen();
			ObjectId _LayerId = _lt.Add(_ltr);
			_tr.AddNewlyCreatedDBObject(_ltr, true);
			return _LayerId;
		}
	}
}
