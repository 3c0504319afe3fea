/*
 * Moves a field object to one of four child points named FieldPoint0 to FieldPoint3 with a linear
 * position tween. MoveAction clears itself once the action timer passes the passage time, so
 * IsRunning becomes false.
 */
using UnityEngine;

public class FieldActor : FloorActor
{
	float		m_fPassageTime;
	Transform[]	m_tMovePoint = new Transform[4];

	void Start()
	{
		base.Start();


		for( int i=0; i!=m_tMovePoint.Length; ++i )
		{
			m_tMovePoint[i] = transform.FindChild("FieldPoint" + i);
		}
	}


	void MoveAction()
	{
		if ( m_fActionTimer > m_fPassageTime )
		{
			ChangeAction(null);
		}
	}


	public void BeginMoveField( int iTargetPoint, float fPassageTime )
	{
		Debug.Log( iTargetPoint );
		m_fPassageTime = fPassageTime;
		// iTargetPoint must be from 0 to 3, and the points must have been found in Start.
		Vector3 v3Move = m_tMovePoint[iTargetPoint].localPosition;

		Util.UITweenerPreBegin<TweenPosition>(
			TweenPosition.Begin( gameObject,fPassageTime, v3Move ), UITweener.Method.Linear );

		ChangeAction( MoveAction );
	}


	// 基準値に戻す
	public void ReturnBasePosition( int iTargetPoint = 0 )
	{
		transform.localPosition = m_tMovePoint[iTargetPoint].localPosition;
	}
}
