/*
 * Contract for objects that draw themselves within given bounds and expose their GUI style.
 */
using UnityEngine;

public interface IBoundedSelfRenderer
{
	void RenderSelf( Rect Bounds, bool IsEnabled );

	GUIStyle Style { get; }
}
