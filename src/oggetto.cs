using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace gatto3
{
    /// <summary>
    /// Sprite state: posizione is the centre for drawing and collisions, direzione is in radians,
    /// velocità is pixels per frame.
    /// </summary>
    public class oggetto
    {
        public Texture2D texture = null;
        public Vector2 posizione = Vector2.Zero;
        public float direzione = 0.0f;
        public float velocità = 0.0f;
        public Vector2 origine = Vector2.Zero;
        public Color colore = Color.White;
        public bool vivo = false;

    }
}
