/*
 * Shows one enemy's image, name, stats and up to three distinct skills for inspection, chosen by
 * enemyID, which can be edited in the Inspector or stepped by prevEnemy and nextEnemy. Start
 * renders the first ID. Update compares enemyID with the cached _enemyID each frame, wraps it into
 * the range 1 to db.ColumnSize-1 and redraws through SetEnemy. SetEnemy refreshes the cache at its
 * end, so each change triggers a single redraw. For attack, absorb and heal skills, SetEnemy asks
 * CalcDamage for a sample figure built on BattleManager's formulas.
 */
using UnityEngine;

public class DebugEnemyCheck : MonoBehaviour {

	public UISpriteAnimation spriteAnim;				//エネミー画像アニメーション
	public UILabel labelName;							//名称表示ラベル
	public UILabel labelParam;							//能力表示ラベル
	public UILabel labelSkillName1;						//スキル名称１ラベル
	public UILabel labelSkillParam1;					//スキルパラメータ１ラベル
	public UILabel labelSkillDamage1;					//スキルダメージ１ラベル
	public UILabel labelSkillName2;						//スキル名称２ラベル
	public UILabel labelSkillParam2;					//スキルパラメータ２ラベル
	public UILabel labelSkillDamage2;					//スキルダメージ２ラベル
	public UILabel labelSkillName3;						//スキル名称３ラベル
	public UILabel labelSkillParam3;					//スキルパラメータ３ラベル
	public UILabel labelSkillDamage3;					//スキルダメージ３ラベル

	public int enemyID = 1;								//エネミーID指定用（インスペクタから変更）
	/// <summary>
	/// Holds the ID last drawn; Update redraws whenever enemyID differs from it.
	/// </summary>
	private int _enemyID = 1;							//エネミー番号キャッシュ

	// Use this for initialization
	void Start () {
		_enemyID = enemyID;								//エネミー番号保存
		SetEnemy(enemyID);								//エネミーセット
	}

	//エネミーセット
	void SetEnemy(int iID){
		// Reads the enemyID field rather than iID; both callers pass enemyID, so the two are
		// equal.
		Enemy enemy = Enemy.ID(enemyID);				//エネミーデータ

		//エネミー画像
		spriteAnim.namePrefix = string.Format("Enemy_{0:D2}_", enemy._imageID);
		spriteAnim.Reset ();

		//エネミー名称
		labelName.text = enemy.name;

		//エネミー能力
		string strParam = "\n\n";
		strParam += enemy.hp + "\n";
		strParam += enemy.atk + "\n";
		strParam += enemy.def + "\n";
		strParam += enemy.fire + "\n";
		strParam += enemy.ice + "\n";
		strParam += enemy.light + "\n";
		strParam += enemy.dark + "\n";
		strParam += enemy.infect + "\n";
		labelParam.text = strParam;

		// Each slot is cleared first, so a blank or duplicate slot shows nothing rather than the
		// previous enemy's skill.
		labelSkillName1.text = string.Empty;
		labelSkillParam1.text = string.Empty;
		labelSkillDamage1.text = string.Empty;

		//エネミースキル１
		EnemyAction act = enemy.getAction(1);			//アクションデータ取得
		if(act.id != Const.ENEMY_ACTION_BLANK_ID)
		{
			labelSkillName1.text = act.name;			//スキル名称
			// Example: type 0, pow 120, speed 2, target 1, element 1 builds
			// "\n威力：120（攻撃、2回、全体、火属性）". A type outside 0–4 adds no prefix, and only the later
			// parts are appended.
			switch(act.type)
			{
				case 0:
					labelSkillParam1.text = "\n威力：" + act.pow + "（攻撃、";break;
				case 1:
					labelSkillParam1.text = "\n割合：" + act.pow + "（回復、";break;
				case 2:
					labelSkillParam1.text = "\n威力：" + act.pow + "（吸収、";break;
				case 3:
					labelSkillParam1.text = "\n割合：" + act.pow + "（割合、";break;
				case 4:
					labelSkillParam1.text = "\n確率：" + act.pow + "（即死、";break;
			}
			labelSkillParam1.text += act.speed + "回、";	//回数
			// Any target other than 0 or 1 is shown as "自分".
			if(act.target == 0)
			{
				labelSkillParam1.text += "単体、";			//対象
			}
			else if(act.target == 1)
			{
				labelSkillParam1.text += "全体、";			//対象
			}
			else
			{
				labelSkillParam1.text += "自分、";			//対象
			}
			switch (act.element)
			{
				case 0:labelSkillParam1.text += "無属性）";break;
				case 1:labelSkillParam1.text += "火属性）";break;
				case 2:labelSkillParam1.text += "氷属性）";break;
				case 3:labelSkillParam1.text += "光属性）";break;
				case 4:labelSkillParam1.text += "闇属性）";break;
			}

			//計算式に則ってダメージを計算する。
			if(act.type == 0 || act.type == 2){
				int dm = CalcDamage(act, enemy);
				labelSkillDamage1.text = "\n\nサンプルダメージ：" + dm;
			}else if(act.type == 1){
				int hp = CalcDamage(act, enemy);
				labelSkillDamage1.text = "\n\n回復値：" + hp;
			}
		}

		labelSkillName2.text = string.Empty;
		labelSkillParam2.text = string.Empty;
		labelSkillDamage2.text = string.Empty;

		//エネミースキル２
		int act1Id = act.id;
		act = enemy.getAction(2);						//アクションデータ取得
		if(act.id != Const.ENEMY_ACTION_BLANK_ID && act1Id != act.id)
		{
			labelSkillName2.text = act.name;			//スキル名称
			switch(act.type)
			{
				case 0:
					labelSkillParam2.text = "\n威力：" + act.pow + "（攻撃、";break;
				case 1:
					labelSkillParam2.text = "\n割合：" + act.pow + "（回復、";break;
				case 2:
					labelSkillParam2.text = "\n威力：" + act.pow + "（吸収、";break;
				case 3:
					labelSkillParam2.text = "\n割合：" + act.pow + "（割合、";break;
				case 4:
					labelSkillParam2.text = "\n確率：" + act.pow + "（即死、";break;
			}
			labelSkillParam2.text += act.speed + "回、";	//回数
			if(act.target == 0)
			{
				labelSkillParam2.text += "単体、";			//対象
			}
			else if(act.target == 1)
			{
				labelSkillParam2.text += "全体、";			//対象
			}
			else
			{
				labelSkillParam2.text += "自分、";			//対象
			}
			switch (act.element)
			{
				case 0:labelSkillParam2.text += "無属性）";break;
				case 1:labelSkillParam2.text += "火属性）";break;
				case 2:labelSkillParam2.text += "氷属性）";break;
				case 3:labelSkillParam2.text += "光属性）";break;
				case 4:labelSkillParam2.text += "闇属性）";break;
			}

			//計算式に則ってダメージを計算する。
			if(act.type == 0 || act.type == 2){
				int dm = CalcDamage(act, enemy);
				labelSkillDamage2.text = "\n\nサンプルダメージ：" + dm;
			}else if(act.type == 1){
				int hp = CalcDamage(act, enemy);
				labelSkillDamage2.text = "\n\n回復値：" + hp;
			}
		}

		labelSkillName3.text = string.Empty;
		labelSkillParam3.text = string.Empty;
		labelSkillDamage3.text = string.Empty;

		//エネミースキル３
		int act2Id = act.id;
		act = enemy.getAction(5);						//アクションデータ取得
		if(act.id != Const.ENEMY_ACTION_BLANK_ID && act1Id != act.id && act2Id != act.id)
		{
			labelSkillName3.text = act.name;			//スキル名称
			switch(act.type)
			{
				case 0:
					labelSkillParam3.text = "\n威力：" + act.pow + "（攻撃、";break;
				case 1:
					labelSkillParam3.text = "\n割合：" + act.pow + "（回復、";break;
				case 2:
					labelSkillParam3.text = "\n威力：" + act.pow + "（吸収、";break;
				case 3:
					labelSkillParam3.text = "\n割合：" + act.pow + "（割合、";break;
				case 4:
					labelSkillParam3.text = "\n確率：" + act.pow + "（即死、";break;
			}
			labelSkillParam3.text += act.speed + "回、";	//回数
			if(act.target == 0)
			{
				labelSkillParam3.text += "単体、";			//対象
			}
			else if(act.target == 1)
			{
				labelSkillParam3.text += "全体、";			//対象
			}
			else
			{
				labelSkillParam3.text += "自分、";			//対象
			}
			switch (act.element)
			{
				case 0:labelSkillParam3.text += "無属性）";break;
				case 1:labelSkillParam3.text += "火属性）";break;
				case 2:labelSkillParam3.text += "氷属性）";break;
				case 3:labelSkillParam3.text += "光属性）";break;
				case 4:labelSkillParam3.text += "闇属性）";break;
			}

			//計算式に則ってダメージを計算する。
			if(act.type == 0 || act.type == 2){
				int dm = CalcDamage(act, enemy);
				labelSkillDamage3.text = "\n\nサンプルダメージ：" + dm;
			}else if(act.type == 1){
				int hp = CalcDamage(act, enemy);
				labelSkillDamage3.text = "\n\n回復値：" + hp;
			}
		}

		// Updating the cache here stops Update from redrawing on every frame.
		_enemyID = enemyID;			//エネミー番号保存
	}

