/*
 * Keeps one player save under a single PlayerPrefs key. save serializes the Player object graph
 * with BinaryFormatter, Base64-encodes the bytes and stores them as a string, and load reverses
 * those steps through SaveBinder. delete removes the key, and dataEnable reports whether it
 * exists. Every call goes through the lazily created shared instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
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
	/// <summary>
	/// On the first call this creates the instance, and every later call returns that same object.
	/// </summary>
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
		
		// PlayerPrefs stores strings rather than byte arrays, so the serialized bytes are
		// Base64-encoded first; ToArray returns only the bytes actually written.
		string encodedStr = Convert.ToBase64String(inms.ToArray());
		PlayerPrefs.SetString("Player",encodedStr);
	}
	
	//=========================================================================
	//ロード
	//=========================================================================
	public Player load()
	{
		// Returns null when no save exists. A malformed stored string makes FromBase64String throw
		// FormatException, and a type rejected by SaveBinder throws SerializationException.
		if(PlayerPrefs.HasKey("Player")){
			BinaryFormatter f = new BinaryFormatter();
			f.Binder = new SaveBinder();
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

	// Reads back only the game's own classes and the plain values, lists and arrays they hold, so
	// an edited save cannot have the formatter build any other type.
	private class SaveBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// Resolves the assembly-qualified name; if the type cannot be resolved, GetType gives
			// null and the type is rejected.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsSaveType(type)) {
				throw new SerializationException("Not a save type: " + typeName);
			}
			return type;
		}

		private static bool IsSaveType(Type type)
		{
			// The check recurses through element types, so int[][] passes via int[] to int and
			// List<List<Player>> passes. Because the generic check runs first, any generic type
			// other than List<>, including generic types from the game's own assembly, is
			// rejected.
			if (type.IsArray) {
				return IsSaveType(type.GetElementType());
			}
			if (type.IsGenericType) {
				return type.GetGenericTypeDefinition() == typeof(List<>) && IsSaveType(type.GetGenericArguments()[0]);
			}
			return type.Assembly == typeof(Player).Assembly || type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime);
		}
	}
}
