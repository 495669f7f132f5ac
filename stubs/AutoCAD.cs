// Stand-in for the AutoCAD 2013 .NET API (acdbmgd/accoremgd): only the types and members that the plug-in calls,
// doing the plain work in memory. It is not AutoCAD; acad.cs is its program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Runtime
{
	public interface IExtensionApplication
	{
		void Initialize();
		void Terminate();
	}
	public class CommandMethodAttribute : Attribute
	{
		public CommandMethodAttribute(string _globalName) => GlobalName = _globalName;
		public string GlobalName, LocalizedNameId, GroupName;
	}
	public enum ErrorStatus { WasErased, NotOpenForWrite, OnLockedLayer }
	public class Exception : System.Exception
	{
		public Exception(ErrorStatus _es) : base("e" + _es) { }
	}
	public class RXClass
	{
		public string DxfName;
		/// <summary>
		/// Only block references, attribute references and texts get a DXF name in this stub;
		/// AutoCAD gives every registered class its own.
		/// </summary>
		public static RXClass GetClass(Type _t) => new RXClass { DxfName = _t == typeof(BlockReference) ? "INSERT" : _t == typeof(AttributeReference) ? "ATTRIB" : _t == typeof(DBText) ? "TEXT" : "" };
	}
}

namespace Autodesk.AutoCAD.Colors
{
	public enum ColorMethod { ByLayer = 192, ByAci = 195 }
	public class Color
	{
		public short ColorIndex;
		/// <summary>
		/// The colour method is dropped and only the index kept; AutoCAD's Color also keeps its
		/// ColorMethod.
		/// </summary>
		public static Color FromColorIndex(ColorMethod _m, short _i) => new Color { ColorIndex = _i };
	}
}

namespace Autodesk.AutoCAD.Geometry
{
	public struct Vector3d
	{
		public Vector3d(double _x, double _y, double _z) { X = _x; Y = _y; Z = _z; }
		public double X, Y, Z;
	}
	public struct Point3d
	{
		public Point3d(double _x, double _y, double _z) { X = _x; Y = _y; Z = _z; }
		public double X, Y, Z;
		public double DistanceTo(Point3d _p) => Math.Sqrt((X - _p.X) * (X - _p.X) + (Y - _p.Y) * (Y - _p.Y) + (Z - _p.Z) * (Z - _p.Z));
		public Point3d TransformBy(Matrix3d _m) => new Point3d(_m.A * X + _m.B * Y + _m.X, _m.C * X + _m.D * Y + _m.Y, Z + _m.Z);
	}
	public class Point3dCollection : List<Point3d> { }
	// rotation about Z and displacement only
	public struct Matrix3d
	{
		internal double A, B, C, D, X, Y, Z;
		internal Matrix3d(double _a, double _b, double _c, double _d, Point3d _o) { A = _a; B = _b; C = _c; D = _d; X = _o.X; Y = _o.Y; Z = _o.Z; }
		public static Matrix3d Displacement(Vector3d _v) => new Matrix3d(1, 0, 0, 1, new Point3d(_v.X, _v.Y, _v.Z));
		internal double Angle => Math.Atan2(C, A);
	}
}

namespace Autodesk.AutoCAD.DatabaseServices
{
	public enum OpenMode { ForRead, ForWrite }
	public enum DxfCode { Start = 0 }
	public struct TypedValue
	{
		public TypedValue(int _typeCode, object _value) { TypeCode = _typeCode; Value = _value; }
		public int TypeCode;
		public object Value;
	}
	public struct Handle
	{
		public long Value;
		public override string ToString() => Value.ToString("X");
	}
#pragma warning disable CS0660, CS0661
	public struct ObjectId
	{
		internal DBObject Obj;
		public static readonly ObjectId Null = new ObjectId();
		public bool IsNull => Obj == null;
		public bool IsErased => Obj != null && Obj.IsErased;
		public Handle Handle => Obj.Handle;
		public RXClass ObjectClass => RXClass.GetClass(Obj.GetType());
		public static bool operator ==(ObjectId _a, ObjectId _b) => _a.Obj == _b.Obj;
		public static bool operator !=(ObjectId _a, ObjectId _b) => _a.Obj != _b.Obj;
	}
	public class ObjectIdCollection : List<ObjectId> { }

