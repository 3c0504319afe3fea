using UnityEngine;
using System;

/// <summary>
/// Serializable progress for one research: level from 1, cumulative exp, and a timer.
/// </summary>
[Serializable]
public class ResearchInv {
	/// <summary>
	/// 레퍼런스
	/// </summary>
	private int _researchId;
	private int _level;
	private int _exp;
	private DateTime _timer;
	
	/// <summary>
	/// 생성자
	/// </summary>
	public ResearchInv(int rId){
		_researchId = rId;
		_level = 1;
		_exp = 0;
		initTimer();
	}
		
	/// <summary>
	/// 소멸자
	/// </summary>
	~ResearchInv(){}
	
	/// <summary>
	/// 타이머 초기 생성
	/// </summary>
	public void initTimer()
	{
		_timer = DateTime.Now;
	}
	
	/// <summary>
	/// 경험치 생성, 레벨 적용, 반환값은 레벨업관련
	/// </summary>
	public int addExp(int e)
	{
		_exp += e;
		return updateLevel();
	}
	
	/// <summary>
	/// 레벨 업데이트
	/// </summary>
	public int updateLevel()
	{
		int levelUp = 0;
		// Exp is cumulative, and several levels can be gained in one call. Because of the cap at
		// 30, RESEARCH_EXP_TABLE must reach index 30.
		while(_level < Const.RESEARCH_LEVEL_MAX  && _exp >= Const.RESEARCH_EXP_TABLE[_level+1]) 
		{
			levelUp++;
			_level++;
		}
		// The return value is the number of levels gained, 0 if none.
		return levelUp;
	}
	
	/// <summary>
	/// 퀘스트 데이터
	/// </summary>
	public int id{get{return _researchId;}}
	public Research research{get{return Research.ID(_researchId);}}
	
	/// <summary>
	/// 레벨
	/// </summary>
	public int level{get{return _level;}}
	public int exp{get{return _exp;}}
	
	/// <summary>
	/// 시간 관련
	/// </summary>
	public DateTime timer{get{return _timer;}}
	
	/// <summary>
	/// 용량 관련
	/// </summary>
	public int pointCap
	{
		get
		{
			// Indexed by level 1..30, so RESEARCH_POINT_CAPACITY must reach index 30.
			return Const.RESEARCH_POINT_CAPACITY[_level];
		}
	}
	
	/// <summary>
	/// 보너스 아이템
	/// </summary>
	public int getBonusItemId(int combo)
	{
		return research.getBonusItemId(combo);
	}
	
	public Item getBonusItem(int combo)
	{
		int itemId = research.getBonusItemId(combo);
		// Null when the combo has no bonus.
		return (itemId != -1) ? Item.ID(itemId) : null;
	}
}
