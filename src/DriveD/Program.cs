using System;

namespace DriveD
{
    public static class Program
    {
        public static Game1 game;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Other classes reach the game through this static field. It is disposed when Run
            // returns.
            using (game = new Game1())
            {
                game.Run();
            }
        }
    }
}
