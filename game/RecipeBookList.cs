/*
 * Lists one button per recipe category. When a button reports a click, it hides this list and
 * opens the recipe book on that category.
 */
using UnityEngine;

public class RecipeBookList : MonoBehaviour
{
    public RecipeManager recipeManager;
    public GameObject template;
    public UIWidget background;
    public RecipeBook recipeBook;
    public GameObject tableObj;
    public float spacing = 1.2f;
    //background padding
    public int padding = 10;

    public void ClearList()
    {
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            Destroy(t.GetChild(i).gameObject);
        }
    }
    public void Start()
    {
        Transform t = transform;
        int i = 0;

        foreach (string category in recipeManager.Categories())
        {            
            GameObject child = Instantiate(template) as GameObject;
            Transform childT = child.transform;

            childT.parent = t;
            // Buttons stack downward from the padding: with padding 10 and spacing 1.2, i = 0 sits
            // at (10.6, -10.6) and i = 1 at (10.6, -11.8).
            childT.localPosition = new Vector3(padding + 0.5f * spacing, -padding - (i + 0.5f) * spacing);
            childT.localRotation = Quaternion.identity;
            childT.localScale = Vector3.one;            
            
            UILabel label = child.GetComponentInChildren<UILabel>();
            label.text = category;
            i++;
        }
    }

    void OnCategory(GameObject button)
    {
        // The label text serves as the category key, so it must match a key of categorized
        // exactly.
        string category = button.GetComponentInChildren<UILabel>().text;
        Debug.Log("Clicked on category" + category);
        // The book is activated before LoadRecipes because coroutines cannot start on an inactive
        // object.
        recipeBook.gameObject.SetActiveRecursively(true);
        recipeBook.LoadRecipes(recipeManager.categorized[category]);
        gameObject.SetActiveRecursively(false);

        tableObj.SendMessage("Reposition");
    }
}
