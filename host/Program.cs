// The host: does the Unity player's part and no more. It holds the scene table (the components
// each scene's root carries), starts the first scene, runs frames and reads typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class GameHost
{
	// The names of MenuMain's buttons: MenuMain looks their MenuButton up through IReusable.
	static readonly string[] MENU_BUTTONS = { "m_goStatusButton", "m_goQuestButton", "m_goCompoButton", "m_goReportButton", "m_goShopButton" };
	// What each button's UIButtonMessage sends to the root's SceneManager (no script wires them).
	static readonly string[] MENU_HANDLERS = { "ChangeSceneStatus", "ChangeSceneQuest", "ChangeSceneCompo", "ChangeSceneLaboratory", "ChangeSceneShop" };
	// The objects made for the phone services (the store's event listener and the store's manager): no typed command reaches them.
	static readonly string[] SERVICES = { "InfectionGoogleIABEventListener", "GoogleIABManager" };

	public static void RegisterScenes()
	{
		var scenes = HeadlessPlayer.scenes;
		scenes["Loading"] = root => {
			root.AddComponent<LoadingMain>();
			root.AddComponent<SceneManager>();
			new GameObject("InfectionGoogleIABEventListener").AddComponent<InfectionGoogleIABEventListener>();
		};
		scenes["MessageSystem"] = root => {
			root.tag = "SoundManager";
			root.AddComponent<MessageSystem>();
			root.AddComponent<SoundManager>();
		};
		scenes["ItemSelectView"] = root => root.AddComponent<ItemSelectView>();
		scenes["Title"] = MainScene<TitleMain>;
		scenes["Menu"] = root => {
			MainScene<MenuMain>(root);
			for (int i = 0; i < MENU_BUTTONS.Length; i++) {
				GameObject button = Child(root, MENU_BUTTONS[i]);
				button.AddComponent<MenuButton>();
				Button(button, root, MENU_HANDLERS[i]);
			}
		};
		scenes["Quest"] = root => {
			MainScene<QuestMain>(root);
			// The dungeon points sit on the map: QuestPoint and QuestMain read the map's position through their parent.
			for (int i = 1; i <= 7; i++) Child(root, "Map/QuestPoint" + i);
		};
		scenes["Dungeon"] = root => {
			MainScene<DungeonMain>(root);
			root.AddComponent<BattleConductor>();
			root.AddComponent<BattleTextManager>();
			Battlers(root);
			// The spawn points sit in the scene's tree: the actors add up their sprite's four parents' positions.
			foreach (string name in new[] { "EnemyPoint11", "EnemyPoint21", "EnemyPoint22", "EnemyPoint31", "EnemyPoint32", "EnemyPoint33", "CharPoint31", "CharPoint32", "CharPoint33" }) Child(root, name);
		};
		scenes["Result"] = root => {
			MainScene<ResultMain>(root);
			// The treasure table sits in a panel of its own: Start hides the table's parent.
			root.GetComponent<ResultMain>().m_tableItemList = Child(root, "ItemListPanel/m_tableItemList").AddComponent<UITable>();
			// A treasure row is pressed through its ResultItem.
			Child(root, "m_goItemListPrefab").AddComponent<ResultItem>();
		};
		scenes["Compo"] = root => {
			MainScene<CompoMain>(root);
			// CompoMain.m_materials: the four material slots (an Equip takes up to four materials).
			for (int i = 0; i < 4; i++) Child(root, "m_materials[" + i + "]");
			// CompoMain reads the boosts through m_tweenSkillInfo.GetComponent<CompoSkillCheck>(): the
			// skill-check panel carries it, and m_skillCheck is that same component.
			root.GetComponent<CompoMain>().m_skillCheck = Child(root, "m_tweenSkillInfo").AddComponent<CompoSkillCheck>();
			// CompoShow hides its animation sprite's grandparent when the craft is shown: the sprite
			// sits in a panel of the show scene (m_goSceneB), not under the scene's root.
			Child(root, "m_goCompoShow").AddComponent<CompoShow>().m_spriteJin = Child(root, "m_goSceneB/Panel/m_spriteJin").AddComponent<UISprite>();
		};
		scenes["Status"] = root => {
			MainScene<StatusMain>(root);
			// The page arrows' UIButtonMessages send to the root (no script wires them).
			Button(Child(root, "LeftArrow"), root, "OnLeftButton");
			Button(Child(root, "RightArrow"), root, "OnRightButton");
		};
		scenes["Shop"] = MainScene<ShopMain>;
		scenes["Laboratory"] = root => {
			MainScene<LaboratoryMain>(root);
			// LaboData tells its lab by its object's name: the five labs carry those names.
			LaboratoryMain labo = root.GetComponent<LaboratoryMain>();
			(labo.m_goMetalLab, labo.m_goPlantLab, labo.m_goLiquidLab, labo.m_goJewelLab, labo.m_goVirusLab) = (Child(root, "MetalLabo"), Child(root, "PlantLabo"), Child(root, "LiquidLabo"), Child(root, "JewelLabo"), Child(root, "VirusLabo"));
			// The star prefab's coin is a prefab too: it must not run (and destroy itself) in the scene.
			Child(root, "m_prefStar/coin").SetActive(false);
			// The touch point carries the trigger relay, and the centre's UIButtonMessage sends its press.
			Child(root, "m_goTouchPoint").AddComponent<TouchCollision>().m_mainLabo = root.GetComponent<LaboratoryMain>();
			Button(Child(root, "m_goCenter"), root, "OnCenterPress").trigger = UIButtonMessage.Trigger.OnPress;
		};
		scenes["Report"] = MainScene<ReportMain>;
		scenes["DebugEnemyCheck"] = root => root.AddComponent<DebugEnemyCheck>();
		scenes["BattleTalkTest"] = root => {
			root.AddComponent<BattleTalkTest>();
			Battlers(root);
		};
		scenes["TalkEventTest"] = root => root.AddComponent<TalkEventTest>();
	}

	// The battler prefabs: the actors gather their animated sprites with GetComponentsInChildren
	// and tell the body from the shadow by the child's name.
	static void Battlers(GameObject root)
	{
		foreach (string path in new[] { "m_prefCharBattler/Char0_Sprite", "m_prefCharBattler/Char0_Shadow", "m_prefEnemyBattler/Enemy0_Sprite", "m_prefEnemyBattler/Enemy0_Shadow" }) {
			GameObject sprite = Child(root, path);
			sprite.AddComponent<UISprite>();
			sprite.AddComponent<UISpriteAnimation>();
		}
	}

	// A button's UIButtonMessage: it sends that to the root.
	static UIButtonMessage Button(GameObject button, GameObject root, string function)
	{
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = root;
		message.functionName = function;
		return message;
	}

	// The root's child on that path (made where missing).
	static GameObject Child(GameObject root, string path)
	{
		return root.transform.Find(path).gameObject;
	}

	// A main scene's root: its XxxMain beside a SceneManager.
	static void MainScene<T>(GameObject root) where T : Component
	{
		root.AddComponent<T>();
		root.AddComponent<SceneManager>();
	}

	public static void Run(TextReader input, TextWriter output)
	{
		RegisterScenes();
		Application.LoadLevel("Loading");
		string line;
		while ((line = input.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			try {
				if (!Command(words, output)) break;
			} catch (Exception e) {
				output.WriteLine("error: " + e.Message);
			}
			output.Flush();
		}
		Broadcast("OnApplicationQuit", null);
		output.Flush();
	}

	static bool Command(string[] words, TextWriter output)
	{
		switch (words[0]) {
		case "frames":
			int n = int.Parse(words[1]);
			for (int i = 0; i < n; i++) HeadlessPlayer.Frame();
			return true;
		case "send":
			Send(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null, output);
			return true;
		case "pause":
		case "resume":
			// The app goes to the background or comes back; what the phone will show is then listed.
			Broadcast("OnApplicationPause", words[0] == "pause");
			foreach (var note in ELANManager.notifications.Where(n => !n.cancelled)) output.WriteLine("notification in " + note.delaySeconds + " s: " + note.title);
			return true;
		case "touch":
			GameObject touched = Reachable(words[1], output);
			if (touched != null) HeadlessPlayer.Touch(touched);
			return true;
		case "release":
			HeadlessPlayer.Release();
			return true;
		case "screen":
			foreach (var go in HeadlessPlayer.AllObjects.Where(go => go.activeInHierarchy))
				foreach (var label in go.GetComponents<UILabel>())
					if (label.enabled && !string.IsNullOrEmpty(label.text) && Visible(label)) output.WriteLine(PathOf(go.transform) + ": " + label.text.Replace("\n", "\\n"));
			return true;
		case "load":
			Application.LoadLevel(words[1]);
			return true;
		case "set":
			Set(words[1], words[2], string.Join(" ", words.Skip(3)), output);
			return true;
		case "quit":
			return false;
		}
		output.WriteLine("unknown command: " + words[0]);
		return true;
	}

	// What a tap does: the mouse goes down, and the object gets the message as NGUI's
	// UIButtonMessage sends it (with the object itself where the receiver takes an argument).
	static void Send(string name, string method, string arg, TextWriter output)
	{
		GameObject go = Reachable(name, output);
		if (go == null) return;
		HeadlessPlayer.Tap();
		if (arg == null) go.SendMessage(method, go);
		else go.SendMessage(method, int.TryParse(arg, out int i) ? (object)i : arg);
	}

	// The object of that name where a finger can reach it: active, its collider on, not a phone service's.
	static GameObject Reachable(string name, TextWriter output)
	{
		GameObject go = HeadlessPlayer.Find(name);
		string refusal = go == null ? "no object " + name
			: Service(go) ? name + " belongs to a phone service"
			: !go.activeInHierarchy ? name + " is inactive"
			: go.GetComponents<Collider>().Any(c => !c.enabled) ? name + "'s collider is off" : null;
		if (refusal == null) return go;
		output.WriteLine("refused: " + refusal);
		return null;
	}

	static bool Service(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent) if (SERVICES.Contains(t.name)) return true;
		return false;
	}

	// What the Unity player tells every active object (the app quits, pauses or comes back).
	static void Broadcast(string message, object value)
	{
		foreach (var go in HeadlessPlayer.AllObjects.Where(go => go.activeInHierarchy).ToList()) go.SendMessage(message, value);
	}

	// The inspector's part: a public field of a component on that object.
	static void Set(string name, string field, string value, TextWriter output)
	{
		GameObject go = HeadlessPlayer.Find(name);
		if (go != null && Service(go)) { output.WriteLine("refused: " + name + " belongs to a phone service"); return; }
		foreach (var c in go != null ? go.GetComponents<MonoBehaviour>() : new MonoBehaviour[0]) {
			FieldInfo f = c.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance);
			if (f == null) continue;
			f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value) : Convert.ChangeType(value, f.FieldType));
			return;
		}
		output.WriteLine("refused: no field " + field + " on " + name);
	}

	// What a player can read: a label not faded out, nor shrunk to nothing or in a faded panel above it.
	static bool Visible(UILabel label)
	{
		if (label.alpha <= 0f) return false;
		for (Transform t = label.transform; t != null; t = t.parent)
			if (t.localScale.x == 0f || t.localScale.y == 0f || t.gameObject.GetComponents<UIPanel>().Any(p => p.alpha <= 0f)) return false;
		return true;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	public static void Main()
	{
		Run(Console.In, Console.Out);
	}
}
