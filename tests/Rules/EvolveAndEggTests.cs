/*
 * Checks evolution targets from ShinkaCheck, which gives -1 for no evolution. Key items and fed
 * extra food raise the class, and an unwell creature keeps its own line. Egg births are checked
 * for a cleared key event and for full slots.
 */
using Xunit;

namespace Rules
{
	public class EvolveAndEggTests : RulesTest
	{
		/// <summary>
		/// Sets all six evolution parameters of the current creature to one value; with these
		/// tables 10 is enough to evolve and 4 is not.
		/// </summary>
		void setParams(int v)
		{
			ShinkaParamClass p = Current.ShinkaParam;
			p.Ohukuro = v; p.Hosonaga = v; p.Stamina = v; p.Sweet = v; p.Spicy = v; p.Rich = v;
		}

		[Fact]
		public void TheHigherClassNeedsItsKeyItemAndExtraFood()
		{
			StartWithTables();
			setParams(10);
			Assert.Equal(1, Data.ShinkaCheck());

			// A plain dish is stocked and fed so that the step to class 2 is seen to need the
			// extra food and not just any feeding.
			Data.addRyouri(0, 1);
			Data.Feed(Sys.RyouriDataListProp.getData(0));
			Assert.Equal(1, Data.ShinkaCheck());

			Data.AddItem("r_ex_stuff_001", 1, Items);
			Data.Feed(Sys.RecipeExFoodDataListProp.getData("r_ex_stuff_001"));
			Assert.Equal(2, Data.ShinkaCheck());
		}

		[Fact]
		public void AnUnwellCreatureEvolvesWithinItsClassWhateverItsParams()
		{
			StartWithTables();
			Current.IntId = 2;
			Current.SetKenkouFlag(false, Data);

			Assert.Equal(5, Data.ShinkaCheck());
			setParams(0);
			Assert.Equal(5, Data.ShinkaCheck());
		}

		[Fact]
		public void ShortParamsDoNotEvolve()
		{
			StartWithTables();
			setParams(4);

			Assert.Equal(-1, Data.ShinkaCheck());
		}

		[Fact]
		public void AClearedKeyEventChangesTheEgg()
		{
			StartWithTables();
			Data.SetEventClear(Sys.EventDataParentListProp.GetData(0).getData(1));

			Data.BornMogu(Data, Sys.EventDataParentListProp);

			Assert.Equal(100, Current.IntId);
			Assert.True(Data.MoguZukanDataList.egg[1].mogu[0].Kenkou);
		}

		[Fact]
		public void NoEggWhenEverySlotIsTaken()
		{
			StartWithTables();
			// The game starts with one creature, so moguNumMax - 1 births fill every slot;
			// selecting creature 0 before each keeps the same parent.
			for (int i = 1; i < Data.moguNumMax; i++) {
				Data.SetCurrentMogu(0);
				Data.BornMogu(Data, Sys.EventDataParentListProp);
			}
			Assert.Equal(Data.moguNumMax, Data.MogumonNum);
			Data.SetCurrentMogu(0);

			Data.BornMogu(Data, Sys.EventDataParentListProp);

			Assert.Equal(Data.moguNumMax, Data.MogumonNum);
			Assert.Equal(0, Data.CurrentMogu);
		}
	}
}