	// Properties live in P, so that an aborted transaction can put back what it saved.
	public abstract class DBObject
	{
		internal Dictionary<string, object> P = new Dictionary<string, object>();
		internal Database Db;
		internal bool IsWriteEnabled = true;
		public Handle Handle { get; internal set; }
		public ObjectId ObjectId { get; internal set; }
		public ObjectId OwnerId { get; internal set; }
		public bool IsErased => G<bool>();
		internal T G<T>([CallerMemberName] string _n = null) => P.ContainsKey(_n) ? (T)P[_n] : default(T);
		internal void W()
		{
			if (!IsWriteEnabled) throw new Runtime.Exception(ErrorStatus.NotOpenForWrite);
		}
		internal void S(object _v, [CallerMemberName] string _n = null)
		{
			W();
			P[_n] = _v;
		}
		internal virtual bool Locked => false;
		internal void Open(bool _forceOpenOnLockedLayer)
		{
			if (Locked && !_forceOpenOnLockedLayer) throw new Runtime.Exception(ErrorStatus.OnLockedLayer);
			Transaction _tr = Db.TransactionManager.TopTransaction;
			if (_tr != null && !_tr.Saved.ContainsKey(this)) _tr.Saved[this] = new Dictionary<string, object>(P);
			IsWriteEnabled = true;
		}
		public void UpgradeOpen() => Open(false);
		public void Close() => IsWriteEnabled = false;
		public void Erase() => Erase(true);
		public void Erase(bool _erasing) => S(_erasing, "IsErased");
	}
	public class Entity : DBObject
	{
		public Entity() => Color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
		public Point3d Position { get => G<Point3d>(); set => S(value); }
		public double Rotation { get => G<double>(); set => S(value); }
		public Color Color { get => G<Color>(); set => S(value); }
		public ObjectId LayerId { get => G<ObjectId>(); set => S(value); }
		internal override bool Locked => LayerId.Obj is LayerTableRecord _l && _l.IsLocked;
		public void TransformBy(Matrix3d _m)
		{
			Position = Position.TransformBy(_m);
			Rotation += _m.Angle;
		}
	}
	public class DBText : Entity
	{
		public DBText() => WidthFactor = 1;
		public string TextString { get => G<string>(); set => S(value); }
		public double WidthFactor { get => G<double>(); set => S(value); }
		public double Height { get => G<double>(); set => S(value); }
	}
	public class AttributeDefinition : DBText
	{
		public string Tag;
	}
	public class AttributeReference : DBText
	{
		public string Tag;
		public bool HasFields { get => G<bool>(); internal set => S(value); }
		public void RemoveField()
		{
			HasFields = false;
			TextString = "";
		}
	}
	public class AttributeCollection : List<ObjectId>
	{
		internal BlockReference Owner;
		public ObjectId AppendAttribute(AttributeReference _att)
		{
			// The owning block reference need not be open for write here, while AutoCAD's
			// AppendAttribute requires it.
			Add(Owner.Db.Add(_att, Owner.ObjectId));
			return _att.ObjectId;
		}
	}
	public class BlockReference : Entity
	{
		public BlockReference(Point3d _position, ObjectId _blockTableRecord)
		{
			Position = _position;
			BlockTableRecord = _blockTableRecord;
			AttributeCollection = new AttributeCollection { Owner = this };
		}
		public ObjectId BlockTableRecord { get; private set; }
		public AttributeCollection AttributeCollection { get; private set; }
		/// <summary>
		/// Built from rotation and position only; AutoCAD's BlockTransform also carries the scale
		/// factors and normal.
		/// </summary>
		public Matrix3d BlockTransform => new Matrix3d(Math.Cos(Rotation), -Math.Sin(Rotation), Math.Sin(Rotation), Math.Cos(Rotation), Position);
	}

