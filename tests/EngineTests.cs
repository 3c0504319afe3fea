using System.Collections;
using UnityEngine;
using Xunit;

// In-process tests that touch the engine's static world (HeadlessPlayer, Player.instance,
// PlayerPrefs' folder setting) run here, one at a time and apart from all others.
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

// The engine rules the game's scripts rest on, each checked once.
[Collection("engine")]
public class EngineTests
{
	public EngineTests()
	{
		Time.timeScale = 1f;
		HeadlessPlayer.scenes["EngineTest"] = root => { };
		// A fresh world: a plain load destroys all that is not DontDestroyOnLoad.
		Application.LoadLevel("EngineTest");
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) HeadlessPlayer.Frame();
	}

	class Recorder : MonoBehaviour
	{
		public List<string> calls = new List<string>();
		void Awake() { calls.Add("Awake"); }
		void OnEnable() { calls.Add("OnEnable"); }
		void Start() { calls.Add("Start"); }
		void Update() { calls.Add("Update"); }
		void LateUpdate() { calls.Add("LateUpdate"); }
		void OnDisable() { calls.Add("OnDisable"); }
		void OnDestroy() { calls.Add("OnDestroy"); }
	}

	class Thrower : MonoBehaviour
	{
		void Update() { throw new InvalidOperationException("a script's fault"); }
	}

	[Fact]
	public void LifecycleRunsInUnitysOrderAndAnInactiveParentStopsItsChildren()
	{
		var parent = new GameObject("lifecycle-parent");
		var child = new GameObject("lifecycle-child");
		child.transform.parent = parent.transform;
		child.AddComponent<Thrower>();			// its exception is logged, the frame goes on
		var r = child.AddComponent<Recorder>();
		Assert.Equal(new[] { "Awake", "OnEnable" }, r.calls);
		Frames(2);
		parent.SetActive(false);
		Frames(1);
		parent.SetActive(true);
		Frames(1);
		UnityEngine.Object.Destroy(parent);
		Assert.Equal("LateUpdate", r.calls.Last());
		Frames(1);
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "Update", "LateUpdate",
			"OnDisable", "OnEnable", "Update", "LateUpdate", "Update", "LateUpdate", "OnDisable", "OnDestroy" }, r.calls);
	}

	class SelfDestroyer : MonoBehaviour
	{
		public bool aliveInLateUpdate;
		void Update() { Destroy(gameObject); }
		void LateUpdate() { aliveInLateUpdate = gameObject != null && this != null; }
	}

	[Fact]
	public void DestroyTakesEffectAtTheEndOfTheFrameAndLeavesAFakeNull()
	{
		var go = new GameObject("doomed");
		var child = new GameObject("doomed-child");
		child.transform.parent = go.transform;
		var d = go.AddComponent<SelfDestroyer>();
		Frames(1);
		Assert.True(d.aliveInLateUpdate);
		Assert.True(go == null && child == null && d == null);
		Assert.False(ReferenceEquals(go, null));
		Assert.False(go);
		Assert.Null(HeadlessPlayer.Find("doomed-child"));
	}

	[Fact]
	public void MissingContentIsABlankPlaceholderThatLookUpsFind()
	{
		// A component's null fields: a child named after the field, carrying the component.
		var window = new GameObject("placeholder-window").AddComponent<CommonMessageWindow>();
		Assert.Same(window.transform.Find("m_buttonYes").gameObject, window.m_buttonYes.gameObject);
		Assert.Equal("m_labelMessage", window.m_labelMessage.gameObject.name);
		// Awake hid the window: Find still sees its inactive children.
		Assert.False(window.gameObject.activeSelf);
		Assert.Same(window.m_goWindow, window.transform.Find("m_goWindow").gameObject);

		// A name nothing has: a new object of that name.
		Assert.Equal("NothingHasThisName", GameObject.Find("NothingHasThisName").name);

		// GetComponent adds a missing concrete component once; GetComponents lists only what is there.
		var bare = new GameObject("bare");
		Assert.Empty(bare.GetComponents<UILabel>());
		UILabel label = bare.GetComponent<UILabel>();
		Assert.Same(label, bare.GetComponent<UILabel>());
		Assert.Single(bare.GetComponents<UILabel>());

		// By interface (MenuMain finds its buttons through IReusable) and by name.
		var button = new GameObject("button").AddComponent<MenuButton>();
		Assert.Same(button, button.gameObject.GetComponent(typeof(IReusable)));
		Assert.Same(button, button.gameObject.GetComponent("IReusable"));
		Assert.Null(bare.GetComponent(typeof(IReusable)));
	}

	class Waiter : MonoBehaviour
	{
		public int step;
		IEnumerator Play()
		{
			step = 1;
			yield return null;
			step = 2;
			yield return new WaitForSeconds(0.5f);
			step = 3;
		}
	}

	[Fact]
	public void AMessageToACoroutineRunsItAndWaitForSecondsWaitsThatLong()
	{
		var w = new GameObject("waiter").AddComponent<Waiter>();
		w.gameObject.SendMessage("Play");
		Assert.Equal(1, w.step);
		Frames(1);
		Assert.Equal(2, w.step);
		Frames(28);
		Assert.Equal(2, w.step);
		Frames(4);
		Assert.Equal(3, w.step);
	}

	[Fact]
	public void ScenesLoadFromTheTableAndAsyncLoadsFinishOnTheNextFrame()
	{
		HeadlessPlayer.scenes["EngineTestA"] = root => root.AddComponent<Recorder>();
		var kept = new GameObject("kept");
		UnityEngine.Object.DontDestroyOnLoad(kept);
		var lost = new GameObject("lost");

		Application.LoadLevel("EngineTestA");
		Assert.True(lost == null);
		Assert.False(kept == null);
		Assert.Equal(new[] { "Awake", "OnEnable" }, HeadlessPlayer.Find("EngineTestA").GetComponent<Recorder>().calls);

		AsyncOperation op = Application.LoadLevelAdditiveAsync("EngineTest");
		Assert.True(Application.isLoadingLevel);
		Assert.False(op.isDone);
		Assert.Null(HeadlessPlayer.Find("EngineTest"));
		Frames(1);
		Assert.True(op.isDone);
		Assert.Equal(1f, op.progress);
		Assert.False(Application.isLoadingLevel);
		Assert.NotNull(HeadlessPlayer.Find("EngineTest"));
		Assert.NotNull(HeadlessPlayer.Find("EngineTestA"));

		// An unknown name is an error, and nothing else happens.
		var err = new StringWriter();
		TextWriter stderr = Console.Error;
		Console.SetError(err);
		try { Application.LoadLevel("NoSuchScene"); }
		finally { Console.SetError(stderr); }
		Assert.Contains("NoSuchScene", err.ToString());
		Assert.False(Application.isLoadingLevel);
		Assert.NotNull(HeadlessPlayer.Find("EngineTestA"));
		UnityEngine.Object.Destroy(kept);
		Frames(1);
	}
}
