using UnityEngine;
using System;

/// <summary>
/// Serializable but has no fields, so it holds no state.
/// </summary>
[Serializable]
public class ReportInv {

	/// <summary>
	/// 생성자
	/// </summary>
	public ReportInv(){}
}
