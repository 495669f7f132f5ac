/*
 * Asks the license service client whether a product is licensed for this machine's name; the
 * public methods return that yes/no answer, print the returned state text to the active editor, or
 * print a fixed no-license message naming the product.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using CODOnlineService;

namespace AcRotateByAttValue.CODOnlineServiceClient
{
	public static class License
	{
		private static bool checkLicense(string _Product, out string _State)
		{
			return new LicenseServiceClient().CheckLicense(_Product, Environment.MachineName, out _State);
		}
		public static bool checkLicense(string _Product)
		{
			string _State;
			return checkLicense(_Product, out _State);
		}
		public static void showLicenseInfo(string _Product)
		{
			string _State;
			checkLicense(_Product, out _State);
			Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nLizenz " + _Product + ": " + _State);
		}
		public static void showLicenseError(string _Product)
		{
			Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nKeine gültige Lizenz für " + _Product + ". Lizenzstatus: LizenzInfo-AcRotateByAttValue");
		}
	}
}
