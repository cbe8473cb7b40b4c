/*
 * Loads recipes from XML, taken either from built-in text assets or from .xml files in a folder.
 * It indexes them three ways: a flat list, lists by category, and a matcher that finds a recipe
 * from a crafting grid. Each text is deserialized into RecipeXml and converted to a Recipe whose
 * grid keeps the rows as written, padded with empty cells up to the longest row. Start loads only
 * the built-in set; AddUserRecipes must be called separately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class RecipeManager : MonoBehaviour
{
    public TextAsset[] recipes;
    public List<Recipe> recipeList = new List<Recipe>();
    public Dictionary<string, List<Recipe>> categorized = new Dictionary<string, List<Recipe>>();
    RecipeMatcher matcher = new RecipeMatcher();
    public ICollection<string> Categories()
    {
        // Returns the live key collection, so it reflects categories added later.
        return categorized.Keys;
    }
    private InvGameItem ToGameItem(RecipeXml.Item xmlItem)
    {
        // An item with no name stands for an empty cell.
        if (xmlItem.name == string.Empty || xmlItem.name == null)
            return null;

        // The name is looked up to get an item id. Data is cast to byte, so values above 255 wrap,
        // with 300 becoming 44.
        return new InvGameItem(InvDatabase.FindItemID(InvDatabase.FindByName(xmlItem.name)))
        {
            count = xmlItem.count,
            data = (byte) xmlItem.data
        };
    }

    private InvGameItem[,] ToGameItems(RecipeXml.Row[] rows)
    {
        // A recipe without rows throws here, and the callers catch and log it.
        int maxRowLength = rows.Select(row => row.items.Length).Max();

        InvGameItem[,] items = new InvGameItem[rows.Length, maxRowLength];
        for (int i = 0; i < rows.Length; ++i)
            for (int j = 0; j < maxRowLength; ++j)
                items[i, j] = j < rows[i].items.Length ? ToGameItem(rows[i].items[j]) : null;

        return items;
    }

    private Recipe parse(string text)
    {
        return parse(new StringReader(text));
    }

    private Dictionary<string, string> GetDescriptions(RecipeXml recipeXml)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();

        if (recipeXml.descriptions == null)
            return dic;

        foreach (RecipeXml.Description description in recipeXml.descriptions)
        {
            // A second description in the same language throws and fails the whole recipe.
            dic.Add(description.language, description.text);
        }

        return dic;
    }

    private Recipe parse(TextReader text)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(RecipeXml));
        RecipeXml recipeDoc;
        // With no resolver, external resources referenced by the document are not fetched.
        using (XmlReader reader = XmlReader.Create(text, new XmlReaderSettings { XmlResolver = null }))
        {
            recipeDoc = (RecipeXml)serializer.Deserialize(reader);
        }

        Recipe newRecipe = new Recipe()
        {
            name = recipeDoc.name,
            category = recipeDoc.category,
            mana = recipeDoc.mana,
            ingredients = ToGameItems(recipeDoc.rows),
            descriptions = GetDescriptions(recipeDoc),
            result = ToGameItem(recipeDoc.result)
        };

        return newRecipe;
    }

    private void AddRecipe(Recipe recipe)
    {
        this.recipeList.Add(recipe);
        this.matcher.Add(recipe);

        List<Recipe> subList;

        // Only an empty category attribute reaches this line, because RecipeXml gives a missing
        // category the value Custom.
        if (recipe.category == null || string.Empty == recipe.category)
            recipe.category = "Other";

        if(categorized.TryGetValue(recipe.category, out subList))
            subList.Add(recipe);
        else
        {
            subList = new List<Recipe>();
            subList.Add(recipe);
            categorized.Add(recipe.category, subList);
        }
    }

    public void AddBuiltinRecipes()
    {
        foreach(TextAsset recipeText in recipes)
        {
            // Each asset is parsed on its own, so one bad recipe is logged and skipped without
            // stopping the rest.
            try
            {
                Recipe recipe = parse(recipeText.text);
                AddRecipe(recipe);
            }
            catch(Exception e)
            {
                Debug.LogError("Unable to built in recipe from " + recipeText.name);
                Debug.LogError(e, this);
            }
        }
    }

    public void AddUserRecipes(string folder)
    {
        Debug.Log("Loading recipes from folder " + folder);

        // A missing folder is skipped without any message beyond the log line above.
        if (!Directory.Exists(folder))
            return;

        foreach(string recipe in Directory.GetFiles(folder, "*.xml"))
        {
            try
            {
                using (StreamReader sr = new StreamReader(recipe))
                {
                    Recipe recip = parse(sr);
                    AddRecipe(recip);
                }                
            }
            catch(Exception e)
            {
                Debug.LogError("Unable to load user recipe from file " + recipe);
                Debug.LogError(e, this);
            }
        }
    }
    public void Start ()
    {
        AddBuiltinRecipes();
    }

    public Recipe search(Recipe recipe)
    {
        return matcher.search(recipe);
    }	
}