	public class SymbolTableRecord : DBObject
	{
		public string Name { get => G<string>(); set => S(value); }
	}
	public class LayerTableRecord : SymbolTableRecord
	{
		public bool IsLocked { get => G<bool>(); set => S(value); }
	}
	public class BlockTableRecord : SymbolTableRecord, IEnumerable
	{
		public const string ModelSpace = "*Model_Space";
		List<ObjectId> _entities = new List<ObjectId>();
		public ObjectId AppendEntity(Entity _e)
		{
			W();
			_entities.Add(Db.Add(_e, ObjectId));
			return _e.ObjectId;
		}
		/// <summary>
		/// Both flags are ignored and only direct, unerased references are returned; in AutoCAD,
		/// directOnly false also yields references reached through nesting blocks.
		/// </summary>
		public ObjectIdCollection GetBlockReferenceIds(bool _directOnly, bool _forceValidity)
		{
			ObjectIdCollection _ids = new ObjectIdCollection();
			_ids.AddRange(Db.Objects.OfType<BlockReference>().Where(_b => !_b.IsErased && _b.BlockTableRecord == ObjectId).Select(_b => _b.ObjectId));
			return _ids;
		}
		public IEnumerator GetEnumerator() => _entities.Where(_id => !_id.IsErased).GetEnumerator();
	}
	public class SymbolTable : DBObject
	{
		Dictionary<string, ObjectId> _records = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
		public bool Has(string _name) => _records.ContainsKey(_name);
		/// <summary>
		/// A missing name throws .NET's KeyNotFoundException here, where AutoCAD throws its own
		/// runtime exception.
		/// </summary>
		public ObjectId this[string _name] => _records[_name];
		/// <summary>
		/// A duplicate name silently replaces the earlier entry here; AutoCAD refuses it with a
		/// duplicate-record error.
		/// </summary>
		public ObjectId Add(SymbolTableRecord _r)
		{
			W();
			return _records[_r.Name] = Db.Add(_r, ObjectId);
		}
	}
	public class LayerTable : SymbolTable { }
	public class BlockTable : SymbolTable { }

	public class Database
	{
		internal List<DBObject> Objects = new List<DBObject>();
		internal Database()
		{
			TransactionManager = new TransactionManager { Db = this };
			LayerTableId = Add(new LayerTable(), ObjectId.Null);
			BlockTableId = Add(new BlockTable(), ObjectId.Null);
			((SymbolTable)LayerTableId.Obj).Add(new LayerTableRecord { Name = "0" });
			((SymbolTable)BlockTableId.Obj).Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
			Objects.ForEach(_o => _o.Close());
		}
		public TransactionManager TransactionManager { get; private set; }
		public ObjectId BlockTableId { get; private set; }
		public ObjectId LayerTableId { get; private set; }
		internal ObjectId Add(DBObject _o, ObjectId _owner)
		{
			Objects.Add(_o);
			_o.Db = this;
			_o.Handle = new Handle { Value = Objects.Count };
			_o.OwnerId = _owner;
			return _o.ObjectId = new ObjectId { Obj = _o };
		}
		internal ObjectId Find(string _handle) => Objects.Where(_o => !_o.IsErased && _o.Handle.ToString() == _handle.ToUpper()).Select(_o => _o.ObjectId).FirstOrDefault();
		internal IEnumerable<Entity> ModelSpace => ((BlockTableRecord)((SymbolTable)BlockTableId.Obj)[BlockTableRecord.ModelSpace].Obj).Cast<ObjectId>().Select(_id => (Entity)_id.Obj);
	}
	public class TransactionManager
	{
		internal Database Db;
		public Transaction TopTransaction { get; internal set; }
		/// <summary>
		/// A new transaction replaces the top one rather than nesting inside it, as AutoCAD's
		/// would.
		/// </summary>
		public Transaction StartTransaction() => TopTransaction = new Transaction { Db = Db };
	}
	// Commit keeps the changes; Dispose without Commit puts back what the objects opened for write held, and erases new ones.
	public class Transaction : IDisposable
	{
		internal Database Db;
		internal Dictionary<DBObject, Dictionary<string, object>> Saved = new Dictionary<DBObject, Dictionary<string, object>>();
		List<DBObject> _new = new List<DBObject>();
		public DBObject GetObject(ObjectId _id, OpenMode _mode) => GetObject(_id, _mode, false, false);
		public DBObject GetObject(ObjectId _id, OpenMode _mode, bool _openErased) => GetObject(_id, _mode, _openErased, false);
		public DBObject GetObject(ObjectId _id, OpenMode _mode, bool _openErased, bool _forceOpenOnLockedLayer)
		{
			if (_id.IsErased && !_openErased) throw new Runtime.Exception(ErrorStatus.WasErased);
			if (_mode == OpenMode.ForWrite) _id.Obj.Open(_forceOpenOnLockedLayer);
			return _id.Obj;
		}
		public void AddNewlyCreatedDBObject(DBObject _o, bool _add)
		{
			if (_add) _new.Add(_o);
		}
		public void Commit()
		{
			Saved.Clear();
			_new.Clear();
			Dispose();
		}
		public void Dispose()
		{
			if (Db.TransactionManager.TopTransaction != this) return;
			foreach (KeyValuePair<DBObject, Dictionary<string, object>> _s in Saved) _s.Key.P = _s.Value;
			_new.ForEach(_o => _o.P["IsErased"] = true);
			Db.Objects.ForEach(_o => _o.Close());
			Db.TransactionManager.TopTransaction = null;
		}
	}
	public class HostApplicationServices
	{
		public static readonly HostApplicationServices Current = new HostApplicationServices();
		/// <summary>
		/// A fixed key string; AutoCAD returns the running product's own root key.
		/// </summary>
		public string UserRegistryProductRootKey => @"Software\Autodesk\AutoCAD\R19.0\ACAD-B001:409";
	}
}

