/*
 * Renders the pawn as it is now and copies the render into a texture of its own, which the caller
 * owns and destroys; the portrait cache is marked dirty first so no older render is copied.
 */
using RimWorld;
using UnityEngine;
using Verse;

namespace RimFace.Core
{
    public static class PortraitCapture
    {
        public static Texture2D Capture(Pawn pawn, int size)
        {
            PortraitsCache.SetDirty(pawn);
            RenderTexture render = PortraitsCache.Get(pawn, new Vector2(size, size), Rot4.South);
            RenderTexture previous = RenderTexture.active;
            RenderTexture.active = render;
            var texture = new Texture2D(size, size);
            texture.ReadPixels(new Rect(0f, 0f, size, size), 0, 0);
            texture.Apply();
            RenderTexture.active = previous;
            return texture;
        }
    }
}
