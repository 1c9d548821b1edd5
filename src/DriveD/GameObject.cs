/*
 * Base for every drawable scene object: it holds a name, an Animator loaded from a base directory
 * and a floating-point position, and draws the animator's current texture there, mirrored when
 * FacingLeft is set. Subclasses override Update, Draw and Move, and Move records the last offset
 * in posmod before applying it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DriveD
{
    public class GameObject
    {
        public string name{get; set;}
        public Animator anim;
        public Texture2D Image { get { return anim.Texture; } }
        protected bool FacingLeft = false;
        protected float posX, posY;
        /// <summary>
        /// The centre comes from the current texture's size, so the animator must have a texture; a
        /// 32x64 frame at (10, 20) gives (26, 52).
        /// </summary>
        public virtual Vector2 Centerpos { get { return new Vector2(posX + Image.Width / 2, posY + Image.Height / 2); } }
        public Vector2 posmod { get; protected set; }
        public GameObject(int X, int Y, string ObjName, string BaseDirectory)
        {
            name = ObjName;
            anim = new Animator(BaseDirectory);
            posX = X; posY = Y;
        }
        public GameObject(string ObjName, string BaseDirectory)
        {
            name = ObjName;
            anim = new Animator(BaseDirectory);
            posX = 0; posY = 0;
        }
        /// <summary>
        /// Removal goes through Program.game.UpdateRemove, and a collidable object is also removed
        /// from K immediately.
        /// </summary>
        public void Kill(List<GameObject> L, List<CollidableObject> K)
        {
            Program.game.UpdateRemove(this);
            if (this is CollidableObject)
            {
                K.Remove((CollidableObject)this);
            }
        }
        public virtual void Update(Input Inp, List<CollidableObject> L)
        {
        }
        public virtual void Draw(SpriteBatch b)
        {
            // The mirrored draw keeps the same top-left position and unit scale, flipping only the
            // image.
            if (FacingLeft) b.Draw(Image, Position, null, Color.White, 0, Vector2.Zero, Vector2.One, SpriteEffects.FlipHorizontally, 0);
            else
            {
                b.Draw(Image, Position, Color.White);
            }
        }
        public void Animate()
        {
            anim.UpdateAnim();
        }
        public virtual void Move(Vector2 Movement)
        {
            posmod = Movement;
            posX += posmod.X;
            posY += posmod.Y;
        }
        public Vector2 Position { get { return new Vector2(posX, posY); } }
    }
}
