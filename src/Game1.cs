using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DriveD
{
    /// <summary>
    /// Owns the scene and the state machine. Each frame Update runs the branch for CurrentState and
    /// Draw renders the matching screen.
    /// </summary>
    public class Game1 : Game
    {
        #region Variables


        private Texture2D Win;

        GameObject winscreen;

        EditingWand Wand;

        public SpriteFont menuFont;

        // Used by GetObjectWithName to return the instance of a GameObject with matching name provided
        public GameObject GetObjectWithName(string s)
        {
            foreach (GameObject GO in DrawStuff)
            {
                if (GO.name == s)
                {
                    if (s == "Player") return GO;

                }
                   
            }
            return null;
        }


        // text typed in while naming or loading a scene
        string typedName = "";

        // public accessor for the scene
        public List<GameObject> Scene { get { return DrawStuff; } }

        // public random r
        public Random R = new Random();

        // Graphics manager
        GraphicsDeviceManager graphics;

        // sprite batch
        SpriteBatch spriteBatch;

        // States enum
        public enum States
        {
            MainMenu,
            Gameplay,
            GameOver,
            PauseMenu,
            Editor,
            EditorGame,
            Naming,
            Loading,
            Win
        }
        // current state
        public States CurrentState = States.MainMenu;

        /// <summary>
        /// Update and draw both follow insertion order, so objects added later are drawn over
        /// earlier ones.
        /// </summary>
        List<GameObject> DrawStuff = new List<GameObject>();
        /// <summary>
        /// Every CollidableObject in DrawStuff is also here. Add and Remove keep the two lists in
        /// step, so change them together.
        /// </summary>
        List<CollidableObject> LevelStuff = new List<CollidableObject>();
        /// <summary>
        /// These queues are filled through UpdateRemove and UpdateAdd while DrawStuff is being
        /// looped over. They are flushed only in Gameplay and EditorGame, so entries queued in any
        /// other state wait until then.
        /// </summary>
        List<GameObject> ToBeRemoved = new List<GameObject>();
        List<GameObject> ToBeAdded = new List<GameObject>();

        // Adds addresses in ROOMXX folders to a list, populate method is useful for editor and loading save method, the save method calls the populate method, single address is there if size still needs to be manipulated
        public List<List<List<GameObject>>> ALLROOMSINFLOOR = new List<List<List<GameObject>>>();

        // input manager
        Input Inp = new Input();

        //player object
        Player player;

        // wall object
        CollidableObject TestWall;

        bool itemspawn = false;
        bool winSpawn = false;

        // background textures
        Texture2D GameBackground;
        Texture2D MainMenuBackground;

        /// <summary>
        /// Leaves a 32 pixel border on every side of the 1504x864 back buffer: 32 + 1440 + 32 =
        /// 1504 and 32 + 800 + 32 = 864.
        /// </summary>
        public static Rectangle BackgroundSize = new Rectangle(32, 32, 1440, 800);

        bool drawGrid = false;

        Texture2D Grid;
        #endregion


        #region Remove Add
        // notes the gameobject then adds it the the scene
        public void UpdateAdd(GameObject T)
        {
            // Queued rather than added at once, because adding to DrawStuff during its foreach in
            // Update would throw.
            ToBeAdded.Add(T);
        }

        // Notes the gameobject then removes it from the scene
        public void UpdateRemove(GameObject T)
        {
            // Queued for the same reason as UpdateAdd; removal happens after the update loop.
            ToBeRemoved.Add(T);
        }

        // removes gameobject, removes collidable objects from leveloject list in the event they exist
        public void Remove(GameObject T)
        {
            DrawStuff.Remove(T);
            if (T is CollidableObject)
            {
                LevelStuff.Remove((CollidableObject)T);
            }

        }

        //overload to kill the collidible object then remove accordingly
        public void Remove(CollidableObject T)
        {
            // Kill receives both lists before this method prunes them.
            T.Kill(DrawStuff, LevelStuff);
            if (T != null) LevelStuff.Remove(T);
            if (DrawStuff.Contains(T)) DrawStuff.Remove(T);
        }

        // adds gameobject to draw stuff and levelstuff list
        public void Add(GameObject T)
        {
            DrawStuff.Add(T);
            // Keeps LevelStuff a subset of DrawStuff.
            if (T is CollidableObject) LevelStuff.Add((CollidableObject)T);
        }
        #endregion

        // constructor
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);

            // changes game window to near maximum size of a new notebook
            graphics.PreferredBackBufferHeight = 864;

            graphics.PreferredBackBufferWidth = 1504;
            Content.RootDirectory = "Content";
        }

        #region Init, popu, and laodcontent
        /// <summary>
        /// The player is added after the enemies, so it updates and draws after them.
        /// </summary>
        protected override void Initialize()
        {
            // creates the editing wand
            Wand = new EditingWand(); 

            winscreen = new GameObject(0, 0, "Win", "Win");

            // sets current state
            CurrentState = States.MainMenu;

            // creates the player and enemies
            player = new Player(600, 600, "Player", "Player");
            // Each hitbox starts at the enemy's own coordinates and is 60 by 70 pixels. The last
            // argument is 4 here, while enemies loaded from files get 5.
            Add(new Enemy(900, 500, "Enemy", "VirusMelee", new List<Rectangle> { new Rectangle(900, 500, 60, 70) }, 4));
            Add(new Enemy(900, 600, "Enemy", "VirusMelee", new List<Rectangle> { new Rectangle(900, 600, 60, 70) }, 4));
            Add(new Enemy(900, 700, "Enemy", "VirusMelee", new List<Rectangle> { new Rectangle(900, 700, 60, 70) }, 4));

            // adds player to list
            Add(player);

            // adds wand to scene
            Add(Wand);

            // if it doesn't exist save
            if (!Directory.Exists("Content/ROOM00"))
            {
                // Whatever Add put in DrawStuff above becomes ROOM00's content: three enemies, the
                // player and the wand. The path is relative to the working directory.
                SaveScene("ROOM00");
            }


            player.NextRoom(0);

            base.Initialize();
        }


        // returns a new list of gameobjects that match name provided
        public List<GameObject> GetObjectsWithName(string s)
        {
            // A new list is returned, so callers can change the scene while looping over the
            // result.
            List<GameObject> ret = new List<GameObject>();
            foreach (GameObject GO in Scene)
            {
                if (GO.name == s)
                {
                    ret.Add(GO);
                }
            }

            return ret;
        }

        // loads a new room based on x, y, and previous door id
        public void GoToRoom(int x, int y, int doorid)
        {
            // determines if door is top,left,right,bottom
            int DoorID = 0;
            // Maps the door taken to the one on the opposite side, 1 with 3 and 2 with 4. For
            // example, doorid 1 gives 3 and doorid 4 gives 2.
            if (doorid > 2)
            {
                DoorID = doorid - 2;
            }
            else DoorID = doorid + 2;



            //clears draw and level stuff
            DrawStuff = new List<GameObject>();
            // Both lists are replaced rather than cleared, so a foreach still running over the old
            // lists is not disturbed.
            LevelStuff = new List<CollidableObject>();

            // adds all new stuff
            foreach (GameObject go in ALLROOMSINFLOOR[x][y])
            {
                // The stored Player entry only supplies a position. The single player instance is
                // kept and added last, so it updates and draws after the room's objects.
                if (go is Player)
                {
                    player.X = (int)go.Position.X;
                    player.Y = (int)go.Position.Y;
                }
                else
                {
                    // Room objects are added by reference, so changes made to them during play
                    // remain in ALLROOMSINFLOOR for the next visit.
                    Add(go);
                }
                   
            }

            //moves player based on entrance to room
            foreach (GameObject GO in GetObjectsWithName("Door"))
            {
                if (((Door)GO).placement == DoorID)
                {
                    // Offsets the player 110 pixels from the matching door along its axis.
                    // Placement 1 adds to X, 2 adds to Y, 3 subtracts from X and 4 subtracts from
                    // Y. For example, a placement 1 door at (32, 400) targets (142, 400).
                    int displace = 110;
                    player.X = (int)GO.Position.X;
                    player.Y = (int)GO.Position.Y;
                    switch (DoorID)
                    {
                        case 1:
                            player.X = displace + (int)player.Position.X;
                            break;
                        case 2:
                            player.Y = displace + (int)player.Position.Y;
                            break;
                        case 3:
                            player.X = (int)player.Position.X - displace;
                            break;
                        case 4:
                            player.Y = (int)player.Position.Y - displace;
                            break;
                    }
                }

            }

            // finally updates player object
            Add(player);
        }

        // populates rooms, has a try catch incase a file doesn't exit
        private void PopulateAddresses()
        {
            //loads all files organized by ROOM
            try
            {
                // Any exception stops the scan, whether from a malformed name, a missing folder or
                // a bad file. Rooms already added stay in ALLROOMSINFLOOR.
                List<List<string>> SortMe = new List<List<string>>();

                // Relies on a backslash between the search path and the folder name. For example,
                // ../Debug\ROOM12 splits into ../Debug and ROOM12, and [1][4] is the first digit
                // after ROOM, here 1. Only that one digit is read.
                foreach (string s in Directory.GetDirectories("../Debug", "ROOM*"))
                {
                    // in case these rooms need to be found:
                    //      split the directories on the regex "\\", okay?
                    // Got it?
                    //      Good. You now have path data from the file, and you can access 
                    //      it at [1]. However, for the level itself, you wanna split on 
                    //      .split(new char[] {'\\'})[1][X].ToString(), where [X] is the 
                    //      number you're looking for.
                    // So, if I was accessing Ratio:
                    //      You'd want .split(new char[] { '\\' } )[1][1].ToString(), when 
                    //      applied to the singular address of a level.


                    // Keeps list accurate, it is accurate, yea yea yea the double if statements are bad but forget about it
                    if (SortMe.Count <= Int32.Parse(s.Split(new char[] { '\\' })[1][4].ToString()))
                    {
                        SortMe.Add(new List<string>{s.Split(new char[]{'\\'})[1]});
                    }
                    else SortMe[Int32.Parse(s.Split(new char[]{'\\'})[1][4].ToString())].Add(s.Split(new char[]{'\\'})[1]);

                }


                //foreach list in SortMe
                foreach (List<string> L in SortMe)
                {
                    //foreach string in L
                    foreach (string sa in L)
                    {
                        // keeps list accurate
                        if (ALLROOMSINFLOOR.Count <= Int32.Parse(sa[4].ToString()))
                        {
                            ALLROOMSINFLOOR.Add(new List<List<GameObject>> { Loadscene(sa) });
                        }
                        else ALLROOMSINFLOOR[Int32.Parse(sa[4].ToString())].Add(Loadscene(sa));
                    }
                }

            }
            catch
            {
                // saves scene if emtpy
                if (!Directory.Exists("Content/ROOM00")) SaveScene("ROOM00");
            }

            
        }


        

        protected override void LoadContent()
        {
            Win = Content.Load<Texture2D>("Editor/win");

            spriteBatch = new SpriteBatch(GraphicsDevice);

            //loads both backgrounds
            GameBackground = Content.Load<Texture2D>("DDstrr_greenBG");
            MainMenuBackground = Content.Load<Texture2D>("MenuAssets\\MainMenuBackground");

            menuFont = Content.Load<SpriteFont>("menufont");

            Grid = Content.Load<Texture2D>("grid");
        }

        protected override void UnloadContent()
        {

        }
        #endregion


        #region Update and Draw


        protected override void Update(GameTime gameTime)
        {
            // determines exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
                Exit();

            // clears string
            if (CurrentState != States.Naming && CurrentState != States.Loading)
            {
                // Cleared in every other state, so each visit to Naming or Loading starts from an
                // empty name.
                typedName = "";
            }


            // updates inp
            Inp.PollInputs();

            // meat base, switch on gamestate
            switch (CurrentState)
            {
                // win screen, nothing to update
                case States.Win:
                    break;

                //allows user to press space for gameomplay, or enter for editor
                case States.MainMenu:
                    // Both keys are checked. If both are pressed in one frame Enter wins, because
                    // it is checked second.
                    if (Inp.KeyPressed(Keys.Space))
                    {
                        CurrentState = States.Gameplay;
                    }
                    if (Inp.KeyPressed(Keys.Enter))
                    {
                        CurrentState = States.Editor;
                    }
                    break;
                case States.Gameplay:
                    // updates all objects
                    foreach (GameObject go in DrawStuff)
                    {
                        // Objects must add or remove through UpdateAdd and UpdateRemove here,
                        // since changing DrawStuff directly during this loop throws.
                        go.Update(Inp, LevelStuff);
                    }
                    // removes and adds updates gameobjects
                    foreach (GameObject RemoveMe in ToBeRemoved)
                    {
                        // RemoveMe is typed GameObject, so this calls the GameObject overload and
                        // Kill is not run, even for collidables.
                        Remove(RemoveMe);
                    }

                    // Removals are applied before additions, so an object queued both ways in one
                    // frame ends up in the scene.
                    foreach (GameObject AddMe in ToBeAdded)
                    {
                        Add(AddMe);
                    }


                    ToBeAdded = new List<GameObject>();
                    ToBeRemoved = new List<GameObject>();


                    // controls dashing for player
                    if (Inp.KeyPressed(Keys.Space))
                    {
                        // Each stick axis is scaled by 10 and Y is flipped. For example, (1, 0.5)
                        // gives (10, -5).
                        player.Dash(new Vector2((Inp.StickPos[0] * 10), Inp.StickPos[1] * -10), 20);
                    }

                    // Read as a held key, not a fresh press like the Inp.KeyPressed checks.
                    if (Keyboard.GetState().IsKeyDown(Keys.M))
                    {
                        CurrentState = States.MainMenu;
                    }
                    break;


                case States.GameOver:

                    break;

                case States.PauseMenu:

                    break;

                    //allows user to enter naming screen
                case States.Naming:
                    // gets every char and if pressed adds to string
                    foreach (Keys k in Enum.GetValues(typeof(Keys)))
                    {

                        if (Inp.KeyPressed(k))
                        {
                            // this adds the "-" char into it if pressed
                            if (k == Keys.OemMinus) typedName += "-";
                            // adds char
                            else if (k.ToString().Contains("D") && k.ToString().Length > 1) typedName += k.ToString()[1].ToString();

                            // appends char reguardless
                            else typedName += k.ToString();

                        }

                        // saves as name, switches back, needs return
                        if (Inp.KeyPressed(Keys.Enter))
                        {
                            // An empty name skips the save but still returns to the editor.
                            if (typedName != "") SaveScene(typedName);
                            CurrentState = States.Editor;
                            break;
                        }

                    }
                    break;
                    // same as just naming but loads scene before switching back
                case States.Loading:
                    foreach (Keys k in Enum.GetValues(typeof(Keys)))
                    {
                        if (Inp.KeyPressed(k))
                        {
                            if (k == Keys.OemMinus) typedName += "-";
                            else if (k.ToString().Contains("D") && k.ToString().Length > 1) typedName += k.ToString()[1].ToString();
                            else typedName += k.ToString();
                        }
                        if (Inp.KeyPressed(Keys.Enter))
                        {
                            // An empty or never saved name leaves the scene unchanged, because
                            // LoadScene returns early.
                            LoadScene(typedName);
                            CurrentState = States.Editor;
                            break;
                        }
                    }
                    break;

                    // editor mode, has toggles for others
                case States.Editor:
                    Wand.Edit(DrawStuff, LevelStuff, Inp);
                    //toggles naming screen
                    if (Inp.KeyPressed(Keys.S))
                    {
                        CurrentState = States.Naming;

                    }
                    // toggles loading state
                    if (Inp.KeyPressed(Keys.L))
                    {
                        CurrentState = States.Loading;
                    }

                    //toggles gmaeplay state for editor
                    if (Keyboard.GetState().IsKeyDown(Keys.RightAlt))
                    {
                        CurrentState = States.EditorGame;
                    }

                    // turns grid on
                    if (Keyboard.GetState().IsKeyDown(Keys.O))
                    {
                        // Nothing here sets it back to false.
                        drawGrid = true;

                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.R))
                    {
                        player.NextRoom(0);
                    }
                    // main menu state
                    if (Keyboard.GetState().IsKeyDown(Keys.Back))
                    {
                        CurrentState = States.MainMenu;

                    }
                    break;
                    // clone of gameplay without state change
                case States.EditorGame:
                    // controls dashing for player
                    if (Inp.KeyPressed(Keys.Space))
                    {
                        // Dash runs before the update loop here, whereas Gameplay dashes after it.
                        player.Dash(new Vector2((Inp.StickPos[0] * 10), Inp.StickPos[1] * -10), 20);
                    }
                    foreach (GameObject go in DrawStuff)
                    {
                        go.Update(Inp, LevelStuff);
                    }
                    foreach (GameObject RemoveMe in ToBeRemoved)
                    {
                        Remove(RemoveMe);
                    }

                    foreach (GameObject AddMe in ToBeAdded)
                    {
                        Add(AddMe);
                    }

                    ToBeAdded = new List<GameObject>();
                    ToBeRemoved = new List<GameObject>();
                    if (Keyboard.GetState().IsKeyDown(Keys.M))
                    {
                        CurrentState = States.MainMenu;

                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.Enter))
                    {
                        CurrentState = States.Editor;

                    }
                    if (Keyboard.GetState().IsKeyDown(Keys.Back))
                    {
                        CurrentState = States.MainMenu;

                    }
                    break;


            }
            // Copied only after every state has read input, so next frame's checks compare against
            // this frame.
            Inp.previous = Inp.current;
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            // starts draw
            spriteBatch.Begin();

            // based on state meat base
            switch (CurrentState)
            {
                // draws win screen
                case States.Win:
                    // Matches the 1504x864 back buffer set in the constructor.
                    spriteBatch.Draw(Win, new Rectangle(0, 0, 1504, 864), Color.White);
                    break;

                //draws background and menu buttons
                case States.MainMenu:
                    spriteBatch.Draw(MainMenuBackground, new Rectangle(0, 0, 1500, 850), Color.White);
                    spriteBatch.DrawString(menuFont, "Press Space bar for Gameplay Mode \nPress Enter for Editing Mode", new Vector2(500, 700), Color.Blue);
                    break;
                    // draws room and enemies
                case States.Gameplay:
                    spriteBatch.Draw(GameBackground, BackgroundSize, Color.White);

                    drawRoom();
                    break;

                case States.GameOver:

                    break;

                case States.PauseMenu:

                    break;

                // draws room including walls, player, and wand
                case States.Editor:


                    // The Gray tint darkens the background in the editor modes.
                    spriteBatch.Draw(GameBackground, BackgroundSize, Color.Gray);
                    drawRoom();
                    if (drawGrid)
                    {
                        // Drawn after the room, so the grid lies over the objects.
                        spriteBatch.Draw(Grid, BackgroundSize, Color.White);

                    }


                    break;

                // same but without the grid
                case States.EditorGame:
                    spriteBatch.Draw(GameBackground, BackgroundSize, Color.Gray);
                    drawRoom();
                    break;

                case States.Loading:
                    spriteBatch.DrawString(menuFont, typedName, new Vector2(500, 500), Color.White);
                    break;
                case States.Naming:
                    spriteBatch.DrawString(menuFont, typedName, new Vector2(500, 500), Color.White);
                    break;

            }
            spriteBatch.End();

            base.Draw(gameTime);
        }

        // sets draw fallbacks, more or less a hack to make cursors and walls draw without breaking code
        public void drawRoom()
        {
            foreach (GameObject GO in DrawStuff)
            {
                // The order of the type tests matters. EditingWand and Pickup are tested before
                // CollidableObject, so they keep their own Draw even if they derive from it.
                if (GO is EditingWand)
                {
                    GO.Draw(spriteBatch);
                }
                else if (GO is Pickup)
                {
                    GO.Draw(spriteBatch);

                    
                }
                    
                else if (GO is CollidableObject)
                {
                    // Walls draw only their hitboxes.
                    if (GO.name == "Wall") ((CollidableObject)GO).HitboxDraw(spriteBatch);
                    else if (GO is Enemy)
                    {
                        
                       
                        GO.Draw(spriteBatch);
                    }
                    else
                    {
                        ((CollidableObject)GO).DebugDraw(spriteBatch);
                    }
                }
                else 
                {
                   

                    GO.Draw(spriteBatch);
                }
                    


            }
        }
        #endregion

        //saves scene based on string
        public void SaveScene(string SceneDir)
        {
            // deletes info to avoid artifacts
            try
            {
                // Old numbered files are removed first; otherwise a save with fewer objects would
                // leave higher-numbered files that load back. A missing folder throws here and is
                // ignored.
                DirectoryInfo dir = new DirectoryInfo("Content/" + SceneDir);
                foreach (FileInfo file in dir.GetFiles())
                {
                    file.Delete();
                }
            }
            catch (Exception)
            {
            }


            // starts writing to disk
            try
            {

                // used to increment number of files in each folder
                int n = 0;
                // Any exception below ends the save silently, leaving only the files written so
                // far.
                Directory.CreateDirectory("Content/" + SceneDir);

                // foreach gameobject in draw stuff
                foreach (GameObject go in DrawStuff)
                {
                    //for each object that isnt a special object
                    if (go != null && !(go is EditingWand) && !(go is CollidableObject) && !(go is Enemy) && !(go is Player))
                    {
                        StreamWriter Write = new StreamWriter("Content/" + SceneDir + "/" + n + ".txt");
                        //writes typename
                        //    X seperator Y seperator
                        //                       Name seperator
                        //                                          directory seperator
                        Write.Write("GameObject" + "|" + go.Position.X + "|" + go.Position.Y + "|" + go.name + "|" + go.anim.Basedir);
                        Write.Flush();
                        Write.Close();
                    }
                    // for each collidable object that aren't useless defaults
                    else if (go is CollidableObject && !(go is Player) && !(go is Enemy) && !(go is Door) && !(go is Pickup))
                    {
                        StreamWriter Write = new StreamWriter("Content/" + SceneDir + "/" + n + ".txt");
                        //writes typename
                        //    X seperator Y seperator
                        //                       Name seperator
                        //                                          directory seperator
                        Write.Write("CollidableObject" + "|" + go.Position.X + "|" + go.Position.Y + "|" + go.name + "|" + go.anim.Basedir + "|");

                        // for each hitbox writes all its info then flushes to next object
                        foreach (Rectangle Hitbox in ((CollidableObject)go).Hitboxes)
                        {
                            Write.Write(Hitbox.X + "|");
                            Write.Write(Hitbox.Y + "|");
                            Write.Write(Hitbox.Width + "|");
                            Write.Write(Hitbox.Height + "|");
                        }
                        Write.Flush();
                        Write.Close();
                    }
                    // for each door, writes, position then placement flush
                    else if (go is Door)
                    {
                        StreamWriter Write = new StreamWriter("Content/" + SceneDir + "/" + n + ".txt");
                        //writes typename
                        //    placement seperator
                        //                       directory seperator
                        //                                          X seperator then Y
                        Write.Write("Door" + "|" + ((Door)go).placement + "|" + go.anim.Basedir+"|"  + (int)go.Position.X + "|" + (int)go.Position.Y);
                        Write.Flush();
                        Write.Close();
                    }

                    // for player,serializes data like a normal game object
                    else if (go is Player)
                    {
                        StreamWriter Write = new StreamWriter("Content/" + SceneDir + "/" + n + ".txt");
                        //writes typename
                        //    X seperator Y seperator
                        //                       Name seperator
                        //                                          directory seperator
                        Write.Write("Player" + "|" + go.Position.X + "|" + go.Position.Y + "|" + go.name + "|" + go.anim.Basedir);
                        Write.Flush();
                        Write.Close();
                    }

                    // for each enemy
                    else if (go is Enemy)
                    {
                        StreamWriter Write = new StreamWriter("Content/" + SceneDir + "/" + n + ".txt");
                        //writes typename
                        //    X seperator Y seperator
                        //                       Name seperator
                        //                                          directory seperator
                        Write.Write("Enemy" + "|" + go.Position.X + "|" + go.Position.Y + "|" + go.name + "|" + go.anim.Basedir + "|" + ((Enemy)go).Speed + "|");
                        // for each hitbox writes all its info then flushes to next
                        foreach (Rectangle Hitbox in ((CollidableObject)go).Hitboxes)
                        {
                            Write.Write(Hitbox.X + "|");
                            Write.Write(Hitbox.Y + "|");
                            Write.Write(Hitbox.Width + "|");
                            Write.Write(Hitbox.Height + "|");
                        }
                        Write.Flush();
                        Write.Close();
                    }

                    // for the editing wand specifically, in case it needed more data writtin
                    else if (go is EditingWand)
                    {
                        StreamWriter Write = new StreamWriter("Content/" + SceneDir + "/" + n + ".txt");
                        // Loading re-adds the existing Wand instance, so nothing more is stored.
                        Write.Write("Wand" + "|");

                        Write.Flush();
                        Write.Close();
                    }

                    // for pickup, functions just like every other object
                    else if (go is Pickup)
                    {
                        StreamWriter Write = new StreamWriter("Content/" + SceneDir + "/" + n + ".txt");

                        // Stored as Pickup|X|Y|name|dir|. Loading passes dir before name to the
                        // Pickup constructor, and a name of WIN selects the two-argument
                        // constructor.
                        Write.Write("Pickup" + "|");
                        // X seperator Y
                        Write.Write(go.Position.X + "|");
                        Write.Write(go.Position.Y + "|");
                        // Name
                        Write.Write(go.name + "|");

                        // directory
                        Write.Write(go.anim.Basedir + "|");

                        Write.Flush();
                        Write.Close();

                    }

                    n++;




                }
            }
            catch (Exception)
            {
            }

        }

        // returns a list based on SceneDir, this allows for it to be set up as a list instead of directly drawn
        public List<GameObject> Loadscene(string SceneDir)
        {
            // Builds a list without touching DrawStuff, reading only the first line of each file.
            List<GameObject> Load = new List<GameObject>();

            // for each read line
            foreach (string fileEntry in Directory.GetFiles("Content/" + SceneDir))
            {
                // Files come in whatever order GetFiles returns, not by n, so load and draw order
                // can differ from the saved order. An empty file makes ReadLine return null and
                // Split throw, and nothing here catches it.
                StreamReader Read = new StreamReader(fileEntry);
                string l = Read.ReadLine();
                Read.Close();
                // splits on | for all data relevant
                string[] str = l.Split(new char[] { '|' });

                // catches specifically if gameobject type
                if (str[0] == "GameObject")
                {
                    Load.Add(new GameObject(Int32.Parse(str[1]), Int32.Parse(str[2]), str[3], str[4]));
                }
                // for each collidable object do everything... you used to do
                if (str[0] == "CollidableObject")
                {
                    // offset in list
                    int offset = 5;
                    List<Rectangle> r = new List<Rectangle>();

                    // populates r in rooms with hitbox for each room, better comment than before, 5 so that it starts at valid number for array offsetting every time starts at 0
                    while (true)
                    {
                       
                       // With one hitbox the split has 10 fields: fields 5 to 8 are read, then 10
                       // > 10 fails and the loop ends. With two there are 14: offset moves to 9,
                       // fields 9 to 12 are read, then 14 > 14 stops it.
                       r.Add(new Rectangle(Int32.Parse(str[offset]), Int32.Parse(str[offset + 1]), Int32.Parse(str[offset + 2]), Int32.Parse(str[offset + 3])));
                        // increments until list is over
                        if (str.Length > offset + 5) offset +=4;
                        // breaks out otherwise from while
                        else break;
                        
                    }
                    // finally loads to proper data structure
                    Load.Add(new CollidableObject(Int32.Parse(str[1]), Int32.Parse(str[2]), str[3], str[4], r));
                }

                // creates the door from placement, directory and position
                if (str[0] == "Door")
                {

                    Load.Add(new Door(Int32.Parse(str[1]), str[2], Int32.Parse(str[3]), Int32.Parse(str[4])));
                }
                // for player, creates a new player at the saved position
                if (str[0] == "Player")
                {
                    // Replaces the player field, so after several rooms load it refers to the
                    // player from the last Player file read.
                    player = new Player(Int32.Parse(str[1]), Int32.Parse(str[2]), "Player", "Player");
                    Load.Add(player);
                }
                // same as collidable obj
                if (str[0] == "Enemy")
                {
                    int offset = 6;
                    List<Rectangle> r = new List<Rectangle>();
                    while (true)
                    {
                        // The loop ends when this test fails, or when a parse or index error is
                        // caught. For one hitbox there are 11 fields: fields 6 to 9 are read, then
                        // at offset 10 the test 13 <= 11 fails.
                        if (offset + 3 <= str.Length)
                        {
                            try
                            {
                                r.Add(new Rectangle(Int32.Parse(str[offset]), Int32.Parse(str[offset + 1]), Int32.Parse(str[offset + 2]), Int32.Parse(str[offset + 3])));
                                offset += 4;
                            }
                            catch (Exception)
                            {
                                break;
                            }
                        }
                        else break;
                    }

                    Load.Add(new Enemy(Int32.Parse(str[1]), Int32.Parse(str[2]), str[3], str[4], r, 5));
                }

                // if wand 
                if (str[0] == "Wand")
                {
                    Load.Add(Wand);
                }

                // specifically sets x and y then name and dir
                if (str[0] == "Pickup")
                {

                    int x = 300;
                    int y = 300;

                    Int32.TryParse(str[1], out x);
                    Int32.TryParse(str[2], out y);

                    // for win state
                    if (str[3] == "WIN")
                    {
                        Load.Add(new Pickup(x, y));
                    }
                    // for loading
                    else Load.Add(new Pickup(x, y, str[4], str[3]));

                }


            }

            // removes the bug where the last solidbox of a room wouldn't be drawn
            CollidableObject coll = new CollidableObject(-100, -100, "This is a lazy bugfix", "Do not step on snek", new List<Rectangle> { new Rectangle(-100, -100, 2, 2) });
            Load.Add(coll);
            Load.Remove(coll);

            // returns list
            return Load;
                
                
            }



        // loads based on path and places the player at the given location
        public void LoadScene(string SceneDir, Vector2 Location)
        {
            // a room never saved throws here, before the scene is emptied, for NextRoom to catch
            string[] files = Directory.GetFiles("Content/" + SceneDir);
            // Every exception after this point is swallowed. A bad file leaves the scene built
            // from the files read before it.
            try
            {

                DrawStuff = new List<GameObject>();
                LevelStuff = new List<CollidableObject>();
                foreach (string fileEntry in files)
                {
                    StreamReader Read = new StreamReader(fileEntry);
                    string l = Read.ReadLine();
                    Read.Close();
                    string[] str = l.Split(new char[] { '|' });
                    if (str[0] == "GameObject")
                    {
                        Add(new GameObject(Int32.Parse(str[1]), Int32.Parse(str[2]), str[3], str[4]));
                    }
                    if (str[0] == "CollidableObject")
                    {
                        int offset = 5;
                        List<Rectangle> r = new List<Rectangle>();
                        while (true)
                        {

                            r.Add(new Rectangle(Int32.Parse(str[offset]), Int32.Parse(str[offset + 1]), Int32.Parse(str[offset + 2]), Int32.Parse(str[offset + 3])));

                            if (str.Length > offset + 5) offset += 4;
                            else break;
                               
                        }

                        Add(new CollidableObject(Int32.Parse(str[1]), Int32.Parse(str[2]), str[3], str[4], r));
                    }
                    if (str[0] == "Player")
                    {
                        // The player is placed at Location only if the room has a Player file;
                        // otherwise the player is missing from the new scene.
                        player.X = (int)Location.X;
                        player.Y = (int)Location.Y;
                        Add(player);
                    }
                    if (str[0] == "Door")
                    {

                        Add(new Door(Int32.Parse(str[1]), str[2], Int32.Parse(str[3]), Int32.Parse(str[4])));
                    }
                    if (str[0] == "Enemy")
                    {
                        int offset = 6;
                        List<Rectangle> r = new List<Rectangle>();
                        while (true)
                        {
                            if (offset + 3 <= str.Length)
                            {
                                try
                                {
                                    r.Add(new Rectangle(Int32.Parse(str[offset]), Int32.Parse(str[offset + 1]), Int32.Parse(str[offset + 2]), Int32.Parse(str[offset + 3])));
                                    offset += 4;
                                }
                                catch (Exception)
                                {
                                    break;
                                }
                            }
                            else break;
                        }
                        Add(new Enemy(Int32.Parse(str[1]), Int32.Parse(str[2]), str[3], str[4], r, 5));
                    }

                    if (str[0] == "Wand")
                    {
                        Add(Wand);
                    }

                    if (str[0] == "Pickup")
                    {

                        int x = 300;
                        int y = 300;

                        Int32.TryParse(str[1], out x);
                        Int32.TryParse(str[2], out y);


                        if (str[3] == "WIN")
                        {
                            Add(new Pickup(x, y));
                        }
                        else Add(new Pickup(x, y, str[4], str[3]));

                    }

                }
                CollidableObject coll = new CollidableObject(-100, -100, "This is a lazy bugfix", "Do not step on snek", new List<Rectangle> { new Rectangle(-100, -100, 2, 2) });
                Add(coll);
                // coll is typed CollidableObject, so this picks the overload that calls Kill.
                Remove(coll);
            }
            catch { }
        }

        // Same as above but places the player in the middle of the screen
        public void LoadScene(string SceneDir)
        {
            // a name never saved, or none, leaves the scene as it is
            if (SceneDir == "" || !Directory.Exists("Content/" + SceneDir)) return;
            DrawStuff = new List<GameObject>();
            LevelStuff = new List<CollidableObject>();
            // Unlike the Location overload there is no catch here, so a malformed file throws out
            // of Update.
            foreach (string fileEntry in Directory.GetFiles("Content/" + SceneDir))
            {
                StreamReader Read = new StreamReader(fileEntry);
                string l = Read.ReadLine();
                Read.Close();
                string[] str = l.Split(new char[] { '|' });
                if (str[0] == "GameObject")
                {
                    Add(new GameObject(Int32.Parse(str[1]), Int32.Parse(str[2]), str[3], str[4]));
                }
                if (str[0] == "Door")
                {

                    Add(new Door(Int32.Parse(str[1]), str[2], Int32.Parse(str[3]), Int32.Parse(str[4])));
                }
                if (str[0] == "CollidableObject")
                {
                    int offset = 5;
                   
                     List<Rectangle> r = new List<Rectangle>();
                    while (true)
                    {

                        r.Add(new Rectangle(Int32.Parse(str[offset]), Int32.Parse(str[offset + 1]), Int32.Parse(str[offset + 2]), Int32.Parse(str[offset + 3])));
                        if (str.Length > offset + 5) offset += 4;
                        else break;
                    }

                    Add(new CollidableObject(Int32.Parse(str[1]), Int32.Parse(str[2]), str[3], str[4], r));
                    
                }
                if (str[0] == "Player")
                {
                    // Moves by the difference to the viewport centre. With a 1504x864 viewport the
                    // target is (752, 432), so a player at (600, 600) moves by (152, -168).
                    player.Move(new Vector2(GraphicsDevice.Viewport.Width / 2, GraphicsDevice.Viewport.Height / 2) - player.Position);
                    Add(player);
                }
                if (str[0] == "Enemy")
                {
                    int offset = 6;
                    List<Rectangle> r = new List<Rectangle>();
                    while (true)
                    {
                        if (offset + 3 <= str.Length)
                        {
                            try
                            {
                                r.Add(new Rectangle(Int32.Parse(str[offset]), Int32.Parse(str[offset + 1]), Int32.Parse(str[offset + 2]), Int32.Parse(str[offset + 3])));
                                offset += 4;
                            }
                            catch (Exception)
                            {
                                break;
                            }
                        }
                        else break;
                    }
                    Add(new Enemy(Int32.Parse(str[1]), Int32.Parse(str[2]), str[3], str[4], r, 5));
                }
                if (str[0] == "Wand")
                {
                    Add(Wand);
                }

                if (str[0] == "Pickup")
                {

                    int x = 300;
                    int y = 300;

                    Int32.TryParse(str[1], out x);
                    Int32.TryParse(str[2], out y);


                    if (str[3] == "WIN")
                    {
                        Add(new Pickup(x, y));
                    }
                    else Add(new Pickup(x, y, str[4], str[3]));

                }
            }

            CollidableObject coll = new CollidableObject(-100, -100, "This is a lazy bugfix", "Do not step on snek", new List<Rectangle> { new Rectangle(-100, -100, 2, 2) });
            Add(coll);
            Remove(coll);
        }







    }
}
