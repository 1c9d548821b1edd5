/*
 * Moves a fired projectile in a straight line at a fixed speed, damaging the first enemy it
 * touches. It removes itself on hitting an enemy or a wall or on leaving the background. The
 * constructor scales the aim direction to the speed once, Update steps it each frame through Move,
 * and removal goes through Game.UpdateRemove.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace DriveD
{
    class Bullet : CollidableObject
    {
        float Theta;

        int Speed;
        Vector2 MovementDir;
        int Damage;
        Vector2 Origin;
        Game1 Game = Program.game;

        public Bullet(float theta, int speed, int damage, Vector2 Path, Vector2 CenterPoint, int ObjWidth, int ObjHeight, List<Rectangle> H, string ObjName, string BaseDirectory) : base(CenterPoint, ObjWidth, ObjHeight, H, ObjName, BaseDirectory)
        {
            Speed = speed;
            Damage = damage;
            Theta = theta;
            // Normalized then scaled, so the per-update step has length Speed; e.g. path (30,40)
            // and speed 10 give (6,8).
            MovementDir = Path;
            MovementDir.Normalize();
            MovementDir = new Vector2(MovementDir.X*Speed, MovementDir.Y*Speed);
            // Center of the image, used as the rotation pivot when drawing at the hitbox center.
            Origin = new Vector2(Image.Width / 2, Image.Height / 2);
        }

        public override void DebugDraw(SpriteBatch b)
        {
            if (!FacingLeft)
            {
                b.Draw(Image, new Vector2(Hitboxes[0].X + Hitboxes[0].Width / 2, Hitboxes[0].Y + Hitboxes[0].Height / 2), null, Color.White, Theta, Origin, new Vector2(0.5f, 0.5f), SpriteEffects.None, 0);
            }
            else
            {
                // Facing left draws at Position with the angle turned by PI and pivots at the
                // top-left corner instead of the center.
                b.Draw(Image, Position, null, Color.White, (float)(Theta + Math.PI), Vector2.Zero, new Vector2(0.5f, 0.5f), SpriteEffects.None, 0);
            }

        }

        public override void Update(Input Inp, List<CollidableObject> L)
        {
            BulletMove(L);
        }

        /// <summary>
        /// method to move the bullet,
        /// </summary>
        /// <param name="L">list of collidable objects</param>
        public void BulletMove(List<CollidableObject> L)
        {
            Move(MovementDir, L);
        }
        /// <summary>
        /// Unlike the base Move, nothing blocks the bullet; other objects, including other bullets,
        /// are only tested to decide damage or removal.
        /// </summary>
        public override void Move(Vector2 Movement, List<CollidableObject> L)
        {
            posmod = Movement;
            foreach (Rectangle x in Hitboxes)
            {
                Rectangle horizontal = new Rectangle(x.X + (int)posmod.X, x.Y, x.Width, x.Height);
                Rectangle vertical = new Rectangle(x.X, x.Y + (int)posmod.Y, x.Width, x.Height);

                foreach (CollidableObject y in L)
                {
                    if (y != this)
                    {
                        foreach (Rectangle G in y.Hitboxes)
                        {
                            if (horizontal.Intersects(G))
                            {
                                // An enemy hit applies Damage with zero invincibility frames,
                                // removes the bullet and returns at once, so it does not move this
                                // update.
                                if(y is Enemy)
                                {
                                    y.TakeDamage(0, Damage);
                                    Game.UpdateRemove(this);
                                    return;
                                }
                                // A wall only requests removal; the loop continues and the
                                // position still advances this update.
                                if(y.name == "Wall")
                                {
                                    Game.UpdateRemove(this);
                                }

                            }
                            if (vertical.Intersects(G))
                            {
                                if (y is Enemy)
                                {
                                    y.TakeDamage(0, Damage);
                                    Game.UpdateRemove(this);
                                    return;
                                }
                                if (y.name == "Wall")
                                {
                                    Game.UpdateRemove(this);
                                }
                            }
                        }
                    }
                }

                if (!horizontal.Intersects(Game1.BackgroundSize)) Game.UpdateRemove(this);
                if (!vertical.Intersects(Game1.BackgroundSize)) Game.UpdateRemove(this);

                // Added as floats, unlike the integer steps of the base Move, so fractional steps
                // accumulate; e.g. speed 7 at 45 degrees adds about 4.95 per axis. This runs once
                // per hitbox, and Arm's bullets carry one.
                posX += posmod.X;
                posY += posmod.Y;
            }
            for (int c = 0; c < Hitboxes.Count; c++)
            {

                // Realigns every hitbox top-left to the truncated position, so the hitbox that
                // started at the firing point moves to the object position on the first step.
                Hitboxes[c] = new Rectangle((int)posX, (int)posY, Hitboxes[c].Width, Hitboxes[c].Height);
            }
            
        }
    }
}
