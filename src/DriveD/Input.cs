/*
 * Captures mouse and keyboard state and turns WASD into a digital stick. PollInputs must run once
 * per frame before any query: it shifts the current states into the previous ones and reads new
 * ones, which is what Singleclick and KeyPressed compare to find presses that began this frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


namespace DriveD
{
    public class Input
    {
        public MouseState Mprevious = new MouseState(), Mcurrent = Mouse.GetState();
        public KeyboardState previous = new KeyboardState(), current = Keyboard.GetState();
        public bool click = false;
        /// <summary>
        /// The direction flags are rebuilt from scratch on each poll, and donex and doney let only
        /// one key per axis take effect.
        /// </summary>
        bool up = false, down = false, left = false, right = false, donex = false, doney = false;

        /// <summary>
        /// StickPos[0] is -1, 0 or 1 for A and D; StickPos[1] is 1 for W and -1 for S.
        /// </summary>
        public int[] StickPos = new int[2];
        public bool Singleclick()
        {
            if (Mprevious.LeftButton == ButtonState.Released && Mcurrent.LeftButton == ButtonState.Pressed)
            {
                return true;
            }
            return false;
        }

        internal bool KeyPressed(Keys Key)
        {
            if (!previous.IsKeyDown(Key) && current.IsKeyDown(Key))
                return true;
            return false;
        }

        public void PollInputs()
        {
            Mprevious = Mcurrent;
            previous = current;

            Mcurrent = Mouse.GetState();
            current = Keyboard.GetState();
            click = false; up = false; down = false; left = false; right = false; StickPos[0] = 0; StickPos[1] = 0;
            donex = false; doney = false;

            // W is tested before S, and D before A, so when both keys of an axis are held W or D
            // wins; for example, W and S together give StickPos[1] = 1.
            if (Keyboard.GetState().IsKeyDown(Keys.W) && !doney)
            {
                up = true;
                down = false;
                doney = true;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.S) && !doney)
            {
                up = false;
                down = true;
                doney = true;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.D) && !donex)
            {
                left = false;
                right = true;
                donex = true;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.A) && !donex)
            {
                left = true;
                right = false;
                donex = true;
            }
            // Unlike Singleclick, click stays true on every frame that the left button is held.
            if (Mouse.GetState().LeftButton == ButtonState.Pressed)
            {
                click = true;
            }
            else { click = false; }

            if (up) { StickPos[1] = 1; }
            if (down) { StickPos[1] = -1; }
            if (left) { StickPos[0] = -1; }
            if (right) { StickPos[0] = 1; }

        }
    }
}
