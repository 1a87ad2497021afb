/*
 * Wraps one ColorTypes value together with its name and the block prefab taken from the gameplay
 * VisualDataProvider. Colors are parsed from names, compared for matching and mapped to sprite
 * atlas names.
 */
using UnityEngine;
using System;

public class BlockColor {
    public enum ColorTypes {
        Blue,
        Green,
        Red,
        Purple,
        Yellow,
        None
    }

    public BlockColor(ColorTypes type) {
        // None is logged as an error but the object is still built, using the editor random-block
        // prefab.
        if (type == ColorTypes.None) {
            Debug.Log("<color=red>Error:</color> A blockcolor of NONE is created!");
        }
        Color = type;
        TypeName = type.ToString();
        VisualDataProvider provider = CoreGameplay.Instance.VisualProvider;
        switch (type) {
            case ColorTypes.Blue:
                Prefab = provider.BlockBlue;
                break;
            case ColorTypes.Red:
                Prefab = provider.BlockRed;
                break;
            case ColorTypes.Green:
                Prefab = provider.BlockGreen;
                break;
            case ColorTypes.Yellow:
                Prefab = provider.BlockYellow;
                break;
            case ColorTypes.Purple:
                Prefab = provider.BlockPurple;
                break;
            case ColorTypes.None:
                Prefab = provider.BlockEditorRandom;
                break;
        }
    }

    public ColorTypes Color {
        get;
        private set;
    }

    public GameObject Prefab {
        get;
        private set;
    }

    public string TypeName {
        get;
        private set;
    }

    public static ColorTypes GetTypeFromName(string name) {
        // Parsing ignores case, so "blue" and "BLUE" both give Blue; Enum.Parse also accepts
        // numeric strings. An unknown name is logged and returns None instead of throwing.
        try {
            return (ColorTypes)Enum.Parse(typeof(ColorTypes), name, true);
        }
        catch {
            Debug.Log("<color>Error:</color> The color '" + name + "' isn't a valid name!");
            return ColorTypes.None;
        }
    }

    public bool IsMatchable(BlockColor other) {
        // Only the color is compared, so two None colors also match.
        return this.Color == other.Color;
    }

    public static string GetAtlasName(BlockColor color) {
        switch (color.Color) {
            case ColorTypes.Blue:
                return "Block_Blue";
            case ColorTypes.Green:
                return "Block_Green";
            case ColorTypes.None:
                return "Block_Yellow";
            case ColorTypes.Purple:
                return "Block_Purple";
            case ColorTypes.Red:
                return "Block_Red";
            case ColorTypes.Yellow:
                return "Block_Yellow";
            // Values outside the enum fall back to the blue atlas.
            default:
                return "Block_Blue";
        }
    }
}
