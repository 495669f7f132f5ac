/*
 * AutoCAD command entry points, plus the load-time initializer that settles the license state.
 * When the assembly loads, AutoCAD calls mInitialize.Initialize. It stores the result of
 * License.checkLicense in the static _IsLizensiert and registers demand loading. Each of the four
 * property commands reads that flag, then either runs Tool.RunToolRotation with its
 * PropertyByAttribute value or shows the license error.
 */
using Autodesk.AutoCAD.Runtime;
using AcRotateByAttValue.CODOnlineServiceClient;



namespace AcRotateByAttValue.ToolMain
{
    public class Commands
    {

        [CommandMethod("Unregister-AcRotateByAttValue")]
        public void UNREGISTER()
        {
            RegistryUpdate.UnregisterForDemandLoading();
        }

        [CommandMethod("LizenzInfo-AcRotateByAttValue")]
        public void LizenzInfo()
        {
            License.showLicenseInfo("AcPropsByAttValue");
        }
        [CommandMethod("AcRotateByAttValue")]
        public void cmdAcRotateByAttValue()
        {

            // The flag is set only once, in Initialize, so these commands do not see a license
            // change until the assembly is loaded again.
            if (mInitialize._IsLizensiert)
                Tool.RunToolRotation(false, Tool.PropertyByAttribute.Drehung);
            else
                License.showLicenseError("AcPropsByAttValue");
        }
        [CommandMethod("AcColorByAttValue")]
        public void cmdAcColorByAttValue()
        {
            if (mInitialize._IsLizensiert)
                Tool.RunToolRotation(false,Tool.PropertyByAttribute.Farbe);
            else
                License.showLicenseError("AcPropsByAttValue");
        }
        [CommandMethod("AcLayerByAttValue")]
        public void cmdAcLayerByAttValue()
        {
            if (mInitialize._IsLizensiert)
                Tool.RunToolRotation(false, Tool.PropertyByAttribute.Layer);
            else
                License.showLicenseError("AcPropsByAttValue");
        }
        /// <summary>
        /// Passes PropertyByAttribute.None rather than a single property like the three commands
        /// above.
        /// </summary>
        [CommandMethod("AcPropsByAttValue")]
        public void cmdAcPropsByAttValue()
        {
            if (mInitialize._IsLizensiert)
                Tool.RunToolRotation(false, Tool.PropertyByAttribute.None);
            else
                License.showLicenseError("AcPropsByAttValue");
        }
    }
}

namespace AcRotateByAttValue.ToolMain
{
    public class mInitialize : IExtensionApplication
    {
        public static string ApplicationName, ApplicationLocation, ApplicationFilenBaseName;
        public static System.Collections.Generic.List<string> CommandsGlobal, CommandsLocal, CommandGroups;
        public static Autodesk.AutoCAD.DatabaseServices.Database _db;
        public static Autodesk.AutoCAD.EditorInput.Editor _ed;
        /// <summary>
        /// Static so the Commands instances read the value written by the separate mInitialize
        /// instance.
        /// </summary>
        public static bool _IsLizensiert;

        /// <summary>
        /// The license is checked before registering, so _IsLizensiert is set before any command
        /// can run in this session.
        /// </summary>
        public void Initialize()
        {
            new AssemblyInfo.AssemblyInfo();
            _IsLizensiert = License.checkLicense("AcPropsByAttValue");
            RegistryUpdate.RegisterForDemandLoading();
        }
        public void Terminate()
        {
        }
    }
}