namespace Autodesk.AutoCAD.EditorInput
{
	public enum PromptStatus { OK, Cancel, Error }
	public class PromptResult
	{
		public PromptStatus Status;
		public string StringResult;
	}
	public class PromptNestedEntityResult : PromptResult
	{
		public ObjectId ObjectId;
	}
	public class PromptNestedEntityOptions
	{
		public PromptNestedEntityOptions(string _message) => Message = _message;
		public string Message;
	}
	public class Keyword
	{
		public string GlobalName;
	}
	public class KeywordCollection : List<Keyword>
	{
		public string Default;
		public void Add(string _globalName) => Add(new Keyword { GlobalName = _globalName });
	}
	public class PromptKeywordOptions
	{
		public PromptKeywordOptions(string _message) => Message = _message;
		public string Message;
		public KeywordCollection Keywords = new KeywordCollection();
		public bool AppendKeywordsToMessage;
	}
	public class SelectedObject
	{
		public ObjectId ObjectId;
	}
	public class SelectionSet
	{
		internal ObjectId[] Ids;
		public int Count => Ids.Length;
		public SelectedObject this[int _i] => new SelectedObject { ObjectId = Ids[_i] };
	}
	public class PromptSelectionResult
	{
		public PromptStatus Status;
		public SelectionSet Value;
	}
	public class SelectionFilter
	{
		TypedValue[] _values;
		public SelectionFilter(TypedValue[] _filter) => _values = _filter;
		/// <summary>
		/// Only DxfCode.Start entries are tested, as plain comma lists without wildcards; AutoCAD
		/// also applies wildcards and every other filter code, such as layer.
		/// </summary>
		internal bool Matches(Entity _e) => _values.All(_v => _v.TypeCode != (int)DxfCode.Start || ((string)_v.Value).ToUpper().Split(',').Contains(_e.ObjectId.ObjectClass.DxfName));
	}

