/*
 * Checks the selection and attribute extensions on the drawing that Host.Open loads. Selection
 * tests compare the selected handles with the entities the drawing lists. Attribute tests run
 * their calls inside one transaction and then read the committed drawing listing or the changed
 * objects. Each test calls Host.Open again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AcObjectExtensions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace AcRotateByAttValue.Tests
{
	public class ExtensionTests
	{
		static Point3d P(double _x, double _y) => new Point3d(_x, _y, 0);
		/// <summary>
		/// Filters on the DXF start code, the entity type name such as TEXT or INSERT.
		/// </summary>
		static SelectionFilter Filter(string _DxfName) => new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, _DxfName) });
		// _Job in a committed transaction on drawing.txt; returns the drawing list
		static string InTransaction(Action<Transaction> _Job)
		{
			using (Transaction _tr = Host.Open().Database.TransactionManager.StartTransaction())
			{
				_Job(_tr);
				_tr.Commit();
			}
			return Host.List();
		}
		static AttributeCollection Attributes(string _Handle) => Host.Get<BlockReference>(_Handle).AttributeCollection;

		[Fact]
		public void SelectByType_AllOrByUser_OneOrSeveralTypes_NoTypeNoFilter()
		{
			Editor _ed = Host.Open().Editor;
			Assert.Equal("D 11 15 19", Host.Handles(_ed.dtSelectInserts("", false).dtToObjectIdCollection()));
			Assert.Equal("1B", Host.Handles(_ed.dtSelectObjects(typeof(DBText), "", false).dtToObjectIdCollection()));
			Assert.Equal(5, _ed.dtSelectObjects(new List<Type> { typeof(BlockReference), typeof(DBText) }, "", false).Value.Count);
			// An empty type list applies no filter, so all five entities are selected, as with
			// both types listed.
			Assert.Equal(5, _ed.dtSelectObjects(new List<Type>(), "", false).Value.Count);
			PromptSelectionResult _psr = null;
			// The answered handles include text 1B, which the insert filter drops, leaving D and
			// 11.
			Host.Run("D 1B 11\n", () => _psr = _ed.dtSelectInserts("\nBlöcke wählen", true));
			Assert.Equal("D 11", Host.Handles(_psr.dtToObjectIdCollection()));
		}

		[Fact]
		public void SelectWindow_ObjectsInside_Filtered_NothingIsNull()
		{
			Editor _ed = Host.Open().Editor;
			Assert.Equal("D 11", Host.Handles(_ed.dtSelectWindow(P(-1, -1), P(15, 1), false)));
			Assert.Equal("1B", Host.Handles(_ed.dtSelectWindow(P(15, 11), P(-1, -1), true, Filter("TEXT"))));
			// A window without a match gives null rather than an empty set; the corners may come
			// in either order.
			Assert.Null(_ed.dtSelectWindow(P(-1, -1), P(15, 1), false, Filter("TEXT")));
			Assert.Null(_ed.dtSelectWindow(P(100, 100), P(101, 101), true));
		}

		[Fact]
		public void CrossingPolygonAndFence_RepeatedPointsStillSelect()
		{
			Editor _ed = Host.Open().Editor;
			// The duplicated corner (15,-1) must not stop the polygon from selecting.
			Assert.Equal("D 11", Host.Handles(_ed.dtSelectCrossingPolygon(new Point3dCollection { P(-1, -1), P(15, -1), P(15, -1), P(15, 1), P(-1, 1) }, "").dtToObjectIdCollection()));
			Assert.Null(_ed.dtSelectCrossingPolygon(new Point3dCollection { P(-1, -1), P(15, -1), P(15, 1) }, "", "TEXT").Value);
			Assert.Equal("D 11 15", Host.Handles(_ed.dtSelectFence(new Point3dCollection { P(0, 0), P(10, 0), P(10, 0), P(20, 0) }, "", "INSERT").dtToObjectIdCollection()));
		}

		[Fact]
		public void Pickfirst_SetKeptWhenEmpty_Cleared()
		{
			Editor _ed = Host.Open().Editor;
			_ed.dtSelectObjects(_ed.dtSelectInserts("", false).dtToObjectIdCollection());
			// An empty or null collection leaves the pickfirst set from the previous call in
			// place; only dtDeselectObjects clears it.
			_ed.dtSelectObjects(new ObjectIdCollection());
			_ed.dtSelectObjects((ObjectIdCollection)null);
			Assert.Equal("D 11 15 19", Host.Handles(_ed.SelectImplied().dtToObjectIdCollection()));
			_ed.dtDeselectObjects();
			Assert.Null(_ed.SelectImplied().Value);
		}

		[Fact]
		public void AttributeValues_ByTag_WidthFactors_FieldLinksRemoved()
		{
			string _List = InTransaction(_tr =>
			{
				Assert.Equal("Rot", Attributes("D").dtGetAttributes(_tr)["EBENE"]);
				Assert.Equal("30", Attributes("19").dtGetAttributes(_tr, false)["TEXT"]);
				// With true the dictionary holds attribute ids instead of text values, in
				// attribute order E, F, 10.
				Assert.Equal("E F 10", Host.Handles(Attributes("D").dtGetAttributes(_tr, true).Values.Cast<ObjectId>()));
				Attributes("D").dtSetAttributes(_tr, new Dictionary<string, string> { { "FARBE", "7" } });
				Attributes("19").dtSetAttributes(_tr, new Dictionary<string, string> { { "TEXT", "neu" } });
				Attributes("D").dtSetAttributesWidthFactors(_tr, new Dictionary<string, double> { { "EBENE", 0.5 } });
				// Removing the field link keeps the value "neu" just written, as the listing
				// shows.
				Attributes("19").dtRemoveFieldLinks(_tr);
			});
			Assert.Contains("F ATTRIB FARBE=7 ", _List);
			Assert.Contains("1A ATTRIB Text=neu (30,1)", _List);
			Assert.Equal(0.5, Host.Get<AttributeReference>("10").WidthFactor);
		}

		[Fact]
		public void AttributesToTexts_KeptOrDeleted_DeleteAllOnALockedLayer()
		{
			List<DBText> _Texts = null;
			string _List = InTransaction(_tr =>
			{
				// With false the attributes stay (E is still listed). With true they are deleted
				// (16 is gone). The texts come back in attribute order.
				_Texts = Attributes("D").dtConvertToText(_tr, false);
				Attributes("15").dtConvertToText(_tr, true);
				Attributes("11").dtDeleteAll(_tr);
			});
			Assert.Equal(new[] { "90", "1", "Rot" }, _Texts.Select(_t => _t.TextString));
			Assert.Contains("1C TEXT 90 (0,2) 0° Farbe 256 Layer 0", _List);
			Assert.Contains("E ATTRIB", _List);
			Assert.Contains("1F TEXT abc (20,2)", _List);
			Assert.DoesNotContain("16 ATTRIB", _List);
			Assert.DoesNotContain("12 ATTRIB", _List);
			// Deleting attributes on the locked layer 6 works and leaves the layer locked.
			Assert.True(Host.Get<LayerTableRecord>("6").IsLocked);
		}

		[Fact]
		public void MoveAndTransformAttributes()
		{
			string _List = InTransaction(_tr =>
			{
				// E moves from (0,2) by (1,2) to (1,4); the displacement moves 16 from (20,2) down
				// to (20,1).
				Attributes("D").dtMoveAttributes(_tr, new Vector3d(1, 2, 0));
				Attributes("15").dtTransformAttributes(_tr, Matrix3d.Displacement(new Vector3d(0, -1, 0)));
			});
			Assert.Contains("E ATTRIB DREHUNG=90 (1,4)", _List);
			Assert.Contains("16 ATTRIB DREHUNG=abc (20,1)", _List);
		}
	}
}
