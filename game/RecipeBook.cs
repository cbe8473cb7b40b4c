/*
 * Shows a list of recipes by making one child from template for each recipe and handing it the
 * recipe through a ShowRecipe message. It then asks a component on the same object to reposition
 * the children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecipeBook : MonoBehaviour
{
    public RecipeManager manager;
    public GameObject template;

    public void ClearList()
    {
        Transform t = transform;
        // Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
        // runs.
        for (int i = 0; i < t.childCount; ++i)
        {
            Destroy(t.GetChild(i).gameObject);
        }
    }
    private IEnumerator Reorganize()
    {
        // Waiting a frame lets the children destroyed by ClearList disappear before Reposition
        // lays out the list.
        yield return null;
        SendMessage("Reposition");
    }
    public void LoadRecipes(List<Recipe> recipes)
    {
        ClearList();

        Debug.Log("Loading recipes");

        foreach (Recipe recipe in recipes)
        {
            Debug.Log("Displaying recipe " + recipe.name);
            GameObject obj = (GameObject)Instantiate(template);
            obj.transform.parent = this.transform;
            obj.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
            obj.SendMessage("ShowRecipe", recipe);
        }

        StartCoroutine(Reorganize());
    }
    void Start()
    {
        Debug.Log("Instantiating Recipe book");
    }

    void OnEnable()
    {
        SendMessage("Reposition");
    }
}
