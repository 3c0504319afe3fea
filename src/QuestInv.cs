using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One running quest: floor ids picked at start, the unlock timer, material skill flags and the
/// revive flag.
/// </summary>
[Serializable]
public class QuestInv{
	/// <summary>
	/// 레퍼런스
	/// </summary>
	private int _questId;
	private DateTime _startTime;
	private DateTime _endTime;
	private int _nowFloor;
	private int _endFloor;
	
	private bool _bNomanRevived; //탕에 들러가면 재생성
	private List<int> _questFloorIds = new List<int>(); 
	
    /// <summary>
	/// 마테리얼 스킬이 활성화 되었는가 리스트
    /// </summary>
	private bool[] _bMaterialSkillSet = new bool[9];
	
	/// <summary>
	/// 생성자
	/// </summary>
	public QuestInv(int questId = 0, int endFloor = 0){
		_questId = questId;
		_nowFloor = Const.QUEST_START_FLOOR_NUM;
		_endFloor = endFloor;
		
		_bNomanRevived = false;
		// This loads the Quest entry and fixes the floor ids and end time at construction.
		createQuestFloor();
	}
			
	/// <summary>
	/// 소멸자
	/// </summary>
	~QuestInv(){}
	
	/// <summary>
	/// 행킹층 생성
	/// </summary>
	private void createQuestFloor(){
		
		Quest quest = Quest.ID(this._questId);
		
		_startTime = DateTime.Now;
		// The end time is one quest.time per floor, e.g. 60 s × 5 floors = 300 s after start.
		_endTime = _startTime.AddSeconds(quest.time*_endFloor);
		
		// Floor i draws from quest column fi, so endFloor must not exceed Const.QUEST_FLOOR_MAX.
		for(int i = 0; i < _endFloor; i++)
			_questFloorIds.Add(quest.getFloorId(i));

        ResetMaterialSkill();
	}
	
	/// <summary>
	/// 퀘스트 데이터
	/// </summary>
	public int id{get{return _questId;}}
	public Quest quest{get{return Quest.ID(_questId);}}
	
	/// <summary>
	/// 층수관련
	/// </summary>
	public int nowFloor{get{return _nowFloor;}}
	public int endFloor{get{return _endFloor;}}
	/// <summary>
	/// This is the remaining floors minus the floors still locked by time, using ceiling division.
	/// Example: end 5, now 1, time 60, nextTime 130 gives 5-1-3 = 1. Once the end time has passed
	/// no floor is locked. A zero quest.time skips the division.
	/// </summary>
	public int nextFloor{get{return (quest.time != 0) ? _endFloor-_nowFloor-(Math.Max(nextTime, 0)+quest.time-1)/quest.time : _endFloor-_nowFloor;}}
	
	/// <summary>
	/// 시간 관련
	/// </summary>
	public int nextTime{get{return (int)timeLeft.TotalSeconds;}}
	public DateTime startTime{get{return _startTime;}}
	public DateTime endTime{get{return _endTime;}}
	public TimeSpan timeLeft{get{return _endTime- DateTime.Now;}}
		
	public List<int> QuestFloorIds{get{return _questFloorIds;}}
	public QuestFloor getQuestFloor(int idx = 0)
	{
		// An index at or past the count returns the blank floor instead of throwing.
		if(idx < _questFloorIds.Count)
			return QuestFloor.ID(_questFloorIds[idx]);
		else
			return QuestFloor.ID(Const.QUEST_FLOOR_BLANK_ID);
	}
	
	/// <summary>
	/// 현재 진행중 층 설정
	/// </summary>
	public void setNowFloor(int num = 1)
	{
		_nowFloor = num;
	}
	
	/// <summary>
	/// 현재 층 하나 해금, 현재 층에서 대기 타임에서 한층 하긴 남은 층수 계산 (White Belt로 빠르게 통과)
	/// </summary>
	public void UnlockNextFloor()
	{
		// Each call moves the end earlier by one floor's duration.
		_endTime = endTime.AddSeconds(-quest.time);
	}
	
	/// <summary>
	/// 현재 남은 모든 층 오픈시킴 (White Belt로 모든 층 빠르게 통과)
	/// </summary>
	public void UnlockAllFloor()
	{
		// With the end set to the start, no time is left, so the timer keeps no floor locked.
		_endTime = _startTime;
	}

	/// <summary>
	/// 가지고 있던 마테리얼을 다 초기화 시킴
	/// </summary>
	public void ResetMaterialSkill()
	{
        for( int i = 0; i < _bMaterialSkillSet.Length; ++i)
            _bMaterialSkillSet[i] = false;
	}

	/// <summary>
	/// 스킬 마테리얼 해금됨
	/// </summary>
	public void SetMaterialSkill(int iType)
	{
        // Indices 9 and above are ignored here and read as false below.
        if (iType < _bMaterialSkillSet.Length)
            _bMaterialSkillSet[iType] = true;
	}

	/// <summary>
	/// 스킬 마테리얼 해금여부
	/// </summary>
	public bool IsSetMaterialSkill(int iType)
	{
        if (iType < _bMaterialSkillSet.Length)
            return _bMaterialSkillSet[iType];

        return false;
	}

    public bool IsNomanRevive()
    {
        // True until SetNomanRevived is called. The field's meaning is inverted here.
        return !_bNomanRevived;
    }
    public void SetNomanRevived()
    {
        _bNomanRevived = true;
    }
}
