/*
 * Stand-in for the Unity engine's rendering classes. Nothing is drawn: they keep what the game
 * sets so that results can be read.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public bool LoadImage(byte[] data)
        {
            return true;
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Light : Behaviour
    {
    }

    public class GUITexture : Behaviour
    {
    }

    public class ParticleEmitter : Component
    {
    }

    public class Rigidbody : Component
    {
    }

    public class AudioSource : Behaviour
    {
    }

    public class Animation : Behaviour
    {
    }

    public class WWW
    {
        public bool isDone
        {
            get { return true; }
        }
    }

    public static class GUI
    {
        internal static void BeginFrame()
        {
        }
    }
}
