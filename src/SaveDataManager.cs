using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveDataManager
{
	//シングルトン
	private static SaveDataManager __instance;
	private SaveDataManager(){
	}
	~SaveDataManager(){
	}
	public static SaveDataManager instance {
		get{return getInstance();}
	}
	private static SaveDataManager getInstance(){
		if(__instance!=null){
			return __instance;
		}
		__instance = new SaveDataManager();
		return __instance;
	}
	
	public bool dataEnable()
	{
		return PlayerPrefs.HasKey("Player");
	}
	
	//=========================================================================
	//保存
	//=========================================================================
	public void save(Player player)
	{
		MemoryStream inms = new MemoryStream();
		BinaryFormatter f = new BinaryFormatter();
		f.Serialize(inms, player);
		
		string encodedStr = Convert.ToBase64String(inms.ToArray());
		PlayerPrefs.SetString("Player",encodedStr);
	}
	
	//=========================================================================
	//ロード
	//=========================================================================
	public Player load()
	{
		if(PlayerPrefs.HasKey("Player")){
			BinaryFormatter f = new BinaryFormatter();
			string encodedStr = PlayerPrefs.GetString("Player");
		    MemoryStream ms = new MemoryStream(Convert.FromBase64String(encodedStr));
		    return (Player)f.Deserialize(ms);
		}
		return null;
		
	}
	
	//=========================================================================
	//削除
	//=========================================================================
	public void delete()
	{
		PlayerPrefs.DeleteKey("Player");
	}
}
