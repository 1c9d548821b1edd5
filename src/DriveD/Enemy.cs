/*
 * A melee enemy that chases the object named Player. Each Update advances its animation and
 * chooses facing and the idle or walk animation from the last step, then calls SafeSmartAIMove to
 * step Speed pixels toward the player through Move. Move tests the horizontal and vertical steps
 * separately against other objects and the background bounds, and damages a non-invincible Player
 * it touches. TakeDamage lowers health, and once health reaches zero, Update may drop a pickup and
 * kills the enemy.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DriveD
{
    class Enemy : CollidableObject
    {
        /// <summary>
        /// Looked up by name in the constructor, and again in Update while it is null.
        /// </summary>
        Player player;
        public int Speed;
        /// <summary>
        /// Starts at 100 and is lowered by the Dmg argument of TakeDamage; at 0 or below, the next
        /// Update kills the enemy.
        /// </summary>
        int health = 100;
        /// <summary>
        /// With the reset rule in Update, the animation advances once every 5 updates: the counter
        /// climbs 1, 2, 3, 4, and the fifth call triggers.
        /// </summary>
        int ANIMSPEED = 4;
        int AnimCounter = 0;

        Game1 Game = Program.game;
        public Enemy(int X,int Y, string ObjName, string BaseDirectory,List<Rectangle> hitboxes,int speed) : base(X,Y,ObjName,BaseDirectory)
        {
            player = (Player)Game.GetObjectWithName("Player");
            Hitboxes = hitboxes;
            Speed = speed;
        }
        
        /// <summary>
        /// Draws into the first hitbox's rectangle only, mirrored horizontally when facing left.
        /// </summary>
        public override void Draw(SpriteBatch b)
        {
            if (!FacingLeft)
            {
                b.Draw(Image, Hitboxes[0], Color.White);
            }
            else
            {
                b.Draw(Image, Hitboxes[0], null, Color.White, 0.0f, Vector2.Zero, SpriteEffects.FlipHorizontally, 0f);
            }
        }

        /// <summary>
        /// Each axis is checked on its own shifted copy of the hitbox, so a blocked horizontal step
        /// still lets the vertical one through. Overlapping a Player that is not invincible calls
        /// TakeDamage(30,10), and this can happen on both axis checks in one move.
        /// </summary>
        public override void Move(Vector2 Movement, List<CollidableObject> L)
        {
            posmod = Movement;
            foreach (var hitb in Hitboxes)
            {
                Rectangle HitR = new Rectangle((hitb.X + (int)posmod.X), (hitb.Y), hitb.Width, hitb.Height);
                Rectangle HitD = new Rectangle((hitb.X), (hitb.Y + (int)posmod.Y), hitb.Width, hitb.Height);

                foreach (var obj in L)
                {
                    if (obj != this && !(obj is Bullet))
                    {
                        
                        foreach (var o in obj.Hitboxes)
                        {
                            if (HitR.Intersects(o))
                            {
                                if(obj is Player)
                                {
                                    if(((Player)obj).Invincible == false)
                                    obj.TakeDamage(30,10);
                                }
                                // Pickups do not block movement; Bullets were already skipped
                                // above.
                                if (!(obj is Pickup) && !(obj is Bullet)) posmod = new Vector2((0), (posmod.Y));
                            }
                            if (HitD.Intersects(o))
                            {

                                if (obj is Player)
                                {
                                    if (((Player)obj).Invincible == false)
                                        obj.TakeDamage(30, 10);
                                }
                                if (!(obj is Pickup) && !(obj is Bullet)) posmod = new Vector2((posmod.X), (0));
                            }
                        }
                    }
                }
                

                // Cancels an axis whose shifted hitbox would lie entirely outside
                // Game1.BackgroundSize.
                if (!HitR.Intersects(Game1.BackgroundSize))  posmod = new Vector2((0), (posmod.Y));
                if (!HitD.Intersects(Game1.BackgroundSize)) posmod = new Vector2((posmod.X), (0));
                
                posX += (int)posmod.X; posY += (int)posmod.Y;
                
            }
            // Every hitbox is placed with its top-left at (posX, posY).
            for (int i = 0; i < Hitboxes.Count; i++)
            {
                Hitboxes[i] = new Rectangle((int)posX, (int)posY, Hitboxes[i].Width, Hitboxes[i].Height);
            }
        }


        public override void TakeDamage(int inv, int Dmg)
        {
            health -= Dmg;
            base.TakeDamage(inv, Dmg);
        }

        public override void Update(Input Inp, List<CollidableObject> L)
        {
            if (health <= 0)
            {
                // When R.Next(30) returns 4, a pickup is queued through UpdateAdd, 32 pixels up
                // and left of the enemy's position.
                if (Program.game.R.Next(30) == 4)
                {
                    Program.game.UpdateAdd(new Pickup((int)Position.X - 32, (int)Position.Y - 32, "pickup", "Pickup"));
                }
                Kill(Program.game.Scene, L);
            }

            if (AnimCounter >= ANIMSPEED)
            {
                anim.UpdateAnim();
                AnimCounter = 0;
            }
            else
            {
                AnimCounter++;
            }
            // Facing and animation follow posmod, which still holds the previous Update's step
            // because movement happens at the end of this method.
            if(posmod.X < 0)
            {
                FacingLeft = true;
            }
            else
            {
                FacingLeft = false;
            }
            // While no Player is found, posmod is cleared so the enemy shows its idle animation.
            if (player == null)
            {
                
                player = (Player)Game.GetObjectWithName("Player");
                posmod = Vector2.Zero;
            }
           
            if(posmod == Vector2.Zero)
            {
                
                if (anim.Current != "IdleRight") anim.ChangeAnim("IdleRight");
            }
            else
            {
                if (anim.Current != "WalkRight") anim.ChangeAnim("WalkRight");
            }
            
            
            
            
            
            if (player != null) SafeSmartAIMove(L);
        }
        public virtual void SafeSmartAIMove(List<CollidableObject> c)
        {
            


            // Direction to the player scaled to Speed. With Speed 4 and the player diagonally
            // down-right, Dir is about (2.83,2.83), and Move truncates each axis to 2 pixels.
            Vector2 Dir = (player.Position - Position);
            Dir.Normalize();
            Dir = new Vector2(Dir.X * Speed, Dir.Y * Speed);
            Move(Dir, c);

        }

    }
}
