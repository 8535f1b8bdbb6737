/*
 * Each reader class is found by name in the game's assembly, fed its sample XML, and its two
 * parsed rows are checked by reflection. It then writes its binary cache to memory, and a fresh
 * instance reads it back so that every public field of every row can be compared.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Xunit;

namespace Rules
{
	/// <summary>
	/// The offline master-data readers: a spreadsheet export in, the binary cache out and back.
	/// Each document under Data/ has two rows; every column of row r holds (r+1)*100+column or
	/// text ending in the row's mark, and row 2 also carries a column no reader knows.
	/// </summary>
	public class MasterXmlTests
	{
		[Theory]
		[InlineData("ItemDataXml")]
		[InlineData("StuffDataXml")]
		[InlineData("MapMokutekichiData")]
		[InlineData("RyouriDataXml")]
		[InlineData("ShinkaDataXml")]
		[InlineData("LevelDataXml")]
		[InlineData("KamauMsgDataXml")]
		[InlineData("ObachanDataXml")]
		[InlineData("HakenBgDataXml")]
		[InlineData("RecipeDataXml")]
		[InlineData("RecipeExFoodDataXml")]
		[InlineData("RecipeDrinkDataXml")]
		[InlineData("MemoryDataXml")]
		[InlineData("MoguUpdateDataXml")]
		[InlineData("ShinkaReqEventDataXml")]
		[InlineData("KaguDataXml")]
		[InlineData("StoryImgLocalizeDataXml")]
		[InlineData("DialogMsgDataXml")]
		[InlineData("EventDataXml")]
		[InlineData("OshiraseDataXml")]
		public void ReadsADocumentAndRoundTripsItsCache(string className)
		{
			// Reader types are looked up by name in the assembly that holds UserData, with no
			// namespace.
			Type type = typeof(UserData).Assembly.GetType(className);
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(GameTest.RepositoryRoot(), "tests", "Rules", "Data", className + ".xml"));
			XMLPreLoadDataBase read = (XMLPreLoadDataBase)Activator.CreateInstance(type);

			read.CreateThis(doc);

			Array rows = entries(read);
			Assert.Equal(2, rows.Length);
			for (int r = 0; r < 2; r++) {
				FieldInfo[] fields = rows.GetValue(r).GetType().GetFields();
				int[] ints = fields.Where(f => f.FieldType == typeof(int)).Select(f => (int)f.GetValue(rows.GetValue(r))).ToArray();
				string[] texts = fields.Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(rows.GetValue(r))).ToArray();
				// Row 0's numbers must lie in 100–199 and row 1's in 200–299, and each must be
				// distinct, so a column read into the wrong field or row fails.
				Assert.All(ints, v => Assert.InRange(v, (r + 1) * 100, (r + 1) * 100 + 99));
				Assert.Equal(ints.Length, ints.Distinct().Count());
				// Row 2's mark includes non-ASCII text, so both the XML read and the cache must
				// keep it intact.
				Assert.All(texts, v => Assert.EndsWith(r == 0 ? " 1" : " 2 ・二", v));
				Assert.Equal(texts.Length, texts.Distinct().Count());
			}

			// The cache header strings are filled by the exporting tool.
			read.Value = new string[] { "7", "header", "20240101" };
			MemoryStream cache = new MemoryStream();
			read.WriteLayout(new BinaryWriter(cache));
			cache.Position = 0;
			XMLPreLoadDataBase loaded = (XMLPreLoadDataBase)Activator.CreateInstance(type);
			loaded.LoadLayout(new BinaryReader(cache));

			// Reading must stop exactly at the end of what was written, so the write and read
			// layouts agree in length.
			Assert.Equal(cache.Length, cache.Position);
			Assert.Equal(2, (int)type.GetField("EntryNum").GetValue(loaded));
			// Header strings are compared only for these two readers; for OshiraseDataXml only the
			// first one is checked.
			if (type == typeof(EventDataXml)) {
				Assert.Equal(read.Value, loaded.Value);
			}
			if (type == typeof(OshiraseDataXml)) {
				Assert.Equal("7", loaded.Value[0]);
			}
			Array back = entries(loaded);
			for (int r = 0; r < 2; r++) {
				// Fields are compared with boxed Equals, so strings are compared by value and
				// numbers by type and value.
				foreach (FieldInfo f in rows.GetValue(r).GetType().GetFields()) {
					Assert.Equal(f.GetValue(rows.GetValue(r)), f.GetValue(back.GetValue(r)));
				}
			}
		}

		/// <summary>
		/// Entries and EntryNum are public fields of each reader, not members of the base type, so
		/// they are read by reflection.
		/// </summary>
		static Array entries(XMLPreLoadDataBase x)
		{
			return (Array)x.GetType().GetField("Entries").GetValue(x);
		}
	}
}
