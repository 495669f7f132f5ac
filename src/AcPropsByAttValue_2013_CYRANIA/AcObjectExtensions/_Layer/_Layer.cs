using Autodesk.AutoCAD.DatabaseServices;

namespace AcObjectExtensions
{
	public static class _Layer
	{
		/// <summary>
		/// whether the layer is locked; with _Unlock a locked layer is unlocked
		/// </summary>
		public static bool dtLayerIsLocked(this ObjectId _LayerId, bool _Unlock, Transaction _tr)
		{
			LayerTableRecord _ltr = (LayerTableRecord)_tr.GetObject(_LayerId, OpenMode.ForRead);
			bool _IsLocked = _ltr.IsLocked;
			if (_IsLocked && _Unlock)
			{
				_ltr.UpgradeOpen();
				_ltr.IsLocked = false;
			}
			return _IsLocked;
		}
		public static void dtLayerLockUnlock(this ObjectId _LayerId, bool _Lock, Transaction _tr)
		{
			LayerTableRecord _ltr = (LayerTableRecord)_tr.GetObject(_LayerId, OpenMode.ForWrite);
			_ltr.IsLocked = _Lock;
		}
	}
}
