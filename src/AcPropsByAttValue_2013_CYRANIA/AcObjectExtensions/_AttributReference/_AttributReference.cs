/*
 * Builds a new single-line text from an attribute reference's position, rotation, height, width
 * factor, string, layer and colour, adds it to the space holding its block reference, and can
 * erase the attribute.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace AcObjectExtensions
{
	public static class _AttributReference
	{
		/// <summary>
		/// a text with the attribute's value and place, in the space of its block reference
		/// </summary>
		public static DBText dtConvertToText(this AttributeReference _attRef, Transaction _tr, bool _DeleteAttribute)
		{
			DBText _Text = new DBText();
			_Text.Position = _attRef.Position;
			_Text.Rotation = _attRef.Rotation;
			_Text.Height = _attRef.Height;
			_Text.WidthFactor = _attRef.WidthFactor;
			_Text.TextString = _attRef.TextString;
			_Text.LayerId = _attRef.LayerId;
			_Text.Color = _attRef.Color;

			// Owner chain: the attribute belongs to its block reference, which belongs to the
			// space that receives the text.
			BlockReference _bref = (BlockReference)_tr.GetObject(_attRef.OwnerId, OpenMode.ForRead);
			BlockTableRecord _Space = (BlockTableRecord)_tr.GetObject(_bref.OwnerId, OpenMode.ForWrite);
			_Space.AppendEntity(_Text);
			_tr.AddNewlyCreatedDBObject(_Text, true);

			if (_DeleteAttribute)
			{
				_attRef.UpgradeOpen();
				_attRef.Erase(true);
			}
			return _Text;
		}
	}
}
