/*
 * Drives the room editor as a user would, through real keys and mouse moves. Each test runs its
 * body on the game's own thread through GameFixture.Run and builds a scene with Room. It then
 * sends keys, mouse moves and clicks, each followed by a frame, and checks the scene, the saved
 * files and the drawn pixels. Editor puts the game in its editor state with the wand in walls
 * mode, Drag and Click give the game one frame per mouse step, and WallBoxes and Saved read back
 * what the editor made. The tests share one Game1, so each resets the scene before it starts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DriveD;
using Xunit;
using static DriveD.Tests.Play;

namespace DriveD.Tests
{
    /// <summary>
    /// Joins the collection whose fixture holds the one game, so these tests and the gameplay tests
    /// never run at the same time and all see the same Game1 and player.
    /// </summary>
    [Collection("Game")]
    public class EditorTests
    {
        readonly GameFixture game;

        public EditorTests(GameFixture game) { this.game = game; }

        // the editor with only the player, out of the way, and the wand, in its walls mode
        static void Editor(params GameObject[] things)
        {
            // Clearing first matters: objects left by an earlier test would otherwise still be in
            // the scene and in WallBoxes.
            Room(Game1.States.Editor, things);
            // Puts the player far from the spots the tests click, so a click meant for a wall or
            // enemy never lands on him.
            PlayerAt(1200, 700);
            Press(Keys.D1);
        }

        /// <summary>
        /// Every hitbox of every object named Wall; the border pieces, named TopWall and SideWall,
        /// are not among them, and Cast throws if a Wall is not a CollidableObject.
        /// </summary>
        static Rectangle[] WallBoxes() =>
            Program.game.GetObjectsWithName("Wall").Cast<CollidableObject>().SelectMany(w => w.Hitboxes).ToArray();

        /// <summary>
        /// One string per file in the room's folder under Content, and the scene is saved one
        /// object a file, so each string is one object's line.
        /// </summary>
        static string[] Saved(string room) => Directory.GetFiles("Content/" + room).Select(File.ReadAllText).ToArray();

        static void Drag(int fromX, int fromY, int toX, int toY)
        {
            // A frame after each step, so the game sees the press at the start point, the move and
            // the release at the end point as separate updates.
            MouseTo(fromX, fromY);
            Frame();
            Button(true);
            Frame();
            MouseTo(toX, toY);
            Frame();
            Button(false);
            Frame();
        }

        [Fact]
        public void Editor_EnterShowsTheRoomGreyWithTheBorderWallsOnceAndTheWandAtTheMouse() => game.Run(() =>
        {
            // a wand that has not added the border walls yet, as at the game's start
            typeof(EditingWand).GetField("walls", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Assert.Single(All<EditingWand>()), false);
            // Entering the editor from the main menu with Enter is what adds the border walls,
            // since the wand's flag was just cleared.
            Room(Game1.States.MainMenu);
            PlayerAt(1200, 700);
            Press(Keys.Enter);
            Assert.Equal(Game1.States.Editor, Program.game.CurrentState);
            MouseTo(310, 500);
            // Three frames let the wand follow the mouse; two TopWall and two SideWall objects,
            // not four, show the border was added once.
            Frame(3);
            Assert.Equal(2, Program.game.GetObjectsWithName("TopWall").Count);
            Assert.Equal(2, Program.game.GetObjectsWithName("SideWall").Count);
            // x 10 lies on the left border, drawn in the wall colour; 310,500 is under the wand,
            // drawn orange; the room at 700,600 must not be that green.
            Assert.Equal(new Color(128, 96, 64), Pixel(10, 400));
            Assert.Equal(new Color(255, 140, 0), Pixel(310, 500));
            Assert.NotEqual(new Color(34, 139, 34), Pixel(700, 600));
        });

        [Fact]
        public void WallsAndTiles_DragDrawsAWallAndKeys2To5PlaceTiles() => game.Run(() =>
        {
            Editor();
            Drag(400, 300, 500, 380);
            // From 400,300 to 500,380 gives a box 100 wide and 80 high.
            Assert.Contains(new Rectangle(400, 300, 100, 80), WallBoxes());
            // Dragged from the lower right corner up to the upper left, yet the box still starts
            // at the smaller corner: 400,500, 100 by 80.
            Drag(500, 580, 400, 500);
            Assert.Contains(new Rectangle(400, 500, 100, 80), WallBoxes());

            // a tile's corner is the cursor's, 5 pixels up and left of the mouse
            Press(Keys.D2);
            Click(600, 300);
            Press(Keys.D3);
            Click(700, 300);
            Press(Keys.D4);
            Click(800, 300);
            Press(Keys.D5);
            Click(900, 300);
            // Assert.Subset takes the superset first, so all four tiles must be among the wall
            // boxes: a click at 600,300 gives corner 595,295, and sizes grow from 32 by 32 with
            // key 2 to 96 by 64 with key 5.
            Assert.Subset(WallBoxes().ToHashSet(), new[] { new Rectangle(595, 295, 32, 32), new Rectangle(695, 295, 32, 64), new Rectangle(795, 295, 64, 64), new Rectangle(895, 295, 96, 64) }.ToHashSet());
        });

        [Fact]
        public void Delete_RemovesTheWallOrEnemyUnderTheCursorAtOnceAndFromTheSave() => game.Run(() =>
        {
            Editor();
            Drag(400, 300, 500, 380);
            // B then K with the mouse at 700,500 adds an enemy there, as the enemy test below
            // checks.
            Press(Keys.B);
            MouseTo(700, 500);
            Press(Keys.K);
            // Single picks the dragged wall out by its first hitbox and fails if none or several
            // match.
            GameObject wall = Program.game.GetObjectsWithName("Wall").Single(w => ((CollidableObject)w).Hitboxes[0] == new Rectangle(400, 300, 100, 80));
            Enemy enemy = Assert.Single(All<Enemy>());

            Press(Keys.D0);
            // 450,340 lies inside the wall's 400 to 500 by 300 to 380 and outside the enemy's box,
            // so only the wall goes.
            Click(450, 340);
            Assert.DoesNotContain(wall, Program.game.Scene);
            Assert.Contains(enemy, Program.game.Scene);
            // 730,535 lies inside the enemy's 60 by 70 box at 700,500.
            Click(730, 535);
            Assert.DoesNotContain(enemy, Program.game.Scene);

            Program.game.SaveScene("T12");
            // Neither the wall's box fields nor any Enemy line may be in the files written after
            // the deletes.
            Assert.DoesNotContain(Saved("T12"), l => l.Contains("|400|300|100|80|") || l.StartsWith("Enemy|"));
        });

        [Fact]
        public void Enemies_BThenKPlacesAnEnemyAtTheCursor() => game.Run(() =>
        {
            Editor();
            Press(Keys.B);
            MouseTo(500, 400);
            Press(Keys.K);
            Enemy enemy = Assert.Single(All<Enemy>());
            Assert.Equal(new Vector2(500, 400), enemy.Position);
            // The enemy's hitbox starts at its position, 60 wide and 70 high.
            Assert.Equal(new Rectangle(500, 400, 60, 70), enemy.Hitboxes[0]);

            // with the player deleted, an enemy placed then waits for him when the room is tried
            Room(Game1.States.Gameplay);
            PlayerAt(1200, 700);
            // M leaves play for the menu, Enter opens the editor, and 0 picks delete mode.
            Press(Keys.M, Keys.Enter, Keys.D0);
            // 1210,710 falls inside the player's box at 1200,700, so this click deletes him.
            Click(1210, 710);
            Assert.DoesNotContain(ThePlayer, Program.game.Scene);
            Press(Keys.B);
            MouseTo(500, 400);
            Press(Keys.K);
            // Right Alt down for a frame starts trying the room; three frames of play follow its
            // release.
            KeyDown(Keys.RightAlt);
            Frame();
            KeyUp(Keys.RightAlt);
            Frame(3);
            // With no player to walk to, the enemy is still where it was placed after three frames
            // of play.
            Assert.Equal(new Vector2(500, 400), Assert.Single(All<Enemy>()).Position);
        });

        [Fact]
        public void Items_IThenIOrWPlacesAGunOrAWinPickupAtTheCursor() => game.Run(() =>
        {
            Editor();
            Press(Keys.I);
            MouseTo(500, 400);
            Press(Keys.I);
            MouseTo(700, 400);
            Press(Keys.W);
            Frame(5);
            Pickup gun = Assert.Single(All<Pickup>(), p => p.name == "Pickup");
            // Each pickup lies 32 up and left of the mouse: 500,400 gives 468,368.
            Assert.Equal(new Vector2(468, 368), gun.Position);
            Assert.Contains(gun.gun, new[] { "Sniper", "MachineGun" });
            Pickup win = Assert.Single(All<Pickup>(), p => p.name == "WIN");
            Assert.Equal(new Vector2(668, 368), win.Position);
            Assert.Equal("Win", win.gun);
        });

        [Fact]
        public void Doors_ArrowKeysPlaceADoorAtThatEdge() => game.Run(() =>
        {
            Editor();
            Press(Keys.Up, Keys.Down, Keys.Left, Keys.Right);
            // Each arrow gives one door, in key order: placement 2 at the top, 4 at the bottom, 1
            // at the left and 3 at the right.
            Assert.Equal(new[] { (2, new Vector2(732, 32)), (4, new Vector2(732, 740)), (1, new Vector2(32, 412)), (3, new Vector2(1390, 412)) },
                All<Door>().Select(d => (d.placement, d.Position)));
        });

        [Fact]
        public void Grid_ODrawsTheGridOverTheRoom() => game.Run(() =>
        {
            Editor();
            // The mouse is moved away first so the wand is not drawn over the sampled pixel.
            MouseTo(100, 100);
            Frame();
            Color room = Pixel(700, 600);
            Assert.Equal(new Color(17, 70, 17), room);
            Press(Keys.O);
            // After O the grid changes that same pixel.
            Assert.NotEqual(room, Pixel(700, 600));
        });

        [Fact]
        public void Save_STypedNameAndEnterWriteOneFileAnObject() => game.Run(() =>
        {
            // The wall comes in through Editor, so the scene is the player, the wand and this
            // wall.
            Editor(Wall(400, 300, 100, 80));
            Frame();
            // S switches to the Naming state, where typed keys build the room name.
            Press(Keys.S);
            Assert.Equal(Game1.States.Naming, Program.game.CurrentState);
            // T, minus, 1 and 7 spell T-17; Enter saves under that name and returns to the editor.
            Press(Keys.T, Keys.OemMinus, Keys.D1, Keys.D7, Keys.Enter);
            Assert.Equal(Game1.States.Editor, Program.game.CurrentState);
            string[] saved = Saved("T-17");
            // One file per object in the scene, three here.
            Assert.Equal(Program.game.Scene.Count, saved.Length);
            // A wall's line is its type, position, the two names it was built with, then each
            // hitbox's x, y, width and height, each field followed by a bar.
            Assert.Contains("CollidableObject|400|300|Wall|Wall|400|300|100|80|", saved);
            Assert.Contains("Player|1200|700|Player|Player", saved);
            Assert.Contains("Wand|", saved);

            // no name: back to the editor, nothing written beside the game's content
            Press(Keys.S, Keys.Enter);
            Assert.Equal(Game1.States.Editor, Program.game.CurrentState);
            // GetFiles does not look into subfolders, so an empty list means no file went into
            // Content itself; named rooms live in folders below it.
            Assert.Empty(Directory.GetFiles("Content"));
        });

        [Fact]
        public void Load_LTypedNameAndEnterLoadEveryKindOfObjectSaved() => game.Run(() =>
        {
            Rectangle second = new Rectangle(140, 100, 20, 20);
            // One of each kind of object: a wall, an enemy, a door, a gun pickup, a win pickup,
            // and a wall with two hitboxes.
            Editor(Wall(400, 300, 100, 80), Enemy(600, 300, 0), new Door(2, "portal", 732, 32), new Pickup(800, 500, "pickup", "Pickup"), new Pickup(900, 500),
                new CollidableObject(100, 100, "Wall", "Wall", new List<Rectangle> { new Rectangle(100, 100, 20, 20), second }));
            Program.game.SaveScene("T-18");
            // Editor clears the scene, so what the asserts find can only come from the files.
            Editor();
            // L, then the name T-18 and Enter, loads that room.
            Press(Keys.L, Keys.T, Keys.OemMinus, Keys.D1, Keys.D8, Keys.Enter);
            Assert.Equal(Game1.States.Editor, Program.game.CurrentState);
            Assert.Contains(new Rectangle(400, 300, 100, 80), WallBoxes());
            Assert.Equal(new Vector2(600, 300), Assert.Single(All<Enemy>()).Position);
            Door door = Assert.Single(All<Door>());
            Assert.Equal((2, new Vector2(732, 32)), (door.placement, door.Position));
            Assert.Equal(new Vector2(800, 500), Assert.Single(All<Pickup>(), p => p.name == "Pickup").Position);
            Assert.Equal(new Vector2(900, 500), Assert.Single(All<Pickup>(), p => p.name == "WIN").Position);
            // The second hitbox of the two-box wall must come back too, not only the first.
            Assert.Contains(second, WallBoxes());

            // a name never saved: back to the editor with the room as it was
            Press(Keys.L, Keys.N, Keys.O, Keys.N, Keys.E, Keys.Enter);
            Assert.Equal(Game1.States.Editor, Program.game.CurrentState);
            // The room loaded from T-18 is still there, shown by the second hitbox.
            Assert.Contains(second, WallBoxes());
        });

        [Fact]
        public void Reset_RReloadsTheCurrentRoomFromItsFiles() => game.Run(() =>
        {
            Player player = ThePlayer;
            // RoomPos zero is ROOM00, the room saved at start.
            player.RoomPos = Vector2.Zero;
            Editor(Wall(400, 300, 100, 80));
            Press(Keys.R);
            // ROOM00 as Initialize saved it
            Assert.DoesNotContain(new Rectangle(400, 300, 100, 80), WallBoxes());
            // ROOM00 holds three enemies, and the wall added here is gone.
            Assert.Equal(3, All<Enemy>().Count);
            // The same Player object stays across the reload.
            Assert.Contains(player, Program.game.Scene);
        });

        [Fact]
        public void TryTheRoom_RightAltPlaysItAndEnterGoesBack() => game.Run(() =>
        {
            Editor();
            PlayerAt(600, 400);
            // Right Alt is released only after a frame, so the game sees it down.
            KeyDown(Keys.RightAlt);
            Frame();
            KeyUp(Keys.RightAlt);
            Assert.Equal(Game1.States.EditorGame, Program.game.CurrentState);
            Hold(Keys.D, 10);
            // Ten frames of D move the player 30 pixels, 3 a frame, so the tried room really
            // plays.
            Assert.Equal(new Vector2(630, 400), ThePlayer.Position);
            Press(Keys.Enter);
            Assert.Equal(Game1.States.Editor, Program.game.CurrentState);
        });
    }
}
