/*
 * Holds the persistent game state as a lazily created singleton: currencies, compo level and
 * experience, character, equipment, item, quest and research inventories, twinkle counters, battle
 * HP slots and settings flags. The first access to instance loads the CSV tables and then either
 * replaces the object with the copy from SaveDataManager or initializes defaults and saves them.
 * Most mutators end with saving(), which writes only while autoSave holds; bIOSave also flushes
 * PlayerPrefs, and forceSaving ignores autoSave. Research levels feed
 * MaterialSkill.getEnableSkill.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Player {

    /// <summary>
    /// Set by getInstance, and replaced by loading with the deserialized save when one exists.
    /// </summary>
    static private Player __instance;

    //昇華レベル
    private	int	_compoLevel;
    private	int	_compoExp;

    //所持金
    private	int	_coin;
    private int	_exCoin;

    //外部素材捕捉
    public	int[]	_matLevel = new int[Const.ITEM_TYPE_MAX];
    public	int[]	_matExp = new int[Const.ITEM_TYPE_MAX];

    //キャラクター上限
    private	int	_equipMax;

    //アイテムインベントリ上限
    private	int	_itemMax;

    //SP値上限
    private	int	_spMax;

    //アプリバージョン
    private	int	_step;

    //研究所
    private int	_resarchPerformanceCombo;
    private int _resarchPerformanceGetItem;
    private int _resarchPerformanceLvUP;

    //キャラクターインベントリ
    private	List<Character>	_characters = new List<Character>();
    //防具インベントリ
    private	List<EquipInv>	_equipInvs = new List<EquipInv>();
    //アイテムインベントリ
    private	List<ItemInv>	_itemInvs = new List<ItemInv>();
    //撃破数インベントリ
    private	List<ReportInv>	_reportInvs = new List<ReportInv>();
    //研究インベントリ
    private	List<ResearchInv>	_researchInvs = new List<ResearchInv>();
    //クエストインベントリ
    private	List<QuestInv>	_questInvs = new List<QuestInv>();

    /// <summary>
    /// IsPlayerLose reads slots 0 to 2 as the player's side and IsPlayerWin reads slots 3 to 5 as
    /// the opponent's; addQuest refills all six.
    /// </summary>
    public int[] mm_battleCharHP = new int[6];

    public int mm_turn = 0;

    /// <summary>
    /// One counter per material type, indexed directly by the caller's type value, so valid types
    /// are 0 to 4.
    /// </summary>
    private int[] mm_iNowTwinkleCount = new int[5];

    /// <summary>
    /// A newly constructed Player keeps this 5x5 grid of 25 cells, so the migration in loading
    /// leaves it as is; only a loaded save with no grid or fewer cells is widened to 5x6.
    /// </summary>
    private int[,] mm_iNowSpecialTwinkleCount = new int[5, 5]; // [属性タイプ, レアリティ]

    private DateTime	mm_timeLastTwinkle = System.DateTime.Now;		// 最後にキラキラを取得した時刻

    /// <summary>
    /// AddRMCount changes this without calling saving(), so a new value reaches storage only with
    /// the next save some other change triggers.
    /// </summary>
    private int _RMCountTest = 0;

    public bool mm_bTalkOff = true;

    public int mm_iItemHaveUpConsumption = 0;
    public int mm_iEquipHaveUpConsumption = 0;
    public int mm_iSkillRateUpConsumption = 0;
    public int mm_iSkillRareUpConsumption = 0;
    public int mm_iTimeCrunchConsumption = 0;
    public int mm_iContinueConsumption = 0;
    public int mm_iBlinkBackConsumption = 0;
    public int mm_iOneRoomReleaseConsumption = 0;

    public bool mm_bOnBGM = true;
    public bool mm_bOnSE = true;
    public bool mm_bOnNotification = true;

    public int mm_iBattleSpeedType = 0;

    /// <summary>
    /// Private, so code outside the class cannot call new Player(); getInstance builds the first
    /// object.
    /// </summary>
    private Player() {}

    //--------------------
    //プロパティ
    public	int	equipMax {
        get {
            return _equipMax;
        }
        set {
            _equipMax = value;
            this.saving();
        }
    }
    public	int	itemMax {
        get {
            return _itemMax;
        }
        set {
            _itemMax = value;
            this.saving();
        }
    }

    /// <summary>
    /// Apart from init, only the matching Change method modifies each of these three counters, by
    /// one per call, each time followed by saving().
    /// </summary>
    public int	GetResearchPerformanceCombo(){
        return _resarchPerformanceCombo;
    }
    public void ChangeNextResearchPerformanceCombo(){
        _resarchPerformanceCombo++;
        saving();
    }
	
    public int	GetResearchPerformanceGetItem(){
        return _resarchPerformanceGetItem;
    }
    public void ChangeNextResearchPerformanceGetItem(){
        _resarchPerformanceGetItem++;
        saving();
    }

    public int	GetResearchPerformanceLvUP(){
        return _resarchPerformanceLvUP;
    }
    public void ChangeNextResearchPerformanceLvUP(){
        _resarchPerformanceLvUP++;
        saving();
    }

    //自動セーブ可否
    private bool autoSave {
        get {
            return (Util.IsGameStepDungeonOpened(1, true) && !Util.IsGameStepLaboratoryTutorial(false));
        }
    }

    //自分が負けているか
    public bool IsPlayerLose() {
        int iTotalHP = 0;
        for (int i = 0; i < 3; i++) {
            if (mm_battleCharHP[i] > 0) {
                iTotalHP += mm_battleCharHP[i];
            }
        }
		
        return (iTotalHP == 0);
    }
	
    //自分が勝っているか
    public bool IsPlayerWin() {
        int iTotalHP = 0;
        for (int i = 3; i < 6; i++) {
            if (mm_battleCharHP[i] > 0) {
                iTotalHP += mm_battleCharHP[i];
            }
        }
		
        return (iTotalHP == 0);
    }

    public int GetTwinkleCount(int iMaterialType) {
        return mm_iNowTwinkleCount[iMaterialType];
    }
    /// <summary>
    /// A negative iAddCount lowers the count without touching the last-twinkle time; the count is
    /// saved either way.
    /// </summary>
    public void AddTwinkle(int iMaterialType, int iAddCount = 1) {
        mm_iNowTwinkleCount[iMaterialType] += iAddCount;

        if (iAddCount > 0) {
            SetLastTwinkleTime();
        }
        saving();
    }
    /// <summary>
    /// Clearing also restarts the last-twinkle time before saving.
    /// </summary>
    public void ResetTwinkle() {
        for (int i = 0; i < mm_iNowTwinkleCount.Length; ++i) {
            mm_iNowTwinkleCount[i] = 0;
        }

        SetLastTwinkleTime();
        saving();
    }

    public int GetSpecialTwinkle(int iMaterialType, int iRank) {
        return mm_iNowSpecialTwinkleCount[iMaterialType, iRank];
    }
    /// <summary>
    /// Unlike AddTwinkle, this does not update the last-twinkle time.
    /// </summary>
    public void AddSpecialTwinkle(int iMaterialType, int iRank, int iAddCount = 1) {
        mm_iNowSpecialTwinkleCount[iMaterialType, iRank] += iAddCount;
        saving();
    }
    public void ResetSpecialTwinkle() {
        for (int i = 0; i < mm_iNowSpecialTwinkleCount.GetLength(0); ++i) {
            for (int j = 0; j < mm_iNowSpecialTwinkleCount.GetLength(1); ++j) {
                mm_iNowSpecialTwinkleCount[i, j] = 0;
            }
        }
        saving();
    }

    public DateTime GetLastTwinkleTime() {
        return mm_timeLastTwinkle;
    }
    /// <summary>
    /// Does not save by itself; AddTwinkle and ResetTwinkle call saving() right after it.
    /// </summary>
    public void SetLastTwinkleTime() {
        mm_timeLastTwinkle = System.DateTime.Now;
    }

    public int GetRMCount()
    {
        return _RMCountTest;
    }

    public void AddRMCount(int add)
    {
        _RMCountTest += add;
    }

    //--------------------
    //初期化
    ~Player (){}

    //---------------------
    //インスタンス取得
    static public Player instance {
        get {
            return getInstance();
        }
    }

    /// <summary>
    /// The first call creates the object and runs loading on it, which may swap __instance for the
    /// saved copy; the method therefore returns __instance as read after loading, not necessarily
    /// the object it just built.
    /// </summary>
    static Player getInstance () {
        if (__instance != null) {
            return __instance;
        } else {
            __instance = new Player();
        }
        __instance.loading();
        return __instance;
    }

    //---------------------
    //初期化処理
    public	void	loading () {
        //使用するCSVのみ読み込み
        CSVManager.instance.LoadDBData("DB - Item");
        // The tables load before the save is read, so later Item and MaterialSkill lookups can
        // find their rows.
        CSVManager.instance.LoadDBData("DB - Equip");
        CSVManager.instance.LoadDBData("DB - Enemy");
        CSVManager.instance.LoadDBData("DB - EnemyAction");
        CSVManager.instance.LoadDBData("DB - Quest");
        CSVManager.instance.LoadDBData("DB - QuestFloor");
        CSVManager.instance.LoadDBData("DB - QuestFloorEvent"); // イベント用CSV
        CSVManager.instance.LoadDBData("DB - Treasure");
        CSVManager.instance.LoadDBData("DB - MaterialSkill");
        CSVManager.instance.LoadDBData("DB - Research");
        TalkEvent.LoadData();

        // With no save, init fills the fresh object, which is __instance here, and saving() writes
        // it only if autoSave allows.
        if (SaveDataManager.instance.dataEnable()) {
            __instance = SaveDataManager.instance.load();
        } else {
            __instance.init();
            __instance.saving();
        }

        Debug.Log("prev:mm_iNowSpecialTwinkleCount:" + __instance.mm_iNowSpecialTwinkleCount);
        // Moves the special-twinkle grid of saves that lack it, or have fewer than 25 cells, into
        // a 5x6 grid. Each cell keeps its [type, rarity], so [1, 0] of an old 4x5 grid stays at
        // [1, 0]. New cells start at 0.
        if (__instance.mm_iNowSpecialTwinkleCount == null || __instance.mm_iNowSpecialTwinkleCount.Length < 25)
        {
            int[,] backup = __instance.mm_iNowSpecialTwinkleCount;
            __instance.mm_iNowSpecialTwinkleCount = new int[5, 6];
            // Cell i maps to row i / 6 and column i % 6; for example i = 13 becomes [2, 1], and
            // its value is copied only when the old grid has that row and column.
            for (int i = 0; i < __instance.mm_iNowSpecialTwinkleCount.Length; ++i)
            {
                int buf = 0;
                if (backup != null && i / 6 < backup.GetLength(0) && i % 6 < backup.GetLength(1))
                {
                    buf = backup[i / 6, i % 6];
                }
                __instance.mm_iNowSpecialTwinkleCount[i / 6, i % 6] = buf;
            }
        }
        Debug.Log("next:mm_iNowSpecialTwinkleCount:" + __instance.mm_iNowSpecialTwinkleCount);
    }

    /// <summary>
    /// Resets the state of a new game but does not save; loading saves afterward. _step starts at
    /// 10000, which isAppVerPaid reads as the free version, with step reading 0.
    /// </summary>
    public	void	init	() {
        _compoLevel		=  1;				//昇華レベル初期化
        _compoExp		=  0;				//昇華EXP初期化
        _coin			=  100;				//コイン初期化
        _exCoin			=  0;				//コイン初期化

        _equipMax		=  50;				//防具インベントリ上限の初期化
        _itemMax		=  100;				//アイテムインベントリ上限の初期化
        _step			=  10000;			//アプリVer初期化

        //キャラ情報
        if (_characters != null) {
            _characters.Clear();
        }
        // Order matters: noman, celis and lily index this list by their CHARA_*_ID constants, so
        // each character must sit at the index equal to its id.
        _characters.Add(new Noman(1, 0));
        _characters.Add(new Celis(1, 0));
        _characters.Add(new Lily(1, 0));

        //研究情報
        initResearch();

        //パフォーマンス
        _spMax	= 0;				//ユーザー能力SP初期化

        //インベントリ
        if (_equipInvs != null) {
            _equipInvs.Clear();
        }
        if (_itemInvs != null) {
            _itemInvs.Clear();
        }
        if (_questInvs != null) {
            _questInvs.Clear();
        }
        _RMCountTest = 0;


        for (int idx = 0; idx < mm_battleCharHP.Length; ++idx) {
            mm_battleCharHP[idx] = 0;
        }
        for (int idx = 0; idx < mm_iNowTwinkleCount.Length; ++idx) {
            mm_iNowTwinkleCount[idx] = 0;
        }
        for (int idx = 0; idx < mm_iNowSpecialTwinkleCount.GetLength(0); ++idx) {
            for (int jdx = 0; jdx < mm_iNowSpecialTwinkleCount.GetLength(1); ++jdx) {
                mm_iNowSpecialTwinkleCount[idx, jdx] = 0;
            }
        }
        mm_timeLastTwinkle = System.DateTime.Now;

        //初期設定ではあげない
        mm_iItemHaveUpConsumption = 0;
        mm_iEquipHaveUpConsumption = 0;
        mm_iSkillRateUpConsumption = 0;
        mm_iSkillRareUpConsumption = 0;

        mm_iTimeCrunchConsumption = 0;
        mm_iContinueConsumption = 0;
        mm_iBlinkBackConsumption = 0;
        mm_iOneRoomReleaseConsumption = 0;

        mm_bTalkOff = true;


        mm_iBattleSpeedType = 0;

        _resarchPerformanceCombo = 0;
        _resarchPerformanceGetItem = 0;
        _resarchPerformanceLvUP = 0;
    }

    /// <summary>
    /// Creates one ResearchInv per item type at list index i with constructor argument i + 1; the
    /// research getters index this list by type, so index and argument always differ by one.
    /// </summary>
    private	void	initResearch	() {
        if (_researchInvs != null) {
            _researchInvs.Clear();
        }
        for (int i = 0; i < Const.ITEM_TYPE_MAX; i++) {
            _researchInvs.Add(new ResearchInv(i + 1));
        }
    }

    //---------------------
    //各インベントリ
    //---------------------
    //跡地のクエスト追加
    public	QuestInv	addTutorialQuest()
    {
        return addQuest(Const.QUEST_BLANK_ID, Const.QUEST_BLANK_FLOOR_NUM);
    }

    //クエスト追加
    public	QuestInv	addQuest(int questId, int floorNum)
    {
        deleteQuest();
        _questInvs.Add(new QuestInv(questId, floorNum));
        mm_battleCharHP[0] = 999;
        mm_battleCharHP[1] = 999;
        mm_battleCharHP[2] = 999;
        mm_battleCharHP[3] = 0;
        mm_battleCharHP[4] = 0;
        mm_battleCharHP[5] = 0;
        mm_turn = 0;

        saving(true);

        return getCurrentQuestInv();
    }

    //現在（一番下）のクエスト情報を取得
    public	QuestInv	getCurrentQuestInv()
    {
        if (_questInvs.Count > 0) {
            return _questInvs[_questInvs.Count - 1];
        } else {
            return null;
        }
    }

    /// <summary>
    /// Requires an active quest; with an empty list the index is -1 and the call throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public	void	setNowFloor(int	num) {
        _questInvs[_questInvs.Count - 1].setNowFloor(num);
    }

    //指定クエスト削除
    public	void	deleteQuest()
    {
        _questInvs.Clear();
    }

    //アイテム追加
    public	void	addItem(int	id, int	num = 1) {
        for (int i = 0; i < num; i++) {
            _itemInvs.Add(new ItemInv(id, 0));
        }
    }

    //アイテム削除
    public	void	deleteItem(int	id) {
        int i = _itemInvs.IndexOf(getItemInv(id));
        _itemInvs.RemoveAt(i);
        saving();
    }
    //複数アイテム削除
    public	void	deleteItems(int[] ids) {
        foreach (int item_id in ids) {
            int i = _itemInvs.IndexOf(getItemInv(item_id));
            _itemInvs.RemoveAt(i);
        }
        saving();
    }
    //アイテム容量
    public	int	itemCap {
        get {
            return (_itemMax - _itemInvs.Count);
        }
    }

    //防具追加
    public	void	addEquip(int	id, int	num = 1) {
        for (int i = 0; i < num; i++) {
            _equipInvs.Add(new EquipInv(id, Const.CHARA_NONE_ID, Const.EQUIP_NOT_CREATED));
        }
    }

    //防具削除
    public	void	deleteEquip(int	id) {
        int i = _equipInvs.IndexOf(getEquipInv(id));
        _equipInvs.RemoveAt(i);
        saving();
    }
    //複数防具削除
    public	void	deleteEquips(int[] ids) {
        foreach (int equip_id in ids) {
            int i = _equipInvs.IndexOf(getEquipInv(equip_id));
            _equipInvs.RemoveAt(i);
        }
        saving();
    }

    //指定防具削除
    public	void	deleteEquipInv(EquipInv eInv) {
        // Removes the given entry itself, located with ==, and saves.
        int i = _equipInvs.IndexOf(_equipInvs.Find(x => x == eInv));
        _equipInvs.RemoveAt(i);
        saving();
    }
    //複数指定防具削除
    public	void	deleteEquipInvs(EquipInv[] eInvs) {
        foreach (EquipInv equip_inv in eInvs) {
            int i = _equipInvs.IndexOf(_equipInvs.Find(x => x == equip_inv));
            _equipInvs.RemoveAt(i);
        }
        saving();
    }
    //防具容量
    public	int	equipCap {
        get {
            return (_equipMax - _equipInvs.Count);
        }
    }

    //防具装着設定
    public	void	setCharaEquipInv(int	id, EquipInv eInv) {
        int	i = _equipInvs.IndexOf(eInv);
        int j = _equipInvs.IndexOf(getCharaEquipInv(id, eInv.type));

        if (i != -1 && eInv.created == Const.EQUIP_CREATED) {
            if(j != -1){
                _equipInvs[j].charaId = Const.CHARA_NONE_ID;
            }
            _equipInvs[i].charaId = id;
        } else {
        }
        saving();
    }
    //防具割り当て解除
    public	void	setCharaBlankEquipInv(int	id, int type) {
        int i = _equipInvs.IndexOf(getCharaEquipInv(id, type));

        if (i != -1) {
            _equipInvs[i].charaId = Const.CHARA_NONE_ID;
        } else {
        }
        saving();
    }

    //未作成防具の作成
    public	EquipInv	compoEquip(int equipId, EquipBonus eb, int[] itemIds = null, float exBonus = 1f, float powBonus = 1f) {
        int i = _equipInvs.IndexOf(getEquipInv(equipId, Const.EQUIP_NOT_CREATED));

        if (i != -1) {
            eb.addItemBonus(itemIds);
            _equipInvs[i].compoEquip(_compoLevel, eb, exBonus, powBonus);
            if (itemIds != null) {
                this.deleteItems(itemIds);
            }
        } else {
        }

        saving(true);

        return i != -1 ? _equipInvs[i] : EquipInv.getBlank();
    }

    //作成済み防具の再作成
    public	EquipInv	recompoEquip(EquipInv equipInv, float exBonus, float powBonus) {
        equipInv.recompoEquip(_compoLevel, exBonus, powBonus);

        saving();

        return equipInv;
    }

    //---------------------------------------
    //各インベントリの各インスタンス取得
    public	Character	noman {
        get {
            // Relies on the list order set in init.
            return _characters[Const.CHARA_NOMAN_ID];
        }
    }
    public	Character	celis {
        get {
            return _characters[Const.CHARA_CELIS_ID];
        }
    }
    public	Character	lily {
        get {
            return _characters[Const.CHARA_LILY_ID];
        }
    }
    public	List<Character>	characters {
        get {
            return _characters;
        }
    }

    public List<EquipInv> equipInvs {
        get {
            return _equipInvs;
        }
    }

    //ID指定して防具取得
    public	EquipInv	getEquipInv(int	equipId, int created = 0) {
        if (_equipInvs.Exists(x => x.equipId == equipId && x.created == created)) {
            return _equipInvs.Find(x => x.equipId == equipId && x.created == created);
        } else {
            return EquipInv.getBlank();
        }
    }

    //type指定して防具取得
    public	List<EquipInv>	getEquipInvs(int	type, int created = 0) {
        return _equipInvs.FindAll(x => x.type == type && x.created == created);
    }

    //所持者指定して防具取得
    public	EquipInv	getCharaEquipInv(int	id, int type) {
        // Falls back to the same blank EquipInv when the character wears nothing of that type.
        if (_equipInvs.Exists(x => x.type == type && x.charaId == id)) {
            return _equipInvs.Find(x => x.type == type && x.charaId == id);
        } else {
            return EquipInv.getBlank();
        }
    }

    //アイテム
    public List<ItemInv> itemInvs {
        get {
            return _itemInvs;
        }
    }

    //指定アイテム呼び出し
    public	ItemInv	getItemInv(int	id, int used = 0) {
        // Unlike the equipment lookups, returns null when nothing matches.
        return _itemInvs.Find(x => x.id == id && x.used == used);
    }
    //type指定アイテム呼び出し
    public	List<ItemInv>	getItemInvs(int	type, int used = 0) {
        // Each entry's type resolves through Item.ID, which may load a CSV row on first access.
        return _itemInvs.FindAll(x => x.type == type && x.used == used);
    }

    //キャラの経験値を加算
    public	List<int>	addCharaExp(int	exp) {
        // Returns one value per character in _characters order, each being what Character.addExp
        // reports for that character.
        List<int> levelUps = new List<int>();
        _characters.ForEach(delegate(Character c) {
            levelUps.Add(c.addExp (exp));
        });
        saving();
        return levelUps;
    }
    //コインを加算
    public	void	addCoin(int	coin) {
        // No lower bound is enforced, so deleteCoin can take the balance below zero.
        _coin += coin;
        saving();
    }
    //コインを減算
    public	void	deleteCoin(int	coin) {
        _coin -= coin;
        saving();
    }
    //有償コインを加算
    public	void	addExCoin(int	exCoin) {
        // Changes to exCoin flush PlayerPrefs along with the save.
        _exCoin += exCoin;
        saving(true);
    }
    //有償コインを減算
    public	void	deleteExCoin(int	exCoin) {
        _exCoin -= exCoin;
        saving(true);
    }

    //アプリバージョンを更新
    public	void	addStep() {
        _step += 1;

        // forceSaving writes even while autoSave is false.
        forceSaving();
    }

    /// <summary>
    /// _step below 10000 marks the paid version; changeFreeVersion adds 10000 and step strips it
    /// with % 10000, so the count survives the switch: 3 becomes 10003 and step still reads 3.
    /// </summary>
    public bool isAppVerPaid() {
        return _step < 10000;
    }

    //アプリバージョンを無料版にする
    public	void	changeFreeVersion() {
        // Does nothing once _step is 10000 or more; the 50 bonus goes through addExCoin, then
        // forceSaving writes regardless of autoSave.
        if (this.isAppVerPaid()) {
            _step += 10000;
            addExCoin(50);
            forceSaving();
        }
    }

    //--------------------
    //昇華

    //昇華EXP加算
    public	int	addCompoExp(int e) {
        // Does not call saving() itself.
        _compoExp += e;
        return updateCompoLevel();
    }
    //昇華レベル計算
    public	int	updateCompoLevel() {
        int level_up_count = 0;
        // Levels up repeatedly while below COMPO_LEVEL_MAX and the experience reaches the next
        // level's threshold at index _compoLevel + 1, so the table needs entries up to
        // COMPO_LEVEL_MAX. Example: level 1, exp 250, thresholds 100, 200, 300 for levels 2, 3, 4
        // ends at level 3 and returns 2.
        while (_compoLevel < Const.COMPO_LEVEL_MAX && _compoExp >= Const.COMPO_EXP_TABLE[_compoLevel + 1]) {
            level_up_count++;
            _compoLevel += 1;

        }
        return level_up_count;
    }

    //--------------------
    //研究所
    //研究レベル取得
    public	int	getResearchLevel(int type) {
        // type indexes _researchInvs directly and must be 0 to ITEM_TYPE_MAX - 1.
        return _researchInvs[type].level;
    }
    //研究EXP取得
    public	int	getResearchExp(int type) {
        return _researchInvs[type].exp;
    }
    //研究EXP加算
    public	int	addResearchExp(int type, int e) {
        return _researchInvs[type].addExp(e);
    }
    //研究ボーナスアイテムID取得
    public	int	getResearchComboItemId(int type, int combo) {
        return _researchInvs[type].getBonusItemId(combo);
    }
    //研究ボーナスコイン取得
    public	int	getResearchCoin(int type) {
        // Base coin plus a per-level amount: base 10, levelCoin 5 and level 3 give 25.
        int coin = _researchInvs[type].research.baseCoin;
        coin += _researchInvs[type].research.levelCoin * _researchInvs[type].level;
        return coin;
    }
    // 素材スキル取得
    public MaterialSkill getMaterialSkill(int type)
    {
        // Slot k of level gets research k's level, which getEnableSkill reads through the
        // ITEM_TYPE_* constants; five slots are filled, so ITEM_TYPE_MAX must be at least 5.
        int[] level = new int[Const.ITEM_TYPE_MAX];
        level [0] = this._researchInvs[0].level;
        level [1] = this._researchInvs[1].level;
        level [2] = this._researchInvs[2].level;
        level [3] = this._researchInvs[3].level;
        level [4] = this._researchInvs[4].level;
        return MaterialSkill.getEnableSkill(type, level, false);
    }
    // 次の素材スキル取得（戻り値 Const.MATERIAL_SKILL_BLANK_ID は取得出来ない状態）
    public MaterialSkill getNextMaterialSkill(int type)
    {
        int[] level = new int[Const.ITEM_TYPE_MAX];
        level [0] = this._researchInvs[0].level;
        level [1] = this._researchInvs[1].level;
        level [2] = this._researchInvs[2].level;
        level [3] = this._researchInvs[3].level;
        level [4] = this._researchInvs[4].level;
        // Same level array as getMaterialSkill, with next = true.
        return MaterialSkill.getEnableSkill(type, level, true);
    }

    public	int	compoLevel {
        get {
            return _compoLevel;
        }
    }
    public	int	compoExp {
        get {
            return _compoExp;
        }
    }

    public	int	coin {
        get {
            return _coin;
        }
    }
	
    public	int	exCoin {
        get {
            return _exCoin;
        }
    }
    public	int	spMax {
        get {
            return 	_spMax;
        }
    }
    public	int	step {
        get {
            // Drops the paid or free offset described at isAppVerPaid.
            return 	_step % 10000;
        }
    }

    public	void	saving	(bool bIOSave = false) {

        // Writes through SaveDataManager only while autoSave holds; otherwise the change stays in
        // memory until a later save. bIOSave also calls PlayerPrefs.Save.
        if (this.autoSave) {
            Debug.Log("saving(IOSave:" + bIOSave + ")");
            SaveDataManager.instance.save(this);
            if (bIOSave) {
                // UMP String の為に PlayerPrefs の保存を加えてみる
                PlayerPrefs.Save();
            }
        } else {
            Debug.Log("don't auto save!");
        }
    }

    //save禁止処理を無視して強制的に保存する
    private void forceSaving() {
        // Skips the autoSave check and always flushes PlayerPrefs.
        Debug.Log("forceSaving");
        SaveDataManager.instance.save(this);
        // UMP String の為に PlayerPrefs の保存を加えてみる
        PlayerPrefs.Save();
    }

    public	void	deleteSaveData () {
        Debug.Log("deleteSaveData");
        // Removes stored data only; the in-memory instance keeps its values, and a later save
        // writes them again.
        SaveDataManager.instance.delete();
    }


    public	void	debugAddEquip(EquipInv inv) {
        // Appends the entry without checks or saving.
        _equipInvs.Add(inv);
    }
}
