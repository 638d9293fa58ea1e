/*
 * Sets up the walls and floor of one room slot from spawned wall prefabs. SetInsideMaterial
 * gathers a Wall from each spawner's instance into four side lists and marks top and bottom walls
 * transparent-capable when their flags are set. It then gives bottom and left walls front
 * materials and top and right walls back materials. Transparent bottom walls also lose their
 * sides, and when one of them turns transparent the other active bottom walls are made opaque.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RG.Lanterix.Scavenge
{
    public class RoomSlot : MonoBehaviour
    {
        public RoomShape RoomShape;
        public GameObject Centre;
        public bool TopWallTransparent;
        public bool BottomWallTransparent;

        public List<RandomPrefabSpawner> TopWalls;
        public List<RandomPrefabSpawner> RightWalls;
        public List<RandomPrefabSpawner> BottomWalls;
        public List<RandomPrefabSpawner> LeftWalls;

        public MeshRenderer Floor;

        /// <summary>
        /// Filled by SetInsideMaterial; each call appends to these lists and none of them is
        /// cleared.
        /// </summary>
        private List<Wall> _topWalls = new List<Wall>();
        private List<Wall> _rightWalls = new List<Wall>();
        private List<Wall> _bottomWalls = new List<Wall>();
        private List<Wall> _leftWalls = new List<Wall>();

        private void OnDestroy()
        {

        }

        public void SetInsideMaterial(Material material,Material transparentMaterial)
        {
            SetupWalls(TopWalls, _topWalls);
            SetupWalls(LeftWalls, _leftWalls);
            SetupWalls(BottomWalls, _bottomWalls);
            SetupWalls(RightWalls, _rightWalls);

            // Transparency flags must be set before the material passes below, which use the
            // two-material overload only for walls that can be transparent.
            if (TopWallTransparent)
            {
                SetCanBeTransparent(_topWalls);
            }

            if (BottomWallTransparent)
            {
                SetCanBeTransparent(_bottomWalls, OnBottomWallTransparent);
                RemoveSides(_bottomWalls);
            }

            SetFrontMaterial(_bottomWalls, material, transparentMaterial);
            SetFrontMaterial(_leftWalls, material, transparentMaterial);

            SetBackMaterial(_topWalls, material, transparentMaterial);
            SetBackMaterial(_rightWalls, material, transparentMaterial);
        }

        private void RemoveSides(List<Wall> walls)
        {
            foreach (Wall wall in walls)
            {
                wall.RemoveSides();
            }
        }

        public void SetFloorMaterial(Material material)
        {
            // sharedMaterial swaps the renderer's material reference without making a per-renderer
            // copy.
            Floor.sharedMaterial = material;
        }

        private void SetupWalls(List<RandomPrefabSpawner> spawners, List<Wall> walls)
        {
            // Only grows capacity to fit every spawner; existing entries stay.
            walls.Capacity = Mathf.Max(spawners.Count, walls.Capacity);

            foreach (RandomPrefabSpawner spawner in spawners)
            {
                GameObject obj = spawner.Instance;
                Wall wall = obj.GetComponent<Wall>();
                // Spawners whose instance has no Wall component are skipped, so a side list can be
                // shorter than its spawner list.
                if (wall != null)
                {
                    walls.Add(wall);
                }
            }
        }

        private void SetCanBeTransparent(List<Wall> walls, System.Action<Wall> onTransparent = null)
        {
            foreach (Wall wall in walls)
            {
                wall.CanBeTransparent = true;
                if (onTransparent != null)
                {
                    wall.OnTransparent.Add(onTransparent);
                }
            }
        }

        /// <summary>
        /// Called through OnTransparent when a bottom wall turns transparent; that wall stays
        /// transparent while every other active bottom wall is set opaque, and inactive ones are
        /// left untouched.
        /// </summary>
        private void OnBottomWallTransparent(Wall wall)
        {
            foreach (Wall w in _bottomWalls)
            {
                if (w == wall)
                {
                    continue;
                }

                if (!w.gameObject.activeInHierarchy)
                {
                    continue;
                }

                w.Transparency.SetTransparent(false);
            }
        }

        void SetFrontMaterial(List<Wall> walls,Material material, Material transparentMaterial)
        {
            foreach (Wall wall in walls)
            {
                // Transparent-capable walls get the transparent material first, then the regular
                // one; the rest get only the regular material.
                if (wall.CanBeTransparent)
                {
                    wall.SetFrontMaterial(transparentMaterial, material);
                }
                else
                {
                    wall.SetFrontMaterial(material);
                }
            }
        }

        void SetBackMaterial(List<Wall> walls, Material material, Material transparentMaterial)
        {
            foreach (Wall wall in walls)
            {
                // Same split as SetFrontMaterial, applied through SetBackMaterial.
                if (wall.CanBeTransparent)
                {
                    wall.SetBackMaterial(transparentMaterial, material);
                }
                else
                {
                    wall.SetBackMaterial(material);
                }
            }
        }

        [ContextMenu("EditorRotateWalls")]
        public void EditorRotateWalls()
        {

        }

        [ContextMenu("EditorFindWalls")]
        public void EditorFindWalls()
        {
        }
    }
}
