/*
 * Manages a wall's material slots. Slots 0 and 1 hold the front and back faces, with FlipFace
 * deciding which is which, and any slots 2 and 3 take the ship generator's top material. Two
 * parallel arrays keep a transparent and an opaque version of each slot. Every setter here gives
 * the renderer the opaque set. SetupMaterials reads the renderer's own materials into both arrays
 * once, guarded by AreMaterialsSetUp.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{

public class Wall : MonoBehaviour {
 
    public bool AreMaterialsSetUp
    {
        get;
        set;
    }

    // is wall parallel to Z+?
    public bool FlipFace;

    public MeshRenderer MeshRenderer;

    public CameraTransparencyWall Transparency;

    public GenericEvent<Wall> OnTransparent = new GenericEvent<Wall>();
    public GenericEvent<Wall> OnMaterialsSetUp = new GenericEvent<Wall>();

    public bool CanTrimSideMaterials = true;

    /// <summary>
    /// Start with three slots so the face setters work before SetupMaterials has replaced the
    /// arrays.
    /// </summary>
    private Material[] _transparentMaterials = new Material[3];
    private Material[] _opaqueMaterials = new Material[3];

    public virtual bool CanBeTransparent { get; set; }

    // exposed for debug purposes
    public Material[] TransparentMaterials
    {
        get { return _transparentMaterials;  }
        set { _transparentMaterials = value; }
    }

    public Material[] OpaqueMaterials
    {
        get { return _opaqueMaterials;  }
        set { _opaqueMaterials = value; }
    }

    public void SetFrontMaterial(Material transparentMaterial, Material material)
    {
        // The locals refer to the same arrays as the fields, so writing through them changes the
        // fields.
        Material[] transparentMaterials = _transparentMaterials;
        Material[] opaqueMaterials = _opaqueMaterials;

        // With FlipFace the front face is slot 0, otherwise slot 1; SetBackMaterial uses the other
        // slot.
        if (FlipFace)
        {
            transparentMaterials[0] = transparentMaterial;
            opaqueMaterials[0] = material;
        }
        else
        {
            transparentMaterials[1] = transparentMaterial;
            opaqueMaterials[1] = material;
        }

        _transparentMaterials = transparentMaterials;
        _opaqueMaterials = opaqueMaterials;

        MeshRenderer.sharedMaterials = opaqueMaterials;
    }

    public void SetBackMaterial(Material transparentMaterial, Material material)
    {
        Material[] transparentMaterials = _transparentMaterials;
        Material[] opaqueMaterials = _opaqueMaterials;

        if (FlipFace)
        {
            transparentMaterials[1] = transparentMaterial;
            opaqueMaterials[1] = material;
        }
        else
        {
            transparentMaterials[0] = transparentMaterial;
            opaqueMaterials[0] = material;
        }

        _transparentMaterials = transparentMaterials;
        _opaqueMaterials = opaqueMaterials;

        MeshRenderer.sharedMaterials = opaqueMaterials;
    }

    internal void RemoveSides()
    {
        // some walls asumed 2 materials the rest assumes 4
        // we dont know the defaults at this point to calculate the start size
        if(CanTrimSideMaterials == true)
        {
            // Array.Resize keeps the leading entries: four slots lose bottom slot 3, and two slots
            // gain a null slot 2.
            Array.Resize(ref _transparentMaterials, 3);
            Array.Resize(ref _opaqueMaterials, 3);
        }
    }

    // for easier managing wall assets, all use same 4 materials: front, back, top, bottom
    internal void SetupMaterials()
    {
        // Runs once per wall; later calls keep the materials already set.
        if(AreMaterialsSetUp == true)
        {
            return;
        }

        // Two separate reads of sharedMaterials, which Unity returns as a new array each time, so
        // the transparent and opaque arrays are distinct.
        _transparentMaterials = MeshRenderer.sharedMaterials;
        _opaqueMaterials = MeshRenderer.sharedMaterials;
        // sides

        if(_transparentMaterials.Length > 2)
        {
            _transparentMaterials[2] = ShipGenerator.I.RoomTransparentMaterialsDatabase.Tops[0];
            _opaqueMaterials[2] = ShipGenerator.I.RoomMaterialsDatabase.Tops[0];
        }

        if(_transparentMaterials.Length > 3)
        {
            _transparentMaterials[3] = ShipGenerator.I.RoomTransparentMaterialsDatabase.Tops[0];
            _opaqueMaterials[3] = ShipGenerator.I.RoomMaterialsDatabase.Tops[0];
        }

        MeshRenderer.sharedMaterials = _opaqueMaterials;

        AreMaterialsSetUp = true;
        // Listeners are told only after the renderer holds the opaque set.
        OnMaterialsSetUp.Invoke(this);

    }

    public void SetFrontMaterial(Material material)
    {
        // The single-material overloads put the same material into both the transparent and the
        // opaque slot.
        Material[] transparentMaterials = _transparentMaterials;
        Material[] opaqueMaterials = _opaqueMaterials;

        if (FlipFace)
        {
            transparentMaterials[0] = material;
            opaqueMaterials[0] = material;
        }
        else
        {
            transparentMaterials[1] = material;
            opaqueMaterials[1] = material;
        }

        MeshRenderer.sharedMaterials = opaqueMaterials;
    }

    public void SetBackMaterial(Material material)
    {
        Material[] transparentMaterials = _transparentMaterials;
        Material[] opaqueMaterials = _opaqueMaterials;

        if (FlipFace)
        {
            transparentMaterials[1] = material;
            opaqueMaterials[1] = material;
        }
        else
        {
            transparentMaterials[0] = material;
            opaqueMaterials[0] = material;
        }

        MeshRenderer.sharedMaterials = opaqueMaterials;
    }

    private void OnDestroy()
    {
        // Only OnTransparent listeners are dropped here.
        OnTransparent.Clear();
    }
}
}
