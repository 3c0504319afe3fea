/*
 * Fills a status panel with the player's compo level, coins, extra coins, current quest name, the
 * present time and the quest's end time. Awake finds the labels, so SetPlayerData must run after
 * it. Update does nothing, so the labels change only when SetPlayerData is called again.
 */
using UnityEngine;

public class PlayerDataActor : FloorActor {

	UILabel m_labelCompoLV ;
	UILabel m_labelCoin ;
	UILabel m_labelEXCoin ;

	UILabel m_labelDungeonName ;

	UILabel m_labelNowTime ;
	UILabel m_labelEndTime ;

	// Use this for initialization
	void Awake () {
	
		m_labelCompoLV = transform.FindChild( "Player/CompoLvNum" ).GetComponent<UILabel>() ;
		m_labelCoin = transform.FindChild( "Player/CoinNum" ).GetComponent<UILabel>() ;
		m_labelEXCoin = transform.FindChild( "Player/ExCoinNum" ).GetComponent<UILabel>() ;

		m_labelDungeonName = transform.FindChild( "Player/DungeonName" ).GetComponent<UILabel>() ;

		m_labelNowTime = transform.FindChild( "Player/NowTimeText" ).GetComponent<UILabel>() ;
		m_labelEndTime = transform.FindChild( "Player/EndTimeText" ).GetComponent<UILabel>() ;
	}
	
	// Update is called once per frame
	void Update () {
	}


	public void SetPlayerData(){
		m_labelCompoLV.text = Player.instance.compoLevel + "" ;
		m_labelCoin.text = Player.instance.coin + "" ;
		m_labelEXCoin.text = Player.instance.exCoin + "" ;

		m_labelDungeonName.text = Player.instance.getCurrentQuestInv().quest.name ;

		// The current time is read once per call, so this label shows when the panel was last
		// filled.
		m_labelNowTime.text = QuestMain.ChangeTimeText( System.DateTime.Now, false ) ;
		m_labelEndTime.text = QuestMain.ChangeTimeText( Player.instance.getCurrentQuestInv().endTime, false ) ;
	}
	
}
