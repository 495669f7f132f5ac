using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using acad;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AcRotateByAttValue.Tests
{
	// drawing.txt as the stand-in host opens it: D, 11, 15 INSERT Pfeil (attributes E-10, 12-14, 16-18), 19 INSERT Schild (1A), 1B TEXT
	static class Host
	{
		public static Document Open() => Program.Open(File.ReadAllLines("drawing.txt"));
		// the job with its prompts answered by _Answers; returns what it wrote
		public static string Run(string _Answers, Action _Job)
		{
			// Console in and out stay redirected after the job returns, until the next Run.
			Console.SetIn(new StringReader(_Answers));
			StringWriter _Out = new StringWriter();
			Console.SetOut(_Out);
			_Job();
			return _Out.ToString();
		}
		public static string List() => Program.List(Application.DocumentManager.MdiActiveDocument.Database);
		/// <summary>
		/// The cast throws when the handle's object is of another type.
		/// </summary>
		public static T Get<T>(string _Handle) => (T)(object)Application.DocumentManager.MdiActiveDocument.Database.Find(_Handle).Obj;
		public static string Handles(IEnumerable<ObjectId> _Ids) => string.Join(" ", _Ids.Select(_id => _id.Handle));
	}
}
