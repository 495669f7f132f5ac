/*
 * Stores the active document's database and editor in the static fields _db and _ed of
 * mInitialize.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using AcRotateByAttValue.ToolMain;

namespace acMain
{
	internal class acMain
	{
		public static void _myInit()
		{
			Document _doc = Application.DocumentManager.MdiActiveDocument;
			mInitialize._db = _doc.Database;
			mInitialize._ed = _doc.Editor;
		}
	}
}
