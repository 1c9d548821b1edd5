/*
 * Checks play as a user sees it: walking, walls, aiming and shooting, enemies, dashing, pickups,
 * guns, the win screen, doors and leaving. Most tests run on the fixture's game thread through
 * game.Run. Each builds a room with Room and PlayerAt, drives frames with keys and the mouse, then
 * asserts on the scene, positions, health, state and back-buffer pixels. Two tests instead start
 * the game as a separate process and wait for it to exit. Numbers are traced from a player box 32
 * wide and 64 high, whose centre is 16 right and 32 below his position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DriveD;
using Xunit;
using static DriveD.Tests.Play;

namespace DriveD.Tests
{
    /// <summary>
    /// Same collection as the editor tests, so both use the one game and never run together.
    /// </summary>
    [Collection("Game")]
    public class GameplayTests
    {
        readonly GameFixture game;

        public GameplayTests(GameFixture game) { this.game = game; }

        [Fact]
        public void Start_ShowsTheMenuAndSavesRoom00() => game.Run(() =>
        {
            // The window's client area is 1504 by 864.
            Assert.Equal(new Point(1504, 864), Program.game.Window.ClientBounds.Size);
            // Initialize saved the room it loads, one object a file
            string[] room = Directory.GetFiles("Content/ROOM00").Select(File.ReadAllText).ToArray();
            // ROOM00 as saved: three Enemy lines and one Player line.
            Assert.Equal(3, room.Count(l => l.StartsWith("Enemy|")));
            Assert.Single(room, l => l.StartsWith("Player|"));

            // Set directly, since an earlier test may have left another state.
            Program.game.CurrentState = Game1.States.MainMenu;
            Frame();
            // The menu background is this colour, and blue appears in two 30-pixel bands at y 700
            // and 735, 600 wide from x 500.
            Assert.Equal(new Color(200, 200, 220), Pixel(10, 10));
            Assert.Contains(Color.Blue, Pixels(new Rectangle(500, 700, 600, 30)));
            Assert.Contains(Color.Blue, Pixels(new Rectangle(500, 735, 600, 30)));
        });

        [Fact]
        public void Play_SpaceShowsTheRoomWhereWasdWalkAndWallsStop() => game.Run(() =>
        {
            Room(Game1.States.MainMenu, Wall(900, 300, 40, 300));
            PlayerAt(800, 400);
            Press(Keys.Space);
            Assert.Equal(Game1.States.Gameplay, Program.game.CurrentState);

            Hold(Keys.D, 30);
            // Thirty frames of D would move 90 pixels at 3 a frame, but he stops at 868, where his
            // right edge meets the wall at 900.
            Assert.Equal(new Vector2(868, 400), ThePlayer.Position);
            // 870,440 is on the player, drawn in this blue; 920,450 is on the wall, drawn in the
            // wall colour.
            Assert.Equal(new Color(30, 144, 255), Pixel(870, 440));
            Assert.Equal(new Color(128, 96, 64), Pixel(920, 450));
            Assert.Contains(Color.White, Pixels(new Rectangle(32, 32, 60, 30)));

            PlayerAt(800, 60);
            Hold(Keys.W, 25);
            // Twenty-five frames up from y 60 would go 75 pixels, but he stops at y 9.
            Assert.Equal(new Vector2(800, 9), ThePlayer.Position);
            Hold(Keys.A, 5);
            Hold(Keys.S, 5);
            // Five frames left and five down move 15 each: 800 to 785 and 9 to 24.
            Assert.Equal(new Vector2(785, 24), ThePlayer.Position);
        });

        [Fact]
        public void AimAndShoot_TheArmTurnsToTheMouseAndABulletHurtsTheEnemyItMeets() => game.Run(() =>
        {
            Color arm = new Color(60, 60, 60);
            Enemy enemy = Enemy(1100, 400, 0);
            Room(Game1.States.Gameplay, enemy);
            PlayerAt(700, 400);
            // the arm turns about the player's centre, (716, 432)
            MouseTo(1000, 432);
            Frame(3);
            // With the mouse right of the centre the arm covers 740,432, 24 right of it; with the
            // mouse left it covers 692,432 and no longer the right side.
            Assert.Equal(arm, Pixel(740, 432));
            MouseTo(400, 432);
            Frame(3);
            Assert.Equal(arm, Pixel(692, 432));
            Assert.NotEqual(arm, Pixel(740, 432));

            // Taking 95 leaves 5 of the enemy's 100, so the first bullet that hits removes it.
            enemy.TakeDamage(0, 95);
            MouseTo(1130, 432);
            Frame(3);
            Button(true);
            Frame();
            Button(false);
            Bullet bullet = Assert.Single(All<Bullet>());
            Vector2 fired = bullet.Position;
            Frame(10);
            // Ten frames move the bullet 70 pixels right and none down, 7 a frame toward a mouse
            // level with the centre.
            Assert.Equal(fired.X + 70, bullet.Position.X, 1);
            Assert.Equal(fired.Y, bullet.Position.Y, 1);
            // Up to 60 more frames for the bullet to reach the enemy at 1100; the loop stops once
            // the enemy is gone.
            for (int i = 0; i < 60 && Program.game.Scene.Contains(enemy); i++) Frame();
            Assert.DoesNotContain(enemy, Program.game.Scene);
            Assert.DoesNotContain(bullet, Program.game.Scene);

            // an enemy at the muzzle: the bullet starts inside it and hurts it once, 7 of its last 10
            Enemy close = Enemy(735, 400, 0);
            Room(Game1.States.Gameplay, close);
            close.TakeDamage(0, 90);
            Frame(15);
            Button(true);
            Frame();
            Button(false);
            Frame(5);
            // The bullet is gone after its one hit, and the enemy stays with 3 left.
            Assert.Empty(All<Bullet>());
            Assert.Contains(close, Program.game.Scene);
        });

        [Fact]
        public void Bullets_AreRemovedAtAWallAndAtTheRoomsEdgeOnly() => game.Run(() =>
        {
            // Each bullet's hitbox is a 10 by 10 square centred on its given position.
            Bullet toWall = new Bullet(0, 7, 7, new Vector2(1, 0), new Vector2(505, 205), 10, 10, new List<Rectangle> { new Rectangle(500, 200, 10, 10) }, "Bullet", "Bullet");
            Bullet toEdge = new Bullet(0, 7, 7, new Vector2(0, -1), new Vector2(905, 65), 10, 10, new List<Rectangle> { new Rectangle(900, 60, 10, 10) }, "Bullet", "Bullet");
            Bullet free = new Bullet(0, 1, 7, new Vector2(1, 0), new Vector2(305, 705), 10, 10, new List<Rectangle> { new Rectangle(300, 700, 10, 10) }, "Bullet", "Bullet");
            // toWall moves right into the wall at 560, toEdge moves up from y 60 toward the top,
            // and free moves right across open floor; after 15 frames only free is left.
            Room(Game1.States.Gameplay, Wall(560, 150, 20, 100), toWall, toEdge, free);
            PlayerAt(200, 400);
            Frame(15);
            Assert.DoesNotContain(toWall, Program.game.Scene);
            Assert.DoesNotContain(toEdge, Program.game.Scene);
            Assert.Contains(free, Program.game.Scene);
        });

        [Fact]
        public void Enemies_AtZeroHealthAreRemovedAndMayLeaveAGunPickup() => game.Run(() =>
        {
            // the seed whose first Next(30) is the 4 that drops a pickup
            Program.game.R = new Random(41);
            Enemy enemy = Enemy(1000, 500, 0);
            Room(Game1.States.Gameplay, enemy);
            PlayerAt(300, 300);
            enemy.TakeDamage(0, 100);
            Frame(6);
            Assert.DoesNotContain(enemy, Program.game.Scene);
            Pickup drop = Assert.Single(All<Pickup>());
            // The drop lies 32 up and left of the enemy's position: 1000,500 gives 968,468.
            Assert.Equal(new Vector2(968, 468), drop.Position);
            Assert.Contains(drop.gun, new[] { "Sniper", "MachineGun" });
        });

        [Fact]
        public void Enemies_WalkToThePlayerAndHurtHimThenHeIsInvincibleAWhile() => game.Run(() =>
        {
            Enemy enemy = Enemy(900, 400, 4);
            Room(Game1.States.Gameplay, enemy);
            PlayerAt(700, 400);
            // At most 100 frames for the first hit; the enemy starts 200 pixels right at speed 4.
            for (int i = 0; i < 100 && ThePlayer.health == 100; i++) Frame();
            Assert.InRange(enemy.Position.X, 700, 800);
            // Each hit takes 10.
            Assert.Equal(90, ThePlayer.health);
            Assert.True(ThePlayer.Invincible);
            // Twenty-five more frames bring no hit while he is invincible, and the second hit
            // lands within the 15 after.
            Frame(25);
            Assert.Equal(90, ThePlayer.health);
            Frame(15);
            Assert.Equal(80, ThePlayer.health);
        });

        /// <summary>
        /// Runs outside game.Run: a separate game process in a fresh Death folder gets Space and
        /// must exit within 60 seconds.
        /// </summary>
        [Fact]
        public void Enemies_CloseTheGameWhenThePlayerHasNoHealthLeft()
        {
            // ROOM00 as the game saves it at its first start: three enemies around the player
            Assert.True(ClosesAfter("space", "Death", 60));
        }

        [Fact]
        public void Dash_SpaceWhileWalkingDashesThroughEnemiesUnhurt() => game.Run(() =>
        {
            // The enemy stands 80 pixels right of the player, in his path.
            Room(Game1.States.Gameplay, Enemy(480, 380, 0));
            PlayerAt(400, 400);
            // D stays down through the dash, so he is walking when Space comes.
            KeyDown(Keys.D);
            Frame(2);
            Press(Keys.Space);
            Assert.True(ThePlayer.Invincible);
            float x = ThePlayer.Position.X;
            Frame(5);
            // Five frames of dash move 50 pixels, 10 a frame, against 3 a frame walking.
            Assert.Equal(x + 50, ThePlayer.Position.X);
            Frame(20);
            KeyUp(Keys.D);
            Assert.False(ThePlayer.Invincible);
            // Past 540, the enemy's right edge at 480 plus its 60 width, with all his health kept.
            Assert.True(ThePlayer.Position.X > 540);
            Assert.Equal(100, ThePlayer.health);
        });

        [Fact]
        public void GunPickup_ChangesTheArmsGunAndIsGone() => game.Run(() =>
        {
            // Fifteen frames of walking, 45 pixels, bring his right edge from 732 past the pickup
            // at 760.
            Pickup pickup = new Pickup(760, 400, "pickup", "Pickup");
            Room(Game1.States.Gameplay, pickup);
            PlayerAt(700, 400);
            Hold(Keys.D, 15);
            Assert.DoesNotContain(pickup, Program.game.Scene);
            // The arm's gun is now the pickup's, compared by name.
            Assert.Equal(pickup.gun, ThePlayer.arm.currentGun.ToString());
        });

        [Fact]
        public void Guns_FireAtTheirOwnRate() => game.Run(() =>
        {
            Room(Game1.States.Gameplay);
            PlayerAt(300, 400);
            MouseTo(1000, 432);
            // Counts new bullets over 30 frames with the button held, leaving out bullets already
            // in the scene; waitFrames pass first with the new gun.
            int Shots(string gun, int waitFrames)
            {
                ThePlayer.arm.ChangeGun(gun);
                Frame(waitFrames);
                var before = All<Bullet>();
                var shots = new HashSet<Bullet>();
                Button(true);
                for (int i = 0; i < 30; i++)
                {
                    Frame();
                    shots.UnionWith(All<Bullet>().Except(before));
                }
                Button(false);
                return shots.Count;
            }
            // In 30 frames the Pistol fires 2, the MachineGun 6 and the Sniper 1.
            Assert.Equal(2, Shots("Pistol", 15));
            Assert.Equal(6, Shots("MachineGun", 0));
            Assert.Equal(1, Shots("Sniper", 45));
        });

        [Fact]
        public void Win_TheWinPickupShowsTheWinScreen() => game.Run(() =>
        {
            // The Pickup built from two numbers is the win pickup, as the editor's load test also
            // shows.
            Room(Game1.States.Gameplay, new Pickup(760, 400));
            PlayerAt(700, 400);
            Hold(Keys.D, 15);
            Assert.Equal(Game1.States.Win, Program.game.CurrentState);
            Frame();
            // The win screen draws gold at 700,400.
            Assert.Equal(new Color(255, 215, 0), Pixel(700, 400));
        });

        [Fact]
        public void Doors_LeadToTheSavedRoomNextInTheirDirection() => game.Run(() =>
        {
            Player player = ThePlayer;
            Rectangle second = new Rectangle(140, 100, 20, 20);
            // The wall's second hitbox identifies this room when it is loaded again.
            Room(Game1.States.Gameplay, Enemy(300, 600, 0), new CollidableObject(100, 100, "Wall", "Wall", new List<Rectangle> { new Rectangle(100, 100, 20, 20), second }));
            // Saved as ROOM01, the room at RoomPos (0, 1).
            Program.game.SaveScene("ROOM01");
            // The top door, placement 2, at 732,200 lies on his way up.
            Room(Game1.States.Gameplay, new Door(2, "portal", 732, 200));
            player.RoomPos = Vector2.Zero;
            PlayerAt(760, 320);
            Hold(Keys.W, 10);
            // Through the top door RoomPos goes from (0, 0) to (0, 1).
            Assert.Equal(new Vector2(0, 1), player.RoomPos);
            Assert.Contains(player, Program.game.Scene);
            // through the top door, in at the bottom of ROOM01, still walking up
            Assert.Equal(752, player.Position.X);
            Assert.InRange(player.Position.Y, 570, 600);
            Assert.Contains(Program.game.Scene.OfType<CollidableObject>(), c => c.name == "Wall" && c.Hitboxes.Contains(second));
            // ROOM01's enemy, from its saved place on its way to the player
            Assert.InRange(Vector2.Distance(Assert.Single(All<Enemy>()).Position, new Vector2(300, 600)), 0, 50);
            // ROOM01 was saved without the door.
            Assert.Empty(All<Door>());
        });

        [Fact]
        public void Doors_ToARoomNeverSavedLeaveThePlayerInTheCurrentRoom() => game.Run(() =>
        {
            Player player = ThePlayer;
            Room(Game1.States.Gameplay, new Door(1, "portal", 32, 412));
            player.RoomPos = Vector2.Zero;
            PlayerAt(150, 430);
            Hold(Keys.A, 10);
            // No room was ever saved to the left, so RoomPos stays zero.
            Assert.Equal(Vector2.Zero, player.RoomPos);
            Assert.Contains(player, Program.game.Scene);
            // ROOM00, reloaded
            Assert.Equal(3, All<Enemy>().Count);
        });

        [Fact]
        public void MenuAndExit_MAndBackGoToTheMenuAndEscapeClosesTheGame()
        {
            game.Run(() =>
            {
                Room(Game1.States.Gameplay);
                // M leaves play for the menu; Back leaves the editor for it.
                Press(Keys.M);
                Assert.Equal(Game1.States.MainMenu, Program.game.CurrentState);
                Room(Game1.States.Editor);
                Press(Keys.Back);
                Assert.Equal(Game1.States.MainMenu, Program.game.CurrentState);
            });
            // Escape in a fresh game process, in its own Escape folder, must close it within 20
            // seconds.
            Assert.True(ClosesAfter("Escape", "Escape", 20));
        }
    }
}
