// The start: does the host's part, as Unity and the scene files would, and prints what the player sees.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		Engine.Reset();
		Scenes.Register();
		Application.LoadLevel(Scenes.StageSelect);
		Engine.Step(150);
		// The LevelSelect is reached through the object BuildStageSelect names after the level.
		tk2dUIItem levelButton = GameObject.Find(Scenes.Level).GetComponent<LevelSelect>().button;
		levelButton.Press(new tk2dUITouch());
		levelButton.Release();
		Engine.Step(30);
		Console.WriteLine("Selected: " + LevelController.instance.title.text + ", oxygen " + OxygenController.instance.oxygen.text);
		LevelController.instance.button.Press(new tk2dUITouch());
		LevelController.instance.button.Release();
		Engine.Step(2);
		// The 5 is only the fallback used when no Oxygen key is saved.
		Console.WriteLine("Loaded: " + Application.loadedLevelName + ", oxygen left " + PlayerPrefs.GetInt("Oxygen", 5));

		Life.instance.StartGame();
		GameObject paddle = GameObject.FindGameObjectWithTag("Player");
		int frame = 0;
		// Play stops once the game state leaves Start, or after at most 60 * 300 = 18000 passes.
		for (; frame < 60 * 300 && GameManager.gameState == BubbleFishDefinition.eGameState.Start; frame++)
		{
			// While the paddle holds a Ball among its children, the mouse is pressed for one frame
			// and then released, so that pass takes two frames.
			if (paddle.GetComponentInChildren<Ball>() != null)
			{
				Engine.MouseDown(0, Vector3.zero);
				Engine.Step();
				Engine.MouseUp(0, Vector3.zero);
			}
			Engine.Step();
		}
		Engine.Step(200);

		Console.WriteLine("Frames played: " + frame + ", game state: " + GameManager.gameState);
		Console.WriteLine("Score: " + Score.instance.totalScore + ", lives: " + Life.instance.life);
		// Only non-empty texts under the level root are printed, with line breaks flattened to " |
		// ".
		foreach (tk2dTextMesh text in GameObject.Find("Level Scene").GetComponentsInChildren<tk2dTextMesh>())
		{
			if (text.text != string.Empty)
			{
				Console.WriteLine("Text " + text.name + ": " + text.text.Replace("\n", " | "));
			}
		}
		foreach (GameObject star in GameObject.Find("GameFinishUI").GetComponent<GameFinishUI>().winStars)
		{
			Console.WriteLine(star.name + (star.activeSelf ? ": shown" : ": hidden"));
		}
		Console.WriteLine("Saved PlayerPrefs:");
		Console.Write(File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt")));
		return 0;
	}
}
