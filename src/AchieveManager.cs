/*
 * Defines the fixed achievement tables and the reward each one grants, and builds the achievement
 * list screen from them. Each achievement type keeps one saved index in PlayerPrefs that points to
 * its next unclaimed entry. Entries before that index count as claimed, the entry at it is
 * pending, and later entries stay hidden. Progress is read from stage, login and play-log counters
 * and compared with an entry's threshold to count claimable rewards for the notice badge. The
 * saved indexes can also be exported as one string and restored from it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchieveManager : MonoBehaviour {
	/// <summary>
	/// One table row: itemNum is the amount granted and conditionNum is the progress threshold,
	/// while itemId is only read for ItemType.Item rewards.
	/// </summary>
	[System.Serializable]
	public class Achieve{
		public int id;
		public AchieveType achieveType;
		public ItemType itemType;
		public int itemId;
		public int itemNum;
		public int conditionNum;
		public Achieve(int id, AchieveType achieveType, ItemType itemType, int itemId, int itemNum, int conditionNum){
			this.id = id;
			this.achieveType = achieveType;
			this.itemType = itemType;
			this.itemId = itemId;
			this.itemNum = itemNum;
			this.conditionNum = conditionNum;
		}
	}
	public enum AchieveType{
		Stage,
		LoginDay,
		Dairy,
		Ball8,
		Ball9,
		Max,
	}
	public enum ItemType{
		Life = 1,
		Coin,
		Item,
	}

	[SerializeField] private Sprite lifeSprite;
	[SerializeField] private Sprite coinSprite;

	/// <summary>
	/// Life and Coin use the two serialized sprites, Item asks the pool manager for a shop icon by
	/// itemId, and any other value gives null.
	/// </summary>
	public Sprite GetItemSprite(ItemType itemType, int itemId){
		switch(itemType){
		case ItemType.Life: return lifeSprite;
		case ItemType.Coin: return coinSprite;
		case ItemType.Item: return MyPoolManager.Instance.GetMyPoolItemShopIconSprite(itemId);
		}
		return null;
	}

	/// <summary>
	/// Adds the reward and writes a history record with the value before and after, found by
	/// subtracting itemNum from the new total.
	/// </summary>
	public void GetItem(Achieve achieve){
		if(achieve == null){ return; }
		switch(achieve.itemType){
		case ItemType.Life:			
			SaveData.Life += achieve.itemNum;
			MainManager.InsertHstItem(MainManager.ItemType.Life, MainManager.GetPlace.GetAchieve, SaveData.Life - achieve.itemNum, SaveData.Life);
			break;
		case ItemType.Coin:			
			SaveData.Coin += achieve.itemNum;
			MainManager.InsertHstItem(MainManager.ItemType.Coin, MainManager.GetPlace.GetAchieve, SaveData.Coin - achieve.itemNum, SaveData.Coin);
			break;
		case ItemType.Item:
			if(MyPoolManager.Instance.AddMyPoolItemWithHaveCheck(achieve.itemId)){
				MyPoolManager.MstMyPoolItem mstMyPoolItem = MyPoolManager.Instance.GetMstPoolItem(achieve.itemId);
				if(mstMyPoolItem.id > 0){
					// The history item type is an offset from Cue by the item's own type, and the
					// coin total is logged as both old and new value because coins do not change
					// here.
					MainManager.InsertHstItem(MainManager.ItemType.Cue + (int)mstMyPoolItem.itemType, MainManager.GetPlace.GetAchieve, SaveData.Coin, SaveData.Coin, mstMyPoolItem.itemId);
				}
			}
			break;
		}
	}

	public static List<Achieve> StageAchieveList;
	public static List<Achieve> LoginDayAchieveList;
	public static List<Achieve> DairyAchieveList;
	public static List<Achieve> Ball8AchieveList;
	public static List<Achieve> Ball9AchieveList;
	public static List<List<Achieve>> AchieveAll;
	#region Achieve Condition Num & Id
	/// <summary>
	/// Fills the tables once per type. Within each list ids equal list positions and conditionNum
	/// rises, which the index-based save and CheckAchieve depend on.
	/// </summary>
	static AchieveManager(){
		{
			List<Achieve> achieveList = new List<Achieve>();
			achieveList.Add(new Achieve(0, AchieveType.Stage, ItemType.Life, 0, 1, 10));
			achieveList.Add(new Achieve(1, AchieveType.Stage, ItemType.Life, 0, 1, 30));
			achieveList.Add(new Achieve(2, AchieveType.Stage, ItemType.Life, 0, 3, 60));
			achieveList.Add(new Achieve(3, AchieveType.Stage, ItemType.Life, 0, 3, 100));
			achieveList.Add(new Achieve(4, AchieveType.Stage, ItemType.Life, 0, 3, 200));
			achieveList.Add(new Achieve(5, AchieveType.Stage, ItemType.Life, 0, 3, 300));
			StageAchieveList = achieveList;
		}
		{
			List<Achieve> achieveList = new List<Achieve>();
			achieveList.Add(new Achieve(0, AchieveType.LoginDay, ItemType.Coin, 0, 1, 2));
			achieveList.Add(new Achieve(1, AchieveType.LoginDay, ItemType.Coin, 0, 2, 5));
			achieveList.Add(new Achieve(2, AchieveType.LoginDay, ItemType.Coin, 0, 2, 10));
			achieveList.Add(new Achieve(3, AchieveType.LoginDay, ItemType.Coin, 0, 3, 50));
			achieveList.Add(new Achieve(4, AchieveType.LoginDay, ItemType.Coin, 0, 5, 100));
			achieveList.Add(new Achieve(5, AchieveType.LoginDay, ItemType.Coin, 0, 5, 300));
			LoginDayAchieveList = achieveList;
		}
		{
			List<Achieve> achieveList = new List<Achieve>();
			achieveList.Add(new Achieve(0, AchieveType.Dairy, ItemType.Life, 0, 1, 3));
			achieveList.Add(new Achieve(1, AchieveType.Dairy, ItemType.Life, 0, 3, 10));
			achieveList.Add(new Achieve(2, AchieveType.Dairy, ItemType.Life, 0, 3, 50));
			achieveList.Add(new Achieve(3, AchieveType.Dairy, ItemType.Life, 0, 5, 100));
			achieveList.Add(new Achieve(4, AchieveType.Dairy, ItemType.Life, 0, 5, 300));
			DairyAchieveList = achieveList;
		}
		{
			List<Achieve> achieveList = new List<Achieve>();
			achieveList.Add(new Achieve(0, AchieveType.Ball8, ItemType.Coin, 0, 3, 10));
			achieveList.Add(new Achieve(1, AchieveType.Ball8, ItemType.Item, 9, 1, 50));
			achieveList.Add(new Achieve(2, AchieveType.Ball8, ItemType.Coin, 0, 5, 100));
			achieveList.Add(new Achieve(3, AchieveType.Ball8, ItemType.Item, 24, 1, 300));
			Ball8AchieveList = achieveList;
		}
		{
			List<Achieve> achieveList = new List<Achieve>();
			achieveList.Add(new Achieve(0, AchieveType.Ball9, ItemType.Coin, 0, 3, 10));
			achieveList.Add(new Achieve(1, AchieveType.Ball9, ItemType.Item, 16, 1, 50));
			achieveList.Add(new Achieve(2, AchieveType.Ball9, ItemType.Coin, 0, 5, 100));
			achieveList.Add(new Achieve(3, AchieveType.Ball9, ItemType.Item, 28, 1, 300));
			Ball9AchieveList = achieveList;
		}
		{
			// The order here must match the AchieveType enum, because GetAchieveList indexes this
			// list by the enum's integer value.
			List<List<Achieve>> achieveAll = new List<List<Achieve>>();
			achieveAll.Add(StageAchieveList);
			achieveAll.Add(LoginDayAchieveList);
			achieveAll.Add(DairyAchieveList);
			achieveAll.Add(Ball8AchieveList);
			achieveAll.Add(Ball9AchieveList);
			AchieveAll = achieveAll;
		}
	}
	/// <summary>
	/// Walks the list in rising threshold order and returns an entry only on an exact match. For
	/// LoginDay, 5 returns id 1, while 7 returns null once it meets the threshold of 10.
	/// </summary>
	public static Achieve CheckAchieve(AchieveType achieveType, int conditionNum){
		List<Achieve> achieveList = GetAchieveList(achieveType);
		for(int i=0,imax=achieveList.Count; i<imax; i++){
			if(conditionNum > achieveList[i].conditionNum){ continue; }
			if(conditionNum == achieveList[i].conditionNum){ return achieveList[i]; }
			if(conditionNum < achieveList[i].conditionNum){ return null; }
		}
		return null;
	}
	public static List<Achieve> GetAchieveList(AchieveType achieveType){
		int achieveTypeInt = (int)achieveType;
		// Max and any value past the last table give an empty list instead of an index error.
		if(AchieveAll == null || AchieveAll.Count <= 0 || AchieveAll.Count <= achieveTypeInt){
			return new List<Achieve>();
		}
		return AchieveAll[achieveTypeInt];
	}
	#endregion
	#region Achieve ID Save
	private const string AchieveSaveIdKey = "SaveData.AchieveSaveIdKey.";
	/// <summary>
	/// The key is the prefix plus the enum name, for example "SaveData.AchieveSaveIdKey.Stage", and
	/// a type never saved reads as 0.
	/// </summary>
	public static int GetAchieveSaveId(AchieveType achieveType){
		return PlayerPrefs.GetInt(AchieveSaveIdKey + achieveType, 0);
	}
	public static void SetAchieveSaveId(AchieveType achieveType, int id){
		PlayerPrefs.SetInt(AchieveSaveIdKey + achieveType, id);
	}

	public static string GetAchieveConditionText(AchieveType achieveType){
		// The text key is "ac" plus the type's value plus one, so Stage reads "ac1".
		return Localization.GetText("ac" + ((int)achieveType + 1));
	}
	/// <summary>
	/// Stage progress is the length of the cleared-stage star list, Dairy uses first-clear counts,
	/// and both ball modes use play counts.
	/// </summary>
	public static int GetAchieveConditionNum(AchieveType achieveType){
		if(achieveType == AchieveType.Stage){ return StageManager.GetStageStarList().Count; }
		else if(achieveType == AchieveType.LoginDay){ return SaveData.LoginDay; }
		else if(achieveType == AchieveType.Dairy){ return PlaylogManager.GetPlayLogSave(PlaylogManager.GameMode.Daily, PlaylogManager.Type.FirstClearCount); }
		else if(achieveType == AchieveType.Ball8){ return PlaylogManager.GetPlayLogSave(PlaylogManager.GameMode.Ball8, PlaylogManager.Type.PlayCount); }
		else if(achieveType == AchieveType.Ball9){ return PlaylogManager.GetPlayLogSave(PlaylogManager.GameMode.Ball9, PlaylogManager.Type.PlayCount); }
		else{ return 0; }
	}
	#endregion

	[SerializeField] private AchieveItem achieveItem;
	[SerializeField] private List<AchieveItem> achieveItemList = new List<AchieveItem>();
	private void Start ()
	{
		Init();
	}
	/// <summary>
	/// Destroys items from a previous call first, so calling this again rebuilds the list instead
	/// of adding duplicates.
	/// </summary>
	public void Init(){
		for(int i=0,imax=achieveItemList.Count; i<imax; i++){
			AchieveItem item = achieveItemList[i];
			if(item == null){ continue; }
			Destroy(item.gameObject);
		}
		achieveItemList.Clear();

		AchieveType achieveType = AchieveType.Stage;
		int saveId = 0;
		List<Achieve> achieveList = new List<Achieve>();
		List<Achieve> achieveCheckList = new List<Achieve>();
		List<Achieve> achieveAllList = new List<Achieve>();
		Achieve achieve = null;
		for(int achieveTypeInt=0,imax=(int)AchieveType.Max; achieveTypeInt<imax; achieveTypeInt++){
			achieveType = (AchieveType)achieveTypeInt;
			saveId = GetAchieveSaveId(achieveType);
			achieveList = GetAchieveList(achieveType);
			if(achieveList == null){ continue; }
			for(int i=0,imax2=achieveList.Count; i<imax2; i++){
				achieve = achieveList[i];
				if(achieve == null){ continue; }
				// With a saved index of 2, entry 2 goes to the pending list and entries 0 and 1 to
				// the claimed list, and entries 3 onward are skipped.
				if(i == saveId){
					achieveCheckList.Add(achieve);
				}else if(i < saveId){
					achieveAllList.Add(achieve);
				}else{
					continue;
				}
			}
		}
		// The template is switched on while cloning so the copies start active, then hidden again.
		// Pending entries are created before claimed ones.
		achieveItem.gameObject.SetActive(true);
		for(int i=0,imax=achieveCheckList.Count; i<imax; i++){
			CreateAchieveItem(achieveCheckList[i]);
		}
		for(int i=0,imax=achieveAllList.Count; i<imax; i++){
			CreateAchieveItem(achieveAllList[i]);
		}
		achieveItem.gameObject.SetActive(false);

		InitNotice();
	}
	private void CreateAchieveItem(Achieve achieveCheck){
		AchieveItem item = Instantiate(achieveItem);
		// Copies the template's parent and local transform so each clone appears where the
		// template sits.
		item.transform.parent = achieveItem.transform.parent;
		item.transform.localPosition = achieveItem.transform.localPosition;
		item.transform.localScale = achieveItem.transform.localScale;
		item.transform.localEulerAngles = achieveItem.transform.localEulerAngles;
		item.Init(this, achieveCheck);
		achieveItemList.Add(item);
	}

	/// <summary>
	/// Counts types whose pending entry has been reached. With a saved Stage index of 1 and 35
	/// starred stages, 35 ≥ 30 adds one.
	/// </summary>
	public static int GetAchieveNoticeNum(){
		AchieveType achieveType = AchieveType.Stage;
		int saveId = 0;
		List<Achieve> achieveList = new List<Achieve>();
		List<Achieve> achieveCheckList = new List<Achieve>();
		Achieve achieve = null;
		for(int achieveTypeInt=0,imax=(int)AchieveType.Max; achieveTypeInt<imax; achieveTypeInt++){
			achieveType = (AchieveType)achieveTypeInt;
			saveId = GetAchieveSaveId(achieveType);
			achieveList = GetAchieveList(achieveType);
			if(achieveList == null){ continue; }
			for(int i=0,imax2=achieveList.Count; i<imax2; i++){
				achieve = achieveList[i];
				if(achieve == null){ continue; }
				if(i == saveId){
					achieveCheckList.Add(achieve);
				}else{
					continue;
				}
			}
		}
		int result = 0;
		for(int i=0,imax=achieveCheckList.Count; i<imax; i++){
			if(achieveCheckList[i] == null){ continue; }
			bool isAchieve = false;
			bool isGet = false;
			int conditionNum = 0;

			conditionNum = GetAchieveConditionNum(achieveCheckList[i].achieveType);
			isAchieve = conditionNum >= achieveCheckList[i].conditionNum;
			isGet = achieveCheckList[i].id < GetAchieveSaveId(achieveCheckList[i].achieveType);
			if(isAchieve && !isGet){
				result++;
			}
		}
		return result;
	}
	[SerializeField] private GameObject noticeIcon;
	[SerializeField] private Text noticeText;
	private void InitNotice(){
		int noticeNum = GetAchieveNoticeNum();
		noticeIcon.SetActive(noticeNum > 0);
		noticeText.text = noticeNum.ToString();
	}

	private const char Split = '_';
	/// <summary>
	/// Joins the saved indexes in enum order with underscores, giving for example "0_2_1_0_3".
	/// </summary>
	public static string GetAchieveSaveIdAll(){
		AchieveType achieveType = AchieveType.Stage;
		string result = string.Empty;
		for(int achieveTypeInt=0,imax=(int)AchieveType.Max; achieveTypeInt<imax; achieveTypeInt++){
			achieveType = (AchieveType)achieveTypeInt;
			if(achieveTypeInt != 0){ result += Split; }
			result += GetAchieveSaveId(achieveType);
		}
		return result;
	}
	/// <summary>
	/// The i-th field is restored to the i-th enum value. A field that is not an integer makes
	/// int.Parse throw.
	/// </summary>
	public static void RestoreAchieveSaveIdAll(string data){
		string[] dataArray = data.Split(Split);
		if(dataArray != null && dataArray.Length > 0){
			for(int i=0,imax=dataArray.Length; i<imax; i++){
				SetAchieveSaveId((AchieveType)i, int.Parse(dataArray[i]));
			}
		}
	}
}
