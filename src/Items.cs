/*
 * Defines the item kinds, qualities and categories, and converts between them and the names used
 * in offer strings and NGUI atlas sprites.
 */
using System;
using UnityEngine;

public class Items
{
    public enum Type
    {
        Joker,
        ColorKiller,
        MoreGreen,
        StartItems,
        SidekickPowerup,
        SidekickRespawn,
        Dodge,
        CriticalDamage,
        Empty
    }

    public enum Quality
    {
        Common,
        Rare,
        Legend
    }

    public enum Category
    {
        Hero,
        Sidekick,
        Grid
    }

    /// <summary>
    /// Parses by exact, case-sensitive enum name. An unknown name is logged and becomes Common
    /// instead of throwing.
    /// </summary>
    public static Quality GetItemQuality(string qualityString)
    {
        try
        {
            return (Quality) Enum.Parse(typeof (Quality), qualityString);
        }
        catch (Exception e)
        {
            Debug.LogError("The itemquality: " + qualityString + " is not known. " + e.Message);
            return Quality.Common;
        }
    }

    /// <summary>
    /// Same rules as GetItemQuality, with Empty as the fallback. ItemsHandler rejects Empty as not
    /// implemented.
    /// </summary>
    public static Type GetItemType(string typeString)
    {
        try
        {
            return (Type) Enum.Parse(typeof (Type), typeString);
        }
        catch (Exception e)
        {
            Debug.LogError("The itemtype: " + typeString + " is not known. " + e.Message);
            return Type.Empty;
        }
    }

    /// <summary>
    /// Looks for the first atlas sprite whose name contains "Type_Quality" and reads the category
    /// from its third underscore part, so "Dodge_Rare_Hero" gives Hero. The result is Grid when
    /// nothing matches, or when the first match does not split into exactly three parts. A third
    /// part that is not a Category name makes Enum.Parse throw.
    /// </summary>
    public static Category GetItemCategory(Items.Type type, Quality quality, UIAtlas nguiAtlas)
    {
        Category result = Category.Grid;

        string spriteToFind = type.ToString() + "_" + quality.ToString();

        foreach (UISpriteData spriteData in nguiAtlas.spriteList)
        {
            if (spriteData.name.Contains(spriteToFind))
            {
                string[] itemSplit = spriteData.name.Split('_');

                if (itemSplit != null && itemSplit.Length == 3)
                {
                    result = (Category) Enum.Parse(typeof (Category), itemSplit[2]);
                }
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first sprite name that contains "Type_Quality" and has exactly three underscore
    /// parts, skipping other matches. Without one, it returns the bare "Type_Quality" string.
    /// </summary>
    public static string GetItemSpriteName(Type type, Quality quality, UIAtlas nguiAtlas)
    {
        string spriteToFind = type.ToString() + "_" + quality.ToString();

        foreach (UISpriteData spriteData in nguiAtlas.spriteList)
        {
            if (spriteData.name.Contains(spriteToFind))
            {
                string[] itemSplit = spriteData.name.Split('_');

                if ((itemSplit != null) && (itemSplit.Length == 3))
                {
                    return spriteData.name;
                }
            }
        }
        return spriteToFind;
    }
}
