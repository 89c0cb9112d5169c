/*
 * Maps each supported vein type to a display name and an item id. The window draws All in array
 * order as its resource grid, shows Name on tiles and in the selected-resource label, and uses
 * ItemId to fetch icons, while Get finds the entry for the editor's selected type.
 */
namespace PlanetaryResourceArchitect.Core {
    internal sealed class ResourceDefinition {
        internal readonly EVeinType Type;
        internal readonly string Name;
        internal readonly int ItemId;
        internal ResourceDefinition(EVeinType type, string name, int itemId) {
            Type = type;
            Name = name;
            ItemId = itemId;
        }
    }

    internal static class ResourceCatalog {
        /// <summary>
        /// Linear scan that returns the first entry whose Type matches, or null when the type has
        /// no entry.
        /// </summary>
        internal static ResourceDefinition Get(EVeinType type) {
            for (int i = 0; i < All.Length; i++) {
                if (All[i].Type == type) return All[i];
            }
            return null;
        }

        /// <summary>
        /// Array order is display order: the window places entries two per row, so index 0 is
        /// top-left and index 1 top-right.
        /// </summary>
        internal static readonly ResourceDefinition[] All = {
            new ResourceDefinition(EVeinType.Iron, "Iron", 1001),
            new ResourceDefinition(EVeinType.Copper, "Copper", 1002),
            new ResourceDefinition(EVeinType.Silicium, "Silicon", 1003),
            new ResourceDefinition(EVeinType.Titanium, "Titanium", 1004),
            new ResourceDefinition(EVeinType.Stone, "Stone", 1005),
            new ResourceDefinition(EVeinType.Coal, "Coal", 1006),
            new ResourceDefinition(EVeinType.Oil, "Crude Oil", 1007),
            new ResourceDefinition(EVeinType.Fireice, "Fire Ice", 1011),
            new ResourceDefinition(EVeinType.Diamond, "Kimberlite", 1012),
            new ResourceDefinition(EVeinType.Fractal, "Fractal Silicon", 1013),
            new ResourceDefinition(EVeinType.Crysrub, "Organic Crystal", 1117),
            new ResourceDefinition(EVeinType.Grat, "Grating Crystal", 1014),
            new ResourceDefinition(EVeinType.Bamboo, "Stalagmite Crystal", 1015),
            new ResourceDefinition(EVeinType.Mag, "Unipolar Magnet", 1016)
        };
    }
}
