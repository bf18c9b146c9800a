// The scene table: for each scene the game loads, its root objects and the few values a job needs.
// Everything else on a scene object is blank, as the engine stand-in fills it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public const string Boot = "Boot";

	static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
	{
		{ Boot, BuildBoot },
	};

	// The prefab table: a Resources path, and what a job needs on the blank prefab made for it.
	static readonly Dictionary<string, Action<Component>> prefabs = new Dictionary<string, Action<Component>>();

	static Scenes()
	{
		AddBattle();
		AddScreens();
		AddMap();
		AddDev();
		AddArt();
	}

	static partial void AddBattle();
	static partial void AddScreens();
	static partial void AddMap();
	static partial void AddDev();
	static partial void AddArt();

	public static void BuildPrefab(string path, Component made)
	{
		Action<Component> build;
		if (prefabs.TryGetValue(path, out build)) build(made);
	}

	public static bool Build(string name)
	{
		Action build;
		if (!table.TryGetValue(name, out build)) return false;
		Add<Camera>("Main Camera");
		build();
		return true;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return UnityHost.CreateSceneObject<T>(name, parent);
	}

	static void BuildBoot()
	{
		TELROZOBootstrap boot = Add<TELROZOBootstrap>("Bootstrap");
		boot.loadingText.SetActive(false);
		foreach (Image logo in new[] { boot.company_logo, boot.gaf_logo, boot.pesto_logo }) logo.color = new Color(1, 1, 1, 0);
		boot.panel.color = Color.white;
		Add<BackButtonScanner>("BackButtonScanner");
		Add<GKSNTP>("GKSNTP");
		Add<TELROZOCharacterPool>("CharacterPool");
		AddAudio();
		Add<TELROZOAudioLoader>("AudioLoader");
	}

	// The audio manager with one TELROZOAudio per channel.
	static void AddAudio()
	{
		TELROZOAudioManager audio = Add<TELROZOAudioManager>("AudioManager");
		foreach (eTELROZOAudioChannels channel in Enum.GetValues(typeof(eTELROZOAudioChannels))) audio.gameObject.AddComponent<TELROZOAudio>().channel = channel;
	}
}
