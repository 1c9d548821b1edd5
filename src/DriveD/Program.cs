using System;

namespace DriveD
{
    public static class Program
    {
        public static Game1 game;
        /// 
        /// The main entry point for the application.
        /// 
        [STAThread]
        static void Main()
        {
            using (game = new Game1())
            {
                game.Run();
            }
        }
    }
}
