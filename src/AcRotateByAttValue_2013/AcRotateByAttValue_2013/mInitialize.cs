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
