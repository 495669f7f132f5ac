/*
 * Extension methods on an AutoCAD AttributeCollection that read, write, move, transform, erase or
 * convert its attribute references inside a caller-supplied Transaction. Each method walks the
 * collection's ObjectIds, opens each AttributeReference through that transaction and closes it
 * before moving on. The dtGetAttributes overloads build tag-to-value dictionaries in the form
 * dtSetAttributes accepts. dtRemoveFieldLinks chains a read, a field removal and a write-back.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AcObjectExtensions;

namespace AcObjectExtensions
{
    public static class _AttributeCollection

    {
        /// <summary>
        /// Converts each live attribute through _AttributReference.dtConvertToText, passing
        /// _DeleteAttribute on. Ids already erased, or whose owner is erased, are skipped. Any
        /// exception ends the loop and the list built so far is returned, so the result can be
        /// shorter than the collection.
        /// </summary>
        public static List<DBText> dtConvertToText(this AttributeCollection _atts ,Transaction _tr,bool _DeleteAttribute)
        {
            List<DBText> _RetVal = new List<DBText>();
            try
            {
                foreach (ObjectId _refID in _atts)
                {
                    if (!_refID.IsErased)
                    {
                        AttributeReference _attRef = (AttributeReference)_tr.GetObject(_refID, OpenMode.ForRead, false);
                        if (!_attRef.OwnerId.IsErased)
                        {
                            _RetVal.Add(_AttributReference.dtConvertToText(_attRef, _tr, _DeleteAttribute));
                        }
                        _attRef.Close();
                    }
                }
            }
            catch
            {

            }
            return _RetVal;
        }
        /// <summary>
        /// Erases each live attribute whose owner is not erased, upgrading it to write first. The
        /// lock state is read before the erase and, when reported true, _Layer.dtLayerLockUnlock is
        /// called on that layer afterwards.
        /// </summary>
        public static void dtDeleteAll(this AttributeCollection _atts, Transaction _tr)
        {
            foreach (ObjectId _refID in _atts)
            {
                if (!_refID.IsErased)
                {
                    AttributeReference _attRef = (AttributeReference)_tr.GetObject(_refID, OpenMode.ForRead, false);
                    if (!_attRef.OwnerId.IsErased)
                {
                    bool _IsLocked = _Layer.dtLayerIsLocked(_attRef.LayerId, true, _tr);
                    _attRef.UpgradeOpen();
                    _attRef.Erase(true);
                    if (_IsLocked)
                    {
                        _Layer.dtLayerLockUnlock(_attRef.LayerId, true, _tr);
                    }
                }
                _attRef.Close();
                }
            }
        }
        /// <summary>
        /// A vector of (10,0,0) shifts every attribute 10 units along X; the owning block reference
        /// stays put.
        /// </summary>
        public static void dtMoveAttributes(this AttributeCollection _atts, Transaction _tr, Vector3d _moveVector)
        {
            dtTransformAttributes(_atts, _tr, Matrix3d.Displacement(_moveVector));
        }
        /// <summary>
        /// Every id is opened for write with no erased check.
        /// </summary>
        public static void dtTransformAttributes(this AttributeCollection _atts, Transaction _tr, Matrix3d _TransMatrix)
        {
            foreach (ObjectId _refID in _atts)
            {
                AttributeReference _attRef = (AttributeReference)_tr.GetObject(_refID, OpenMode.ForWrite, false);
                _attRef.TransformBy(_TransMatrix);
                _attRef.Close();
            }
        }
        /// <summary>
        /// Keys keep each tag's original case, and when tags repeat only the first attribute's text
        /// is kept.
        /// </summary>
        public static Dictionary<string, string> dtGetAttributes(this AttributeCollection _atts, Transaction _tr)
        {
            Dictionary<string, string> _Erg = new Dictionary<string, string>();
            foreach (ObjectId _refID in _atts)
            {
                AttributeReference _attRef = (AttributeReference)_tr.GetObject(_refID, OpenMode.ForRead, false);
                if (!_Erg.ContainsKey(_attRef.Tag))
                {
                    _Erg.Add(_attRef.Tag, _attRef.TextString);
                }
                _attRef.Close();
            }
            return _Erg;
        }
        /// <summary>
        /// list of all attributes
        /// </summary>
        public static Dictionary<string, object> dtGetAttributes(this AttributeCollection _atts, Transaction _tr, bool _AsObjectId)
        {
            // Keys are upper-cased tags. Dictionary.Add throws on a duplicate key and the catch
            // swallows it, so for tags "Nr" and "NR" only the first value survives under "NR". The
            // finally closes the attribute either way.
            Dictionary<string, object> _Erg = new Dictionary<string, object>();
            foreach (ObjectId _refID in _atts)
            {
                if (!_refID.IsErased)
                {
                    AttributeReference _attRef = (AttributeReference)_tr.GetObject(_refID, OpenMode.ForRead, false);
                if (_AsObjectId)
                {
                    try
                    {
                        _Erg.Add(_attRef.Tag.ToUpper(), _refID);
                    }
                    catch
                    {

                    }
                    finally
                    {
                        _attRef.Close();
                    }
                }
                else
                {
                    try
                    {
                        _Erg.Add(_attRef.Tag.ToUpper(), _attRef.TextString);
                    }
                    catch
                    {

                    }
                    finally
                    {
                        _attRef.Close();
                    }
                }
                }
            }
            return _Erg;
        }
        /// <summary>
        /// A tag is looked up exactly, then upper-cased, so keys from the upper-casing overload
        /// still match: tag "Nr" with key "NR" takes the second branch. Attributes with no matching
        /// key keep their text.
        /// </summary>
        public static void dtSetAttributes(this AttributeCollection _atts, Transaction _tr,Dictionary<string,string> _NewValues)
        {
            foreach (ObjectId _refID in _atts)
            {
                AttributeReference _attRef = (AttributeReference)_tr.GetObject(_refID, OpenMode.ForWrite, false);
                if (_NewValues.ContainsKey(_attRef.Tag))
                {
                    _attRef.TextString = _NewValues[_attRef.Tag];
                }
                else if (_NewValues.ContainsKey(_attRef.Tag.ToUpper()))
                {
                    _attRef.TextString = _NewValues[_attRef.Tag.ToUpper()];
                }
                _attRef.Close();
            }
        }
        /// <summary>
        /// Only the exact tag matches here, so key "NR" does not reach an attribute tagged "Nr".
        /// </summary>
        public static void dtSetAttributesWidthFactors(this AttributeCollection _atts, Transaction _tr, Dictionary<string, double> _NewWidths)
        {
            foreach (ObjectId _refID in _atts)
            {
                AttributeReference _attRef = (AttributeReference)_tr.GetObject(_refID, OpenMode.ForWrite, false);
                if (_NewWidths.ContainsKey(_attRef.Tag))
                {
                    _attRef.WidthFactor = _NewWidths[_attRef.Tag];
                }
                _attRef.Close();
            }
        }
        /// <summary>
        /// The text of every attribute is captured before any field is removed and written back by
        /// tag afterwards, so each attribute ends holding the captured string. Attributes sharing a
        /// tag all receive the first one's text.
        /// </summary>
        public static void dtRemoveFieldLinks(this AttributeCollection _atts, Transaction _tr)
        {
            Dictionary<string, string> _atributes = _atts.dtGetAttributes(_tr);
            foreach (ObjectId _refID in _atts)
            {
                AttributeReference _attRef = (AttributeReference)_tr.GetObject(_refID, OpenMode.ForWrite, false);
                if (_attRef.HasFields)
                {
                    _attRef.RemoveField();
                }
                _attRef.Close();
            }
            _atts.dtSetAttributes(_tr, _atributes);
        }
    }
}
