using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;


namespace DriveD
{
    class EditingWand : GameObject
    {
        /// <summary>
        /// Plain white texture, tinted red in Draw to show the wall rectangle being dragged in wall
        /// mode.
        /// </summary>
        private Texture2D EditorTexture;
        /// <summary>
        /// True from the first clicked frame of a wall-mode drag, when the anchor is taken, until
        /// the frame the button is released.
        /// </summary>
        private bool held;

        /// <summary>
        /// Wall rectangle under construction. After each frame without a click in wall mode it is
        /// reset to (-100,-100,0,0), which Draw and Edit treat as no drag in progress.
        /// </summary>
        private Rectangle CurrRect;
        /// <summary>
        /// A 10 by 10 square around the mouse, repositioned in Draw. Its top-left is where tiles
        /// are stamped, and its area is what the Delete tool hit-tests.
        /// </summary>
        private Rectangle Cursor;

        /// <summary>
        /// Set on the first Edit call so the four border walls are added only once per wand.
        /// </summary>
        bool walls = false;
        Game1 Game = Program.game;
        /// <summary>
        /// Cursor tint Draw uses whenever its red case does not apply.
        /// </summary>
        public Color color = Color.White;

        /// <summary>
        /// Active tool; the wand starts in wall-dragging mode.
        /// </summary>
        EditingState State = EditingState.Walls;
        /// <summary>
        /// Loads the White texture, samples the mouse into posX and posY, and gives Cursor a first
        /// value; Draw recomputes Cursor each time it runs.
        /// </summary>
        public EditingWand() : base("Editor","Editor")
        {
            EditorTexture = Game.Content.Load<Texture2D>("White");
            held = false;
            posX = Mouse.GetState().Position.X;
            posY = Mouse.GetState().Position.Y;
            Cursor = new Rectangle(x-5, y+5, 10, 10);

        }
        public override void Update(Input Inp, List<CollidableObject> L)
        {
                
            
        }
        /// <summary>
        /// Returns true as soon as the cursor square overlaps any one of the object's hitboxes, so
        /// an object with no hitboxes never matches.
        /// </summary>
        bool CollisionCheck(CollidableObject col)
        {
            foreach (var hitb in col.Hitboxes)
            {
                if(Cursor.Intersects(hitb))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Reading x samples the mouse and also writes posX, so every read keeps the inherited
        /// position in step with the mouse. The y property does the same for posY.
        /// </summary>
        protected int x
        {
            get
            {
                posX = Mouse.GetState().Position.X; return (int)posX;
            }
        }
        protected int y
        {
            get
            {
                posY = Mouse.GetState().Position.Y;return (int)posY;
            }
        }
        /// <summary>
        /// Mouse position as a vector built from x and y, so reading it also refreshes posX and
        /// posY.
        /// </summary>
        public Vector2 Position
        {
            get
            {
                return new Vector2(x, y);
            }
        }

        public override void Draw(SpriteBatch b)
        {
            // Recentres the cursor on the mouse: with the mouse at (400,300), Cursor becomes
            // (395,295,10,10).
            Cursor.X = x - 5;Cursor.Y = y - 5;Cursor.Width = 10;Cursor.Height = 10;

            // Shows the dragged wall, skipped while CurrRect holds the (-100,-100,0,0) marker.
            if(CurrRect != new Rectangle(-100,-100,0,0))
            {
                b.Draw(EditorTexture, CurrRect, Color.Red);
            }
            if (Position.X == 300)
            {
                b.Draw(Image, Cursor , Color.Red);
                
            }
            else
            {
                b.Draw(Image, Cursor , color);
            }
        }
        /// <summary>
        /// Runs the arrow-key doors and the one-time border walls before the per-tool switch, so
        /// both apply whatever tool is active.
        /// </summary>
        public void Edit(List<GameObject> DrawStuff, List<CollidableObject> LevelStuff, Input Inp)
        {
            
            // Each arrow press adds a Door at a fixed spot near the matching screen edge. The
            // first argument pairs 2 with Up, 4 with Down, 1 with Left and 3 with Right, the same
            // pairing used in the Doors case.
            if(Inp.KeyPressed(Keys.Up))
            {
                Game.Add(new Door(2, "portal", 732, 32));
            }
            if (Inp.KeyPressed(Keys.Down))
            {
                Game.Add(new Door(4, "portal", 732, 740));
            }
            if (Inp.KeyPressed(Keys.Left))
            {
                Game.Add(new Door(1, "portal", 32, 412));
            }
            if (Inp.KeyPressed(Keys.Right))
            {
                Game.Add(new Door(3, "portal", 1390, 412));
            }
            // Border walls are 32 pixels thick. The side walls start at y 32 and are 64 shorter
            // than the viewport, so they fit between the top and bottom strips. For a 1280 by 720
            // viewport, the bottom strip sits at y 688 and each side wall is 656 tall.
            if(!walls)
            {
                walls = true;
                Game.Add(new CollidableObject(0, 0, "TopWall", "Topwall", new List<Rectangle>() { new Rectangle(0, 0, Game.GraphicsDevice.Viewport.Width, 32) }));
                Game.Add(new CollidableObject(0, Game.GraphicsDevice.Viewport.Height - 32, "TopWall", "Topwall", new List<Rectangle>() { new Rectangle(0, Game.GraphicsDevice.Viewport.Height - 32, Game.GraphicsDevice.Viewport.Width, 32) }));
                Game.Add(new CollidableObject(0, 32, "SideWall", "Sidewall", new List<Rectangle>() { new Rectangle(0, 32, 32, Game.GraphicsDevice.Viewport.Height - 64) }));
                Game.Add(new CollidableObject(Game.GraphicsDevice.Viewport.Width - 32, 32, "SideWall", "Sidewall", new List<Rectangle>() { new Rectangle(Game.GraphicsDevice.Viewport.Width - 32, 32, 32, Game.GraphicsDevice.Viewport.Height - 64) }));
               
            }
            


            // Each case checks tool-switch keys first and then the tool's own action. Number keys
            // read the keyboard directly and act on every frame they are held, while letter keys
            // go through Inp. If several switch keys are held, the last matching check in the case
            // wins.
            switch(State)
            {
                
                case EditingState.Walls:
                    if(Keyboard.GetState().IsKeyDown(Keys.D2))
                    {
                        State = EditingState.Tile1x1;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D3))
                    {
                        State = EditingState.Tile1x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D4))
                    {
                        State = EditingState.Tile2x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D5))
                    {
                        State = EditingState.Tile3x2;
                    }
                    if(Keyboard.GetState().IsKeyDown(Keys.D0))
                    {
                        State = EditingState.Delete;
                    }
                    if(Inp.KeyPressed(Keys.B))
                    {
                        State = EditingState.Enemies;
                    }
                    if(Inp.KeyPressed(Keys.I))
                    {
                        State = EditingState.Item;
                    }
                    // The first clicked frame anchors a zero-size rectangle at the mouse. Each
                    // later clicked frame stretches it to the current mouse, so width and height
                    // go negative when dragging up or left.
                    if (Inp.click)
                    {
                        if (held == false)
                        {
                            CurrRect = new Rectangle(x, y, 0, 0);
                            held = true;
                        }
                        else
                        {
                            CurrRect = new Rectangle(CurrRect.X, CurrRect.Y, x - CurrRect.X, y - CurrRect.Y);
                        }
                    }
                    else
                    {
                        
                        if(CurrRect != new Rectangle(-100, -100, 0, 0))
                        {
                            // Normalises a backwards drag before the wall is built. Anchor
                            // (200,150) dragged to (120,180) gives width -80 and height 30, so
                            // Left is 200 and Right is 120, and the result is (120,150,80,30).
                            CurrRect = new Rectangle(Math.Min(CurrRect.Left, CurrRect.Right), Math.Min(CurrRect.Top, CurrRect.Bottom), Math.Abs(CurrRect.Width), Math.Abs(CurrRect.Height));
                            Game.Add(new CollidableObject(CurrRect.X, CurrRect.Y, "Wall", "Wall", new List<Rectangle>() { CurrRect }));
                        }
                        
                        // Reset on every frame without a click, so the next click takes a fresh
                        // anchor and Draw stops the preview.
                        held = false;
                        CurrRect = new Rectangle(-100, -100, 0, 0);
                    }
                    break;
                // Enemy placement: K adds an enemy whose 60 by 70 hitbox has its top-left at the
                // mouse, with speed 4. The tool keys checked here are D1, D3, D4, D5, D0 and I.
                case EditingState.Enemies:

                    if (Inp.KeyPressed(Keys.K))
                    {
                            Game.Add(new Enemy((int)Position.X, (int)Position.Y, "Enemy", "VirusMelee", new List<Rectangle>() { new Rectangle((int)Position.X, (int)Position.Y, 60, 70) }, 4));
                        
                        
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D1))
                    {
                        State = EditingState.Walls;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D3))
                    {
                        State = EditingState.Tile1x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D4))
                    {
                        State = EditingState.Tile2x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D5))
                    {
                        State = EditingState.Tile3x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D0))
                    {
                        State = EditingState.Delete;
                    }
                    if (Inp.KeyPressed(Keys.I))
                    {
                        State = EditingState.Item;
                    }
                    break;


                // Arrow presses here add a door offset 50 pixels up and left of the mouse. On the
                // same press, the fixed edge door from above the switch is also added.
                case EditingState.Doors:

                    if (Inp.KeyPressed(Keys.Up))
                    {
                        Game.Add(new Door(2,"portal", (int)Position.X - 50, (int)Position.Y - 50));
                    }
                    if (Inp.KeyPressed(Keys.Down))
                    {
                        Game.Add(new Door(4, "portal", (int)Position.X - 50, (int)Position.Y - 50));
                    }
                    if (Inp.KeyPressed(Keys.Left))
                    {
                        Game.Add(new Door(1, "portal", (int)Position.X - 50, (int)Position.Y - 50));
                    }
                    if (Inp.KeyPressed(Keys.Right))
                    {
                        Game.Add(new Door(3, "portal", (int)Position.X -50, (int)Position.Y - 50));
                    }
                    break;

                case EditingState.Item:
                    if (Keyboard.GetState().IsKeyDown(Keys.D1))
                    {
                        State = EditingState.Walls;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D2))
                    {
                        State = EditingState.Tile1x1;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D3))
                    {
                        State = EditingState.Tile1x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D4))
                    {
                        State = EditingState.Tile2x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D5))
                    {
                        State = EditingState.Tile3x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D0))
                    {
                        State = EditingState.Delete;
                    }
                    if (Inp.KeyPressed(Keys.B))
                    {
                        State = EditingState.Enemies;
                    }
                    if (Inp.KeyPressed(Keys.W))
                    {
                        Game.Add(new Pickup(x - 32, y - 32));
                    }
                    if (Inp.KeyPressed(Keys.I))
                    {
                        Game.Add(new Pickup(x-32, y-32, "pickup", "Pickup"));
                    }
                    break;

                // Tile tools stamp one fixed-size wall per Singleclick, with its top-left at the
                // cursor square's corner, 5 pixels up and left of the mouse. With the mouse at
                // (400,300) this tool adds a wall at (395,295,32,32).
                case EditingState.Tile1x1:
                    if (Keyboard.GetState().IsKeyDown(Keys.D1))
                    {
                        State = EditingState.Walls;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D3))
                    {
                        State = EditingState.Tile1x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D4))
                    {
                        State = EditingState.Tile2x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D5))
                    {
                        State = EditingState.Tile3x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D0))
                    {
                        State = EditingState.Delete;
                    }
                    if (Inp.KeyPressed(Keys.B))
                    {
                        State = EditingState.Enemies;
                    }
                    if (Inp.KeyPressed(Keys.I))
                    {
                        State = EditingState.Item;
                    }
                    if (Inp.Singleclick())
                    {
                        CurrRect = new Rectangle(Cursor.X, Cursor.Y, 32, 32);

                        if (CurrRect != new Rectangle(-100, -100, 0, 0))
                        {
                            Game.Add(new CollidableObject(CurrRect.X, CurrRect.Y, "Wall", "Wall", new List<Rectangle>() { CurrRect }));
                        }
                    }
                    break;
                    
                // Stamps a wall 32 wide and 64 tall at the cursor corner.
                case EditingState.Tile1x2:
                    if (Keyboard.GetState().IsKeyDown(Keys.D1))
                    {
                        State = EditingState.Walls;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D2))
                    {
                        State = EditingState.Tile1x1;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D4))
                    {
                        State = EditingState.Tile2x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D5))
                    {
                        State = EditingState.Tile3x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D0))
                    {
                        State = EditingState.Delete;
                    }
                    if (Inp.KeyPressed(Keys.B))
                    {
                        State = EditingState.Enemies;
                    }
                    if (Inp.KeyPressed(Keys.I))
                    {
                        State = EditingState.Item;
                    }
                    if (Inp.Singleclick())
                    {
                        CurrRect = new Rectangle(Cursor.X, Cursor.Y, 32, 64);

                        if (CurrRect != new Rectangle(-100, -100, 0, 0))
                        {
                            Game.Add(new CollidableObject(CurrRect.X, CurrRect.Y, "Wall", "Wall", new List<Rectangle>() { CurrRect }));
                        }
                    }
                    break;

                // Stamps a 64 by 64 wall at the cursor corner.
                case EditingState.Tile2x2:
                    if (Keyboard.GetState().IsKeyDown(Keys.D1))
                    {
                        State = EditingState.Walls;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D2))
                    {
                        State = EditingState.Tile1x1;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D3))
                    {
                        State = EditingState.Tile1x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D5))
                    {
                        State = EditingState.Tile3x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D0))
                    {
                        State = EditingState.Delete;
                    }
                    if (Inp.KeyPressed(Keys.B))
                    {
                        State = EditingState.Enemies;
                    }
                    if (Inp.KeyPressed(Keys.I))
                    {
                        State = EditingState.Item;
                    }
                    if (Inp.Singleclick())
                    {
                        CurrRect = new Rectangle(Cursor.X, Cursor.Y, 64, 64);

                        if (CurrRect != new Rectangle(-100, -100, 0, 0))
                        {
                            Game.Add(new CollidableObject(CurrRect.X, CurrRect.Y, "Wall", "Wall", new List<Rectangle>() { CurrRect }));
                        }
                    }
                    break;
                // Stamps a wall 96 wide and 64 tall at the cursor corner.
                case EditingState.Tile3x2:
                    if (Keyboard.GetState().IsKeyDown(Keys.D1))
                    {
                        State = EditingState.Walls;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D2))
                    {
                        State = EditingState.Tile1x1;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D3))
                    {
                        State = EditingState.Tile1x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D4))
                    {
                        State = EditingState.Tile2x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D0))
                    {
                        State = EditingState.Delete;
                    }
                    if (Inp.KeyPressed(Keys.B))
                    {
                        State = EditingState.Enemies;
                    }
                    if (Inp.KeyPressed(Keys.I))
                    {
                        State = EditingState.Item;
                    }
                    if (Inp.Singleclick())
                    {
                        CurrRect = new Rectangle(Cursor.X, Cursor.Y, 96, 64);

                        if (CurrRect != new Rectangle(-100, -100, 0, 0))
                        {
                            Game.Add(new CollidableObject(CurrRect.X, CurrRect.Y, "Wall", "Wall", new List<Rectangle>() { CurrRect }));
                        }
                    }
                    break;
                    
                // Delete removes every object in LevelStuff with a hitbox touching the cursor
                // square, border walls included.
                case EditingState.Delete:
                    if (Keyboard.GetState().IsKeyDown(Keys.D1))
                    {
                        State = EditingState.Walls;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D2))
                    {
                        State = EditingState.Tile1x1;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D3))
                    {
                        State = EditingState.Tile1x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D4))
                    {
                        State = EditingState.Tile2x2;
                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.D5))
                    {
                        State = EditingState.Tile3x2;
                    }
                    if (Inp.KeyPressed(Keys.B))
                    {
                        State = EditingState.Enemies;
                    }
                    if (Inp.KeyPressed(Keys.I))
                    {
                        State = EditingState.Item;
                    }
                    if (Inp.Singleclick())
                    {
                        // Matches are gathered first and removed after the scan finishes, so
                        // nothing is removed while LevelStuff is still being enumerated.
                        List<CollidableObject> ObjectsToDelete = new List<CollidableObject>();
                        foreach (var l in LevelStuff)
                        {
                            if (CollisionCheck(l))
                            {
                                ObjectsToDelete.Add(l);
                            }
                        }
                        foreach (var l in ObjectsToDelete)
                        {
                            Game.Remove(l);
                        }
                    }
                    break;
                
            }
        }
    }
}
