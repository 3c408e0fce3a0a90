/*
 * Entry point that creates the game, runs its loop, then disposes it on exit.
 */
namespace FishieVsNORSAZA
{
   static class Program
   {
      static void Main(string[] args)
      {
         using (var game = new Game1())
            game.Run();
      }
   }
}
