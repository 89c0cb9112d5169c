// Stand-in for the game's own assembly (global namespace, as there): the vein types, the input
// states that the plug-in's guard patches, and the item data that gives the resources' icons.
using System.Runtime.CompilerServices;
using UnityEngine;

public enum EVeinType { None, Iron, Copper, Silicium, Titanium, Stone, Coal, Oil, Fireice, Diamond, Fractal, Crysrub, Grat, Bamboo, Mag }

public static class VFInput {
    public static bool onGUI;
    public static bool onGUIOperate;
    public static bool inScrollView;

    /// <summary>
    /// The game calls this once a frame. It is never inlined, so a Harmony postfix always runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateGameStates() {
        onGUI = false;
        onGUIOperate = false;
        inScrollView = false;
    }
}

/// <summary>
/// items stays null until the game has loaded its data.
/// </summary>
public static class LDB {
    public static ItemProtoSet items;
}

public sealed class ItemProtoSet {
    public ItemProto[] dataArray;

    public ItemProto Select(int id) {
        foreach (ItemProto item in dataArray) {
            if (item.ID == id) return item;
        }
        return null;
    }
}

public sealed class ItemProto {
    public int ID;
    public Sprite iconSprite;
}
