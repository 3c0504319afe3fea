/*
 * Loads a text asset from Resources, falling back to LoadAssetAtPath, and splits it into lines of
 * fields. Here a "column" indexes a line and a "row" indexes a field, so ColumnSize is the line
 * count and RowSize is the first line's field count. GetData returns null outside those bounds,
 * and the numeric getters return -1 for missing or unparsable cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSVData
{
	//2次元リスト
	protected List<List<string>> m_strList;
	protected int m_iColumnSize;	// 列の数
	protected int m_iRowSize;		// 行の数
	protected bool m_bHoldData;		// データを保有している

	public CSVData()
	{
		m_strList = null;
		m_iRowSize = 0;
		m_iColumnSize = 0;
		m_bHoldData = false;
	}

	public int ColumnSize { get { return m_iColumnSize; } }
	public int RowSize { get { return m_iRowSize; } }

	/// <summary>
	/// CSVファイルを読み込み、行、列を振り分ける。
	/// </summary>
	public void Load(string strFile)
	{
		string strTemp = string.Empty;
				
		//ファイルがあるかチェック
		Object obj = Resources.Load(strFile, typeof(TextAsset));
		if(obj == null){
			//なかったら再検索
			obj = Resources.LoadAssetAtPath(strFile, typeof(TextAsset));
		}
		
		//文字コードを変換して取り出す
		if(obj != null)
		{
			TextAsset csv = (TextAsset)Object.Instantiate (obj);
			strTemp = csv.text;
			m_strList = Parse(strTemp);
		}

		//初期化したら行と列の大きさを保管
		if (m_strList != null) {
			m_bHoldData = true;
			// When no asset is found, m_strList stays null and both sizes stay 0.
			m_iColumnSize = m_strList.Count;
			if (m_iColumnSize > 0) {
				m_iRowSize = m_strList[0].Count;
			}
		}
	}

	/// <summary>
	/// 解析した内容から指定した番号のデータを返す。
	/// </summary>
	/// <returns>指定した番号のデータ</returns>
	public string GetData(int iColumn, int iRow)
	{
		if (m_strList != null &&
		    this.ColumnSize > iColumn &&
		    this.RowSize > iRow && m_strList[iColumn].Count > iRow) {
			return m_strList[iColumn][iRow];
		}
		return null;
	}

	public int GetData2Int(int iColumn, int iRow) {
		// A stored -1 is indistinguishable from a missing or unparsable cell.
		int iData = -1;
		// 数値変換
		string strTmp = GetData(iColumn, iRow);
		if (strTmp != null) {
			try {
				iData = int.Parse(strTmp);
			}
			catch {
			}
		}
		return iData;
	}

	public float GetData2Float(int iColumn, int iRow) {
		float fData = -1f;
		// 数値変換
		string strTmp = GetData(iColumn, iRow);
		if (strTmp != null) {
			try {
				fData = float.Parse(strTmp);
			}
			catch {
			}
		}
		return fData;
	}

	/// <summary>
	/// 文字列を解析し、要素数が一定な2次元リストで返す。
	/// 要素が無い場合、空の文字列にする。
	/// </summary>
	/// <param name="str">解析対象となる文字列</param>
	/// <returns>要素数が一定な2次元リスト</returns>
	public List<List<string>> Parse(string str)
	{
		return Parse(str, ',');
	}
	public List<List<string>> Parse(string str, char cParse)
	{
		List<List<string>> strList = new List<List<string>>();
		//単純に\r\nだとタグ中の改行を読み込まなかったりする！
		//((削除したい)),\nだと((削除したい)),\nのあと誤認識する！
		string strTmp = str;
		// Each CRLF becomes ",\n" so the last field of a line is terminated; a field is only
		// stored when a separator is seen, so "a,b\r\n" yields a and b, but text after a line's
		// last comma with a bare LF is dropped.
		strTmp = strTmp.Replace("\r\n", ",\n");
		//改行ごとに区切る
		string[] strLines = strTmp.Split(new char[]{'\n'});
		foreach(string strLine in strLines) {
			bool bCross = false;
			System.Text.StringBuilder sbField = new System.Text.StringBuilder();
			List<string> strFields = new List<string>();
			Debug.Log (strLine);
			foreach(char c in strLine) {
				if(c=='"') {
					// Quotes toggle bCross so separators inside them are kept, and the quotes are
					// stripped when the field closes: "x,y",z, yields x,y and z.
					bCross = !bCross;
				}
				if(c==cParse && !bCross) {
					// ダブルコーテーションを除去する
					int n = 0;
					while(n < sbField.Length) {
						if(sbField[n]=='"') {
							sbField.Remove(n, 1);
						}
						else {
							n++;
						}
					}
					strFields.Add(sbField.ToString());
					//今の文章は終了したのでクリア
					sbField.Length = 0;
				}
				else {
					sbField.Append(c);
				}
			}
			//１行読み終わったら追加
			strList.Add(strFields);
		}
		return strList;
	}
}