	// Prompts read their answers from the next lines of standard input; a pick is an object's handle.
	public class Editor
	{
		internal Database Db;
		ObjectId[] _implied = new ObjectId[0];
		internal static string Ask(string _message)
		{
			Console.Write(_message);
			string _line = Console.ReadLine();
			Console.Write(_line);
			return _line?.Trim();
		}
		public void WriteMessage(string _message) => Console.Write(_message);
		public PromptResult GetKeywords(PromptKeywordOptions _o)
		{
			string _message = _o.Message + (_o.AppendKeywordsToMessage ? " [" + string.Join("/", _o.Keywords.Select(_k => _k.GlobalName)) + "] <" + _o.Keywords.Default + ">: " : "");
			for (string _line; (_line = Ask(_message)) != null; Console.Write("\nUngültige Option.\n"))
			{
				Keyword _kw = _o.Keywords.FirstOrDefault(_k => _k.GlobalName.StartsWith(_line == "" ? _o.Keywords.Default ?? "?" : _line, StringComparison.OrdinalIgnoreCase));
				if (_kw != null) return new PromptResult { StringResult = _kw.GlobalName };
			}
			return new PromptResult { Status = PromptStatus.Cancel };
		}
		public PromptNestedEntityResult GetNestedEntity(PromptNestedEntityOptions _o)
		{
			for (string _line; (_line = Ask(_o.Message)) != "" && _line != null; Console.Write("\nKein Objekt gefunden."))
			{
				ObjectId _id = Db.Find(_line);
				if (!_id.IsNull) return new PromptNestedEntityResult { ObjectId = _id };
			}
			return new PromptNestedEntityResult { Status = PromptStatus.Cancel };
		}
		PromptSelectionResult Select(SelectionFilter _sf, Func<Entity, bool> _where)
		{
			ObjectId[] _ids = Db.ModelSpace.Where(_e => (_sf == null || _sf.Matches(_e)) && _where(_e)).Select(_e => _e.ObjectId).ToArray();
			return _ids.Length > 0 ? new PromptSelectionResult { Value = new SelectionSet { Ids = _ids } } : new PromptSelectionResult { Status = PromptStatus.Error };
		}
		public PromptSelectionResult GetSelection() => GetSelection(null);
		public PromptSelectionResult GetSelection(SelectionFilter _sf)
		{
			string[] _handles = (Ask("\nObjekte wählen: ") ?? "").ToUpper().Split(' ', ',');
			return Select(_sf, _e => _handles.Contains(_e.Handle.ToString()));
		}
		public PromptSelectionResult SelectAll() => SelectAll(null);
		public PromptSelectionResult SelectAll(SelectionFilter _sf) => Select(_sf, _e => true);
		public PromptSelectionResult SelectWindow(Point3d _p1, Point3d _p2) => SelectWindow(_p1, _p2, null);
		public PromptSelectionResult SelectWindow(Point3d _p1, Point3d _p2, SelectionFilter _sf)
		{
			// Only the entity's position is tested; AutoCAD's window needs the whole object
			// inside.
			return Select(_sf, _e => Math.Abs(2 * _e.Position.X - _p1.X - _p2.X) <= Math.Abs(_p1.X - _p2.X) && Math.Abs(2 * _e.Position.Y - _p1.Y - _p2.Y) <= Math.Abs(_p1.Y - _p2.Y));
		}
		/// <summary>
		/// The same as the window test here; AutoCAD's crossing window also takes objects that
		/// cross its edge.
		/// </summary>
		public PromptSelectionResult SelectCrossingWindow(Point3d _p1, Point3d _p2) => SelectWindow(_p1, _p2, null);
		public PromptSelectionResult SelectCrossingWindow(Point3d _p1, Point3d _p2, SelectionFilter _sf) => SelectWindow(_p1, _p2, _sf);
		public PromptSelectionResult SelectCrossingPolygon(Point3dCollection _pts) => SelectCrossingPolygon(_pts, null);
		/// <summary>
		/// Tests only whether the position lies inside the polygon; AutoCAD also takes objects
		/// crossing its edges.
		/// </summary>
		public PromptSelectionResult SelectCrossingPolygon(Point3dCollection _pts, SelectionFilter _sf)
		{
			return Repeats(_pts) ?? Select(_sf, _e =>
			{
				Point3d _p = _e.Position;
				bool _inside = false;
				for (int i = 0, j = _pts.Count - 1; i < _pts.Count; j = i++)
				{
					if ((_pts[i].Y > _p.Y) != (_pts[j].Y > _p.Y) && _p.X < (_pts[j].X - _pts[i].X) * (_p.Y - _pts[i].Y) / (_pts[j].Y - _pts[i].Y) + _pts[i].X) _inside = !_inside;
				}
				return _inside;
			});
		}
		/// <summary>
		/// Takes only entities whose position lies on a segment; AutoCAD takes any object the fence
		/// line crosses.
		/// </summary>
		public PromptSelectionResult SelectFence(Point3dCollection _pts, SelectionFilter _sf)
		{
			return Repeats(_pts) ?? Select(_sf, _e => Enumerable.Range(1, _pts.Count - 1).Any(i => Math.Abs(_pts[i - 1].DistanceTo(_e.Position) + _e.Position.DistanceTo(_pts[i]) - _pts[i - 1].DistanceTo(_pts[i])) < 1e-9));
		}
		// AutoCAD refuses a polygon or fence with a repeated point
		static PromptSelectionResult Repeats(Point3dCollection _pts) => _pts.Distinct().Count() < _pts.Count ? new PromptSelectionResult { Status = PromptStatus.Error } : null;
		public void SetImpliedSelection(ObjectId[] _ids) => _implied = _ids;
		public PromptSelectionResult SelectImplied() => Select(null, _e => _implied.Contains(_e.ObjectId));
	}
}

namespace Autodesk.AutoCAD.ApplicationServices
{
	public class Document
	{
		public Database Database;
		public Editor Editor;
	}
	public class DocumentCollection
	{
		public Document MdiActiveDocument { get; internal set; }
	}
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
	public static class Application
	{
		public static Autodesk.AutoCAD.ApplicationServices.DocumentCollection DocumentManager { get; } = new Autodesk.AutoCAD.ApplicationServices.DocumentCollection();
	}
}

// namespaces that the plug-in imports and uses nothing from
namespace Autodesk.AutoCAD.DatabaseServices.Filters { public class Placeholder { } }
namespace Autodesk.AutoCAD.LayerManager { public class Placeholder { } }
namespace Autodesk.AutoCAD.PlottingServices { public class Placeholder { } }
namespace Autodesk.AutoCAD.Windows { public class Placeholder { } }
