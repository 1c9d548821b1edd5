/*
 * Aims a weapon sprite from the player toward the mouse, limits how often each gun type fires, and
 * spawns bullets along the aim direction. Each Update picks the animation and cooldown for the
 * current gun, counts cooldown frames, and recomputes the aim angle and firing point. On a click
 * with the cooldown elapsed, it hands a Bullet to Game.UpdateAdd, and Draw renders the sprite
 * rotated by that angle. The arm needs a Player for its firing point, passed in directly or looked
 * up by the name Player.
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
    class Arm : GameObject
    {

        public Arm(Player pl, Vector2 Position, string Basedir) : base((int)Position.X, (int)Position.Y, "Arm", "Arm")
        {
            player = pl;
            currentGun = guns.StartingGun;
            ArmHeight = Image.Height;
            ArmWidth = Image.Width;
            MousePos = Mouse.GetState().Position.ToVector2();
            currentGun = guns.StartingGun;
            path = MousePos - Position;
            // Unit vector from the arm position to the cursor; the initial firing point is one arm
            // width along it, offset down by half the arm height.
            NormalizedPath = path / path.Length();
            // Left-middle of the sprite, so rotation pivots at the end attached to the player.
            Origin = new Vector2(0,ArmHeight / 2);
            FiringPoint = NormalizedPath * ArmWidth + Position + new Vector2(0, ArmHeight / 2);
            // Atan only covers -PI/2 to PI/2, so PI is added when the cursor is left of the firing
            // point. For example, firing point (100,100) and cursor (50,100) give Atan(0) + PI =
            // PI, pointing left, while cursor (150,50) gives Atan(50 / -50) = -PI/4, up and right
            // on screen.
            if (MousePos.X <= FiringPoint.X)
            {
                Theta = (float)(Math.PI + Math.Atan((FiringPoint.Y - MousePos.Y) / (FiringPoint.X - MousePos.X)));
            }
            else
            {
                Theta = (float)Math.Atan((FiringPoint.Y - MousePos.Y) / (FiringPoint.X - MousePos.X));
            }
        }
        public void Changepos(int X, int Y)
        {
            posX = X;
            posY = Y;
        }
        private Vector2 Origin;
        private Player player;
        private float Theta;
        private Vector2 FiringPoint;
        private Vector2 NormalizedPath;
        private Vector2 path;
        private int ArmWidth;
        private int ArmHeight;
        private Vector2 MousePos;
        private Random r = new Random();
        int FIRELIMIT = 15;
        /// <summary>
        /// Updates since the last shot, capped at FIRELIMIT; starting at 15 lets the starting gun
        /// fire on the first click.
        /// </summary>
        int fired = 15;
        Game1 Game = Program.game;

        /// <summary>
        /// defines weapon types
        /// </summary>
        public enum guns
        {
            StartingGun,
            MachineGun,
            Sniper
        }

        public Arm.guns currentGun = guns.StartingGun;

        /// <summary>
        /// Finds the player by name through the game, so an object named Player must exist before
        /// this arm is built.
        /// </summary>
        public Arm(guns Gun, Vector2  Position, string Basedir) : this((Player)Program.game.GetObjectWithName("Player"), Position, Basedir)
        {
            currentGun = Gun;
        }

        /// <summary>
        /// Draws arm at origin point, rotating it to face the mouse
        /// </summary>
        /// <param name="b">spritebatch object</param>

        public override void Draw(SpriteBatch b)
        {
            if (!FacingLeft)
            {
                b.Draw(Image, Position, null, Color.White, Theta, Origin, new Vector2(0.5f, 0.5f), SpriteEffects.None, 0);
            }
            else
            {
                // Flipping vertically while facing left keeps the sprite upright once the rotation
                // passes PI/2.
                b.Draw(Image, Position, null, Color.White, Theta, Origin, new Vector2(0.5f, 0.5f), SpriteEffects.FlipVertically, 0);
            }
        }

        /// <summary>
        /// updates arm, point relative to where the mouse and the player are on screen
        /// </summary>
        /// <param name="Inp"> input  to check for mouse clicks </param>
        /// <param name="L">list of collidable objcets to check for collisions, enemies, bullets if enemies misssed, walls</param>
        public override void Update(Input Inp, List<CollidableObject> L)
        {
            // Runs every update, so ChangeAnim resets the animation frame to 0 each time and
            // FIRELIMIT follows the gun after a ChangeGun.
            switch (currentGun)
            {
                case guns.StartingGun:
                    FIRELIMIT = 15;
                    anim.ChangeAnim("Starter");
                    break;
                case guns.MachineGun:
                    anim.ChangeAnim("MultiShot");
                    FIRELIMIT = 5;
                    break;
                case guns.Sniper:
                    anim.ChangeAnim("Sniper");
                    FIRELIMIT = 45;
                    break;
                
            }

            // With limit 15, fired climbs to 15 and stays there, so a shot can happen at most once
            // per 15 updates.
            if(FIRELIMIT > fired)
            {
                fired++;
            }

            // Theta is computed from the cursor and firing point stored on the previous update,
            // before they are refreshed below.
            if (MousePos.X <= Position.X)
            {
                FacingLeft = true;
                Theta = (float)(Math.PI + Math.Atan((FiringPoint.Y - MousePos.Y) / (FiringPoint.X - MousePos.X)));
            }
            else
            {
                FacingLeft = false;
                Theta = (float)Math.Atan((FiringPoint.Y - MousePos.Y) / (FiringPoint.X - MousePos.X));

            }
            MousePos = Mouse.GetState().Position.ToVector2();
            path = MousePos - Position;
            NormalizedPath = path / path.Length();
            
            // Places the muzzle two thirds of the arm width from the player's center along the aim
            // direction.
            FiringPoint = NormalizedPath*ArmWidth / 1.5f + player.Centerpos;
            if (Inp.click == true && fired >= FIRELIMIT)
            {
                fired = 0;
                switch (currentGun)
                {
                    case guns.StartingGun:
                        // Arguments are angle, speed, damage, direction, center, size and a 10x10
                        // hitbox whose top-left starts at the firing point; the pistol uses speed
                        // 7 and damage 7, the sniper 60 and 25.
                        Game.UpdateAdd(new Bullet(Theta, 7, 7, MousePos - Position, FiringPoint, 10, 10, new List<Rectangle>() { new Rectangle((int)FiringPoint.X, (int)FiringPoint.Y, 10, 10)}, "Bullet", "Bullet"));
                        break;
                    case guns.MachineGun:
                        // Adds a random offset of -25 to 24 pixels on each axis to the aim target,
                        // spreading machine gun shots.
                        Game.UpdateAdd(new Bullet(Theta, 9, 4, MousePos + new Vector2(r.Next(50) - 25, r.Next(50) - 25) - Position, FiringPoint, 10, 10, new List<Rectangle>() { new Rectangle((int)FiringPoint.X, (int)FiringPoint.Y, 10, 10) }, "Bullet", "Bullet"));
                        break;
                    case guns.Sniper:
                        Game.UpdateAdd(new Bullet(Theta, 60, 25, MousePos - Position, FiringPoint, 10, 10, new List<Rectangle>() { new Rectangle((int)FiringPoint.X, (int)FiringPoint.Y, 10, 10) }, "Bullet", "Bullet"));
                        break;
                }
            }
        }

        /// <summary>
        /// Any string other than MachineGun, Sniper or Pistol leaves the gun unchanged; Pistol
        /// selects StartingGun.
        /// </summary>
        public void ChangeGun(string gun)
        {
            if(gun == "MachineGun")
            {
                currentGun = guns.MachineGun;
            }
            else if(gun == "Sniper")
            {
                currentGun = guns.Sniper;
            }
            else if(gun == "Pistol")
            {
                currentGun = guns.StartingGun;
            }
        }
    }
}
