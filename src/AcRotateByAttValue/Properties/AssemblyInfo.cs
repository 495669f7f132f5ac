using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

using System.Data;

using Autodesk.AutoCAD.Runtime;

using acMain;
using System.Resources;

namespace AcRotateByAttValue.AssemblyInfo
{
    internal class AssemblyInfo: acMain.acMain
    {
        public AssemblyInfo()
        {
            Assembly _Ass = System.Reflection.Assembly.GetExecutingAssembly();

            ToolMain.mInitialize.ApplicationName = _Ass.GetName().Name;

            System.IO.FileInfo _fi = new System.IO.FileInfo(_Ass.Location);
            ToolMain.mInitialize.ApplicationLocation = _fi.DirectoryName;

            if (!ToolMain.mInitialize.ApplicationLocation.EndsWith("\\"))
            {
                ToolMain.mInitialize.ApplicationLocation += "\\";
            }

            ToolMain.mInitialize.ApplicationFilenBaseName = _fi.Name.Substring(0, _fi.Name.Length - _fi.Extension.Length);

            ToolMain.mInitialize.CommandsGlobal = new List<string>();
            ToolMain.mInitialize.CommandsLocal = new List<string>();
            ToolMain.mInitialize.CommandGroups = new List<string>();

            Module[] _modules = _Ass.GetModules(true);
            foreach (Module _m in _modules)
            {
                Type[] _types = _m.GetTypes();
                foreach (Type _t in _types)
                {
                    ResourceManager _rm = new ResourceManager(_t.FullName, _Ass);
                    _rm.IgnoreCase = true;
                    MethodInfo[] _MethodInfos = _t.GetMethods();
                    foreach (MethodInfo _mi in _MethodInfos)
                    {
                        object[] CMEs = _mi.GetCustomAttributes(typeof(CommandMethodAttribute), true);
                        foreach (object CME in CMEs)
                        {
                            CommandMethodAttribute _cmd = CME as CommandMethodAttribute;
                            if (_cmd != null)
                            {
                                string _gName = _cmd.GlobalName;
                                string _lName = _gName;
                                string _LID = _cmd.LocalizedNameId;
                                if (_LID != null)
                                {
                                    try
                                    {
                                        _lName = _rm.GetString(_LID);
                                    }
                                    catch { };
                                }

                                if (!ToolMain.mInitialize.CommandsGlobal.Contains(_gName))
                                {
                                    ToolMain.mInitialize.CommandsGlobal.Add(_gName);
                                }
                                if (!ToolMain.mInitialize.CommandsLocal.Contains(_lName))
                                {
                                    ToolMain.mInitialize.CommandsLocal.Add(_lName);
                                }
                                if (_cmd.GroupName != null && !ToolMain.mInitialize.CommandGroups.Contains(_cmd.GroupName))
                                {
                                    ToolMain.mInitialize.CommandGroups.Add(_cmd.GroupName);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
