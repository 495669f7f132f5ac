// Stand-in for AutoCAD's program: mono acad.exe <plug-in DLL> <drawing file> opens the drawing, loads the plug-in,
// runs the commands typed on standard input (prompts read the next lines) and lists the drawing after each.
// Drawing file, one object a line: LAYER name [locked] | BLOCK name [tag x y]... | INSERT block x y layer [TAG=value]... | TEXT x y layer text
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace acad
{
	public static class Program
	{
		public static void Main(string[] _args)
		{
			Document _doc = Open(File.ReadAllLines(_args[1]));
			List<MethodInfo> _commands = Load(Assembly.LoadFrom(_args[0]));
			Console.Write(List(_doc.Database));
			for (string _in; (_in = Editor.Ask("\nBefehl: ")) != null; )
			{
				// Only the global name is matched; AutoCAD also accepts the localized command
				// name.
				MethodInfo _cmd = _commands.FirstOrDefault(_m => _m.GetCustomAttribute<CommandMethodAttribute>().GlobalName.Equals(_in, StringComparison.OrdinalIgnoreCase));
				if (_cmd == null)
				{
					Console.Write("\nUnbekannter Befehl \"" + _in + "\".");
					continue;
				}
				try
				{
					// A new instance is made for every call; AutoCAD keeps one instance of a
					// command class per document.
					_cmd.Invoke(Activator.CreateInstance(_cmd.DeclaringType), null);
				}
				catch (TargetInvocationException _e)
				{
					Console.Write("\n" + _e.InnerException.Message);
				}
				Console.Write("\n" + List(_doc.Database));
			}
			Console.WriteLine();
		}

		// calls Initialize() of the plug-in's IExtensionApplication and returns its commands
		public static List<MethodInfo> Load(Assembly _plugin)
		{
			foreach (Type _t in _plugin.GetTypes().Where(typeof(IExtensionApplication).IsAssignableFrom))
			{
				((IExtensionApplication)Activator.CreateInstance(_t)).Initialize();
			}
			return _plugin.GetTypes().SelectMany(_t => _t.GetMethods()).Where(_m => _m.IsDefined(typeof(CommandMethodAttribute))).ToList();
		}

		// reads a drawing and makes it the active document
		public static Document Open(params string[] _lines)
		{
			Database _db = new Database();
			Application.DocumentManager.MdiActiveDocument = new Document { Database = _db, Editor = new Editor { Db = _db } };
			using (Transaction _tr = _db.TransactionManager.StartTransaction())
			{
				BlockTable _bt = (BlockTable)_tr.GetObject(_db.BlockTableId, OpenMode.ForWrite);
				LayerTable _lt = (LayerTable)_tr.GetObject(_db.LayerTableId, OpenMode.ForWrite);
				BlockTableRecord _ms = (BlockTableRecord)_tr.GetObject(_bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
				foreach (string[] _w in _lines.Select(_l => _l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Where(_w => _w.Length > 1))
				{
					if (_w[0] == "LAYER")
						_lt.Add(new LayerTableRecord { Name = _w[1], IsLocked = _w.Contains("locked") });
					if (_w[0] == "BLOCK")
					{
						BlockTableRecord _btr = new BlockTableRecord { Name = _w[1] };
						_bt.Add(_btr);
						for (int i = 2; i + 2 < _w.Length; i += 3) _btr.AppendEntity(new AttributeDefinition { Tag = _w[i], Position = Point(_w[i + 1], _w[i + 2]) });
					}
					if (_w[0] == "INSERT")
					{
						BlockReference _br = new BlockReference(Point(_w[2], _w[3]), _bt[_w[1]]) { LayerId = _lt[_w[4]] };
						_ms.AppendEntity(_br);
						foreach (AttributeDefinition _def in ((BlockTableRecord)_br.BlockTableRecord.Obj).OfType<ObjectId>().Select(_id => _id.Obj).OfType<AttributeDefinition>())
						{
							string _v = _w.Skip(5).Where(_a => _a.StartsWith(_def.Tag + "=")).Select(_a => _a.Substring(_def.Tag.Length + 1)).FirstOrDefault() ?? "";
							bool _field = _v.StartsWith("%<") && _v.EndsWith(">%");
							_br.AttributeCollection.AppendAttribute(new AttributeReference { Tag = _def.Tag, Position = _def.Position.TransformBy(_br.BlockTransform),
								LayerId = _br.LayerId, HasFields = _field, TextString = _field ? _v.Substring(2, _v.Length - 4) : _v });
						}
					}
					if (_w[0] == "TEXT")
						_ms.AppendEntity(new DBText { Position = Point(_w[1], _w[2]), LayerId = _lt[_w[3]], TextString = string.Join(" ", _w.Skip(4)) });
				}
				_tr.Commit();
			}
			return Application.DocumentManager.MdiActiveDocument;
		}
		static Point3d Point(string _x, string _y) => new Point3d(double.Parse(_x, CultureInfo.InvariantCulture), double.Parse(_y, CultureInfo.InvariantCulture), 0);

		// one line an object: handle, type, block, tag=value or text, position, rotation in degrees, colour, layer; attributes indented below their reference
		public static string List(Database _db)
		{
			string _list = "";
			foreach (Entity _e in _db.ModelSpace)
			{
				_list += Line(_e);
				if (_e is BlockReference _br) foreach (ObjectId _a in _br.AttributeCollection.Where(_a => !_a.IsErased)) _list += "  " + Line((Entity)_a.Obj);
			}
			return _list;
		}
		static string Line(Entity _e)
		{
			string _what = _e is BlockReference _br ? ((SymbolTableRecord)_br.BlockTableRecord.Obj).Name
				: _e is AttributeReference _ar ? _ar.Tag + "=" + _ar.TextString + (_ar.HasFields ? " (Feld)" : "") : ((DBText)_e).TextString;
			return _e.Handle + " " + _e.ObjectId.ObjectClass.DxfName + " " + _what + " (" + Number(_e.Position.X) + "," + Number(_e.Position.Y) + ") " + Number(_e.Rotation * 180 / Math.PI)
				+ "° Farbe " + _e.Color.ColorIndex + " Layer " + ((SymbolTableRecord)_e.LayerId.Obj).Name + "\n";
		}
		static string Number(double _d) => (Math.Round(_d, 3) + 0.0).ToString(CultureInfo.InvariantCulture);
	}
}
