/*
 * Loads frame sequences for named actions from a content folder tree and steps through them one
 * frame per update. The constructor treats each subfolder of the base folder as an action and that
 * subfolder's files as its frames. ChangeAnim selects an action and resets to its first frame.
 * UpdateAnim advances and wraps the frame and publishes it through CurrentTexture, so ChangeAnim
 * alone does not change the displayed texture until the next UpdateAnim.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DriveD
{
    public class Animator
    {
        public Dictionary<String, List<Texture2D>> Animations = new Dictionary<string, List<Texture2D>>();
        public Texture2D Texture
        {
            get
            {
                return CurrentTexture;
            }
        }
        int framenum = 0;
        public Texture2D Hitbox;
        Game1 ContentLoader = Program.game;
        public String Current
        {
            get
            {
                return CurrAction;
            }
        }
        private String CurrAction;
        public Texture2D CurrentTexture;
        public String Basedir;
        /// <summary>
        /// defines animator enescapsulation
        /// </summary>
        /// <param name="BaseFolder"> add base folder that contains subfolders defining actions</param>
        public Animator(String BaseFolder)
        {
            Basedir = BaseFolder;
            
            try
            {
                // Any exception in this scan skips the remaining folders and falls back to the
                // bees-3 texture; examples are a missing folder, or an action folder with no
                // files, which leaves an empty name and no frame 0.
                foreach (String ActionDirectory in Directory.GetDirectories("../../../../Content/" + BaseFolder))
                {
                    List<Texture2D> tempTexture = new List<Texture2D>();
                    
                    string txtName = "";

                    
                    foreach (String x in Directory.GetFiles(ActionDirectory))
                    {
                        
                        txtName = Path.GetFileName(ActionDirectory);
                        // Drops the folder prefix and everything from the first dot, e.g.
                        // Run/run1.xnb becomes run1 and is loaded as BaseFolder\Run\run1.
                        string filename = x.Substring(ActionDirectory.Length + 1).Split('.')[0];

                        tempTexture.Add(ContentLoader.Content.Load<Texture2D>(BaseFolder + "\\" + txtName + "\\" + filename ));
                    }

                    Animations.Add(txtName, tempTexture);
                    
                    // Each folder overwrites the current action, so the last folder returned by
                    // the scan starts active, showing its first frame.
                    CurrAction = txtName;
                    
                    CurrentTexture = Animations[CurrAction][framenum];

                }

            }
            catch (Exception)
            {
                CurrentTexture = ContentLoader.Content.Load<Texture2D>("bees-3");
                
            }
            Hitbox = ContentLoader.Content.Load<Texture2D>("bees-3");

        }
        /// <summary>
        /// changes animation
        /// </summary>
        /// <param name="str"> new action string </param>
        public void ChangeAnim(String str)
        {
            CurrAction = str;
            framenum = 0;
            
        }
        /// <summary>
        /// goes to next frame
        /// </summary>
        public void UpdateAnim()
        {
            // Wraps to frame 0 after the last frame, e.g. with 3 frames the index goes 0, 1, 2, 0;
            // an action name not in Animations throws KeyNotFoundException here.
            if(framenum +  1 >= Animations[CurrAction].Count)
            {
                framenum = 0;
            }
            else
            {
                framenum++;
            }
            CurrentTexture = Animations[CurrAction][framenum];
        }
    }
}
