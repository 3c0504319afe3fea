using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// CSVファイルを解析して配列で保持するクラス
/// 「CSV形式を覚えたらデータベースの解析は
///   このクラスで行えるようになります。」
/// </summary>
public class CSVManager
{
	/// <summary>
	/// Keyed by file path; each path is read once and kept for the manager's lifetime.
	/// </summary>
	private Dictionary<string, CSVData> m_data;	//データだよ
	private int m_iDataCount;					//データがどのくらいあるのか

	private CSVManager()
	{
		m_data = new Dictionary<string,CSVData>();
	}

	private static CSVManager __instance = null;

	public static CSVManager instance {
		get {
			var result =  __instance;
			if (result == null) {
				result = new CSVManager();
				__instance = result;
			}
			return result;
		}
	}

	/// <summary>
	/// 現在保有しているデータ数
	/// </summary>
	public int DataCount { get { return m_iDataCount; } }

	/// <summary>
	/// CSVファイルの読み込み
	/// 読み込めたら、解析を行い、グローバル変数に配列を保管する
	/// CSVファイルの列はcsvFormatにより形式化されている（文字列を扱う際にはダブルクォートを使う。タグ使用可能）
	/// ファイルの全ての行は末尾にカンマを入れておかないとだめ
	/// 注意：配布する際にはExcel文書をSaveしたcsvファイルではなく、
	/// メモ帳などの別のテキストエディタで書いた物を入れること
	///（Excelは見えない部分に変なコードを埋め込んだりする）
	/// </summary>
	/// <param name="strFile">ファイル名(Resourcesフォルダの位置から相対パス）</param>
	/// <returns>成功したか</returns>
	public bool LoadCSVData(string strFile)
	{
		// A path already present is not reloaded, even when its first load found no file; both
		// loaders return true either way.
		if (!m_data.ContainsKey (strFile)) {
			CSVData cd = new CSVData();
			//データを読み込む。
			cd.Load(strFile);
			m_data.Add( strFile, cd);
			m_iDataCount ++;
			Debug.Log ("LoadCSVData:"+strFile);
		}
		return true;
	}

	/// <summary>
	/// DBデータからcsvの値を引く用
	/// </summary>
	/// <param name="strFile">ファイル名(Resourcesフォルダの位置から相対パス）</param>
	/// <returns>成功したか</returns> 
	public bool LoadDBData(string strFile)
	{
		if(!m_data.ContainsKey(strFile)) {
			DBcsvData dbcsv = new DBcsvData();
			dbcsv.Load(strFile);
			// Shares the table with LoadCSVData: a path first loaded as plain CSVData stays plain,
			// and GetDBcsvData returns null for it.
			m_data.Add( strFile, dbcsv);
			m_iDataCount ++;
			Debug.Log ("LoadDBData:"+strFile);
		}
		return true;
	}

	/// <summary>
	/// 指定したファイルの内容を返す
	/// 指定したファイルがない場合、nullを返す
	/// </summary>
	/// <param name="strFile">ファイル名</param>
	/// <returns>データ or null</returns>
	public CSVData GetCSVData(string strFile)
	{
		if(!m_data.ContainsKey(strFile)){
			return null;
		}
		return m_data[strFile];
	}

	/// <summary>
	/// 指定したファイルの内容を返す
	/// 指定したファイルがない場合、nullを返す
	/// </summary>
	/// <param name="strFile">ファイル名</param>
	/// <returns>データ or null</returns>
	public DBcsvData GetDBcsvData(string strFile)
	{
		if(!m_data.ContainsKey(strFile)) {
			return null;
		}
		if( !(m_data[strFile] is DBcsvData ) ) {
			return null;
		}
		return (DBcsvData)m_data[strFile];
	}
}
