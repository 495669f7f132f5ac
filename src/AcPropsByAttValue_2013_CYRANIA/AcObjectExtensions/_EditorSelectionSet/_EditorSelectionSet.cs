/*
 * Editor extension methods that wrap AutoCAD selection prompts. The type-based overloads turn .NET
 * entity types into a DXF name string and pass it to the string overload. That overload builds a
 * single DxfCode.Start filter and then either asks the user or selects across the whole drawing.
 * Window and crossing selections return ObjectIdCollections through dtToObjectIdCollection.
 * Polygon and fence selections pass their points through _PointCollection.dtRemoveDoops first. The
 * last two methods clear or set the editor's implied selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace AcObjectExtensions
{
	public static class _EditorSelectionSet
	{
		public static PromptSelectionResult dtSelectInserts(this Editor _ed, string _Message, bool _SelectByUser)
		{
			return _ed.dtSelectObjects("INSERT", _Message, _SelectByUser);
		}
		public static PromptSelectionResult dtSelectObjects(this Editor _ed, List<Type> _TypeofObjects, string _Message, bool _SelectByUser)
		{
			string _dxfName = "";
			// Each name gets a leading comma, so two types build ",A,B". The Substring below
			// strips the first comma to give "A,B", the comma-separated list that a DxfCode.Start
			// filter accepts.
			foreach (Type _dt in _TypeofObjects)
			{
				_dxfName += "," + _Entity.dtGetDxfName(_dt);
			}
			// An empty type list leaves the string empty, which the string overload treats as "no
			// filter".
			if (_dxfName != "")
				_dxfName = _dxfName.Substring(1);

			return _ed.dtSelectObjects(_dxfName, _Message, _SelectByUser);
		}
		public static PromptSelectionResult dtSelectObjects(this Editor _ed, Type _TypeofObjects, string _Message, bool _SelectByUser)
		{
			string _dxfName = _Entity.dtGetDxfName(_TypeofObjects);
			return _ed.dtSelectObjects(_dxfName, _Message, _SelectByUser);
		}
		public static PromptSelectionResult dtSelectObjects(this Editor _ed, string _dxfName, string _Message, bool _SelectByUser)
		{
			// The filter is built even for an empty name, but it is only passed to the editor when
			// the name is non-empty.
			SelectionFilter sf = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, _dxfName) });
			PromptSelectionResult _PromptSelectionResult = null;
			_ed.WriteMessage(_Message);
			// _SelectByUser chooses an interactive pick (GetSelection) or a whole-drawing scan
			// (SelectAll). Both apply the same filter rule.
			if (_SelectByUser)
			{
				_PromptSelectionResult = _dxfName != "" ? _ed.GetSelection(sf) : _ed.GetSelection();
			}
			else
			{
				_PromptSelectionResult = _dxfName != "" ? _ed.SelectAll(sf) : _ed.SelectAll();
			}
			return _PromptSelectionResult;
		}

		public static ObjectIdCollection dtSelectWindow(this Editor _ed, Point3d _p1, Point3d _p2, bool _Crossing)
		{
			return _ed.dtSelectWindow(_p1, _p2, _Crossing, null);
		}
		/// <summary>
		/// The four branches differ only in window or crossing mode and in whether a filter is
		/// passed. When the prompt yields no selection set, each returns null rather than an empty
		/// collection, so callers must check for null.
		/// </summary>
		public static ObjectIdCollection dtSelectWindow(this Editor _ed, Point3d _p1, Point3d _p2, bool _Crossing, SelectionFilter _sf)
		{
			if (_Crossing)
			{
				if (_sf == null)
				{
					PromptSelectionResult _PromptSelectionResult = _ed.SelectCrossingWindow(_p1, _p2);
					if (_PromptSelectionResult.Value != null)
						return _PromptSelectionResult.dtToObjectIdCollection();
					return null;
				}
				else
				{
					PromptSelectionResult _PromptSelectionResult = _ed.SelectCrossingWindow(_p1, _p2, _sf);
					if (_PromptSelectionResult.Value != null)
						return _PromptSelectionResult.dtToObjectIdCollection();
					return null;
				}
			}
			else //_Window
			{
				if (_sf == null)
				{
					PromptSelectionResult _PromptSelectionResult = _ed.SelectWindow(_p1, _p2);
					if (_PromptSelectionResult.Value != null)
						return _PromptSelectionResult.dtToObjectIdCollection();
					return null;
				}
				else
				{
					PromptSelectionResult _PromptSelectionResult = _ed.SelectWindow(_p1, _p2, _sf);
					if (_PromptSelectionResult.Value != null)
						return _PromptSelectionResult.dtToObjectIdCollection();
					return null;
				}
			}
		}

		public static PromptSelectionResult dtSelectCrossingPolygon(this Editor _ed, Point3dCollection _points, string _Message)
		{
			_points = _PointCollection.dtRemoveDoops(_points);
			_ed.WriteMessage(_Message);
			return _ed.SelectCrossingPolygon(_points);
		}
		/// <summary>
		/// Unlike dtSelectObjects, this overload has no special case for an empty _dxfName: the
		/// filter is always applied.
		/// </summary>
		public static PromptSelectionResult dtSelectCrossingPolygon(this Editor _ed, Point3dCollection _points, string _Message, string _dxfName)
		{
			_points = _PointCollection.dtRemoveDoops(_points);
			SelectionFilter sf = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, _dxfName) });

			_ed.WriteMessage(_Message);
			return _ed.SelectCrossingPolygon(_points, sf);
		}

		public static PromptSelectionResult dtSelectFence(this Editor _ed, Point3dCollection _points, string _Message, string _dxfName)
		{
			_points = _PointCollection.dtRemoveDoops(_points);
			SelectionFilter sf = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, _dxfName) });

			_ed.WriteMessage(_Message);
			return _ed.SelectFence(_points, sf);
		}

		/// <summary>
		/// Copies the ObjectId of every selected object in selection order. A result without a set
		/// gives an empty collection, not null.
		/// </summary>
		public static ObjectIdCollection dtToObjectIdCollection(this PromptSelectionResult _psr)
		{
			ObjectIdCollection output = new ObjectIdCollection();

			SelectionSet SSet = _psr.Value;
			if (SSet != null && SSet.Count > 0)
			{
				for (int i = 0; i < SSet.Count; i++)
				{
					output.Add(SSet[i].ObjectId);
				}
			}
			return output;
		}
		/// <summary>
		/// Passing an empty array clears the editor's implied selection.
		/// </summary>
		public static void dtDeselectObjects(this Editor _ed)
		{
			_ed.SetImpliedSelection(new ObjectId[] { });
		}
		public static void dtSelectObjects(this Editor _ed, ObjectIdCollection _oids)
		{
			// Null or empty input returns early, so the current implied selection is kept rather
			// than cleared. The ids are copied into an array because SetImpliedSelection takes
			// ObjectId[].
			if (_oids == null || _oids.Count == 0) return;
			ObjectId[] _SelectMe = new ObjectId[(_oids.Count)];
			_oids.CopyTo(_SelectMe, 0);
			_ed.SetImpliedSelection(_SelectMe);
		}
	}  
}
