/*
 * A 64x64 collectible that carries a weapon name in gun. The four-argument constructor picks
 * Sniper or MachineGun at random, and the two-argument one makes the Win pickup. Player.Move reads
 * gun on contact, and Draw tints the sprite to match it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DriveD
{
    class Pickup : CollidableObject
    {
        public string gun {get;set;}
        Game1 game = Program.game;
        Random rand = Program.game.R;
        /// <summary>
        /// This single rectangle serves as both the collision box and the draw rectangle.
        /// </summary>
        public List<Rectangle> hitboxes = new List<Rectangle>();
        Player player;
        int animDelay = 3;
        int gunRand = 0;
        public Pickup(int x, int y, string BaseDirectory, string ObjName) : base(x, y, ObjName, BaseDirectory, new List<Rectangle>()){
            hitboxes.Add(new Rectangle(x, y, 64, 64));
            Hitboxes = hitboxes;
            // Next(0, 2) returns 0 or 1, so both weapons are equally likely.
            gunRand = rand.Next(0, 2);
            if (gunRand == 0)
            {
                gun = "Sniper";
            }
            if (gunRand == 1)
            {
                gun = "MachineGun";
            }
        }
        public Pickup(int x, int y) : base(x, y, "WIN", "pickup"){
            hitboxes.Add(new Rectangle(x, y, 64, 64));
            Hitboxes = hitboxes;
            gunRand = rand.Next(0, 2);
            gun = "Win";
        }
        public override void Update(Input Inp, List<CollidableObject> L)
        {
            // The counter runs 3, 2, 1, 0 before advancing, so the animation moves one frame every
            // fourth Update.
            if (animDelay <= 0)
            {
                anim.UpdateAnim();
                animDelay = 3;
            }
            else
            {
                animDelay--;
            }
        }
        /// <summary>
        /// The texture is stretched to the hitbox and tinted by weapon; a gun value that matches
        /// none of the three draws nothing.
        /// </summary>
        public override void Draw(SpriteBatch b)
        {
            if( gun == "Win") b.Draw(Image, Hitboxes[0], Color.White);
            else if (gun == "Sniper")
            {
                b.Draw(Image, Hitboxes[0], Color.Blue);
            }
            else if (gun == "MachineGun")
            {
                b.Draw(Image, Hitboxes[0], Color.DarkSalmon);
            }
        }
    }
}
