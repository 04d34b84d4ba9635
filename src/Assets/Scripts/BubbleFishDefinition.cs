/*
 * Enumerations shared by the game scripts for bubble sizes, pipes, wormholes, monsters, fish,
 * buffs, items and game states.
 */
using UnityEngine;
 
[System.Serializable]
public class BubbleFishDefinition{
	public enum eBubbleType
	{
		Magnificent = 0,
		Huge = 1,
		Big = 2,
		Medium = 3,
		Small = 4, 
		Tiny = 5
	};
	
	public enum ePipeType
	{
		Bubble = 0,
		Monster = 1
	};
	
	public enum eWormHoleType
	{
		InHole = 0,
		OutHole = 1
	};
	
	public enum eMonsterType
	{
		Magnificent = 0,
		Huge = 1,
		Big = 2,
		Medium = 3,
		Small = 4, 
		Tiny = 5
	};
	
	public enum eWormHoleNumberType
	{
		HoleNumber1 = 0,
		HoleNumber2 = 1,
		HoleNumber3 = 2,
		HoleNumber4 = 3,
		HoleNumber5 = 4,
		HoleNumber6 = 5
	};
	
	public enum eColerWormHoleType
	{
		ColourInHole = 0,
		ColourOutHole = 1
	};
	
	public enum eFishType
	{
		/// <summary>
		/// Bubble.fishType uses these names as prefab names, and TransformFish picks values 1 to 5,
		/// the members also found in eBuffType; renaming or reordering members changes both.
		/// </summary>
		None,Crab,Starfish,Moray,SeaUrchin,Conch,Clownfish,Squid,TropicalFish,Blowfish
	};
	
	public enum eBuffType
	{
		None,Crab,Starfish,Moray,SeaUrchin,Conch
	};
	
	public enum eItemType
	{
		FishLife = 0,RandomBuff = 1,SlowSpeed = 2,MorayTime = 3,PlayOff = 4,ComboSmash = 5,
		OxygenBottleMax = 6, OxygenSupplement = 7, FishIncremental = 8,
		B_FishIncremental = 9, B_OxygenSupplement = 10, B_OxygenBottleMax = 11
	};
	
	public enum eGameState
	{
		None,Start,Win,Lose,BubbleFail,Quit,HideScene
	};
}
