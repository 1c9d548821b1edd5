using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace DriveD
{
    /// <summary>
    /// Game object with one or more rectangle hitboxes. It is used for walls, doors, bullets and
    /// other colliders.
    /// </summary>
    public class CollidableObject: GameObject
    {
        /// <summary>
        /// Leaves Hitboxes null and both sizes 0; a subclass must set them before anything reads
        /// Hitboxes.
        /// </summary>
        protected CollidableObject(int X, int Y, string ObjName, string BaseDirectory): base(ObjName, BaseDirectory)
        {
            posX = X;
            posY = Y;
        }
        protected int InvincibleFrames;
        protected int ObjWidth;
        protected int ObjHeight;
        public List<Rectangle> Hitboxes { get; protected set; }

        public override Vector2 Centerpos
        {
            get
            {
                // Integer division: a width of 61 adds 30, not 30.5.
                return new Vector2(posX + ObjWidth / 2, posY + ObjHeight / 2);
            }
        }

        /// <summary>
        /// initializes collidable object,
        /// width and height will be set to the largest width and height of the hitboxes
        /// </summary>
        /// <param name="X">x coord to initalize</param>
        /// <param name="Y">y coord to initialize</param>
        /// <param name="ObjName">name for serialization</param>
        /// <param name="BaseDirectory">base directory for texture loading</param>
        /// <param name="hitboxes">hitboxes of the object</param>
        public CollidableObject(int X, int Y, string ObjName, string BaseDirectory, List<Rectangle> hitboxes): base(ObjName, BaseDirectory)
        {
            
            ObjHeight = 0;
            ObjWidth = 0;
            
            posX = X;
            posY = Y;
            // The list is stored by reference, not copied. Later Adds to it, as in Door, become
            // hitboxes.
            Hitboxes = hitboxes;
            // With an empty list, the width and height stay 0.
            foreach(Rectangle Box in Hitboxes)
            {
                if(Box.Width > ObjWidth)
                {
                    ObjWidth = Box.Width;
                }
                if (Box.Height > ObjHeight)
                {
                    ObjHeight = Box.Height;
                }
            }
        }

        /// <summary>
        /// initializes the center point and the dimensions for the hitbox
        /// </summary>
        /// <param name="CenterPoint">point to initialize as the collidable objects center point</param>
        /// <param name="ObjWidth">width of collidable object on screen</param>
        /// <param name="ObjHeight">height of collidable object on screen</param>
        public CollidableObject(Vector2 CenterPoint, int ObjWidth, int ObjHeight, List<Rectangle> H,string ObjName, string BaseDirectory): base(ObjName, BaseDirectory)
        {
            // Converts the centre to the top-left corner. For example, centre (100,100) with size
            // 10x10 gives (95,95). The parameters hide the fields of the same names, so ObjWidth
            // and ObjHeight stay 0 and Centerpos equals the top-left corner.
            posX = CenterPoint.X - ObjWidth / 2;
            posY = CenterPoint.Y - ObjHeight / 2;
            Hitboxes = H;

        }


        /// <summary>
        /// method to check if two collidable items are intersected
        /// </summary>
        /// <param name="L">collidable object to check collisions with</param>
        /// <returns>bool, true if colliding, false otherwise</returns>
        public bool CollisionCheck(CollidableObject L)
        {
            // True if any box of this object overlaps any box of L. With either list empty, it
            // returns false.
            foreach(Rectangle x in Hitboxes)
            {
                foreach (Rectangle h in L.Hitboxes)
                {
                    if (h.Intersects(x))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool CollisionCheck(List<CollidableObject> L)
        {
            foreach (Rectangle x in Hitboxes)
            {
                foreach (CollidableObject L1 in L)
                {
                    // Skips this object so it never collides with itself.
                    if(L1!= this)
                    {
                        foreach (Rectangle h in L1.Hitboxes)
                        {
                            if (x.Intersects(h)) return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// method to decrease objects health by var
        /// </summary>
        public virtual void TakeDamage(int inv, int Dmg)
        {
            // Only records the invincibility frames; Dmg has no effect at this level.
            InvincibleFrames = inv;
        }

        /// <summary>
        /// method to move the collidable object, move method will also update it to the up to date 
        /// hitbox values, if there is a collidable already there it will not be able to move there
        /// </summary>
        /// <param name="Movement">vector with movement direction based on player input</param>
        /// <param name="L">list of all the other collidable objects that it can check for collision with</param>
        public virtual void Move(Vector2 Movement, List<CollidableObject> L)
        {
            posmod = Movement;
            foreach (Rectangle x in Hitboxes)
            {
                Rectangle horizontal = new Rectangle(x.X + (int)posmod.X, x.Y, x.Width, x.Height);
                Rectangle vertical = new Rectangle(x.X, x.Y + (int)posmod.Y, x.Width, x.Height);
                foreach (CollidableObject y in L)
                {
                    // Bullets are ignored, so they never block movement.
                    if (y != this && !(y is Bullet))
                    {
                        foreach (Rectangle G in y.Hitboxes)
                        {
                            // X and Y are tested separately. A blocked axis is zeroed while the
                            // other one keeps moving, which lets objects slide along walls.
                            if (horizontal.Intersects(G))
                            {
                                posmod = new Vector2(0, posmod.Y);
                            }
                            if (vertical.Intersects(G))
                            {
                                posmod = new Vector2(posmod.X, 0);
                            }
                        }
                    }
                }

                // The background bounds act as walls on each axis.
                if (!horizontal.Intersects(Game1.BackgroundSize)) posmod = new Vector2(0, posmod.Y);
                if (!vertical.Intersects(Game1.BackgroundSize)) posmod = new Vector2(posmod.X, 0);

                // The cast drops fractions. A step of (0.6, 1.9) moves (0, 1), and a step below 1
                // never moves.
                posX += (int)posmod.X;
                posY += (int)posmod.Y;
            }
            // The position is advanced inside the per-box loop, so it moves by posmod once for
            // each hitbox.
            for (int c = 0; c < Hitboxes.Count; c++)
            {

                // Every hitbox is moved to the object's top-left corner.
                Hitboxes[c] = new Rectangle((int)posX, (int)posY, Hitboxes[c].Width, Hitboxes[c].Height);
            }



        }

        /// <summary>
        /// Method to return the direction of a collidable object as a vector from its center
        /// </summary>
        /// <param name="G">gets the collidable object to be affixed with the current orientation</param>
        /// <returns> a vector with the orientation of the center points of the two objects</returns>
        public Vector2 GetOrientation(Rectangle G)
        {
            // The result points from G's centre to this object's centre. Both centres use integer
            // halves.
            Vector2 GCenter = new Vector2(G.X + G.Width / 2, G.Y + G.Height / 2);
            return Centerpos - GCenter;
        }
        public override void Draw(SpriteBatch b)
        {
            // Draws only the first hitbox; an empty Hitboxes list throws here.
            b.Draw(Image, Hitboxes[0], Color.White);
        }
        public virtual void DebugDraw(SpriteBatch b)
        {
            b.Draw(Image, Hitboxes[0], Color.White);
        }
        public virtual void HitboxDraw(SpriteBatch b)
        {
            foreach(Rectangle Boxes in Hitboxes)
            {
                b.Draw(Image, Boxes, Color.White);
            }
        }

    }
}
