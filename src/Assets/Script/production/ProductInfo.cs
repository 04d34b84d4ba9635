/*
 * Fills a shared product panel with cost, sprite and description for a given item type. It is
 * reached through SendMessage calls that name SetProductInfo, such as the ones the shop scripts
 * make. Store items take their cost from ProductList.GetPrice. The B_ point-purchase items show
 * fixed cost strings and reuse the sprite and description of their store counterpart. A type
 * without a case leaves the panel as it was.
 */
using UnityEngine;

public class ProductInfo : MonoBehaviour {

	public tk2dTextMesh cost;
	public tk2dSprite item;
	public tk2dTextMesh content;
	
	/// <summary>
	/// The sprite name is the type name, so each store type needs a sprite with exactly that name
	/// in the sprite collection.
	/// </summary>
	private void SetProductInfo(BubbleFishDefinition.eItemType type){
		switch (type) {
		case BubbleFishDefinition.eItemType.OxygenBottleMax:
			// Shows the cached store price, or GetPrice's placeholder text if the inventory has
			// not arrived yet. The panel is not updated here when the inventory arrives later.
			cost.text = ProductList.GetPrice("com.bradavik.BubbleFishes.OxygenBottleMax");
			cost.Commit();
			item.SetSprite(type.ToString());
			content.text = "Oxygen   bottle   maximum   value   increased   to   10   forever   in   this   FB   account.";
			content.Commit();
			break;
		case BubbleFishDefinition.eItemType.OxygenSupplement:
			cost.text = ProductList.GetPrice("com.bradavik.BubbleFishes.OxygenSupplement");
			cost.Commit();
			item.SetSprite(type.ToString());
			content.text = "Oxygen   bottles   recovery   rate   increased   to   4min   forever   in   this   FB   account.";
			content.Commit();
			break;
		case BubbleFishDefinition.eItemType.FishIncremental:
			cost.text = ProductList.GetPrice("com.bradavik.BubbleFishes.FishIncremental");
			cost.Commit();
			item.SetSprite(type.ToString());
			content.text = "Life+1   forever   in   this   FB   account.";
			content.Commit();
			break;
		case BubbleFishDefinition.eItemType.MorayTime:
			cost.text = ProductList.GetPrice("com.bradavik.BubbleFishes.MorayTime");
			cost.Commit();
			item.SetSprite(type.ToString());
			content.text = "When   the   game   starts   you   have   100   seconds   eel   effect";
			content.Commit();
			break;
		case BubbleFishDefinition.eItemType.PlayOff:
			cost.text = ProductList.GetPrice("com.bradavik.BubbleFishes.PlayOff");
			cost.Commit();
			item.SetSprite(type.ToString());
			content.text = "Buff   time   is   extended   30   sec.";
			content.Commit();
			break;
		case BubbleFishDefinition.eItemType.ComboSmash:
			cost.text = ProductList.GetPrice("com.bradavik.BubbleFishes.ComboSmash");
			cost.Commit();
			item.SetSprite(type.ToString());
			content.text = "Combo   score   improved   from   5   to   8.";
			content.Commit();
			break;
		case BubbleFishDefinition.eItemType.FishLife:
			cost.text = ProductList.GetPrice("com.bradavik.BubbleFishes.FishLife");
			cost.Commit();
			item.SetSprite(type.ToString());
			content.text = "+3   life   in   game.";
			content.Commit();
			break;
		case BubbleFishDefinition.eItemType.RandomBuff:
			cost.text = ProductList.GetPrice("com.bradavik.BubbleFishes.RandomBuff");
			cost.Commit();
			item.SetSprite(type.ToString());
			content.text = "The   normal   fish   40%   change   into   a   special   fish.";
			content.Commit();
			break;
		case BubbleFishDefinition.eItemType.SlowSpeed:
			cost.text = ProductList.GetPrice("com.bradavik.BubbleFishes.SlowSpeed");
			cost.Commit();
			item.SetSprite(type.ToString());
			content.text = "reduce   ball   speed   50%   for   120   sec.";
			content.Commit();
			break;
		// B_ types are bought with points, so the cost is a fixed string and the sprite is the one
		// for the matching store type.
		case BubbleFishDefinition.eItemType.B_FishIncremental:
			cost.text = "890";
			cost.Commit();
			item.SetSprite(BubbleFishDefinition.eItemType.FishIncremental.ToString());
			content.text = "Life+1   forever   in   this   FB   account.";
			content.Commit();
			break;
		case BubbleFishDefinition.eItemType.B_OxygenSupplement:
			cost.text = "590";
			cost.Commit();
			item.SetSprite(BubbleFishDefinition.eItemType.OxygenSupplement.ToString());
			content.text = "Oxygen   bottles   recovery   rate   increased   to   4min   forever   in   this   FB   account.";
			content.Commit();
			break;
		case BubbleFishDefinition.eItemType.B_OxygenBottleMax:
			cost.text = "470";
			cost.Commit();
			item.SetSprite(BubbleFishDefinition.eItemType.OxygenBottleMax.ToString());
			content.text = "Oxygen   bottle   maximum   value   increased   to   10   forever   in   this   FB   account.";
			content.Commit();
			break;
		}
	}
}
