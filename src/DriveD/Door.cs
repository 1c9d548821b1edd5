/*
 * A 100 by 100 collidable door that advances its animation every update and draws its Image
 * stretched over its hitbox.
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
    class Door : CollidableObject
    {
        private Player player;
        public override void Update(Input Inp, List<CollidableObject> L)
        {
            anim.UpdateAnim();
        }
        public int placement { get; set; }
        Game1 game = Program.game;
        public Door(int place, String basedirectory, int x, int y): base(x, y, "Door", basedirectory, new List<Rectangle>())
        {
            posX = x;
            posY = y;
            // Added after the base constructor measured an empty list, so ObjWidth and ObjHeight
            // stay 0 and Centerpos equals the top-left corner.
            Hitboxes.Add(new Rectangle(x, y, 100, 100));
            placement = place;

        }

        public override void Draw(SpriteBatch b)
        {
            b.Draw(Image, Hitboxes[0], Color.White);
        }
    }
}
