/*
 * Maps level IDs, written chapter_level, to the prefab of the game element first introduced in
 * that level, and holds the level whose element is being shown. The table is built on the first
 * lookup. LevelHasNewElement also records its argument as CurrentLvlId, which the preview and text
 * scripts read.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Quest1.GUI
{
    public static class NewElements
    {
        public static string CurrentLvlId;
        /// <summary>
        /// The level-selection button sets this to false before opening the new-element scene.
        /// </summary>
        public static bool LoadFromPrevLevel;

        private static Dictionary<string, string> _elementPrefabsByLevelId;

        private static void Init()
        {
            _elementPrefabsByLevelId = new Dictionary<string, string>();
            // Only levels listed here have a new element: "3_5" maps to the Mill prefab path,
            // while "3_6" has no entry.
            _elementPrefabsByLevelId.Add("1_5", "Prefabs/Game/NewElements/Saw");
            _elementPrefabsByLevelId.Add("1_6", "Prefabs/Game/NewElements/Piston");
            _elementPrefabsByLevelId.Add("1_7", "Prefabs/Game/NewElements/JumpEnergy");
            _elementPrefabsByLevelId.Add("1_8", "Prefabs/Game/NewElements/RS");

            _elementPrefabsByLevelId.Add("2_1", "Prefabs/Game/NewElements/Star");
            _elementPrefabsByLevelId.Add("2_5", "Prefabs/Game/NewElements/PistonHorizolntal");

            _elementPrefabsByLevelId.Add("3_1", "Prefabs/Game/NewElements/Laser");
            _elementPrefabsByLevelId.Add("3_5", "Prefabs/Game/NewElements/Mill");
            _elementPrefabsByLevelId.Add("3_7", "Prefabs/Game/NewElements/Island");

            _elementPrefabsByLevelId.Add("4_8", "Prefabs/Game/NewElements/JumpRoad");
            
            _elementPrefabsByLevelId.Add("5_1", "Prefabs/Game/NewElements/GlassBox");
            _elementPrefabsByLevelId.Add("5_4", "Prefabs/Game/NewElements/Teleport");
        }

        public static bool LevelHasNewElement(string lvlId)
        {
            CurrentLvlId = lvlId;

            if (_elementPrefabsByLevelId == null)
            {
                Init();
            }

            return _elementPrefabsByLevelId.ContainsKey(lvlId);
        }

        public static string GetNewElementPrefabPath(string lvlId)
        {
            // Goes through LevelHasNewElement so the table is built first, and an unlisted level
            // yields an empty path.
            if (!LevelHasNewElement(lvlId))
            {
                return string.Empty;
            }

            return _elementPrefabsByLevelId[lvlId];
        }

        public static string GetNewElementText(string lvlId)
        {
            return LabelLocalization.GetTextByLevelId(lvlId);
        }
    }
}
