/*
 * Shows one character's HP, attack and defence in a panel. Awake finds the labels and the HP bar.
 * SetBaseParam loads the stats from Player.instance and must run before SetHP, which redraws the
 * bar and the HP text.
 */
using UnityEngine;

public class ParameterActor : FloorActor {

	UILabel m_labelNowHP;
	UISprite m_spriteHPBar;

	UILabel m_labelAtk;
	UILabel m_labelDef;

	float m_fTime;
	int m_iNowHP;
	int m_iMaxHP;
	int m_iNowHPOld;
	float m_fHPRate;

	bool m_bNearDown;

	CharacterActor m_actor ;

	// Use this for initialization
	void Awake() {
		m_labelNowHP = transform.FindChild( "HPnow" ).GetComponent<UILabel>() ;
		m_labelAtk = transform.FindChild( "W_part/W_label" ).GetComponent<UILabel>() ;
		m_labelDef = transform.FindChild( "A_part/A_label" ).GetComponent<UILabel>() ;

		m_spriteHPBar = transform.FindChild( "HPGauge/HPGaugeBar" ).GetComponent<UISprite>() ;
	}
	
	// Update is called once per frame
	void Update () {
		if( Time.timeScale != 0.0f ){
			// Dividing by timeScale counts unscaled seconds; the check skips a division by zero
			// while paused.
			m_fTime+=Time.deltaTime/Time.timeScale ;
		}
	}

	public void SetBaseParam( int iCharNum, CharacterActor actor ){
		m_iMaxHP = Player.instance.characters[iCharNum].hp ;
		m_iNowHP = m_iMaxHP ;
		m_iNowHPOld = m_iMaxHP ;

		m_labelAtk.text = Player.instance.characters[iCharNum].atk + "" ;
		m_labelDef.text = Player.instance.characters[iCharNum].def + "" ;

		m_actor = actor ;
	}

	public void SetHP( int iNum, bool bNearDown )
	{
		m_iNowHP = iNum ;
		m_bNearDown = bNearDown ;

		// For 30 of 120 HP the rate is 0.25, so a quarter of the bar is filled.
		m_fHPRate = (1.0f * m_iNowHP)/m_iMaxHP ;
		m_spriteHPBar.fillAmount = m_fHPRate ;

		// The colour asks the actor, not the bNearDown argument, whether HP is near down.
		// Otherwise a full bar uses hp_2 and anything less uses hp_3.
		if( m_actor.IsHPNearDown() ){
			m_spriteHPBar.spriteName = "hp_4" ;
		} else if( m_iNowHP == m_iMaxHP ) {
			m_spriteHPBar.spriteName = "hp_2" ;
		} else {
			m_spriteHPBar.spriteName = "hp_3" ;
		}

		m_labelNowHP.text = m_iNowHP + "/" +m_iMaxHP ;
	}
	
}
