/*
 * Holds no data; its only member is an empty constructor.
 */
using UnityEngine;

public class QuestFloorLog {
	
	public QuestFloorLog() {}
}
