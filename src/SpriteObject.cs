using UnityEngine;

/// <summary>
/// The quads for one square image size (2, 4 ... 1024 pixels). Game keeps one per size and every
/// image of that width is drawn through it, so FlipX, FlipY and the extended size and offsets are
/// whatever the last draw set. Each quad runs from (0,0) to its size in local units, with its
/// bottom-left corner at the origin, so the draw matrix places that corner.
/// </summary>
public class SpriteObject
{
    /// <summary>
    /// Half the side of the image size, e.g. 32 for the 64-pixel sprite.
    /// </summary>
    public int fixedHalfSize;

    /// <summary>
    /// The whole image once, unflipped.
    /// </summary>
    public Mesh MeshNone;
    /// <summary>
    /// The whole image once, flipped as FlipX and FlipY said at the last SetUVsMeshBasic.
    /// </summary>
    public Mesh MeshBasic;
    /// <summary>
    /// DrawWidth by DrawHeight pixels of the image repeated, starting UVX, UVY pixels into it.
    /// </summary>
    public Mesh MeshExtended;

    public bool FlipX;
    public bool FlipY;

    public float DrawWidth;
    public float DrawHeight;
    public float UVX;
    public float UVY;

    private readonly int size;

    public SpriteObject( int Size )
    {
        this.size = Size;
        this.fixedHalfSize = Size / 2;
        this.DrawWidth = Size;
        this.DrawHeight = Size;

        this.MeshNone = CreateQuad( Size, Size );
        this.MeshBasic = CreateQuad( Size, Size );
        this.MeshExtended = CreateQuad( Size, Size );
    }

    /// <summary>
    /// Corners in the order bottom-left, bottom-right, top-left, top-right; the two triangles wind
    /// clockwise as seen by the camera.
    /// </summary>
    private static Mesh CreateQuad( float Width, float Height )
    {
        Mesh mesh = new Mesh();
        mesh.vertices = GetCorners( Width, Height );
        mesh.uv = GetUVs( 0f, 1f, 0f, 1f, false, false );
        mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
        return mesh;
    }

    private static Vector3[] GetCorners( float Width, float Height )
    {
        return new Vector3[] {
            new Vector3( 0f, 0f, 0f ),
            new Vector3( Width, 0f, 0f ),
            new Vector3( 0f, Height, 0f ),
            new Vector3( Width, Height, 0f ) };
    }

    /// <summary>
    /// U runs from Left to Right and V from Bottom to Top (texture V grows upward); a flip swaps
    /// the two ends.
    /// </summary>
    private static Vector2[] GetUVs( float Left, float Right, float Bottom, float Top, bool FlipX, bool FlipY )
    {
        if ( FlipX )
        {
            float swap = Left;
            Left = Right;
            Right = swap;
        }
        if ( FlipY )
        {
            float swap = Bottom;
            Bottom = Top;
            Top = swap;
        }
        return new Vector2[] {
            new Vector2( Left, Bottom ),
            new Vector2( Right, Bottom ),
            new Vector2( Left, Top ),
            new Vector2( Right, Top ) };
    }

    public void SetUVsMeshBasic()
    {
        this.MeshBasic.uv = GetUVs( 0f, 1f, 0f, 1f, this.FlipX, this.FlipY );
    }

    /// <summary>
    /// UVX and UVY are pixels into the image from its top-left corner, and the texture wraps, so
    /// with a 64-pixel image, UVX 16 and DrawWidth 128, U runs from 0.25 to 2.25.
    /// </summary>
    public void SetUVsMeshExtended()
    {
        float left = this.UVX / this.size;
        float right = ( this.UVX + this.DrawWidth ) / this.size;
        float top = 1f - ( this.UVY / this.size );
        float bottom = 1f - ( ( this.UVY + this.DrawHeight ) / this.size );
        this.MeshExtended.uv = GetUVs( left, right, bottom, top, this.FlipX, this.FlipY );
    }

    public void CalcSizeMeshExtended()
    {
        this.MeshExtended.vertices = GetCorners( this.DrawWidth, this.DrawHeight );
    }
}
