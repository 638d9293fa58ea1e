// Stand-in for Rewired's user data store: saves and loads every player's controller maps (enabled
// state and bindings) in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public sealed class UserDataStore
    {
        internal UserDataStore() { }

        static string FilePath => Path.Combine(Application.persistentDataPath, "RewiredUserData.txt");

        public void Save()
        {
            var lines = new List<string>();
            foreach (Player player in ReInput.players.AllPlayers)
                foreach (ControllerMap map in player.controllers.maps.list)
                {
                    lines.Add(string.Join("\t", "M", player.id, map.controllerType, map.controllerId, map.categoryId, map.layoutId, map.enabled));
                    foreach (ActionElementMap e in map.elementMaps)
                        lines.Add(string.Join("\t", "E", e.id, e.actionId, e.axisContribution, e.keyCode, (int)e.modifierKeyFlags));
                }
            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>Replaces the maps named in the file (their enabled state and bindings) with the saved ones.</summary>
        public void Load()
        {
            if (!File.Exists(FilePath)) return;
            ControllerMap map = null;
            foreach (string[] f in File.ReadAllLines(FilePath).Select(l => l.Split('\t')))
            {
                if (f[0] == "M")
                {
                    var maps = ReInput.players.GetPlayer(int.Parse(f[1]))?.controllers.maps;
                    var type = Enum.Parse<ControllerType>(f[2]);
                    int controllerId = int.Parse(f[3]), categoryId = int.Parse(f[4]), layoutId = int.Parse(f[5]);
                    map = maps?.list.Find(m => m.controllerType == type && m.controllerId == controllerId && m.categoryId == categoryId && m.layoutId == layoutId)
                        ?? maps?.LoadMap(type, controllerId, categoryId, layoutId);
                    if (map == null) continue;
                    map.enabled = bool.Parse(f[6]);
                    map.elementMaps.Clear();
                }
                else if (f[0] == "E" && map != null && ReInput.mapping.GetAction(int.Parse(f[2])) != null)
                {
                    ControllerMap.Set(map.AddElementMap(int.Parse(f[1])), int.Parse(f[2]), Enum.Parse<Pole>(f[3]), Enum.Parse<KeyCode>(f[4]), (ModifierKeyFlags)int.Parse(f[5]));
                }
            }
        }
    }
}
