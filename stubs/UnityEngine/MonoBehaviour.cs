// Stand-in for UnityEngine.MonoBehaviour: the base of scripts; event functions are found by name, coroutines run on the loop.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Console.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			World.coroutines.Add(c);
			c.Resume();
			return c;
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
