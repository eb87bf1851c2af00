/*
 * Queues mesh draws for a frame in a reusable pool and issues them later with
 * Graphics.DrawMeshNow. Each entry stores one of three UV modes: none, basic with flips, or
 * extended tiling with a draw size and UV offsets. Render pushes those values into the entry's
 * SpriteObject to choose the mesh. RenderAll changes the material color and calls SetPass only
 * when the image id, shader type or color differs from the previous entry, so consecutive draws
 * sharing those values reuse one pass. Callers run ResetUsage, then GetNextFree and one
 * SetUVUseType method per draw, then RenderAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class DelayedRenderer
{
    public int DelayedIndex;
    public DelayedRenderer(int DelayedIndex)
    {
        this.DelayedIndex = DelayedIndex;
    }

    private static int lastUsedIndex = -1;
    private static List<DelayedRenderer> baseList = new List<DelayedRenderer>();
    public static int LastDelayedCount = 0;
    public static void ResetUsage()
    {
        lastUsedIndex = -1;
    }

    /// <summary>
    /// Reuses pool entries by position and adds one only when the list is shorter than the next
    /// index. A reused entry keeps its old fields until a SetUVUseType method replaces them.
    /// </summary>
    public static DelayedRenderer GetNextFree()
    {
        lastUsedIndex++;
        if (lastUsedIndex >= baseList.Count)
        {
            DelayedRenderer toReturn = new DelayedRenderer(lastUsedIndex);
            baseList.Add(toReturn);
        }

        return baseList[lastUsedIndex];
    }

    public static void SortToOptimize()
    {
    }

    public static void RenderAll()
    {
        int CurGameImageID = -1;
        ShaderType CurShaderType = ShaderType.PartialBlend;
        Color CurColor = new Color(0,0,0,0);

        DelayedRenderer Cur;
        for (int i = 0; i <= lastUsedIndex; i++)
        {
            Cur = baseList[i];

            // The tracked values start at -1, PartialBlend and a zero color, so the first entry
            // sets the pass whenever its image id is not -1.
            if (Cur.GameImageID != CurGameImageID ||
                Cur.ShaderType != CurShaderType ||
                CurColor.a != Cur.DiffuseColor.a ||
                CurColor.r != Cur.DiffuseColor.r ||
                CurColor.g != Cur.DiffuseColor.g ||
                CurColor.b != Cur.DiffuseColor.b)
            {
                CurGameImageID = Cur.GameImageID;
                CurShaderType = Cur.ShaderType;
                CurColor = Cur.DiffuseColor;

                // SetPass activates the material for the DrawMeshNow calls that follow, so the
                // color has to be assigned before it.
                Cur.Material.color = Cur.DiffuseColor;
                Cur.Material.SetPass(0);
            }
            Cur.Render();
        }
        // Stores the last used index, which is one less than the number drawn: three entries give
        // 2, and an empty frame gives -1.
        LastDelayedCount = lastUsedIndex;
    }

    /// <summary>
    /// Comparison for List.Sort. Entries past lastUsedIndex, left over from earlier frames, go
    /// after every entry in use. Entries in use are ordered by GameImageID, then ShaderType, then
    /// alpha, red, green and blue, each from highest to lowest, so equal keys sit together for
    /// RenderAll's change check.
    /// </summary>
    public static int DelayedRendererSorter(DelayedRenderer dr1, DelayedRenderer dr2)
    {
        if (dr1.DelayedIndex > lastUsedIndex)
        {
            if (dr2.DelayedIndex > lastUsedIndex)
                return 0;
            return 1;
        }
        if (dr2.DelayedIndex > lastUsedIndex)
        {
            if (dr1.DelayedIndex > lastUsedIndex)
                return 0;
            return -1;
        }

        if (dr1.GameImageID > dr2.GameImageID)
            return -1;
        if (dr1.GameImageID < dr2.GameImageID)
            return 1;
        if (dr1.ShaderType > dr2.ShaderType)
            return -1;
        if (dr1.ShaderType < dr2.ShaderType)
            return 1;
        if (dr1.DiffuseColor.a > dr2.DiffuseColor.a)
            return -1;
        if (dr1.DiffuseColor.a < dr2.DiffuseColor.a)
            return 1;
        if (dr1.DiffuseColor.r > dr2.DiffuseColor.r)
            return -1;
        if (dr1.DiffuseColor.r < dr2.DiffuseColor.r)
            return 1;
        if (dr1.DiffuseColor.g > dr2.DiffuseColor.g)
            return -1;
        if (dr1.DiffuseColor.g < dr2.DiffuseColor.g)
            return 1;
        if (dr1.DiffuseColor.b > dr2.DiffuseColor.b)
            return -1;
        if (dr1.DiffuseColor.b < dr2.DiffuseColor.b)
            return 1;

        return 0;
    }

    
    
    /// <summary>
    /// Names for comparison results: a negative value puts the first argument earlier, and a
    /// positive one puts the second earlier.
    /// </summary>
    private const int PREFER_DR_1 = -1;
    private const int PREFER_DR_2 = 1;
    private const int PREFER_NEITHER_DR = 0;
    
    private int GameImageID;
    private Texture2D Texture;
    private ShaderType ShaderType;
    private Material Material;
    private Matrix4x4 Matrix;
    private SpriteObject SpriteObject;
    private Color DiffuseColor;


    private UVUseType UVUseType;
    
    //basic
    private bool FlipX;
    private bool FlipY;

    //extended
    private float DrawWidth;
    private float DrawHeight;
    private float UVX;
    private float UVY;

    /// <summary>
    /// A None entry leaves the flip and extended fields as they were; Render does not read them in
    /// this mode.
    /// </summary>
    public void SetUVUseTypeNone(int GameImageID, Texture2D Texture, ShaderType ShaderType, Material Material, Matrix4x4 Matrix, SpriteObject SpriteObject, Color DiffuseColor)
    {
        this.UVUseType = global::UVUseType.None;

        this.GameImageID = GameImageID;
        this.Texture = Texture;
        this.ShaderType = ShaderType;
        this.Material = Material;
        this.Matrix = Matrix;
        this.SpriteObject = SpriteObject;
        this.DiffuseColor = DiffuseColor;
    }

    public void SetUVUseTypeBasic(int GameImageID, Texture2D Texture, ShaderType ShaderType, Material Material, Matrix4x4 Matrix, SpriteObject SpriteObject, Color DiffuseColor, bool FlipX, bool FlipY)
    {
        this.UVUseType = global::UVUseType.Basic;

        this.GameImageID = GameImageID;
        this.Texture = Texture;
        this.ShaderType = ShaderType;
        this.Material = Material;
        this.Matrix = Matrix;
        this.SpriteObject = SpriteObject;
        this.DiffuseColor = DiffuseColor;

        this.FlipX = FlipX;
        this.FlipY = FlipY;
    }

    public void SetUVUseTypeExtended(int GameImageID, Texture2D Texture, ShaderType ShaderType, Material Material, Matrix4x4 Matrix, SpriteObject SpriteObject, Color DiffuseColor, bool FlipX, bool FlipY,
        float DrawWidth, float DrawHeight, float UVX, float UVY)
    {
        this.UVUseType = global::UVUseType.ExtendedTiled;
        
        this.GameImageID = GameImageID;
        this.Texture = Texture;
        this.ShaderType = ShaderType;
        this.Material = Material;
        this.Matrix = Matrix;
        this.SpriteObject = SpriteObject;
        this.DiffuseColor = DiffuseColor;
        
        this.FlipX = FlipX;
        this.FlipY = FlipY;
        this.DrawWidth = DrawWidth;
        this.DrawHeight = DrawHeight;
        this.UVX = UVX;
        this.UVY = UVY;
    }

    public void Render()
    {
        Mesh meshToRenderGeometry = null;

        switch (this.UVUseType)
        {
            case UVUseType.None:
                // The wrap mode is set on the texture object itself, so a texture drawn both tiled
                // and untiled switches between Clamp and Repeat from draw to draw. Checking first
                // skips the write when the mode already matches.
                if (Texture.wrapMode != TextureWrapMode.Clamp)
                {
                    Texture.wrapMode = TextureWrapMode.Clamp;
                }
                meshToRenderGeometry = this.SpriteObject.MeshNone;
                break;
            case UVUseType.Basic:
                // The SpriteObject keeps its flip state between draws, so the basic UVs are
                // rebuilt only when this entry's flips differ from it.
                if (this.SpriteObject.FlipX != this.FlipX ||
                    this.SpriteObject.FlipY != this.FlipY)
                {
                    this.SpriteObject.FlipX = this.FlipX;
                    this.SpriteObject.FlipY = this.FlipY;
                    this.SpriteObject.SetUVsMeshBasic();
                }

                if (Texture.wrapMode != TextureWrapMode.Clamp)
                {
                    Texture.wrapMode = TextureWrapMode.Clamp;
                }
                meshToRenderGeometry = this.SpriteObject.MeshBasic;
                break;
            case UVUseType.ExtendedTiled:
                // Extended draws always copy every value into the SpriteObject and rebuild both
                // the UVs and the mesh size, since the tiled size and offsets can change from draw
                // to draw.
                this.SpriteObject.DrawWidth = DrawWidth;
                this.SpriteObject.DrawHeight = DrawHeight;
                this.SpriteObject.UVX = UVX;
                this.SpriteObject.UVY = UVY;
                this.SpriteObject.FlipX = this.FlipX;
                this.SpriteObject.FlipY = this.FlipY;
                
                this.SpriteObject.SetUVsMeshExtended();
                this.SpriteObject.CalcSizeMeshExtended();

                // Repeat lets UVs outside 0 to 1 tile the texture across the drawn size.
                if (Texture.wrapMode != TextureWrapMode.Repeat)
                {
                    Texture.wrapMode = TextureWrapMode.Repeat;
                }

                meshToRenderGeometry = this.SpriteObject.MeshExtended;
                break;
        }

        // A mode other than the three handled, or a SpriteObject whose matching mesh is null,
        // draws nothing.
        if (meshToRenderGeometry == null)
            return;

        // Draws with whatever material pass was set last, which is the one RenderAll set for this
        // entry or an earlier one with the same keys.
        Graphics.DrawMeshNow(meshToRenderGeometry, this.Matrix);   
    }
}
