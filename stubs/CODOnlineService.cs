// Stand-in for the CAD-OD online licence service that the plug-in asks for its licence.
// The service can't be reached from here: every request is refused.
namespace CODOnlineService
{
	public class LicenseServiceClient
	{
		public bool CheckLicense(string _Product, string _Computer, out string _State)
		{
			_State = "keine Lizenz für " + _Product + " auf " + _Computer + " (vom Lizenzdienst abgelehnt)";
			return false;
		}
	}
}
