// Test helper: resets the stand-in world and the game's statics, loads the example's scenes, steps frames, serves data files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// The current local server; Serve replaces it and Reset stops it.
	/// </summary>
	public static GameServer.Server server;

	public static void Reset()
	{
		if (server != null)
		{
			server.Stop();
			server = null;
		}
		// Replaces the proxy left by an earlier Serve, so requests before the next Serve cannot
		// reach an old test server.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
		Engine.Reset();
		// These game statics are not part of the engine reset, so each is set back here.
		GameManager.gameState = BubbleFishDefinition.eGameState.None;
		FBController.fbID = null;
		FriendsLevel.isDone = false;
		FriendsLevel.list = null;
		FBPicture.pictureList.Clear();
		StageSelect.stage = 0;
		SlidingGestures.genericEventHandler = null;
		ProductList.productList.Clear();
		ProductList.purchasedList.Clear();
		Scenes.Register();
	}

	public static void Load(string scene)
	{
		Reset();
		Application.LoadLevel(scene);
		Engine.Step();
	}

	public static void Serve(params string[] nameAndBody)
	{
		// The folder is wiped first so answer files from earlier tests cannot leak in; each file
		// is named by its first string and holds the second as its body.
		string folder = Path.Combine(Path.GetTempPath(), "BubbleFishesServer");
		if (Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
		Directory.CreateDirectory(folder);
		for (int i = 0; i < nameAndBody.Length; i += 2)
		{
			File.WriteAllText(Path.Combine(folder, nameAndBody[i]), nameAndBody[i + 1]);
		}
		server = new GameServer.Server();
		// Port 0 lets the server take a free port, read back from server.port for the proxy.
		server.Start(folder, 0);
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.port);
	}

	public static string Sent(string path)
	{
		foreach (string line in server.Lines())
		{
			if (line.Contains(path))
			{
				return line;
			}
		}
		return null;
	}

	/// <summary>
	/// Checks before each frame and once more at the end, so it returns true as soon as done holds;
	/// the 2 ms sleep gives background requests time between frames.
	/// </summary>
	public static bool Until(Func<bool> done, int frames = 600)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			Engine.Step();
			Thread.Sleep(2);
		}
		return done();
	}

	public static void Click(tk2dUIItem item)
	{
		item.Press(new tk2dUITouch());
		item.Release();
	}

	public static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}
}
