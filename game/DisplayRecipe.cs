/*
 * Fills a crafting-recipe panel: the result icon and count, a 3×3 ingredient grid with counts, the
 * title, and a description chosen for the current UI language. ShowRecipe stores the recipe and
 * then refreshes the description. OnCultureChange repeats only that last step and needs a recipe
 * to be set already.
 */
using UnityEngine;
using System.Threading;

public class DisplayRecipe : MonoBehaviour {
	
	public UISprite resultIcon;
	
	public UISprite[] craftTableIcons;
	
	public UILabel[] craftTableCounts;
	
	public UILabel resultCount;
	
	public UILabel descriptionLabel;
	
	public UILabel titleLabel;
	
	public Recipe recipe;
	
	public void ShowRecipe(Recipe recipe) {
		
		this.recipe = recipe;
		
		resultIcon.atlas = recipe.result.baseItem.iconAtlas;
		resultIcon.spriteName = recipe.result.baseItem.iconName;
		
		titleLabel.text = recipe.name;
		
		// A count is shown only when more than one item is made. A single item shows no number.
		if (recipe.result.count >  1) {
			resultCount.text = recipe.result.count.ToString();
		}
		else {
			resultCount.text = string.Empty;
		}
		
		for (int y=0; y < 3; y++) {
			for (int x=0; x < 3; x++) {
				
				// Cells are stored row-major, so cell (x 2, y 1) is index 5.
				UISprite s = craftTableIcons[y*3+x];
				s.color = Color.white;
				int count = 0;
				InvGameItem item = null;
				// The ingredient array can be smaller than 3×3. With a 2×2 recipe, every cell in
				// row 2 or column 2 counts as empty.
				if (y < recipe.ingredients.GetLength(0) && x < recipe.ingredients.GetLength(1)) {
					item = recipe.ingredients[y,x];
				}
				
				if (item == null) {
					s.enabled = false;
				}
				else {
					s.atlas = item.baseItem.iconAtlas;
					s.spriteName = item.baseItem.iconName;
					s.enabled = true;
					count = item.count;
				}
				
				if (count > 1) {
					craftTableCounts[y*3+x].text = count.ToString();
				}
				else {
					craftTableCounts[y*3+x].text = string.Empty;
				}
			}
		}
		
		OnCultureChange();
		
	}
	
	public void OnCultureChange() {
		
		string l = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
		Debug.Log("Current language is " + l);
		string desc;
		
		// The description is looked up by two-letter language code, such as "de". If there is no
		// entry, the item's default description is used.
		if (recipe.descriptions.TryGetValue(l, out desc)) {
			descriptionLabel.text = desc;
		}
		else {
			descriptionLabel.text = recipe.result.baseItem.description;
		}
	}
	
}
