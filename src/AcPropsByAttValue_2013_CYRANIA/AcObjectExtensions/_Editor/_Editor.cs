/*
 * Adds two AutoCAD editor prompts: a nested pick that repeats until an attribute is chosen, and a
 * yes/no keyword question with a chosen default.
 */
using Autodesk.AutoCAD.EditorInput;

namespace AcObjectExtensions
{
	public static class _Editor
	{
		/// <summary>
		/// asks until an attribute of a block reference is picked, or the user cancels
		/// </summary>
		public static PromptNestedEntityResult dtSelectAttribut(this Editor _ed, string _Message)
		{
			while (true)
			{
				PromptNestedEntityResult _pner = _ed.GetNestedEntity(new PromptNestedEntityOptions(_Message));
				// A non-OK status, such as a cancel, returns at once, so the loop repeats only
				// after a successful pick of something other than an attribute.
				if (_pner.Status != PromptStatus.OK || _pner.ObjectId.ObjectClass.DxfName == "ATTRIB")
					return _pner;
				_ed.WriteMessage("\nDas gewählte Objekt ist kein Attribut.");
			}
		}
		public static PromptResult dtGetYesNo(this Editor _ed, string _Message, bool _DefaultYes)
		{
			PromptKeywordOptions _pko = new PromptKeywordOptions(_Message);
			_pko.Keywords.Add("Ja");
			_pko.Keywords.Add("Nein");
			// Pressing Enter gives this default keyword.
			_pko.Keywords.Default = _DefaultYes ? "Ja" : "Nein";
			_pko.AppendKeywordsToMessage = true;
			return _ed.GetKeywords(_pko);
		}
	}
}
