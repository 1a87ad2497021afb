using System;
using UnityEngine;

/// <summary>
/// Defines the enemy types of the level data and the prefab each one is built from.
/// </summary>
public class Enemies
{
    /// <summary>
    /// Member names must match the "Type" names in the level data exactly.
    /// </summary>
    public enum Type
    {
        Male,
        Female,
        Kid,
        Unknown = 10000,
    }

    public static string PathFor(Type type)
    {
        switch (type)
        {
            case Type.Male:
                return "GameMain/Enemies/EnemyMale";
            case Type.Female:
                return "GameMain/Enemies/EnemyFemale";
            case Type.Kid:
                return "GameMain/Enemies/EnemyKid";
            default:
                Debug.LogError("For enemy: " + type + ", no prefab is defined");
                return "GameMain/Enemies/EnemyMale";
        }
    }

    /// <summary>
    /// The prefab carries an EnemyPrefabIdentifier.
    /// </summary>
    public static GameObject GetPrefab(Type type)
    {
        return Resources.Load(PathFor(type)) as GameObject;
    }

    /// <summary>
    /// Unknown names end as Unknown with a warning.
    /// </summary>
    public static Type GetTypeFromString(string type)
    {
        try
        {
            return (Type)Enum.Parse(typeof(Type), type);
        }
        catch (Exception e)
        {
            Debug.LogWarning("The enemytype: " + type + " is not known. " + e.Message);
            return Type.Unknown;
        }
    }
}
