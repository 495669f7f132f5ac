/*
 * Sets a property of block references from one of their own attribute values. The first
 * RunToolRotation asks which property to change (rotation, colour or layer) unless the caller
 * already passes one. It then has the user pick an attribute, which gives the tag and its owning
 * block, and asks whether to change only that reference or every reference of the same block
 * definition. After that read-only transaction ends, it calls one of three workers. Each worker
 * opens the chosen references for write in its own transaction, reads the tagged attribute and
 * commits. acMain._myInit is called before the shared ToolMain.mInitialize editor and database are
 * used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.EnterpriseServices;

using Autodesk.AutoCAD;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.LayerManager;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Windows;

using acMain;

using AcObjectExtensions;

namespace AcRotateByAttValue
{
    class Tool : acMain.acMain
    {
        /// <summary>
        /// Set from Properties.Settings.Default at the start of each method below.
        /// </summary>
        internal static AcRotateByAttValue.Properties.Settings _Settings;

        #region - Public enum -

        /// <summary>
        /// The member names double as the prompt keywords. Renaming one changes what the user types
        /// and what StringResult is compared against.
        /// </summary>
        public enum PropertyByAttribute
		{
			None	= 0,
			Farbe	= 1,
			Layer	= 2,
			Drehung	= 3
		}
		#endregion

		#region - Methods -
		public static void RunToolRotation(bool _ExportToAutoCAD, PropertyByAttribute _was)
		{
			// Get XML settings
			_Settings = global::AcRotateByAttValue.Properties.Settings.Default;

			acMain.acMain._myInit();

			ObjectIdCollection _ToRotateBrefIds = new ObjectIdCollection();
			string _AttTag = "";

			using (Transaction _tr = ToolMain.mInitialize._db.TransactionManager.StartTransaction())
			{
				// None means the caller left the choice open, and any other value skips this
				// prompt. Drehung is added first and becomes the default keyword.
				if (_was == PropertyByAttribute.None)
				{
					PromptKeywordOptions pkoPropertyByAttribute = new PromptKeywordOptions("Welche Eigenchaft soll geändert werden?");
					pkoPropertyByAttribute.Keywords.Add(PropertyByAttribute.Drehung.ToString());
					pkoPropertyByAttribute.Keywords.Add(PropertyByAttribute.Farbe.ToString());
					pkoPropertyByAttribute.Keywords.Add(PropertyByAttribute.Layer.ToString());
					pkoPropertyByAttribute.Keywords.Default = pkoPropertyByAttribute.Keywords[0].GlobalName;
					pkoPropertyByAttribute.AppendKeywordsToMessage = true;

					PromptResult prPropertyByAttribute = ToolMain.mInitialize._ed.GetKeywords(pkoPropertyByAttribute);
					if (prPropertyByAttribute.Status != PromptStatus.OK) return;

					if (prPropertyByAttribute.StringResult == PropertyByAttribute.Drehung.ToString())
					{
						_was = PropertyByAttribute.Drehung;
					}
					else if (prPropertyByAttribute.StringResult == PropertyByAttribute.Farbe.ToString())
					{
						_was = PropertyByAttribute.Farbe;
					}
					else if (prPropertyByAttribute.StringResult == PropertyByAttribute.Layer.ToString())
					{
						_was = PropertyByAttribute.Layer;
					}
				}


				// The picked entity is cast to AttributeReference and its owner to BlockReference.
				// The tag read here is what the workers look for on every reference.
				PromptNestedEntityResult pne = ToolMain.mInitialize._ed.dtSelectAttribut("\nAttribut wählen, welches den Wert für " + _was.ToString() + " beinhaltet: ");
				if (pne.Status != PromptStatus.OK) return;

				ObjectId _attOID = pne.ObjectId;
				AttributeReference _attRef = (AttributeReference)_tr.GetObject(_attOID, OpenMode.ForRead);
				_AttTag = _attRef.Tag;

				BlockReference _bref = (BlockReference)_tr.GetObject(_attRef.OwnerId, OpenMode.ForRead);
				_attRef.Close();
				string _bName = _bref.dtGetName(_tr);

				// Only the ids are kept, so the objects need not stay open after this transaction.
				ObjectId _boID = _bref.ObjectId;
				ObjectId _btrID = _bref.BlockTableRecord;

				_bref.Close();

				PromptResult prYesNo = ToolMain.mInitialize._ed.dtGetYesNo("\nAlle Blockreferenzen gleichen Namens(" + _bName + ") drehen?", true);
				if (prYesNo.Status != PromptStatus.OK) return;

				// Only the literal answer "Nein" limits the change to the picked reference. Any
				// other OK answer takes the all-references branch.
				if (prYesNo.StringResult == "Nein")
				{
					_ToRotateBrefIds.Add(_boID);
				}
				else // Ja
				{
					BlockTableRecord _btr = (BlockTableRecord)_tr.GetObject(_btrID, OpenMode.ForRead);
					// With the first argument true, only direct references of this definition are
					// returned, not those of blocks that contain it. The result replaces the empty
					// collection created above.
					_ToRotateBrefIds = _btr.GetBlockReferenceIds(true, false);
					_btr.Close();
				}
			}

			// The workers run after the selection transaction has been disposed, each in a new
			// transaction. If _was is still None, no case matches and nothing changes.
			switch (_was)
			{
				case PropertyByAttribute.Drehung:
					RunToolRotation(ToolMain.mInitialize._db, _ToRotateBrefIds, _AttTag);
					break;
				case PropertyByAttribute.Farbe:
					RunToolColor(ToolMain.mInitialize._db, _ToRotateBrefIds, _AttTag);
					break;
				case PropertyByAttribute.Layer:
					RunToolLayer(ToolMain.mInitialize._db, _ToRotateBrefIds, _AttTag);
					break;
			}
		}

        public static void RunToolRotation(Database _db, ObjectIdCollection _ToRotateBrefIds, string _AttTag)
        {
            // Get XML settings
            _Settings = global::AcRotateByAttValue.Properties.Settings.Default;

            using (Transaction _tr = _db.TransactionManager.StartTransaction())
            {

                foreach (ObjectId _Oid in _ToRotateBrefIds)
                {
                    // The last argument also opens references on locked layers, so those
                    // references are still rotated.
                    BlockReference _bref = (BlockReference)_tr.GetObject(_Oid, OpenMode.ForWrite, false, true);
                    // References without the tag keep their rotation, but dtAttsync still runs on
                    // them.
                    Dictionary<string, string> _dic = _bref.AttributeCollection.dtGetAttributes(_tr);
                    if (_dic.ContainsKey(_AttTag))
                    {
                        string val = _dic[_AttTag];
                        // Commas become dots so a decimal-comma value parses under the invariant
                        // culture: "12,5" becomes 12.5.
                        val = val.Replace(",", ".");
                        double DrehungWert = Double.NaN;
                        if (double.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out DrehungWert))
                        {
                            // The factor is pi/180, which converts degrees to radians: 90 gives
                            // about 1.5708.
                            _bref.Rotation = DrehungWert * 0.0174532925199433;
                        }
                    }
                    _bref.dtAttsync(_tr);
                    _bref.Close();
                }

                // A single commit applies all the changes together. An exception before this point
                // disposes the transaction uncommitted, and nothing is applied.
                _tr.Commit();
            }
        }

		public static void RunToolColor(Database _db, ObjectIdCollection _ToRotateBrefIds, string _AttTag)
		{
			// Get XML settings
			_Settings = global::AcRotateByAttValue.Properties.Settings.Default;

			using (Transaction _tr = _db.TransactionManager.StartTransaction())
			{

				foreach (ObjectId _Oid in _ToRotateBrefIds)
				{
					BlockReference _bref = (BlockReference)_tr.GetObject(_Oid, OpenMode.ForWrite, false, true);
					Dictionary<string, string> _dic = _bref.AttributeCollection.dtGetAttributes(_tr);
					if (_dic.ContainsKey(_AttTag))
					{
						string val = _dic[_AttTag];
						val = val.Replace(",", ".");
						short ColorWert = -1;
						// Only whole numbers of zero or more are used. A value like "1,0" becomes
						// "1.0", fails the integer parse, and leaves the colour unchanged.
						if (short.TryParse(val, out ColorWert) && ColorWert >= 0)
						{
							_bref.Color = ColorWert.dtConvertToAcColor();
						}
					}
					_bref.Close();
				}

				_tr.Commit();
			}
		}

		public static void RunToolLayer(Database _db, ObjectIdCollection _ToRotateBrefIds, string _AttTag)
		{
			// Get XML settings
			_Settings = global::AcRotateByAttValue.Properties.Settings.Default;

			using (Transaction _tr = _db.TransactionManager.StartTransaction())
			{

				foreach (ObjectId _Oid in _ToRotateBrefIds)
				{
					BlockReference _bref = (BlockReference)_tr.GetObject(_Oid, OpenMode.ForWrite, false, true);
					Dictionary<string, string> _dic = _bref.AttributeCollection.dtGetAttributes(_tr);
					if (_dic.ContainsKey(_AttTag))
					{
						string val = _dic[_AttTag];
						// The attribute value is used directly as the layer name. A Null id leaves
						// the reference on its current layer.
						ObjectId _layerOID = _db.dtGetLayerTableRecord(_tr, val, false);
						if (_layerOID != ObjectId.Null)
						{
							_bref.LayerId = _layerOID;
						}
					}
					_bref.Close();
				}

				_tr.Commit();
			}
		}
		#endregion
	}
}
