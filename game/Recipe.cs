/*
 * Holds a crafting recipe as a grid of ingredient items plus a result. The grid constructor trims
 * an input grid to the rectangle around its filled cells. Equals and GetHashCode compare only the
 * grid shape and each cell's item id and data, so a recipe can key a dictionary regardless of
 * counts. HasEnough compares the counts and Consume subtracts them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class Recipe
{
    /// <summary>
    /// Indexed as [row, column]; a null cell is empty.
    /// </summary>
    public InvGameItem[,] ingredients;
    public float mana;
    public InvGameItem result;
    public Dictionary<string, string> descriptions;
    public string category;
    public string name;

    /// <summary>
    /// Used with object initializers, which set ingredients directly without trimming.
    /// </summary>
    public Recipe()
    {
        
    }

    public Recipe(InvGameItem[,] ingredients)
    {
        //copy the smallest grid fit
        int minRow = ingredients.GetLength(0), 
            minCol = ingredients.GetLength(1);
        // Minimums start at the grid size and maximums at 0, so the first filled cell sets all
        // four. Filled cells at (1,1) and (2,1) of a 3x3 grid give rows 1 to 2 and column 1, which
        // makes a 2x1 copy.
        int maxRow = 0, maxCol = 0;        

        for (int i = 0; i < ingredients.GetLength(0); ++i)
            for (int j = 0; j < ingredients.GetLength(1); ++j)
                if (ingredients[i, j] != null)
                {
                    minRow = minRow < i ? minRow : i;
                    minCol = minCol < j ? minCol : j;
                    maxRow = maxRow > i ? maxRow : i;
                    maxCol = maxCol > j ? maxCol : j;
                }

        int rows = maxRow - minRow + 1;
        int cols = maxCol - minCol + 1;
        // With no filled cell in a 3x3 input, rows = 0 - 3 + 1 = -2, which is clamped to 0, so the
        // result is an empty grid and the copy loop does not run.
        rows = rows < 0 ? 0 : rows;
        cols = cols < 0 ? 0 : cols;

        this.ingredients = new InvGameItem[rows, cols];

        for (int i = minRow; i <= maxRow; ++i)
            for (int j = minCol; j <= maxCol; ++j)
                this.ingredients[i - minRow, j - minCol] = ingredients[i, j];
    }

    /// <summary>
    /// Subtracts each filled cell's count from the same cell of source. This recipe's size sets
    /// which cells are visited, counts are not clamped, and an item whose count reaches zero stays
    /// in place. A need of 2 against a stock of 5 leaves 3.
    /// </summary>
    public void Consume(Recipe source)
    {
        for (int i = 0; i < ingredients.GetLength(0); ++i)
            for (int j = 0; j < ingredients.GetLength(1); ++j)
            {
                InvGameItem srcItem = source.ingredients[i, j];
                InvGameItem item = ingredients[i, j];

                if (item != null)
                {
                    srcItem.count -= item.count;
                }
            }
    }

    public override int GetHashCode()
    {
        // Mixes the id and data of each filled cell and multiplies by 127 for every cell, empty or
        // not, so position matters. Counts are left out, in line with Equals, and overflow wraps.
        int h = 0;
        foreach (InvGameItem item in ingredients)
        {
            if (item != null)
            {
                h ^= item.baseItemID + item.data * 31;
            }
            h *= 127;
        }
        return h;
    }

    /// <summary>
    /// Both grids must have the same cells filled, and each of other's counts must be at least this
    /// recipe's; cells are visited by this grid's size.
    /// </summary>
    public bool HasEnough(Recipe other)
    {
        for (int i = 0; i < ingredients.GetLength(0); ++i)
            for (int j = 0; j < ingredients.GetLength(1); ++j)
            {
                InvGameItem otherItem = other.ingredients[i, j];
                InvGameItem item = ingredients[i, j];

                if (otherItem == null && item != null)
                    return false;

                if (otherItem != null && item == null)
                    return false;

                if (otherItem != null && item != null && otherItem.count < item.count)
                    return false;
            }

        return true;
    }
    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        Recipe other = obj as Recipe;
        if (other == null)
            return false;

        // Different dimensions fail before any cell is compared.
        if (other.ingredients.GetLength(0) != this.ingredients.GetLength(0))
            return false;

        if (other.ingredients.GetLength(1) != this.ingredients.GetLength(1))
            return false;

        for (int i = 0; i < other.ingredients.GetLength(0); ++i)
            for( int j = 0; j < other.ingredients.GetLength(1); ++j)
            {
                InvGameItem otherItem = other.ingredients[i, j];
                InvGameItem item = this.ingredients[i, j];

                if (otherItem == null && item != null)
                    return false;

                if (otherItem != null && item == null)
                    return false;

                if (otherItem != null && item != null)
                {
                    if ((otherItem.baseItemID != item.baseItemID) || (otherItem.data != item.data))
                        return false;                
                }
            }

        return true;        
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("[Recipe]");

        for (int i = 0; i < ingredients.GetLength(0); ++i)
        {
            for (int j = 0; j < ingredients.GetLength(1); ++j)
            {
                InvGameItem item = ingredients[i, j];
                if (item == null)
                {
                    sb.Append("null ");
                }
                else
                {
                    sb.AppendFormat("{0}({1}) ", item.name, item.count);
                }
            }
            sb.AppendLine(string.Empty);
        }

        return sb.ToString();
    }


}
