/*
 * Finds the stored recipe whose grid matches a query by shape and items, then returns it only if
 * the query holds enough of each ingredient.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RecipeMatcher
{
    public Dictionary<Recipe, Recipe> recipes = new Dictionary<Recipe, Recipe>();

    public Recipe search(Recipe recipe)
    {
        Recipe recip;
        if(recipes.TryGetValue(recipe, out recip))
            if(recip.HasEnough(recipe))
                return recip;

        return null;
    }

    public void Add(Recipe recipe)
    {
        recipes.Add(recipe, recipe);
    }
}
