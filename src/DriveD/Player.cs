/*
 * Controls the player character. Each Update turns input into movement and moves pixel by pixel
 * with collision against the room's collidable objects. It reacts to what it touches: doors load a
 * neighbouring room, pickups change the arm's gun or win the game, and enemies stop blocking
 * during invincibility. Two hitboxes, a larger draw rectangle and posX/posY are kept in step, and
 * Update rebuilds the hitboxes from the position whenever they drift. A dash replaces walking
 * input for a set number of frames and then starts a cooldown.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DriveD
{
    class Player : CollidableObject
    {
        public Arm arm;
        /// <summary>
        /// This is the cooldown in frames; AdvMove counts it down only while no dash is running.
        /// </summary>
        public int dashTimer;
        /// <summary>
        /// These setters move only posX/posY; the hitboxes catch up in the next Update.
        /// </summary>
        public int X { set { posX = value; } }
        public int Y { set { posY = value; } }
        /// <summary>
        /// This holds the dash frames left, and while it is positive dashVector is used in place of
        /// input.
        /// </summary>
        public int dash;
        public Vector2 dashVector;
        bool animate = false;
        Rectangle DestRect = new Rectangle();
        bool invisible = false;
        int invincible = 0;
        bool start;
        /// <summary>
        /// This is true while the hit or door frame counter runs or a dash is in progress; both the
        /// door transitions and enemy blocking check it.
        /// </summary>
        public bool Invincible { get { return InvincibleFrames > 0 || dash > 0; } }

        /// <summary>
        /// These are the grid coordinates of the current room, which NextRoom uses to build the
        /// scene name.
        /// </summary>
        public Vector2 RoomPos = Vector2.Zero;
        public int health = 100;
        /// <summary>
        /// The head hitbox is 32x24 at the position, and the body hitbox is 16x36, 8 px in and 24
        /// px down. The 64x80 draw rectangle sits 16 px left and 4 px above, so the sprite
        /// overhangs both boxes.
        /// </summary>
        public Player(int X, int Y, string ObjName, string BaseDirectory) : base(X, Y, ObjName, BaseDirectory) { start = false; arm = new Arm(this, Centerpos, "Arm"); dash = 0; List<Rectangle> rectangles = new List<Rectangle>() { 

                new Rectangle(X, Y, 32, 24), 
                new Rectangle(X + 8, Y + 24, 16, 36) };
                Hitboxes = rectangles;  RoomPos = new Vector2(0, 0);
                ObjWidth = 32; ObjHeight = 64;
            DestRect = new Rectangle((int)posX - 16, (int)posY - 4, 64, 80);
        }
        public override void TakeDamage(int inv, int Dmg)
        {
            // Health can go negative, and Update checks health <= 0 on its next call.
            health -= Dmg;
            base.TakeDamage(inv, Dmg);
        }

        public override void Move(Vector2 Movement, List<CollidableObject> Collide)
        {
            posmod = Movement;
            // Each axis is tested on its own shifted copy of the hitbox, so a wall to the side
            // cancels only the X part and the player can still slide along it.
            foreach (Rectangle i in Hitboxes)
            {

                Rectangle tempX = new Rectangle(i.X + (int)posmod.X, i.Y, i.Width, i.Height);
                Rectangle tempY = new Rectangle(i.X, i.Y + (int)posmod.Y, i.Width, i.Height);
                foreach (CollidableObject c in Collide)
                {
                    if (c != this)
                    {
                        // Bullets never block or trigger anything here.
                        if (!(c is Bullet))
                        {
                            foreach (Rectangle j in c.Hitboxes)
                            {

                                if (tempX.Intersects(j))
                                {
                                    // Touching a door while not invincible sets 30 invincible
                                    // frames, which stops any further door from triggering during
                                    // that time, and then loads the neighbouring room.
                                    if (c is Door)
                                    {
                                        if (tempX.Intersects(j) && !Invincible)
                                        {
                                            InvincibleFrames = 30;
                                            NextRoom(((Door)c).placement);
                                        }
                                    }
                                    // Everything except enemies blocks the step; an enemy blocks
                                    // only while the player is not invincible, so a dash or hit
                                    // recovery passes through it.
                                    if (!(c is Enemy) || !Invincible)
                                        posmod = new Vector2(0, posmod.Y);
                                    // A Win pickup switches the game state and returns before any
                                    // movement is applied; other pickups hand their gun to the arm
                                    // and are removed from the scene.
                                    if (c is Pickup) { if (((Pickup)c).gun == "Win") { Program.game.CurrentState = Game1.States.Win; return; } arm.ChangeGun(((Pickup)c).gun); Program.game.UpdateRemove(c); }
                                }
                                // The vertical step gets the same door, blocking and pickup
                                // handling.
                                if (tempY.Intersects(j))
                                {
                                    if (c is Door)
                                    {
                                        if (tempY.Intersects(j) && !Invincible)
                                        {
                                            InvincibleFrames = 30;
                                            NextRoom(((Door)c).placement);
                                        }
                                    }
                                    if (!(c is Enemy) || !Invincible)
                                        posmod = new Vector2(posmod.X, 0);
                                    if (c is Pickup) { if (((Pickup)c).gun == "Win") { Program.game.CurrentState = Game1.States.Win; return; } arm.ChangeGun(((Pickup)c).gun); Program.game.UpdateRemove(c); }
                                }
                            }
                        }
                    }

                }
                // A step is cancelled when the hitbox would no longer overlap Game1.BackgroundSize
                // at all.
                if (!tempX.Intersects(Game1.BackgroundSize))
                    posmod = new Vector2(0, posmod.Y);
                if (!tempY.Intersects(Game1.BackgroundSize))
                    posmod = new Vector2(posmod.X, 0);
            }
            // After all checks, every hitbox, the draw rectangle and the position shift by the
            // same allowed amount, so they stay aligned.
            for (int x = 0; x < Hitboxes.Count; x++)
            {
                Hitboxes[x] = new Rectangle(Hitboxes[x].X + (int)posmod.X, Hitboxes[x].Y + (int)posmod.Y, Hitboxes[x].Width, Hitboxes[x].Height);
            }
            DestRect.Location = new Point(DestRect.Location.X + (int)posmod.X, DestRect.Location.Y + (int)posmod.Y);
            posX += (int)posmod.X;
            posY += (int)posmod.Y;
        }
        public override void Update(Input Inp, List<CollidableObject> L)
        {
            // Both hitboxes are rebuilt from posX/posY when the head box no longer matches the
            // position, such as after the X or Y setters place the player elsewhere.
            if (!(Hitboxes[0].Y == posY))
            {
                Hitboxes = new List<Rectangle>() { 

                new Rectangle((int)posX, (int)posY, 32, 24), 
                new Rectangle((int)posX + 8, (int)posY + 24, 16, 36) };
            }
            if (!(Hitboxes[0].X == posX))
            {
                Hitboxes = new List<Rectangle>() { 

                new Rectangle((int)posX, (int)posY, 32, 24), 
                new Rectangle((int)posX + 8, (int)posY + 24, 16, 36) };
            }
            // The draw rectangle is recomputed from the position on every call.
            DestRect = new Rectangle((int)posX - 16, (int)posY - 4, 64, 80);
            // Pressing K on this frame skips the whole update, so there is no death check, arm
            // update or movement for that frame.
            if (Inp.KeyPressed(Keys.K))
            {
            }
            else
            {
                // At zero or less health the player is removed from the scene and the game exits.
                if (health <= 0)
                {
                    Kill(Program.game.Scene, L);
                    Program.game.Exit();
                }
                // The arm is moved to the body's centre before the body moves this frame, so it
                // uses the position from before this frame's movement.
                arm.Changepos((int)Centerpos.X, (int)Centerpos.Y);
                arm.Update(Inp, L);
                arm.anim.UpdateAnim();

                // The toggle advances the body animation on every other Update.
                if (animate)
                {
                    anim.UpdateAnim();
                    animate = false;
                }
                else
                {
                    animate = true;

                }
                //Flips Sprite
                if (anim.Current == "WalkingRight")
                {
                    // While walking, horizontal input sets which way the sprite faces, and with no
                    // input on either axis it falls back to idle.
                    if (Inp.StickPos[0] > 0 && FacingLeft)
                    {
                        anim.ChangeAnim("WalkingRight");
                        FacingLeft = false;
                    }
                    else if (Inp.StickPos[0] < 0 && !FacingLeft)
                    {
                        anim.ChangeAnim("WalkingRight");
                        FacingLeft = true;
                    }
                    else if (Inp.StickPos[0] == 0 && Inp.StickPos[1] == 0)
                    {
                        anim.ChangeAnim("IdleRight");
                    }
                }
                if (anim.Current == "IdleRight")
                {
                    // From idle, any stick input starts walking; horizontal input also sets the
                    // facing, while vertical input alone keeps it.
                    if (Inp.StickPos[0] > 0)
                    {
                        anim.ChangeAnim("WalkingRight");
                        FacingLeft = false;
                    }
                    else if (Inp.StickPos[0] < 0)
                    {
                        anim.ChangeAnim("WalkingRight");
                        FacingLeft = true;
                    }
                    else if (Inp.StickPos[1] != 0)
                    {
                        anim.ChangeAnim("WalkingRight");
                    }
                }


                // Walking speed is 3 px per axis, and StickPos[1] is negated because up is +1 in
                // Input while screen Y grows downward; with W and D held this gives (3, -3).
                AdvMove(new Vector2(Inp.StickPos[0] * 3, Inp.StickPos[1] * -3), L);

                
            }
        }
        public void AdvMove(Vector2 Movement, List<CollidableObject> L)
        {
            // An active dash replaces the requested movement with dashVector on each remaining
            // dash frame.
            if (dash > 0)
            {
                Movement = dashVector;
                dash--;
            }
            else if (dashTimer > 0)
            {
                dashTimer--;
            }
            // Movement is applied one unit at a time, alternating X and Y, so every step goes
            // through Move's collision checks; (3, -3) becomes X+1 then Y-1, three times.
            while (true)
            {
                if (Movement.X != 0)
                {
                    // Dividing by the absolute value gives the sign, so a fractional remainder
                    // still makes a full 1 px step: 2.5 gives steps of 1, 1 and 1, and the last
                    // subtraction is clamped to 0.
                    Move(new Vector2(Movement.X / Math.Abs(Movement.X), 0), L);
                    if (Movement.X > 0)
                    {
                        Movement.X -= 1;
                        // The clamp stops a fractional remainder from crossing zero and reversing
                        // direction.
                        if (Movement.X < 0) { Movement.X = 0; }
                    }
                    else
                    {
                        Movement.X += 1;
                        if (Movement.X > 0) { Movement.X = 0; }
                    }
                }
                if (Movement.Y != 0)
                {
                    Move(new Vector2(0, Movement.Y / Math.Abs(Movement.Y)), L);
                    if (Movement.Y > 0)
                    {
                        Movement.Y -= 1;
                        if (Movement.Y < 0) { Movement.Y = 0; }
                    }
                    else
                    {
                        Movement.Y += 1;
                        if (Movement.Y > 0) { Movement.Y = 0; }
                    }
                }
                // The loop ends only when both axes are used up.
                if (Movement.X == 0 && Movement.Y == 0) { break; }

            }
        }

        public void NextRoom(int placement)
        {
            // The old coordinates are kept so they can be restored if loading the new room throws.
            Vector2 tRoomPos = RoomPos;
            Vector2 P = Vector2.Zero;
            // placement picks the neighbour with a fixed spawn point: 1 is X-1 at (1200, 432), 2
            // is Y+1 at (752, 600), 3 is X+1 at (200, 432) and 4 is Y-1 at (752, 200). Any other
            // value reloads the same room at (752, 432).
            switch (placement)
            {
                case 1:
                    RoomPos = RoomPos + new Vector2(-1, 0);
                    P.X = 1200;
                    P.Y = 432;
                    break;
                case 2:
                    RoomPos = RoomPos + new Vector2(0, 1);
                    P.X = 752;
                    P.Y = 600;
                    break;
                case 3:
                    RoomPos = RoomPos + new Vector2(1, 0);
                    P.X = 200;
                    P.Y = 432;
                    break;
                case 4:
                    RoomPos = RoomPos + new Vector2(0, -1);
                    P.X = 752;
                    P.Y = 200;
                    break;
                default:
                    P.X = 752;
                    P.Y = 432;
                    break;
            }
            try
            {
                // The scene name joins the room coordinates, so RoomPos (1, -1) gives ROOM1-1.
                Program.game.LoadScene("ROOM" + (int)RoomPos.X + "" + (int)RoomPos.Y, P);
            }
            catch
            {
                // If the load throws, the old coordinates come back and the current room is loaded
                // again at the central spawn point.
                RoomPos = tRoomPos;
                Program.game.LoadScene("ROOM" + (int)RoomPos.X + "" + (int)RoomPos.Y, new Vector2(752, 432));
            }
        }
        
        /// <summary>
        /// The body is drawn only while InvincibleFrames is above zero, using the 64x80 draw
        /// rectangle; this leaves the counter and the arm untouched.
        /// </summary>
        public override void Draw(SpriteBatch b)
        {
            if (InvincibleFrames > 0)
            {
                if (FacingLeft) b.Draw(Image, DestRect, null, Color.White, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);
                else
                {
                    b.Draw(Image, DestRect, Color.White);
                }
            }

        }
        /// <summary>
        /// Health is shown at (32, 32), then the body and arm are drawn. While InvincibleFrames
        /// runs they appear only on even values, which gives a flicker, and each call lowers the
        /// counter by one.
        /// </summary>
        public override void DebugDraw(SpriteBatch b)
        {
            b.DrawString(Program.game.menuFont, health.ToString(), new Vector2(32, 32), Color.White);

            if (InvincibleFrames > 0)
            {
                if (InvincibleFrames % 2 == 0)
                {
                    if (FacingLeft) b.Draw(Image, DestRect, null, Color.White, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);
                    else
                    {
                        b.Draw(Image, DestRect, Color.White);
                    }
                    arm.Draw(b);
                }
                InvincibleFrames--;
            }
            else
            {
                if (FacingLeft) b.Draw(Image, DestRect, null, Color.White, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);
                else
                {
                    b.Draw(Image, DestRect, Color.White);
                }
                arm.Draw(b);
            }
        }
        /// <summary>
        /// This starts a 60-frame dash with no cooldown check and leaves dashTimer unchanged.
        /// </summary>
        public void Dash(Vector2 v)
        {
            dashVector = v;
            dash = 60;
        }
        /// <summary>
        /// A dash starts only once the cooldown is over, and both dash and dashTimer get i. Because
        /// AdvMove counts dashTimer down only after the dash ends, i = 10 gives 10 dash frames and
        /// then 10 cooldown frames before the next dash is accepted.
        /// </summary>
        public void Dash(Vector2 v, int i)
        {
            if (dashTimer <= 0)
            {
                dashTimer = i;
                dashVector = v;
                dash = i;
            }
        }
    }
}
