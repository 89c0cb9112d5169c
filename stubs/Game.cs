// Stand-in for the game's own assembly (global namespace, as there): the vein types, the input
// states that the plug-in's guard patches, the item data that gives the resources' icons, and the
// local planet's veins and vein groups.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public enum EVeinType { None, Iron, Copper, Silicium, Titanium, Stone, Coal, Oil, Fireice, Diamond, Fractal, Crysrub, Grat, Bamboo, Mag }

public static class VFInput {
    public static bool onGUI;
    public static bool onGUIOperate;
    public static bool inScrollView;

    // The game calls this once a frame. It is never inlined, so a Harmony postfix always runs.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateGameStates() {
        onGUI = false;
        onGUIOperate = false;
        inScrollView = false;
    }
}

// items stays null until the game has loaded its data.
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

public static class GameMain {
    public static PlanetData localPlanet;
}

public sealed class PlanetData {
    public float realRadius;
    public PlanetFactory factory;

    // pos is the direction of the group's centre from the planet's centre.
    public struct VeinGroup {
        public EVeinType type;
        public Vector3 pos;
        public int count;
        public long amount;
    }
}

public struct VeinData {
    // An oil vein's amount times this is its rate per second.
    public const float oilSpeedMultiplier = 4E-05f;

    public int id;
    public EVeinType type;
    public int groupIndex;
    public int amount;
    public Vector3 pos;
    public int productId;
}

// Slot 0 of veinPool is unused; a vein id is its slot, and id 0 marks an empty slot.
public sealed class PlanetFactory {
    public VeinData[] veinPool = new VeinData[1];
    public PlanetData.VeinGroup[] veinGroups = new PlanetData.VeinGroup[0];

    public int AddVeinData(VeinData vein) {
        vein.id = veinPool.Length;
        Array.Resize(ref veinPool, vein.id + 1);
        veinPool[vein.id] = vein;
        return vein.id;
    }

    public void RemoveVeinWithComponents(int id) {
        veinPool[id] = default(VeinData);
    }

    public int AddVeinGroup(EVeinType type, Vector3 pos) {
        int index = veinGroups.Length;
        Array.Resize(ref veinGroups, index + 1);
        veinGroups[index] = new PlanetData.VeinGroup { type = type, pos = pos };
        return index;
    }

    public void RecalculateVeinGroup(int index) {
        ref PlanetData.VeinGroup group = ref veinGroups[index];
        group.count = 0;
        group.amount = 0;
        Vector3 sum = Vector3.zero;
        foreach (VeinData vein in veinPool) {
            if (vein.id == 0 || vein.groupIndex != index) continue;
            group.count++;
            group.amount += vein.amount;
            sum += vein.pos;
        }
        group.pos = sum.normalized;
    }
}
