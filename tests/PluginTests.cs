/*
 * Runs the plug-in assembly through loading, registry entries, licence handling and the
 * property-by-attribute commands. Console answers are scripted through Host.Run, and the results
 * are checked in the drawing listing. Every Run calls Host.Open before the job. The licence check
 * answers no, so licensed commands end in the refusal message.
 */
using acad;
using AcRotateByAttValue.ToolMain;
using Microsoft.Win32;
using Xunit;

namespace AcRotateByAttValue.Tests
{
	public class PluginTests
	{
		/// <summary>
		/// Key that loading writes under the current user for demand loading.
		/// </summary>
		const string ApplicationKey = @"Software\Autodesk\AutoCAD\R19.0\ACAD-B001:409\Applications\AcRotateByAttValue";

		static string Run(string _Answers, Tool.PropertyByAttribute _was)
		{
			Host.Open();
			return Host.Run(_Answers, () => Tool.RunToolRotation(false, _was));
		}

		[Fact]
		public void Load_RegistersForDemandLoading_LicenceRefused()
		{
			Host.Open();
			Program.Load(typeof(mInitialize).Assembly);
			RegistryKey _App = Registry.CurrentUser.OpenSubKey(ApplicationKey);
			Assert.Equal(typeof(mInitialize).Assembly.Location, _App.GetValue("LOADER"));
			// Six commands are registered, each named after itself.
			Assert.Equal(6, _App.OpenSubKey("Commands").ValueCount);
			Assert.Equal("AcPropsByAttValue", _App.OpenSubKey("Commands").GetValue("AcPropsByAttValue"));
			Assert.False(mInitialize._IsLizensiert);
		}

		[Fact]
		public void Unregister_RemovesTheKey_NoHarmWithoutOne()
		{
			Host.Open();
			Program.Load(typeof(mInitialize).Assembly);
			new Commands().UNREGISTER();
			Assert.Null(Registry.CurrentUser.OpenSubKey(ApplicationKey));
			// A second call, with the key already gone, must not throw.
			new Commands().UNREGISTER();
		}

		[Fact]
		public void WithoutLicence_CommandsShowTheError_DrawingUnchanged_LizenzInfoShowsTheAnswer()
		{
			string _Drawing = Program.List(Host.Open().Database);
			string _Out = Host.Run("LizenzInfo-AcRotateByAttValue\nAcRotateByAttValue\nAcColorByAttValue\nAcLayerByAttValue\nAcPropsByAttValue\n",
				() => Program.Main(new[] { typeof(mInitialize).Assembly.Location, "drawing.txt" }));
			Assert.Contains("Lizenz AcPropsByAttValue: keine Lizenz für AcPropsByAttValue", _Out);
			// Splitting into five parts means the refusal text followed by the unchanged drawing
			// listing occurs exactly four times, matching the four drawing commands answered.
			Assert.Equal(5, _Out.Split(new[] { "\nKeine gültige Lizenz für AcPropsByAttValue. Lizenzstatus: LizenzInfo-AcRotateByAttValue\n" + _Drawing }, 0).Length);
		}

		[Fact]
		public void Rotation_JaEveryReferenceOfTheBlock_NeinThePickedOne()
		{
			// Picking attribute E and answering Ja rotates every Pfeil reference by its own
			// DREHUNG value. D turns 90° and its attribute E turns from (0,2) to (-2,0). Reference
			// 15, whose value is abc, stays at 0°, and the Schild reference is untouched.
			Run("E\nJa\n", Tool.PropertyByAttribute.Drehung);
			Assert.Contains("D INSERT Pfeil (0,0) 90°", Host.List());
			Assert.Contains("E ATTRIB DREHUNG=90 (-2,0) 90°", Host.List());
			Assert.Contains("F ATTRIB FARBE=1 (0,2) 90°", Host.List());
			Assert.Contains("11 INSERT Pfeil (10,0) 45.5°", Host.List());
			Assert.Contains("15 INSERT Pfeil (20,0) 0°", Host.List());
			Assert.Contains("19 INSERT Schild (30,0) 0°", Host.List());

			// Attribute 12 belongs to reference 11, and Nein limits the change to that reference.
			Run("12\nNein\n", Tool.PropertyByAttribute.Drehung);
			Assert.Contains("D INSERT Pfeil (0,0) 0°", Host.List());
			Assert.Contains("11 INSERT Pfeil (10,0) 45.5°", Host.List());
		}

		[Fact]
		public void Color_AciNumberSet_NegativeOrNoNumberLeftAlone()
		{
			// The empty answer accepts the prompt's default; only D takes its number as ACI
			// colour, and the others stay at 256.
			Run("F\n\n", Tool.PropertyByAttribute.Farbe);
			Assert.Contains("D INSERT Pfeil (0,0) 0° Farbe 1 ", Host.List());
			Assert.Contains("11 INSERT Pfeil (10,0) 0° Farbe 256 ", Host.List());
			Assert.Contains("15 INSERT Pfeil (20,0) 0° Farbe 256 ", Host.List());
		}

		[Fact]
		public void Layer_SetWhenItExists()
		{
			Run("10\nJa\n", Tool.PropertyByAttribute.Layer);
			Assert.Contains("D INSERT Pfeil (0,0) 0° Farbe 256 Layer Rot", Host.List());
			Assert.Contains("11 INSERT Pfeil (10,0) 0° Farbe 256 Layer Zu", Host.List());
			Assert.Contains("15 INSERT Pfeil (20,0) 0° Farbe 256 Layer Zu", Host.List());
		}

		[Fact]
		public void Props_KeywordDecides_EnterTakesDrehung_NoAttributeAsksAgain()
		{
			// An empty keyword selects Drehung. Picking the reference D instead of an attribute
			// prints the message and asks again, and E then sets 90°.
			Assert.Contains("kein Attribut", Run("\nD\nE\nNein\n", Tool.PropertyByAttribute.None));
			Assert.Contains("D INSERT Pfeil (0,0) 90° Farbe 256 ", Host.List());

			Run("Farbe\nF\nNein\n", Tool.PropertyByAttribute.None);
			Assert.Contains("D INSERT Pfeil (0,0) 0° Farbe 1 ", Host.List());
		}
	}
}
