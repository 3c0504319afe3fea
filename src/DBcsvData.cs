using UnityEngine;

/// <summary>
/// DB用のCSVデータ
/// 先頭の行(0行目)は列タグ、ID nのレコードはn行目(Const.DB_COLUMN_INDEX_TO_ID)
/// 値はタグとIDで引く。
/// </summary>
public class DBcsvData : CSVData
{
	/// <summary>
	/// タグの位置(行内の番号)を返す。ない場合は-1
	/// </summary>
	private int GetTagIndex(string strTag)
	{
		if (m_strList == null || m_iColumnSize == 0) {
			return -1;
		}
		return m_strList[0].IndexOf(strTag);
	}

	/// <summary>
	/// 指定したタグ、IDのデータを返す。
	/// タグ、IDがない場合はnull
	/// </summary>
	public string GetData(string strTag, int id)
	{
		int iRow = GetTagIndex(strTag);
		if (iRow < 0) {
			return null;
		}
		return GetData(id, iRow);
	}

	/// <summary>
	/// 指定したタグ、IDのデータを数値で返す。
	/// タグ、IDがない場合、数値でない場合は-1
	/// </summary>
	public int GetData2Int(string strTag, int id)
	{
		int iRow = GetTagIndex(strTag);
		if (iRow < 0) {
			return -1;
		}
		return GetData2Int(id, iRow);
	}
}
