/*
 * Edits the local planet's resource veins from mouse clicks: the window sets the tool, the
 * resource and the numbers through the properties, and Tick turns a left press on the terrain into
 * an add, move, split, merge or remove. Two-click tools keep their first vein in pickedVein and
 * act on the next click, while ActivateTool and ClearSelection drop it. Each edit ends by
 * recalculating every vein group it touched, so group counts, amounts and centres follow the pool.
 * Status carries the message for the last click or tool change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlanetaryResourceArchitect.Core {
    // Holds the state that the window binds and runs the active tool on the local planet.
    internal sealed class VeinEditor {
        // Only terrain is hit, so units, buildings and the blocker's canvas don't catch the click.
        private const int TerrainLayerMask = 1 << 8;
        /// <summary>
        /// Length of the ray from the camera, so terrain farther away than this counts as a miss.
        /// </summary>
        private const float RaycastDistance = 800f;
        // How far from a vein, in metres, a click still picks it.
        private const float PickRadius = 3f;
        // A new vein joins the nearest group of its type whose centre is this close, in metres.
        private const float JoinRadius = 10f;

        // What the status bar says when a tool turns on, indexed by EditorTool.
        private static readonly string[] ToolHints = {
            "Ready.",
            "Click the planet to add a vein of the selected resource.",
            "Click a vein, then click where it should go.",
            "Click a vein of a group, then click where the group should go.",
            "Click where every vein of the selected resource should go.",
            "Click a vein to split its group.",
            "Click a vein of the group to merge, then a vein of the group it joins.",
            "Click a vein to remove it."
        };

        // The vein that a two-click tool picked first, or 0.
        private int pickedVein;

        /// <summary>
        /// Changed only through ActivateTool, which also resets pickedVein and Status.
        /// </summary>
        internal EditorTool Tool { get; private set; }
        /// <summary>
        /// None means no resource is chosen, and Add and MoveResourceType refuse to act until one
        /// is.
        /// </summary>
        internal EVeinType SelectedType { get; private set; }
        /// <summary>
        /// Amount given to each non-oil vein that Add creates; oil veins take theirs from
        /// OilRatePerSecond instead.
        /// </summary>
        internal int VeinAmount { get; set; } = 1000000;
        internal float OilRatePerSecond { get; set; } = 1f;
        /// <summary>
        /// Number of parts Split aims for; it is capped at the group's vein count and needs at
        /// least 2 to act.
        /// </summary>
        internal int SplitCount { get; set; } = 2;
        internal string Status { get; private set; } = ToolHints[0];

        /// <summary>
        /// Choosing the selected type again deselects it: Iron then Iron gives None, while Iron
        /// then Copper gives Copper.
        /// </summary>
        internal void ToggleResource(EVeinType type) {
            SelectedType = SelectedType == type ? EVeinType.None : type;
        }

        internal void ClearSelection() {
            SelectedType = EVeinType.None;
            pickedVein = 0;
        }

        /// <summary>
        /// Any switch, even to the current tool, forgets a half-done pick. ToolHints needs one
        /// entry per EditorTool member, in declaration order, for the cast index to land on the
        /// right hint.
        /// </summary>
        internal void ActivateTool(EditorTool tool) {
            Tool = tool;
            pickedVein = 0;
            Status = ToolHints[(int)tool];
        }

        /// <summary>
        /// Goes through ActivateTool so the pick and the hint reset; the resource selection is
        /// dropped only when asked.
        /// </summary>
        internal void DisableTool(bool clearSelection) {
            ActivateTool(EditorTool.None);
            if (clearSelection) ClearSelection();
        }

        // Runs the active tool when the left button goes down over the planet, not the window.
        internal void Tick(bool mouseOverWindow) {
            // Acts only on the frame the left button goes down, and never while the cursor is over
            // the window, so clicks on the window's controls edit nothing.
            if (Tool == EditorTool.None || mouseOverWindow || !UnityEngine.Input.GetMouseButtonDown(0)) return;
            PlanetData planet = GameMain.localPlanet;
            // Without a local planet or its factory there is no vein pool to edit.
            if (planet == null || planet.factory == null) {
                Status = "There is no local planet.";
                return;
            }
            // The ray runs from the main camera through the cursor and may only hit the terrain
            // layer within RaycastDistance.
            Ray ray = Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
            if (!Physics.Raycast(ray, out RaycastHit hit, RaycastDistance, TerrainLayerMask)) {
                Status = "Click on the planet.";
                return;
            }

            // Only these two tools depend on the selected resource; the others act on whichever
            // vein is clicked.
            if ((Tool == EditorTool.Add || Tool == EditorTool.MoveResourceType) && SelectedType == EVeinType.None) {
                Status = "Select a resource first.";
                return;
            }

            PlanetFactory factory = planet.factory;
            // Vein ids index this pool and an id of 0 marks no vein, so pickedVein and FindVein
            // use 0 for none and the loops start at 1.
            VeinData[] pool = factory.veinPool;
            if (Tool == EditorTool.Add) {
                Add(planet, hit.point);
                return;
            }
            if (Tool == EditorTool.MoveResourceType) {
                EVeinType type = SelectedType;
                Status = "Moved " + Count(MoveVeins(planet, hit.point, vein => vein.type == type), type);
                return;
            }
            // The second-click branches come before FindVein, so the destination can be bare
            // ground. The vein goes to the exact hit point, and its group is recalculated.
            if (pickedVein != 0 && Tool == EditorTool.MoveSingle) {
                pool[pickedVein].pos = hit.point;
                factory.RecalculateVeinGroup(pool[pickedVein].groupIndex);
                Status = "Moved " + Count(1, pool[pickedVein].type);
                pickedVein = 0;
                return;
            }
            if (pickedVein != 0 && Tool == EditorTool.MoveGroup) {
                // The group is read before the move so the filter keeps matching it. The veins
                // stay in this same group, because it belongs to the first chosen vein.
                int group = pool[pickedVein].groupIndex;
                Status = "Moved " + Count(MoveVeins(planet, hit.point, vein => vein.groupIndex == group), pool[pickedVein].type);
                pickedVein = 0;
                return;
            }

            // Every later branch needs a vein under the cursor.
            int veinId = FindVein(pool, hit.point);
            if (veinId == 0) {
                Status = "There is no vein there.";
                return;
            }
            if (Tool == EditorTool.Remove) {
                // The vein is copied first so that its group and type are still known after the
                // removal, for the recalculation and the message.
                VeinData removed = pool[veinId];
                factory.RemoveVeinWithComponents(veinId);
                factory.RecalculateVeinGroup(removed.groupIndex);
                Status = "Removed " + Count(1, removed.type);
            } else if (Tool == EditorTool.SplitGroup) {
                Split(factory, veinId);
            } else if (pickedVein != 0) {
                Merge(factory, veinId);
            } else {
                // First click of a two-click tool: the vein is remembered, and the message names
                // the next step.
                pickedVein = veinId;
                Status = "Picked " + Count(1, pool[veinId].type) + "; now click " + (Tool == EditorTool.MergeGroups ? "a vein of the group it joins." : "where it should go.");
            }
        }

        /// <summary>
        /// Joins the nearest non-empty group of the selected type whose centre lies within
        /// JoinRadius of the click; otherwise it opens a new group centred on the click's
        /// direction. Group positions are directions, so they are scaled by the planet's radius
        /// before measuring. With radius 200, a group at (0, 0, -1) sits at (0, 0, -200), and a
        /// click at (3, 0, -199.98) is about 3 m away and joins it.
        /// </summary>
        private void Add(PlanetData planet, Vector3 point) {
            ResourceDefinition resource = ResourceCatalog.Get(SelectedType);
            PlanetFactory factory = planet.factory;
            int group = -1;
            float nearest = JoinRadius;
            for (int i = 0; i < factory.veinGroups.Length; i++) {
                PlanetData.VeinGroup candidate = factory.veinGroups[i];
                float distance = Vector3.Distance(candidate.pos * planet.realRadius, point);
                // Groups with a count of 0 are skipped so an emptied group is not refilled;
                // because of <=, an equally near later group wins.
                if (candidate.type == resource.Type && candidate.count > 0 && distance <= nearest) {
                    group = i;
                    nearest = distance;
                }
            }
            if (group < 0) group = factory.AddVeinGroup(resource.Type, point.normalized);

            // An oil vein's amount is the chosen rate divided by VeinData.oilSpeedMultiplier and
            // rounded, so amount times the multiplier gives back the rate. With a multiplier of
            // 0.0001, 1.5 per second would give 15000.
            int amount = resource.Type == EVeinType.Oil ? Mathf.RoundToInt(OilRatePerSecond / VeinData.oilSpeedMultiplier) : VeinAmount;
            // The vein sits at the hit point on the terrain; its id is not set here.
            factory.AddVeinData(new VeinData {
                type = resource.Type,
                groupIndex = group,
                amount = amount,
                pos = point,
                productId = resource.ItemId
            });
            // Recalculated after the add so that the group's count, amount and centre include the
            // new vein.
            factory.RecalculateVeinGroup(group);
            Status = "Added " + resource.Name + " vein (" + amount + ")";
        }

        // Each chosen vein moves by the offset from its own group's centre to the point, keeping
        // its distance from the planet's centre, and all of them join the first one's group.
        private static int MoveVeins(PlanetData planet, Vector3 point, Func<VeinData, bool> chosen) {
            PlanetFactory factory = planet.factory;
            HashSet<int> groups = new HashSet<int>();
            // The first chosen vein in pool order gives the group that all chosen veins end up in.
            int target = -1;
            int moved = 0;
            for (int i = 1; i < factory.veinPool.Length; i++) {
                ref VeinData vein = ref factory.veinPool[i];
                if (vein.id == 0 || !chosen(vein)) continue;
                if (target < 0) target = vein.groupIndex;
                // Every old group is collected, the target included, so each one is recalculated
                // after the loop, including any left with no veins.
                groups.Add(vein.groupIndex);
                // Group centres are recalculated only after the loop, so every vein of a group
                // reads the same old centre and the group keeps its shape, even after earlier
                // veins have been moved into the target.
                Vector3 offset = point - factory.veinGroups[vein.groupIndex].pos * planet.realRadius;
                // Re-normalising and scaling by the old length keeps the vein at its old distance
                // from the planet's centre: a vein 199 m out stays 199 m out wherever the offset
                // takes it.
                vein.pos = (vein.pos + offset).normalized * vein.pos.magnitude;
                vein.groupIndex = target;
                moved++;
            }
            foreach (int group in groups) {
                factory.RecalculateVeinGroup(group);
            }
            return moved;
        }

        // The group's veins, in pool order, go into SplitCount consecutive parts as even as
        // possible; the first part keeps the group.
        private void Split(PlanetFactory factory, int veinId) {
            VeinData[] pool = factory.veinPool;
            int group = pool[veinId].groupIndex;
            List<int> veins = new List<int>();
            for (int i = 1; i < pool.Length; i++) {
                if (pool[i].id != 0 && pool[i].groupIndex == group) veins.Add(i);
            }
            // Capped at the vein count so no part is left empty. A one-vein group, or a SplitCount
            // below 2, gives fewer than 2 parts.
            int parts = Mathf.Min(SplitCount, veins.Count);
            if (parts < 2) {
                Status = "There is nothing to split.";
                return;
            }
            int[] groups = new int[parts];
            groups[0] = group;
            for (int i = 0; i < veins.Count; i++) {
                ref VeinData vein = ref pool[veins[i]];
                // Integer division spreads the veins evenly in order. For example, 5 veins into 2
                // parts give parts 0, 0, 0, 1, 1 for i = 0 to 4, so the first part gets 3.
                int part = i * parts / veins.Count;
                // A part's new group is opened at its first vein and centred on that vein's
                // direction; part 0 already holds the old group.
                if (part > 0 && groups[part] == 0) groups[part] = factory.AddVeinGroup(vein.type, vein.pos.normalized);
                vein.groupIndex = groups[part];
            }
            // Each part's group, old and new, is recalculated so that counts and centres match the
            // new assignment.
            foreach (int index in groups) {
                factory.RecalculateVeinGroup(index);
            }
            Status = "Split " + Count(veins.Count, pool[veinId].type) + " into " + parts + " groups";
        }

        /// <summary>
        /// Moves every vein of the picked vein's group into the clicked vein's group. A click on
        /// the same group or on a different resource is refused but keeps the pick, so the next
        /// click can try another group.
        /// </summary>
        private void Merge(PlanetFactory factory, int veinId) {
            VeinData[] pool = factory.veinPool;
            int from = pool[pickedVein].groupIndex;
            int into = pool[veinId].groupIndex;
            if (from == into) {
                Status = "That is the same group; click a vein of another group.";
                return;
            }
            if (pool[veinId].type != pool[pickedVein].type) {
                Status = "Only groups of the same resource merge.";
                return;
            }
            int moved = 0;
            for (int i = 1; i < pool.Length; i++) {
                if (pool[i].id == 0 || pool[i].groupIndex != from) continue;
                pool[i].groupIndex = into;
                moved++;
            }
            // Both groups are recalculated, and the old one is left with no veins.
            factory.RecalculateVeinGroup(from);
            factory.RecalculateVeinGroup(into);
            Status = "Merged " + Count(moved, pool[veinId].type) + " into another group";
            pickedVein = 0;
        }

        // The nearest live vein within the pick radius, or 0.
        private static int FindVein(VeinData[] pool, Vector3 point) {
            int found = 0;
            float nearest = PickRadius;
            for (int i = 1; i < pool.Length; i++) {
                // Distance is measured in 3D from the hit point, and because of <=, an equally
                // near later vein wins.
                float distance = Vector3.Distance(pool[i].pos, point);
                if (pool[i].id != 0 && distance <= nearest) {
                    found = i;
                    nearest = distance;
                }
            }
            return found;
        }

        /// <summary>
        /// Gives the name plus " vein" for 1; any other count, 0 included, gives the count, the
        /// name and " veins". The name comes from ResourceCatalog.
        /// </summary>
        private static string Count(int veins, EVeinType type) {
            string name = ResourceCatalog.Get(type).Name;
            return veins == 1 ? name + " vein" : veins + " " + name + " veins";
        }
    }
}
