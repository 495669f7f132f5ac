/*
 * Creates or deletes the current user's demand-load registry key for this assembly under the
 * host's product root key, named by mInitialize.ApplicationName, with its loader path, flags,
 * commands and groups.
 */
using System.Reflection;
using Microsoft.Win32;
using Autodesk.AutoCAD.DatabaseServices;

namespace AcRotateByAttValue.ToolMain
{
	internal static class RegistryUpdate
	{
		private static string ApplicationKey
		{
			get { return HostApplicationServices.Current.UserRegistryProductRootKey + "\\Applications\\" + mInitialize.ApplicationName; }
		}
		public static void RegisterForDemandLoading()
		{
			using (RegistryKey _regApp = Registry.CurrentUser.CreateSubKey(ApplicationKey))
			{
				_regApp.SetValue("DESCRIPTION", mInitialize.ApplicationName);
				_regApp.SetValue("LOADCTRLS", 14);
				_regApp.SetValue("LOADER", Assembly.GetExecutingAssembly().Location);
				_regApp.SetValue("MANAGED", 1);
				using (RegistryKey _regCommands = _regApp.CreateSubKey("Commands"))
				{
					// The two command lists are paired by index, so CommandsLocal needs at least
					// CommandsGlobal's count.
					for (int i = 0; i < mInitialize.CommandsGlobal.Count; i++)
					{
						_regCommands.SetValue(mInitialize.CommandsGlobal[i], mInitialize.CommandsLocal[i]);
					}
				}
				using (RegistryKey _regGroups = _regApp.CreateSubKey("Groups"))
				{
					foreach (string _Group in mInitialize.CommandGroups)
					{
						_regGroups.SetValue(_Group, _Group);
					}
				}
			}
		}
		public static void UnregisterForDemandLoading()
		{
			// False means a missing key raises no error.
			Registry.CurrentUser.DeleteSubKeyTree(ApplicationKey, false);
		}
	}
}
