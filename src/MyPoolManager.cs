/*
 * Keeps a fixed master table of items and, for each item type, a saved ownership string in
 * PlayerPrefs, then applies the item marked in use to scene materials. Each type's save is a
 * '_'-joined list of HaveType values with one slot per master row of that type, where slot n-1
 * holds item number n. AddMyPoolItem rewrites that string and, when equipping, calls SetMyPool,
 * which reads back the in-use number for every configured MyPoolItem and loads its texture. Start
 * must run first: it sets Instance, applies the saves and grants the default items.
 * GetMyPoolItemSaveAll and RestoreMyPoolItemSaveAll move all types at once as one '&'-joined
 * string.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;
using System.Collections.Generic;

public class MyPoolManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance whose Start runs; RestoreMyPoolItemSaveAll dereferences it, so it
    /// needs a started instance.
    /// </summary>
    public static MyPoolManager Instance = null;

    /// <summary>
    /// Master rows, read through the constructor as id, category, item type, item number, name,
    /// money type and price. Item numbers count from 1 within each item type, and a type's save
    /// string has one slot per row of that type, e.g. twenty slots for Cue (ids 1–20).
    /// </summary>
    private readonly List<MstMyPoolItem> MstMyPoolItemList = new List<MstMyPoolItem>(){
        new MstMyPoolItem(1,1,0,1,"i1",-1,0),
        new MstMyPoolItem(2,1,0,2,"i2",2,3),
        new MstMyPoolItem(3,1,0,3,"i3",0,15),
        new MstMyPoolItem(4,1,0,4,"i4",2,25),
        new MstMyPoolItem(5,1,0,5,"i5",0,25),
        new MstMyPoolItem(6,1,0,6,"i6",2,50),
        new MstMyPoolItem(7,1,0,7,"i7",0,35),
        new MstMyPoolItem(8,1,0,8,"i8",2,95),
        new MstMyPoolItem(9,1,0,9,"i9",3,0),
        new MstMyPoolItem(10,1,0,10,"i10",0,45),
        new MstMyPoolItem(11,1,0,11,"i11",2,160),
        new MstMyPoolItem(12,1,0,12,"i12",0,55),
        new MstMyPoolItem(13,1,0,13,"i13",2,200),
        new MstMyPoolItem(14,1,0,14,"i14",0,65),
        new MstMyPoolItem(15,1,0,15,"i15",2,300),
        new MstMyPoolItem(16,1,0,16,"i16",3,0),
        new MstMyPoolItem(17,1,0,17,"i17",1,35),
        new MstMyPoolItem(18,1,0,18,"i18",1,35),
        new MstMyPoolItem(19,1,0,19,"i19",1,35),
        new MstMyPoolItem(20,1,0,20,"i20",1,35),
        new MstMyPoolItem(21,1,1,1,"i21",-1,0),
        new MstMyPoolItem(22,1,1,2,"i22",2,8),
        new MstMyPoolItem(23,1,1,3,"i23",0,50),
        new MstMyPoolItem(24,1,1,4,"i24",3,0),
        new MstMyPoolItem(25,1,1,5,"i25",1,25),
        new MstMyPoolItem(26,1,2,1,"i26",-1,0),
        new MstMyPoolItem(27,1,2,2,"i27",0,50),
        new MstMyPoolItem(28,1,2,3,"i28",3,0),
        new MstMyPoolItem(29,1,2,4,"i29",1,45),
        new MstMyPoolItem(30,2,3,1,"i30",-1,0),
        new MstMyPoolItem(31,2,3,2,"i31",0,25),
        new MstMyPoolItem(32,2,3,3,"i32",0,35),
        new MstMyPoolItem(33,2,4,1,"i33",-1,0),
        new MstMyPoolItem(34,2,4,2,"i34",0,50),
        new MstMyPoolItem(35,2,4,3,"i35",1,35),
        new MstMyPoolItem(36,2,4,4,"i36",1,35),
        new MstMyPoolItem(37,2,5,1,"i37",-1,0),
        new MstMyPoolItem(38,2,5,2,"i38",2,250),
        new MstMyPoolItem(39,2,5,3,"i39",1,35),
        new MstMyPoolItem(40,2,5,4,"i40",1,35),
        new MstMyPoolItem(41,2,5,5,"i41",0,25),
        new MstMyPoolItem(42,2,6,1,"i42",-1,0),
        new MstMyPoolItem(43,2,6,2,"i43",2,70),
        new MstMyPoolItem(44,2,6,3,"i44",0,30),
        new MstMyPoolItem(45,2,6,4,"i45",0,40),
        new MstMyPoolItem(46,2,7,1,"i46",-1,0),
        new MstMyPoolItem(47,2,7,2,"i47",2,35),
        new MstMyPoolItem(48,2,7,3,"i48",0,30),
        new MstMyPoolItem(49,2,8,1,"i49",-1,0),
        new MstMyPoolItem(50,2,8,2,"i50",2,125),
        new MstMyPoolItem(51,2,8,3,"i51",0,35),
        new MstMyPoolItem(52,2,8,4,"i52",1,45),
        new MstMyPoolItem(53,2,9,1,"i53",-1,0),
        new MstMyPoolItem(54,2,9,2,"i54",2,15),
        new MstMyPoolItem(55,2,9,3,"i55",0,50),
        new MstMyPoolItem(56,2,9,4,"i56",1,0),
    };

    /// <summary>
    /// Returns rows whose item type matches, plus rows of other types whose category equals
    /// category. AddMyPoolItem passes -1, which no row uses, so it gets only that type's rows in
    /// table order, which is also the order of the save slots.
    /// </summary>
    public List<MstMyPoolItem> GetMstPoolItemList(ItemType itemType,int category)
    {
        List<MstMyPoolItem> list = new List<MstMyPoolItem>();
        MstMyPoolItem item = new MstMyPoolItem();
        for (int i = 0, max = MstMyPoolItemList.Count; i < max; i++)
        {
            item = MstMyPoolItemList[i];

            if(item.itemType == itemType)
            {
                list.Add(item);
            }
            else if (item.category == category)
            {
                list.Add(item);
            }
        }
        return list;
    }

    /// <summary>
    /// Collects every row priced in the given currency, in table order; the list is empty when none
    /// match.
    /// </summary>
    public List<MstMyPoolItem> GetMstPoolItemList(MoneyType moneyType)
    {
        var list = new List<MstMyPoolItem>();
        var item = new MstMyPoolItem();
        for (int i = 0, max = MstMyPoolItemList.Count; i < max; i++)
        {
            item = MstMyPoolItemList[i];
            if (item.money_type == moneyType)
            {
                list.Add(item);
            }
        }
        return list;
    }

    /// <summary>
    /// Linear search by id. An unknown id yields a default struct (id 0, type Cue, item number 0,
    /// name null), which callers detect with id &lt;= 0.
    /// </summary>
    public MstMyPoolItem GetMstPoolItem(int id)
    {
        MstMyPoolItem item = new MstMyPoolItem();
        for (int i = 0, max = MstMyPoolItemList.Count; i < max; i++)
        {
            item = MstMyPoolItemList[i];
            if (item.id == id)
            {
                return item;
            }
        }
        return new MstMyPoolItem();
    }

    /// <summary>
    /// The int constructor casts the item type and money type columns straight to the enums, e.g. 2
    /// becomes Table and -1 becomes DefaultGet.
    /// </summary>
    [Serializable]
    public struct MstMyPoolItem
    {
        public int id;
        public int category;
        public ItemType itemType;
        public int itemId;
        public string name;
        public MoneyType money_type;
        public int money;

        public MstMyPoolItem(int id,int category,int itemType,int itemId,string name,int money_type,int money)
        {
            this.id = id;
            this.category = category;
            this.itemType = (ItemType)itemType;
            this.itemId = itemId;
            this.name = name;
            this.money_type = (MoneyType)money_type;
            this.money = money;
        }
    }

    /// <summary>
    /// Only the first instance to start initializes; a later one returns at once and never becomes
    /// Instance. SetMyPool runs before the defaults are granted, and AddDefaultItem reapplies the
    /// scene through its own SetMyPool call for each default row.
    /// </summary>
    private void Start()
    {
        if(Instance != null)
        {
            return;
        }
        Instance = this;
        SetMyPool();
        AddDefaultItem();
    }

    [SerializeField]
    private bool random = false;
    [SerializeField]
    private bool set = false;

    /// <summary>
    /// Scene bindings assigned in the Inspector: for each item type, the material to retexture and
    /// the Resources path prefixes for its textures and shop icons. Every loop over this list skips
    /// null entries.
    /// </summary>
    [SerializeField]
    private List<MyPoolItem> myPoolItemList = new List<MyPoolItem>();
    /// <summary>
    /// Per-type binding; itemNo caches the number last applied so that SetItem can skip reloading
    /// the same texture.
    /// </summary>
    [Serializable]
    public class MyPoolItem
    {
        public ItemType itemType;
        public int textureNum;
        public Material material;
        public string texturePath = string.Empty;
        public string spritePath = string.Empty;

        /// <summary>
        /// Starts at 0, the number GetUseMyPoolItemNo returns when nothing is in use, so SetItem(0)
        /// does nothing on a fresh binding.
        /// </summary>
        int itemNo;

        public MyPoolItem()
        {

        }

        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so this picks 1 to textureNum;
        /// with textureNum 0 it picks 1.
        /// </summary>
        public void SetItemRandom()
        {
            SetItem( UnityEngine.Random.Range(0, textureNum) + 1 );
        }

        /// <summary>
        /// Loads texturePath followed by the number from Resources. itemNo is updated only after a
        /// successful load, so a missing texture leaves the old one on the material and is tried
        /// again on the next call.
        /// </summary>
        public void SetItem(int itemNo)
        {
            if(this.itemNo == itemNo)
            {
                return;
            }

            var tex = Resources.Load<Texture>(texturePath + itemNo);
            if (tex == null)
            {
                return;
            }

            this.itemNo = itemNo;
            material.mainTexture = tex;
        }

        /// <summary>
        /// Loads spritePath followed by the number from Resources and returns null when no such
        /// sprite exists.
        /// </summary>
        public Sprite GetShopIconSprite(int itemNo)
        {
            var sprite = Resources.Load<Sprite>(spritePath + itemNo);
            if (sprite != null)
            {
                return sprite;
            }
            return null;
        }
    }

    /// <summary>
    /// Values 0–9 select the save keys; GetMyPoolItemSaveAll walks a fixed ten values, matching Cue
    /// through Wall.
    /// </summary>
    public enum ItemType
    {
        Cue = 0,//キュー
        Board = 1,//ゲーム盤
        Table = 2,//テーブル
        Door = 3,//ドア
        Floor = 4,
        Picture = 5,//絵画
        Plant = 6,//植物
        SideTable = 7,//サイドテーブル
        Sofa = 8,//ソファー
        Wall = 9,
        Max = 10,//最大
    }

    /// <summary>
    /// Cast from the master table's money type column; AddDefaultItem grants DefaultGet rows at
    /// start.
    /// </summary>
    public enum MoneyType
    {
        DefaultGet = -1,
        Star = 0,
        Coin = 1,
        Stage = 2,
        Achieve = 3,
    }

    /// <summary>
    /// These integers are what each save slot stores; Use means owned and currently equipped.
    /// </summary>
    public enum HaveType
    {
        Use = -1,
        NotHave = 0,
        Have = 1,
    }

    /// <summary>
    /// Separates the slots within one type's save string.
    /// </summary>
    const char Split = '_';
    /// <summary>
    /// Prefix of the PlayerPrefs key; the enum name is appended, giving keys like
    /// SaveData.MyPoolItemKey.Cue.
    /// </summary>
    const string MyPoolItemKey = "SaveData.MyPoolItemKey.";

    /// <summary>
    /// Returns the first non-null binding of that type, or null when the scene has none.
    /// </summary>
    public MyPoolItem GetMyPoolItem(ItemType itemType)
    {
        MyPoolItem myPoolItem = null;
        for (int i = 0, max = myPoolItemList.Count; i < max; i++)
        {
            myPoolItem = myPoolItemList[i];
            if (myPoolItem == null)
            {
                continue;
            }

            if (myPoolItem.itemType == itemType)
            {
                return myPoolItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null when no binding exists for the type or the sprite fails to load.
    /// </summary>
    public Sprite GetMyPoolItemShopIconSprite(ItemType itemType,int itemNo)
    {
        var myPoolItem = GetMyPoolItem(itemType);
        if(myPoolItem != null)
        {
            return myPoolItem.GetShopIconSprite(itemNo);
        }
        return null;
    }

    /// <summary>
    /// Maps a master id to its type and item number; an unknown id resolves to the default struct,
    /// so it looks up Cue icon number 0.
    /// </summary>
    public Sprite GetMyPoolItemShopIconSprite(int id)
    {
        var mstPoolItem = GetMstPoolItem(id);
        var myPoolItem = GetMyPoolItem(mstPoolItem.itemType);
        if (myPoolItem != null)
        {
            return myPoolItem.GetShopIconSprite(mstPoolItem.itemId);
        }
        return null;
    }

    /// <summary>
    /// Reads and parses one type's save; an absent or empty key gives an empty list. int.Parse
    /// throws FormatException on any piece that isn't an integer, including the empty piece left by
    /// doubled or trailing separators.
    /// </summary>
    List<int> GetMyPoolItemSave(ItemType itemType)
    {
        List<int> list = new List<int>();

        string saveStr = PlayerPrefs.GetString(MyPoolItemKey + itemType.ToString(),string.Empty);
        string[] saves = null;
        if (!string.IsNullOrEmpty(saveStr))
        {
            saves = saveStr.Split(Split);
        }

        if(saves != null)
        {
            for (int i = 0, max = saves.Length; i < max; i++)
            {
                list.Add(int.Parse(saves[i]));
            }
        }
        return list;
    }
    /// <summary>
    /// Reads slot itemNo-1; a number at or below 0, or past the saved slots, yields NotHave. E.g.
    /// the save "1_-1_0" gives Have for 1, Use for 2, and NotHave for 3 and 4.
    /// </summary>
    public HaveType GetMyPoolItemSave(ItemType itemType, int itemNo)
    {
        int index = itemNo - 1;

        HaveType haveType = HaveType.NotHave;
        List<int> saveInfos = GetMyPoolItemSave(itemType);

        for (int i = 0, max = saveInfos.Count; i < max; i++)
        {
            if(i == index)
            {
                haveType = (HaveType)saveInfos[i];
                break;
            }
        }
        return haveType;
    }

    /// <summary>
    /// Returns the 1-based number of the last slot holding Use, or 0 when none does; e.g. "1_-1_0"
    /// gives 2.
    /// </summary>
    public int GetUseMyPoolItemNo(MyPoolManager.ItemType itemType)
    {
        int itemNo = 0;
        List<int> saveInfos = GetMyPoolItemSave(itemType);
        for (int i = 0, max = saveInfos.Count; i < max; i++)
        {
            if(saveInfos[i] == (int)HaveType.Use)
            {
                itemNo = i + 1;
            }
        }
        return itemNo;
    }

    /// <summary>
    /// Overwrites the whole string for the type and flushes PlayerPrefs to disk at once.
    /// </summary>
    static void SetMyPoolItem(ItemType itemType, string data)
    {
        PlayerPrefs.SetString(MyPoolItemKey + itemType.ToString(), data);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Grants only when the slot reads NotHave, storing Have without equipping; returns true when
    /// it attempted the write.
    /// </summary>
    public bool AddMyPoolItemWithHaveCheck(ItemType itemType, int itemNo)
    {
        HaveType haveType = GetMyPoolItemSave(itemType, itemNo);
        if (haveType == HaveType.NotHave)
        {
            AddMyPoolItem(itemType, itemNo,false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same as the type-and-number overload after resolving the master row; unknown ids return
    /// false.
    /// </summary>
    public bool AddMyPoolItemWithHaveCheck(int id)
    {
        var itemData = GetMstPoolItem(id);

        if(itemData.id <= 0)
        {
            return false;
        }

        HaveType haveType = GetMyPoolItemSave(itemData.itemType, itemData.itemId);
        if (haveType == HaveType.NotHave)
        {
            AddMyPoolItem(itemData.itemType, itemData.itemId, false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Marks item itemNo as Have, or as Use when use is set, by rebuilding the full save string.
    /// With no save yet it writes one slot per master row. With a save it copies it, demotes any
    /// other Use slot to Have when equipping, and appends NotHave slots when the target lies past
    /// the saved length. With first set, an existing save is left untouched.
    /// </summary>
    public void AddMyPoolItem(ItemType itemType, int itemNo, bool use,bool first = false)
    {
        int index = itemNo - 1;

        string saveInfo = string.Empty;
        var saveList = GetMyPoolItemSave(itemType);
        var mstList = GetMstPoolItemList(itemType, -1);
        // Item numbers beyond that type's master rows are dropped here, before anything is
        // written, and SetMyPool isn't reached.
        if (mstList.Count <= index)
        {
            return;
        }
        bool saveed = false;

        // E.g. Board has five rows, so itemNo 1 with use set gives "-1_0_0_0_0".
        if (saveList.Count <= 0)
        {
            //まだ一つも保存なし
            saveInfo = string.Empty;
            for (int i = 0, max = mstList.Count; i < max; i++)
            {
                if (i != 0)
                {
                    saveInfo += Split;
                }
                saveInfo   += (i == index) ? ((use) ? (int)HaveType.Use : (int)HaveType.Have) : (int)HaveType.NotHave;
            }
            saveed = true;
        }
        else if(first == false)
        {
            // Copies the saved slots in order. Continuing the Board example, equipping item 3
            // turns "-1_0_0_0_0" into "1_0_-1_0_0". With use false the other slots are copied
            // unchanged, and the target becomes Have even if it held Use.
            int haveType = 0;
            for (int i = 0, max = saveList.Count; i < max; i++)
            {
                haveType = saveList[i];
                if (i != 0)
                {
                    saveInfo += Split;
                }
                if (i == index)
                {
                    saveInfo += (use) ? (int)HaveType.Use : (int)HaveType.Have;
                    saveed = true;
                }
                else
                {
                    //使用フラグがある場合は、もっているにする
                    if(use && haveType == (int)HaveType.Use)
                    {
                        saveInfo += (int)HaveType.Have;
                    }
                    else
                    {
                        saveInfo += haveType;
                    }
                }
            }

            // Reached when the target lies past the saved slots, e.g. the save "1_0" with five
            // rows and itemNo 4 gets "_0_1_0" appended, giving "1_0_0_1_0". The loop starts at a
            // nonzero index here, so every appended value gets a separator.
            if(saveed == false)
            {
                for (int i = saveList.Count,max = mstList.Count; i < max; i++)
                {
                    if (i != 0)
                    {
                        saveInfo += Split;
                    }
                    saveInfo   += (i == index) ? (int)((use) ? HaveType.Use : HaveType.Have) : (int)HaveType.NotHave;
                }
                saveed = true;
            }
        }

        // saveed stays false only when first is set and a save already exists, so start-up grants
        // never overwrite progress.
        if (saveed)
        {
            SetMyPoolItem(itemType, saveInfo);
        }

        // Textures are reapplied even when nothing was written.
        if (use)
        {
            SetMyPool();
        }
    }

    /// <summary>
    /// Grants and equips each DefaultGet row (item number 1 of every type in the table) through the
    /// first-time path, which writes only for types with no save yet.
    /// </summary>
    void AddDefaultItem()
    {
        var item = new MstMyPoolItem();
        for (int i = 0, max = MstMyPoolItemList.Count; i < max; i++)
        {
            item = MstMyPoolItemList[i];
            if (item.money_type == MoneyType.DefaultGet)
            {
                AddMyPoolItem(item.itemType, item.itemId, true, true);
            }
        }
    }

    /// <summary>
    /// Concatenates the raw save strings of types 0–9 with '&amp;', the same character as
    /// TypeSplit, giving nine separators for ten pieces. A type with no save contributes an empty
    /// piece.
    /// </summary>
    public static string GetMyPoolItemSaveAll()
    {
        ItemType itemType = ItemType.Cue;
        var str = string.Empty;
        for (int i = 0, max = 10; i < max; i++)
        {
            itemType = (ItemType)i;
            if(i != 0)
            {
                str += '&';
            }

            str += PlayerPrefs.GetString(MyPoolItemKey + itemType.ToString(), string.Empty);
        }
        return str;
    }

    private const char TypeSplit = '&';

    /// <summary>
    /// Splits on '&amp;' and writes piece i to the type with value i, so the order must match
    /// GetMyPoolItemSaveAll. Each write flushes PlayerPrefs, and then the scene is reapplied
    /// through Instance, which must already be set.
    /// </summary>
    public static void RestoreMyPoolItemSaveAll(string data)
    {
        string[] haveDatas = data.Split(TypeSplit);

        if(haveDatas != null && haveDatas.Length > 0)
        {
            for (int i = 0, max = haveDatas.Length; i < max; i ++)
            {
                SetMyPoolItem((ItemType)i, haveDatas[i]);
            }
        }
        Instance.SetMyPool();
    }

    /// <summary>
    /// For each binding, applies the item number that GetUseMyPoolItemNo reads from the save. A
    /// type with nothing in use passes 0, which leaves a fresh binding unchanged.
    /// </summary>
    void SetMyPool()
    {
        random = false;
        MyPoolItem myPoolItem = null;
        for (int i = 0, max = myPoolItemList.Count; i < max; i++)
        {
            myPoolItem = myPoolItemList[i];
            if (myPoolItem == null)
            {
                continue;
            }

            if (random)
            {
                myPoolItem.SetItemRandom();
            }
            else
            {
                myPoolItem.SetItem(GetUseMyPoolItemNo(myPoolItem.itemType));
            }
        }
    }
}