	// Update is called once per frame
	void Update () {
		// Example: with ColumnSize 51, an ID of 0 wraps to 50 and an ID of 51 wraps to 1, so the
		// valid IDs run from 1 to 50.
		if(_enemyID != enemyID)		//エネミー番号が変更されていたら
		{
			DBcsvData db = CSVManager.instance.GetDBcsvData("DB - Enemy");		//Enemyデータ取得
			if(enemyID <= 0)
			{
				enemyID = db.ColumnSize-1;
			}
			if(enemyID >= db.ColumnSize)
			{
				enemyID = 1;
			}
			SetEnemy(enemyID);							//エネミーセット
		}
	}

	//前のエネミーを表示
	void prevEnemy(){
		// Only changes the field; Update sees the difference on the next frame and redraws.
		enemyID--;										//エネミーID変更
	}

	//次のエネミーを表示
	void nextEnemy(){
		enemyID++;										//エネミーID変更
	}

	//計算式に則ってダメージを計算する。
	int CalcDamage(EnemyAction act, Enemy enemy){
		int dm = 0;										//ダメージ値
		if(act.type == 0 || act.type == 2){
			switch(act.element)
			{
				case 0:dm = BattleManager.instance.normalDamage(enemy.atk, 0, 0);break;
				case 1:dm = BattleManager.instance.elementDamage(enemy.atk, enemy.fire, 0);break;
				case 2:dm = BattleManager.instance.elementDamage(enemy.atk, enemy.ice, 0);break;
				case 3:dm = BattleManager.instance.elementDamage(enemy.atk, enemy.light, 0);break;
				case 4:dm = BattleManager.instance.elementDamage(enemy.atk, enemy.dark, 0);break;
			}
			//スキル威力反映
			dm = (int)(dm * act.pow / 100f);
		}else if(act.type == 1){
			//スキル割合反映
			dm = (int)(enemy.hp * act.pow / 100f);
		}
		//Maxダメージでクランプする。
		dm = Mathf.Clamp(dm, 0, 99999);
		return dm;
	}
}
