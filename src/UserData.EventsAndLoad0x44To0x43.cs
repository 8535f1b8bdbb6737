/*
 * Handles quest unlocking and rewards, the "new or updated" badge checks for the mogu, dish and
 * memory picture books, and loading of two save-body layouts. EventOpenCheck walks every event and
 * quest slot and opens closed quests whose conditions hold. It also grants the recipe named in the
 * quest's addition and records a pending notice. GetDoingEventList and SetEventClear then read and
 * advance the same eventSaveData states. MoguUpdateCheck flags discovered mogu as updated, using
 * moguUpdateVersion as a high-water mark that the load methods restore. Both loaders read fields
 * in one fixed order and end by loading each mogu and calling RenjituCheck; several mutators hold
 * GameDataInstance.instanceForLock.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class UserData : AppSerializable {


	/// <summary>
	/// Scans eventSaveData by event index and then quest index, and returns the master EventData
	/// for each quest in the Doing state. A slot with no event list or no quest entry in
	/// systemScene's data is skipped, and the result is an empty list when nothing is in progress.
	/// </summary>
	public List<EventData> GetDoingEventList() {
		List<EventData> retList       = new List<EventData>();
		EventDataParentList edlp  = systemScene.EventDataParentListProp;
		for(int i = 0; i < EventNumMax; i++) {
			for(int j = 0; j < QuestNumMax; j++) {
				if(eventSaveData[i].Quest[j].State == CQuest.OpenState.Doing) {
					EventDataList eventListInQuest = edlp.GetData(i);
					if(eventListInQuest == null) continue;
					EventData eventData = eventListInQuest.getData(j);
					if (eventData == null) continue;
					retList.Add(eventData);
				}
			}
		}
		return retList;
	}


	/// <summary>
	/// A null list returns without changes. The entries are copied into a new list so that
	/// RemoveAll does not alter mudlp.Data. Example: with a stored version of 3 and entries at
	/// versions 2, 4 and 5, only 4 and 5 are processed, moguUpdateVersion becomes 5 and
	/// IsKouhsinMoguZukan is set. If no entry is newer, the method returns before the flag is
	/// touched.
	/// </summary>
	public void MoguUpdateCheck(MoguUpdateDataList mudlp) {
		if ( mudlp == null) return;

		List<MoguUpdateData> UpdateList = new List<MoguUpdateData>(mudlp.Data);
		UpdateList.RemoveAll(obj => obj.Version <= MoguUpdateVersion);
		if (UpdateList.Count <= 0 ) return;

		int maxVersion = -1;
		lock(GameDataInstance.instanceForLock)
		{
			for (int i = 0; i < UpdateList.Count; i++) {
				// Each entry's Mogu string is a comma-separated list of zukan IDs, and each ID is
				// mapped to an egg index and a mogu index.
				string updateMogus = UpdateList[i].Mogu;
				string[] mogus = updateMogus.Split( ',' );
				if ( mogus.Length > 0 ) {
					foreach (string zukanId in mogus)
					{
						int eggNo = MoguZukanData.GetEggNo(zukanId);
						int moguNo = MoguZukanData.GetMoguNo(zukanId);
						// Only entries the player has already discovered receive IsUpdate, so
						// undiscovered mogu show no update badge.
						if ( MoguZukanDataList.egg[eggNo].mogu[moguNo].IsMoguOpen() ) {
							MoguZukanDataList.egg[eggNo].mogu[moguNo].IsUpdate = true;
						}
					}
				}

				// maxVersion is taken over the filtered list only, so it is always above the old
				// stored version and never stays -1 here, because the list is non-empty.
				if (maxVersion < UpdateList[i].Version) maxVersion = UpdateList[i].Version;
			}
			moguUpdateVersion = maxVersion;
		}
		IsKouhsinMoguZukan = true;
	}

	/// <summary>
	/// Returns true at the first discovered mogu whose IsUpdate or IsNew flag is set; flags on
	/// undiscovered entries are ignored.
	/// </summary>
	public bool GetIsZukanKoushin()
	{
		for(int i = 0; i < EggNumMax; i++) {
			for(int j = 0; j < EggMoguNumMax; j++) {
				if (!moguZukanDataList.egg[i].mogu[j].IsMoguOpen()) continue;

				if (moguZukanDataList.egg[i].mogu[j].IsUpdate) return true;
				if (moguZukanDataList.egg[i].mogu[j].IsNew) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Checks the normal, four seasonal and recipe dish lists in that order, and stops at the first
	/// entry in the New state.
	/// </summary>
	public bool GetIsZukanRyouriKoushin()
	{
		for(int i = 0; i < ryouriKindMax; i++) {
			if (ryouriZukanDataListNormal[i].State == RyouriZukanData.RyouriZukanState.New) return true; //new
		}
		for(int i = 0; i < seasonRyouriKindMax; i++) {
			if (ryouriZukanDataListSeason1[i].State == RyouriZukanData.RyouriZukanState.New) return true; //new
		}
		for(int i = 0; i < seasonRyouriKindMax; i++) {
			if (ryouriZukanDataListSeason2[i].State == RyouriZukanData.RyouriZukanState.New) return true; //new
		}
		for(int i = 0; i < seasonRyouriKindMax; i++) {
			if (ryouriZukanDataListSeason3[i].State == RyouriZukanData.RyouriZukanState.New) return true; //new
		}
		for(int i = 0; i < seasonRyouriKindMax; i++) {
			if (ryouriZukanDataListSeason4[i].State == RyouriZukanData.RyouriZukanState.New) return true; //new
		}
		for(int i = 0; i < recipeKindMax; i++) {
			if (ryouriZukanDataListRecipe[i].State == RyouriZukanData.RyouriZukanState.New) return true; //new
		}
		return false;
	}

	/// <summary>
	/// Returns true if any memory entry is still in the New state.
	/// </summary>
	public bool GetIsZukanOmoideKoushin()
	{
		for(int i = 0; i < memoryNumMax; i++) {
			if (memorySaveDataList[i].State == MemorySaveData.MemoryState.New) return true; //new
		}
		return false;
	}

	/// <summary>
	/// The whole pass runs under the shared lock. For each slot the method first handles the notice
	/// flag and then tries to open the quest. Conditions read eventSaveData as it stands during
	/// this pass, so a quest opened at an earlier slot can already satisfy a later slot's condition
	/// in the same call.
	/// </summary>
	public void EventOpenCheck(EventDataParentList edlp, RecipeDataList rdl) {

		lock(GameDataInstance.instanceForLock)
		{
			for(int i = 0; i < EventNumMax; i++) {
				for(int j = 0; j < QuestNumMax; j++) {
					EventDataList eventListInQuest = edlp.GetData(i);
					if(eventListInQuest == null) continue;
					EventData eventData = eventListInQuest.getData(j);
					if (eventData == null) continue;

					// Notices are raised only after the opening is done, and only for quests that
					// display one and are not yet checked; marking them checked keeps a notice
					// from being raised twice.
					if (IsOpeningDone) {
						if (eventData.DispOshirase) {
							if (eventSaveData[i].Quest[j].IsChecked == false) {
								// Quest (0,0) is marked checked without setting a notice number.
								if (i == 0 && j == 0) {
									eventSaveData[i].Quest[j].IsChecked = true;
									Debug.Log("7gatu event check1");
								} else {
									// Later qualifying slots overwrite this value, so after the
									// pass it holds the No of the last unchecked quest that
									// displays a notice.
									SystemScene.OshiraseEventNo = eventListInQuest.No;
									Debug.Log("????????????????????????????????????????????? : No "+SystemScene.OshiraseEventNo);
									eventSaveData[i].Quest[j].IsChecked = true;
								}
							}
						}
					}

					// Only closed quests are evaluated, so quests that are open, in progress or
					// cleared are never changed here, and rewards are granted only in the pass
					// that opens the quest.
					if ( eventSaveData[i].Quest[j].State == CQuest.OpenState.Close ) {

						string OpenConditionforGet = eventData.OpenConditions;
						bool IsEventOpen = false;
						// An Init condition opens the quest unconditionally. Before the opening is
						// done, newly opened quests are pre-marked checked so that they raise no
						// notice later.
						if ( AppHelper.GetEventOpenConditionType ( OpenConditionforGet ) == AppHelper.EventOpenConditionType.Init ) {
							eventSaveData[i].Quest[j].SetOpen();
							Debug.Log ("OPEN *** INIT EVENT (" + i +")-(" +j +")");
							IsEventOpen = true;

							if ( !IsOpeningDone ) {
								eventSaveData[i].Quest[j].IsChecked = true;
							}

							if (i == 0 && j == 0) {
								Debug.Log("7gatu event check2");
								eventSaveData[i].Quest[j].IsChecked = true;
							}

						} else {
							// The condition string is comma-separated terms combined with AND,
							// each in the form "Type:arg[:arg]". Example: "Clear:2:1,MoguNum:10"
							// opens the quest only if event 2 quest 1 is cleared and at least 10
							// mogu are in the book. A term whose type matches no branch leaves
							// eventOpen false and so blocks opening.
							bool eventOpenAnd = true;
							string[] condition = OpenConditionforGet.Split( ',' );
							foreach (string conditionOne in condition) {
								bool eventOpen = false;
								string[] conditionDetail = conditionOne.Split( ':' );
								AppHelper.EventOpenConditionType tempType = AppHelper.GetEventOpenConditionType(conditionDetail[0]);
								if ( tempType == AppHelper.EventOpenConditionType.Clear ) {
									// int.Parse throws FormatException on a non-numeric index; the
									// exception leaves the method and releases the lock.
									int eventNo = int.Parse(conditionDetail[1]);
									int questNo = int.Parse(conditionDetail[2]);
									if ( eventSaveData[eventNo].Quest[questNo].IsClear() ) {
										eventOpen = true;
									}
								} else	if ( tempType == AppHelper.EventOpenConditionType.Open ) {
									int eventNo = int.Parse(conditionDetail[1]);
									int questNo = int.Parse(conditionDetail[2]);
									if ( eventSaveData[eventNo].Quest[questNo].IsOpened() ) {
										eventOpen = true;
									}
								} else	if ( tempType == AppHelper.EventOpenConditionType.NotClear ) {
									int eventNo = int.Parse(conditionDetail[1]);
									int questNo = int.Parse(conditionDetail[2]);
									if ( !eventSaveData[eventNo].Quest[questNo].IsClear() ) {
										eventOpen = true;
									}
								} else	if ( tempType == AppHelper.EventOpenConditionType.MoguDiscover ) {
									// The argument is a zukan ID, mapped to egg and mogu indexes
									// in the same way as in MoguUpdateCheck.
									string zukanId = conditionDetail[1];
									int eggNo = MoguZukanData.GetEggNo(zukanId);
									int moguNo = MoguZukanData.GetMoguNo(zukanId);
									if ( moguZukanDataList.egg[eggNo].mogu[moguNo].IsMoguOpen() ) {
										Debug.Log ( zukanId +" : Mogu Is Discoverd  "+ i +" - "+ j);
										eventOpen = true;
									} else {
										Debug.Log ( zukanId +" : Mogu Is Not Discoverd  "+ i +" - "+ j);
									}
								} else	if ( tempType == AppHelper.EventOpenConditionType.MoguNotDiscover ) {
									string zukanId = conditionDetail[1];
									int eggNo = MoguZukanData.GetEggNo(zukanId);
									int moguNo = MoguZukanData.GetMoguNo(zukanId);
									if ( moguZukanDataList.egg[eggNo].mogu[moguNo].IsMoguOpen() ) {
									} else {
										eventOpen = true;
									}
								} else	if ( tempType == AppHelper.EventOpenConditionType.MoguNum ) {
									// Compares the current count from GetMoguZukanNum against the
									// required number; reaching it exactly counts as met.
									int conditionNum = int.Parse(conditionDetail[1]);
									int currentNum = GetMoguZukanNum();
									if ( currentNum >= conditionNum ) {
										eventOpen = true;
									}
								}

								// The first failing term ends evaluation, so later terms are not
								// parsed.
								if ( !eventOpen ) {
									 eventOpenAnd = false;
									 break;
								}
							}

							if ( eventOpenAnd ) {
								eventSaveData[i].Quest[j].SetOpen();
								Debug.Log ("OPEN *** EVENT (" + i +")-(" +j +")");
								IsEventOpen = true;

								if ( !IsOpeningDone ) {
									eventSaveData[i].Quest[j].IsChecked = true;
								}
							}
						}


						if (IsEventOpen) {
							// The addition has the form "Type:ID". For a Recipe reward, the
							// recipe's No modulo 10000 gives the info index; for example, No 20007
							// gives index 7. The recipe type chooses the dish or extra-food array.
							string[] addCondition = eventData.Addition.Split( ':' );
							AppHelper.EventAdditionType tempType = AppHelper.GetEventAdditionType(addCondition[0]);
							if ( tempType == AppHelper.EventAdditionType.Recipe ) {
								string recipeID = addCondition[1];
								RecipeDataList.RecipeType receType = RecipeDataList.GetRecipeType(recipeID);
								int recipeNo = rdl.getData(recipeID).No % 10000;
								if ( receType == RecipeDataList.RecipeType.Ryouri ) {

									// The recipe is unlocked only if it is still closed, so an
									// already owned recipe does not raise the new-recipe flags
									// again.
									if ( RecipeRyouriInfo[recipeNo].IsOpen == false ) {
										RecipeRyouriInfo[recipeNo].IsOpen = true;
										RecipeRyouriInfo[recipeNo].IsNew = true;
										Debug.Log("ADD RECIPE???NO("+recipeNo+") ID("+recipeID+")");
										NewRecipeFlag = true;
										NewRecipeLookFlag = true;
									}
								} else if ( receType == RecipeDataList.RecipeType.ExFood ) {
									Debug.Log("recipeNo = "+recipeNo);

									if ( RecipeExFoodInfo[recipeNo].IsOpen == false ) {
										RecipeExFoodInfo[recipeNo].IsOpen = true;
										RecipeExFoodInfo[recipeNo].IsNew = true;
										Debug.Log("ADD RECIPE???NO("+recipeNo+") ID("+recipeID+")");
										NewRecipeFlag = true;
										NewRecipeLookFlag = true;
									}
								}
							} else if ( tempType == AppHelper.EventAdditionType.Story ) {

							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears the quest identified by the data's EventNo and No; clearing a key quest also marks
	/// the whole event cleared.
	/// </summary>
	public void SetEventClear( EventData data )
	{
		int eventNo = data.EventNo;
		int questNo = data.No;
		eventSaveData[eventNo].Quest[questNo].SetClear();
		if (data.IsKey)
		{
			eventSaveData[eventNo].IsClear = true;
		}
	}

	/// <summary>
	/// Sets the purchase count to 15 and, under the lock, opens the first 12 dish and 21 extra-food
	/// recipes as seen and cooked. It then collects the master quests of event indexes 0 to 9,
	/// opens memories 0 to 47 and 950, and clears every collected quest. The memory and clear steps
	/// run outside the lock, and memorySaveDataList must have more than 950 entries.
	/// </summary>
	public void DebugForceEventClearFeb(SystemScene systemScene) {

		kounyuuCount = 15;

		lock(GameDataInstance.instanceForLock)
		{
			for ( int i=0; i<12; i++) {
				recipeRyouriInfo[i].IsOpen = true;
				recipeRyouriInfo[i].IsNew = false;
				recipeRyouriInfo[i].IsCooked = true;
			}
			for ( int i=0; i<21; i++) {
				recipeExFoodInfo[i].IsOpen = true;
				recipeExFoodInfo[i].IsNew = false;
				recipeExFoodInfo[i].IsCooked = true;
			}
		}

		List<EventData> eventList = new List<EventData>();

		for(int i = 0; i < 10; i++) {
			for(int j = 0; j < QuestNumMax; j++) {
				EventDataList eventListInQuest = systemScene.EventDataParentListProp.GetData(i);
				if(eventListInQuest == null) continue;
				EventData eventData = eventListInQuest.getData(j);
				if (eventData == null) continue;

				eventList.Add(eventData);
			}
		}

		for (int i = 0; i < 48; i++) {
			memorySaveDataList[i].State = MemorySaveData.MemoryState.Open;
		}
		memorySaveDataList[950].State = MemorySaveData.MemoryState.Open;

		for (int j=0; j<eventList.Count ; j++ ) {
			SetEventClear( eventList[j] );
		}

	}

	/// <summary>
	/// Counts every memory not in the Unkwown state, so both New and Open entries count.
	/// </summary>
	public int GetOpenMemoryNum()
	{
		int num = 0;
		for(int i = 0; i < memoryNumMax; i++)
		{
			if(MemorySaveDataList[i].State != MemorySaveData.MemoryState.Unkwown)num++;
		}
		return num;
	}

	/// <summary>
	/// Calls ParamSet on each of the first moguNumMaxSave mogu, passing this UserData.
	/// </summary>
	public void MoguParamCheck()
	{
		for(int i = 0; i < moguNumMaxSave; i++)
		{
			mogu[i].ParamSet(this);
		}
	}

	/// <summary>
	/// Reads one save body in a fixed order. Each Load call consumes the next value, so field
	/// order, types and loop bounds must match the writer exactly; one changed bound shifts every
	/// later field. The only difference from load_0x00000043 is the IsBCEndOshiraseDone bool read
	/// after IsUseBC.
	/// </summary>
	void load_0x00000044(ByteStorage bs, bool isParamSet)
	{
		PrevReijituCheckTime = System.DateTime.FromBinary(bs.LoadLong());
		Debug.Log ("***load::PrevReijituCheckTime = "+PrevReijituCheckTime );
		PrevSaveTime = System.DateTime.FromBinary(bs.LoadLong());
		Debug.Log ("***load::PrevSaveTime = "+PrevSaveTime );

		// IsMakimodori is true when the current UTC clock is earlier than the stored last save
		// time.
		System.DateTime date2 = System.DateTime.UtcNow;
		if ( date2 < PrevSaveTime ) {
			IsMakimodori = true;
		} else {
			IsMakimodori = false;
		}

		PrevOmiseTime = System.DateTime.FromBinary(bs.LoadLong());
		NowSeconds = bs.LoadInt();
		Debug.Log ("***load::PrevOmiseTime = "+PrevOmiseTime );

		IsMoguPlus01 = bs.LoadBool();
		IsOpeningDone = bs.LoadBool();
		IsRecipeAvailable = bs.LoadBool();

		IsFirstOmiseEnterDone = bs.LoadBool();
		IsCheckedFirstUruMark = bs.LoadBool();
		IsCheckedFirstRecipeMark = bs.LoadBool();

		currentMogu = bs.LoadInt();
		// Item and dish counts are read as one int per kind, with the arrays' kind maxima as the
		// counts.
		for (int i = 0; i < shokuzaiItemKindMax; i++) {
			shokuzaiItem[i] = bs.LoadInt();
		}
		for (int i = 0; i < zokuseiItemKindMax; i++) {
			zokuseiItem[i] = bs.LoadInt();
		}

		for (int i = 0; i < ryouriKindMax; i++) {
			ryouri[i] = bs.LoadInt();
		}
		for (int i = 0; i < seasonRyouriKindMax; i++) {
			ryouriS1[i] = bs.LoadInt();
		}
		for (int i = 0; i < seasonRyouriKindMax; i++) {
			ryouriS2[i] = bs.LoadInt();
		}
		for (int i = 0; i < seasonRyouriKindMax; i++) {
			ryouriS3[i] = bs.LoadInt();
		}
		for (int i = 0; i < seasonRyouriKindMax; i++) {
			ryouriS4[i] = bs.LoadInt();
		}
		for (int i = 0; i < recipeKindMax; i++) {
			ryouriRecipe[i] = bs.LoadInt();
		}
		for (int i = 0; i < exFoodKindMax; i++) {
			exFoodRecipe[i] = bs.LoadInt();
		}
		for (int i = 0; i < drinkKindMax; i++) {
			drink[i] = bs.LoadInt();
		}
		for (int i = 0; i < drinkKindMax; i++) {
			drinkRecipe[i] = bs.LoadInt();
		}

		// Each of the three info loops reads recipeKindMax (IsOpen, IsNew) pairs, whatever the
		// kind.
		for (int i = 0; i < recipeKindMax; i++) {
			recipeRyouriInfo[i].IsOpen = bs.LoadBool();
			recipeRyouriInfo[i].IsNew = bs.LoadBool();
		}
		for (int i = 0; i < recipeKindMax; i++) {
			recipeDrinkInfo[i].IsOpen = bs.LoadBool();
			recipeDrinkInfo[i].IsNew = bs.LoadBool();
		}
		for (int i = 0; i < recipeKindMax; i++) {
			recipeExFoodInfo[i].IsOpen = bs.LoadBool();
			recipeExFoodInfo[i].IsNew = bs.LoadBool();
		}

		// The pot contents and the shop dish slots use fixed counts of 6 and 5 ints.
		for (int i = 0; i < 6; i++) {
			nabe.nakami[i] = bs.LoadInt();
		}

		for (int i = 0; i < 5; i++) {
			OmiseRyouriNo[i] = bs.LoadInt();
			Debug.Log("omiseRyouriLoad:"+OmiseRyouriNo[i]);
		}

		// Reads four bools per picture-book slot, in the order Kenkou, Hukenkou, IsNew, IsUpdate,
		// for every egg and mogu index.
		for (int i = 0; i < EggNumMax; i++) {
			for (int j = 0; j < EggMoguNumMax; j++) {
				moguZukanDataList.egg[i].mogu[j].Kenkou = bs.LoadBool();
				moguZukanDataList.egg[i].mogu[j].Hukenkou = bs.LoadBool();
				moguZukanDataList.egg[i].mogu[j].IsNew = bs.LoadBool();
				moguZukanDataList.egg[i].mogu[j].IsUpdate = bs.LoadBool();
			}
		}

		// This is the threshold that MoguUpdateCheck compares update versions against.
		moguUpdateVersion = bs.LoadInt();

		for (int i = 0; i < ryouriKindMax; i++) {
			// States are stored as ints and cast; an out-of-range int becomes an unnamed enum
			// value without error.
			ryouriZukanDataListNormal[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for(int i = 0; i < seasonRyouriKindMax; i++)
		{
			ryouriZukanDataListSeason1[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for(int i = 0; i < seasonRyouriKindMax; i++)
		{
			ryouriZukanDataListSeason2[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for(int i = 0; i < seasonRyouriKindMax; i++)
		{
			ryouriZukanDataListSeason3[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for(int i = 0; i < seasonRyouriKindMax; i++)
		{
			ryouriZukanDataListSeason4[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for(int i = 0; i < recipeKindMax; i++)
		{
			ryouriZukanDataListRecipe[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}


		for(int i = 0; i < memoryNumMax; i++)
		{
			memorySaveDataList[i].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}

		configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		configData.BgmVol = bs.LoadInt();
		configData.SeVol = bs.LoadInt();

		// Reads 127 achievement clear flags, one bool per achievement index.
		for(int i = 0; i < 127; i++)
		{
			achievementData.SetAchievementSaveDataIsClear(i, bs.LoadBool());
		}

		tekuKasegi = bs.LoadInt();
		hirottaShokuzai = bs.LoadInt();

		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt();
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		renjituPlayCount = bs.LoadInt();
		omoideCount = bs.LoadInt();

		// Reads eight drink counts and then six parameter counts, each loop index cast to its kind
		// enum.
		for(int i = 0; i < 8; i++)
		{
			drinkCountData.SetDrinkCount((DrinkCount.DrinkKind)i, bs.LoadInt());
		}

		for(int i = 0; i < 6; i++)
		{
			paramCountData.SetParamCount((ParamCount.ParamKind)i, bs.LoadInt());
		}

		hakenSeconds = bs.LoadInt();

		// The map dispatch counts form one row of 10 ints.
		for(int i = 0; i < 1; i++)
		{
			for(int j = 0; j < 10; j++)
			{
				MapHakenCountData.SetMapHakenCountSaveData(i,j,bs.LoadInt());
			}
		}

		// Reads each quest's state as an int followed by its IsChecked bool; EventOpenCheck and
		// GetDoingEventList work from these values.
		for(int i = 0; i < EventNumMax; i++)
		{
			for(int j = 0; j < QuestNumMax; j++)
			{
				eventSaveData[i].Quest[j].State = (CQuest.OpenState)bs.LoadInt();
				eventSaveData[i].Quest[j].IsChecked = bs.LoadBool();
			}
		}


		Teku = bs.LoadInt();
		MogumonNum = bs.LoadInt();
		OmiseZokusei = (UserData.EnumParam)bs.LoadInt();

		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();

		CurrentRecipe = bs.LoadInt();
		omiseEnterCount = bs.LoadInt();
		InterstitialWaitCount = bs.LoadInt();

		// The backup time is stored as DateTime binary form, like the other timestamps.
		LastServerBackUp = System.DateTime.FromBinary(bs.LoadLong());
		IsRestored = bs.LoadBool();

		IsUseDLC = bs.LoadBool();

		ServerId = bs.LoadInt();

		IsStuffItemInfo_1_Done = bs.LoadBool();
		IsStuffItemInfo_2_Done = bs.LoadBool();

		// IsBCEndOshiraseDone is the one field this layout has that the 0x43 layout lacks.
		IsUseBC = bs.LoadBool();
		IsBCEndOshiraseDone = bs.LoadBool();
		// Each mogu reads its own data from the same stream and receives isParamSet unchanged.
		for (int i = 0; i < moguNumMaxSave; i++) {
			mogu[i].LoadData(bs, this, isParamSet);
		}

		// Runs last, so RenjituCheck sees every loaded field, including the restored
		// PrevReijituCheckTime.
		RenjituCheck(PrevReijituCheckTime);
	}
	
	/// <summary>
	/// Same read sequence as load_0x00000044 but without IsBCEndOshiraseDone, so that field keeps
	/// whatever value the object already held.
	/// </summary>
	void load_0x00000043(ByteStorage bs, bool isParamSet)
	{
		PrevReijituCheckTime = System.DateTime.FromBinary(bs.LoadLong());
		Debug.Log ("***load::PrevReijituCheckTime = "+PrevReijituCheckTime );
		PrevSaveTime = System.DateTime.FromBinary(bs.LoadLong());
		Debug.Log ("***load::PrevSaveTime = "+PrevSaveTime );

		// IsMakimodori is true when the current UTC clock is earlier than the stored last save
		// time.
		System.DateTime date2 = System.DateTime.UtcNow;
		if ( date2 < PrevSaveTime ) {
			IsMakimodori = true;
		} else {
			IsMakimodori = false;
		}

		PrevOmiseTime = System.DateTime.FromBinary(bs.LoadLong());
		NowSeconds = bs.LoadInt();
		Debug.Log ("***load::PrevOmiseTime = "+PrevOmiseTime );

		IsMoguPlus01 = bs.LoadBool();
		IsOpeningDone = bs.LoadBool();
		IsRecipeAvailable = bs.LoadBool();

		IsFirstOmiseEnterDone = bs.LoadBool();
		IsCheckedFirstUruMark = bs.LoadBool();
		IsCheckedFirstRecipeMark = bs.LoadBool();

		currentMogu = bs.LoadInt();
		for (int i = 0; i < shokuzaiItemKindMax; i++) {
			shokuzaiItem[i] = bs.LoadInt();
		}
		for (int i = 0; i < zokuseiItemKindMax; i++) {
			zokuseiItem[i] = bs.LoadInt();
		}

		for (int i = 0; i < ryouriKindMax; i++) {
			ryouri[i] = bs.LoadInt();
		}
		for (int i = 0; i < seasonRyouriKindMax; i++) {
			ryouriS1[i] = bs.LoadInt();
		}
		for (int i = 0; i < seasonRyouriKindMax; i++) {
			ryouriS2[i] = bs.LoadInt();
		}
		for (int i = 0; i < seasonRyouriKindMax; i++) {
			ryouriS3[i] = bs.LoadInt();
		}
		for (int i = 0; i < seasonRyouriKindMax; i++) {
			ryouriS4[i] = bs.LoadInt();
		}
		for (int i = 0; i < recipeKindMax; i++) {
			ryouriRecipe[i] = bs.LoadInt();
		}
		for (int i = 0; i < exFoodKindMax; i++) {
			exFoodRecipe[i] = bs.LoadInt();
		}
		for (int i = 0; i < drinkKindMax; i++) {
			drink[i] = bs.LoadInt();
		}
		for (int i = 0; i < drinkKindMax; i++) {
			drinkRecipe[i] = bs.LoadInt();
		}

		// Each of the three info loops reads recipeKindMax (IsOpen, IsNew) pairs, as in the newer
		// layout.
		for (int i = 0; i < recipeKindMax; i++) {
			recipeRyouriInfo[i].IsOpen = bs.LoadBool();
			recipeRyouriInfo[i].IsNew = bs.LoadBool();
		}
		for (int i = 0; i < recipeKindMax; i++) {
			recipeDrinkInfo[i].IsOpen = bs.LoadBool();
			recipeDrinkInfo[i].IsNew = bs.LoadBool();
		}
		for (int i = 0; i < recipeKindMax; i++) {
			recipeExFoodInfo[i].IsOpen = bs.LoadBool();
			recipeExFoodInfo[i].IsNew = bs.LoadBool();
		}

		for (int i = 0; i < 6; i++) {
			nabe.nakami[i] = bs.LoadInt();
		}

		for (int i = 0; i < 5; i++) {
			OmiseRyouriNo[i] = bs.LoadInt();
			Debug.Log("omiseRyouriLoad:"+OmiseRyouriNo[i]);
		}

		// Reads four bools per picture-book slot, in the order Kenkou, Hukenkou, IsNew, IsUpdate.
		for (int i = 0; i < EggNumMax; i++) {
			for (int j = 0; j < EggMoguNumMax; j++) {
				moguZukanDataList.egg[i].mogu[j].Kenkou = bs.LoadBool();
				moguZukanDataList.egg[i].mogu[j].Hukenkou = bs.LoadBool();
				moguZukanDataList.egg[i].mogu[j].IsNew = bs.LoadBool();
				moguZukanDataList.egg[i].mogu[j].IsUpdate = bs.LoadBool();
			}
		}

		moguUpdateVersion = bs.LoadInt();

		for (int i = 0; i < ryouriKindMax; i++) {
			ryouriZukanDataListNormal[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for(int i = 0; i < seasonRyouriKindMax; i++)
		{
			ryouriZukanDataListSeason1[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for(int i = 0; i < seasonRyouriKindMax; i++)
		{
			ryouriZukanDataListSeason2[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for(int i = 0; i < seasonRyouriKindMax; i++)
		{
			ryouriZukanDataListSeason3[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for(int i = 0; i < seasonRyouriKindMax; i++)
		{
			ryouriZukanDataListSeason4[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for(int i = 0; i < recipeKindMax; i++)
		{
			ryouriZukanDataListRecipe[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}


		for(int i = 0; i < memoryNumMax; i++)
		{
			memorySaveDataList[i].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}

		configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		configData.BgmVol = bs.LoadInt();
		configData.SeVol = bs.LoadInt();

		for(int i = 0; i < 127; i++)
		{
			achievementData.SetAchievementSaveDataIsClear(i, bs.LoadBool());
		}

		tekuKasegi = bs.LoadInt();
		hirottaShokuzai = bs.LoadInt();

		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt();
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		renjituPlayCount = bs.LoadInt();
		omoideCount = bs.LoadInt();

		for(int i = 0; i < 8; i++)
		{
			drinkCountData.SetDrinkCount((DrinkCount.DrinkKind)i, bs.LoadInt());
		}

		for(int i = 0; i < 6; i++)
		{
			paramCountData.SetParamCount((ParamCount.ParamKind)i, bs.LoadInt());
		}

		hakenSeconds = bs.LoadInt();

		for(int i = 0; i < 1; i++)
		{
			for(int j = 0; j < 10; j++)
			{
				MapHakenCountData.SetMapHakenCountSaveData(i,j,bs.LoadInt());
			}
		}

		// Reads each quest's state as an int followed by its IsChecked bool.
		for(int i = 0; i < EventNumMax; i++)
		{
			for(int j = 0; j < QuestNumMax; j++)
			{
				eventSaveData[i].Quest[j].State = (CQuest.OpenState)bs.LoadInt();
				eventSaveData[i].Quest[j].IsChecked = bs.LoadBool();
			}
		}


		Teku = bs.LoadInt();
		MogumonNum = bs.LoadInt();
		OmiseZokusei = (UserData.EnumParam)bs.LoadInt();

		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();

		CurrentRecipe = bs.LoadInt();
		omiseEnterCount = bs.LoadInt();
		InterstitialWaitCount = bs.LoadInt();

		LastServerBackUp = System.DateTime.FromBinary(bs.LoadLong());
		IsRestored = bs.LoadBool();

		IsUseDLC = bs.LoadBool();

		ServerId = bs.LoadInt();

		IsStuffItemInfo_1_Done = bs.LoadBool();
		IsStuffItemInfo_2_Done = bs.LoadBool();

		// After IsUseBC this layout moves straight to the mogu records.
		IsUseBC = bs.LoadBool();

		for (int i = 0; i < moguNumMaxSave; i++) {
			mogu[i].LoadData(bs, this, isParamSet);
		}

		// Runs after all fields are loaded, as in the newer layout.
		RenjituCheck(PrevReijituCheckTime);
	}

}
