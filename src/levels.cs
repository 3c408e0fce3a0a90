/*
 * Builds level layouts for the game board. A set function from setFuncs, indexed by set number,
 * reads currentLevel to pick a layout, with a final branch covering every level past the explicit
 * ones. Each layout sets board colours, zone text, title and tune, then adds food and threat
 * fishies through the short helper methods. Each helper stamps currentLevel and currentSet into
 * the fishie, so both must be set before a set function runs. The coral layouts grow branching
 * chains through a recursive generator that shares one branching deck per level. Colour helpers
 * blend 0–1 vectors and cf converts them to clamped 0–255 values.
 */
using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;

namespace FishieVsNORSAZA
{
   public partial class Game1 : Microsoft.Xna.Framework.Game
   {
      private partial class levels
      {
         /// <summary>
         /// Values for levelTest, which starts at LEVELTEST_NONE.
         /// </summary>
         public static int LEVELTEST_NONE = 0;
         public static int LEVELTEST_SET = 1;
         public static int LEVELTEST_SINGLE = 2;

         public static int levelTest = LEVELTEST_NONE;
         public static int testLevel = 1;
         public static int testSet = 1;
         public static bool testHelp = false;

         public static int POWERUPTEST_NONE = 0;
         public static int POWERUPTEST_SINGLE = 1;

         /// <summary>
         /// Starts in single-powerup mode, with powerupToTest picking entry 0.
         /// </summary>
         public static int powerupTest = POWERUPTEST_SINGLE;
         public static int powerupToTest = 0;

         public static int setsAvailable = 10;
         public static int totalSets = 10;
         /// <summary>
         /// Lists all ten set indices, 0 to 9.
         /// </summary>
         public static int[] validDemoSets = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
         public static int powerupsAvailable = 5;
         /// <summary>
         /// powerupOrder and powerupNasty are parallel arrays with five entries each, matching
         /// powerupsAvailable; only entries 2 and 4 are flagged in powerupNasty.
         /// </summary>
         public static int[] powerupOrder = new int[] { 0, 1, 2, 3, 4 };
         public static int[] powerupNasty = new int[] { 0, 0, 1, 0, 1 };

         public static int currentLevel = 0;
         public static int currentSet = 0;

         public static List<int> setsRemaining = new List<int>();

         /// <summary>
         /// The index is the set number; the ten entries match totalSets, so surfBreak is set 2 and
         /// coral is set 7.
         /// </summary>
         public static levelCreationFunction[] setFuncs = new levelCreationFunction[]
         {
            sunshinePools,
            mangroveChomp,
            surfBreak,
            doubloons,
            worms,
            whirlpool,
            dreads,
            coral,
            anemone,
            fishing,
         };

         /// <summary>
         /// The spawn defaults to the playfield centre until pf overwrites it.
         /// </summary>
         public static float playerSpawnX = Game1.PLAYFIELD_SIZE_X * 0.5f;
         public static float playerSpawnY = Game1.PLAYFIELD_SIZE_Y * 0.5f;
         public static float playerSpawnAngle = 0;

         public static Dictionary<int, string[]> remainingInstructions = new Dictionary<int, string[]>();

         private static string[] instructions0 = new string[] {
            "One button per player.",
            "Hold and release.",
            "Spew tiddlers at sharks!"
         };

         private static string[] instructions5 = new string[] {
            "Things aren't so easy upon leaving school",
            "and now if I die we must restart the pool.",
            "This isn't so awful though, really it's fine.",
            "You'll see each pool passing, they're marked with a sign."
         };

         public static Vector3 black = new Vector3(0.0f);
         public static Vector3 white = new Vector3(1.0f);

         public delegate void levelCreationFunction();

         /// <summary>
         /// Callback for one coral segment: position, heading, colour and group number.
         /// </summary>
         public delegate void coralCreateFunction(float x, float y, float a, Vector3 c, int g);

         /// <summary>
         /// Places surf waves as V-shaped flocks of food for levels 0 to 3, and as diagonal
         /// chevrons with a trailing threat from level 4 on. Every fishie in a flock shares that
         /// flock's group number j.
         /// </summary>
         public static void surfBreak()
         {
            board.targetBoardColour = cf(new Vector3(0.01f, 0.11f, 0.31f));
            board.targetBoardColourize = cf(new Vector3(0.55f, 0.55f, 0.55f));

            string[] t =
            {
               "Pipeline Beach",
               "Caution: Gnarly surf"
            };

            zone(t);

            tune("main");

            if (currentLevel == 0)
            {
               string[] title =
               {
                  "Splishetty splash! Woohoo! Weehee!",
                  "Let's play in the waves on the top of the sea!"
               };

               levels.title(title);

               // Nine flocks, one per cell of a 3x3 grid of 150-unit cells; e.g. j = 5 gives
               // column 2 and row 1, so x is in [375, 525) and y is in [225, 375).
               for (int j = 0; j < 9; j++)
               {
                  float x = random.getFloat() * 150 + 75 + (j % 3) * 150;
                  float y = (random.getFloat() * 150 + 75 + (j / 3) * 150);

                  for (int i = 0; i < 3; i++)
                  {
                     // ri runs 0 to 1, so the apex fishie (i = 0) is white and the outer pair (i =
                     // 2) is pure light blue.
                     float ri = i / 2.0f;
                     Vector3 c = cl(new Vector3(0.53f, 0.8f, 1), white, 1 - ri);
                     fsas(x + i * 20, y + i * 10, -0.03f, j * 0.1f * (math.pi) + i * 0.5f, c, j);
                     // The apex is placed once; later rows add a mirrored pair at ±20i in x,
                     // giving five fishies per flock.
                     if (i != 0)
                     {
                        fsas(x - i * 20, y + i * 10, -0.03f, j * 0.1f * (math.pi) + i * 0.5f, c, j);
                     }
                  }
               }

               pf(300, 300, random.getFloat() * math.pi * 2);
            }
            else if (currentLevel == 1)
            {
               string[] title =
               {
                  "Splishetty splash! Woohoo! Weehee!",
                  "Let's play in the waves on the top of the sea!"
               };

               levels.title(title);

               for (int j = 0; j < 9; j++)
               {
                  float x = random.getFloat() * 150 + 75 + (j % 3) * 150;
                  float y = (random.getFloat() * 150 + 75 + (j / 3) * 150);

                  for (int i = 0; i < 3; i++)
                  {
                     float ri = i / 2.0f;
                     Vector3 c = cl(new Vector3(0.53f, 0.8f, 1), white, 1 - ri);
                     // Alternates the horizontal drift: -1 for even flocks and +1 for odd ones.
                     // Vertical speed is 1 for all of them.
                     float dir = (j % 2) * 2 - 1;

                     fb(x + i * 20, y + i * -10, 0.1f * dir, 1, c, j);
                     if (i != 0)
                     {
                        fb(x - i * 20, y + i * -10, 0.1f * dir, 1, c, j);
                     }
                  }
               }

               pf(300, 300, random.getFloat() * math.pi * 2);
            }
            else if (currentLevel == 2)
            {
               string[] title =
               {
                  "Surfing is awesome! It's gnarlies and rad!",
                  "It's totally tubular, sickness and mad!"
               };
               levels.title(title);

               // Four flocks on a 2x2 grid of 200-unit cells, with five rows each (nine fishies),
               // plus one spinning threat 70 units below the apex.
               for (int j = 0; j < 4; j++)
               {
                  float x = random.getFloat() * 200 + 100 + (j % 2) * 200;
                  float y = (random.getFloat() * 200 + 100 + (j / 2) * 200);

                  for (int i = 0; i < 5; i++)
                  {
                     float ri = i / 4.0f;
                     Vector3 c = cl(new Vector3(0.53f, 0.8f, 1), white, 1 - ri);

                     fsas(x + i * 20, y + i * 20, -0.05f, j * 0.2f * (math.pi) + i * 0.25f, c, j);
                     if (i != 0)
                     {
                        fsas(x - i * 20, y + i * 20, -0.05f, j * 0.2f * (math.pi) + i * 0.25f, c, j);
                     }
                  }

                  esas(x, y + 70, -0.015f, j * 0.2f * (math.pi), new Vector3(0.53f, 0.8f, 1));
               }

               pf(300, 300, random.getFloat() * math.pi * 2);

            }
            else if (currentLevel == 3)
            {
               string[] title =
               {
                  "EEK! That's a dumper. Look out for that wave!",
                  "It could pound me right down to a watery grave.",
               };
               levels.title(title);

               for (int j = 0; j < 4; j++)
               {
                  float x = random.getFloat() * 200 + 100 + (j % 2) * 200;
                  float y = (random.getFloat() * 200 + 100 + (j / 2) * 200);
                  float dir = (j % 2) * 2 - 1;

                  for (int i = 0; i < 5; i++)
                  {
                     float ri = i / 4.0f;
                     Vector3 c = cl(new Vector3(0.53f, 0.8f, 1), white, 1 - ri);

                     fb(x + i * 20, y + i * -20, 0.1f * dir, 1, c, j);
                     if (i != 0)
                     {
                        fb(x - i * 20, y + i * -20, 0.1f * dir, 1, c, j);
                     }
                  }

                  // The threat bounces with the same velocity as its flock, staying 70 units above
                  // the apex.
                  eb(x, y - 70, 0.1f * dir, 1, new Vector3(0.53f, 0.8f, 1));
               }

               pf(300, 300, random.getFloat() * math.pi * 2);
            }
            else
            {
               string[] title =
               {
                  "This up-ing and down-ing and to-ing and fro",
                  "has burbled my belly. I think we should go.",
               };
               levels.title(title);

               // Bounce speed for the chevrons in this level.
               float s = 1.5f;

               for (int j = 0; j < 5; j++)
               {
                  float x = random.getFloat() * 300 + 150;
                  float y = random.getFloat() * 300 + 150;
                  // Each chevron faces a random angle a. (sin, cos) is its sideways axis, and
                  // (rsin, rcos), the axis turned by a quarter circle, is its direction of travel.
                  float a = random.getFloat() * math.pi * 2;
                  float sin = math.sin(a);
                  float cos = math.cos(a);
                  float rsin = math.sin(a + math.pi * 0.5f);
                  float rcos = math.cos(a + math.pi * 0.5f);

                  for (int i = 0; i < 5; i++)
                  {
                     float ri = i / 4.0f;
                     Vector3 c = cl(new Vector3(0.53f, 0.8f, 1), white, 1 - ri);

                     // Rows trail back 20 units per row against the travel direction and spread 20
                     // units per row sideways, so the V points the way it moves.
                     fb(x + sin * i * 20 + rsin * i * -20, y + rcos * i * -20 + cos * i * 20, s * rsin, s * rcos, c, j);
                     if (i != 0)
                     {
                        fb(x - sin * i * 20 + rsin * i * -20, y + rcos * i * -20 - cos * i * 20, s * rsin, s * rcos, c, j);
                     }
                  }

                  // The threat starts 70 units behind the apex and moves with the same velocity.
                  eb(x + rsin * -70, y + rcos * -70, s * rsin, s * rcos, new Vector3(0.53f, 0.8f, 1));
               }

               // The player spawns 275 units from (300, 300) in a random direction, with the spawn
               // angle set to the opposite of that offset direction.
               float ang = random.getFloat() * math.pi * 2;
               pf(300 + math.sin(ang) * 275, 300 + math.cos(ang) * 275, ang + math.pi);
            }
         }

         /// <summary>
         /// Random warm colour: red is always full, and one of green or blue gets a random amount
         /// while the other stays zero.
         /// </summary>
         public static Vector3 cc()
         {
            if (random.getFloat() > 0.5f)
            {
               return new Vector3(1, random.getFloat(), 0);
            }
            return new Vector3(1, 0, random.getFloat());
         }

         /// <summary>
         /// Draws the next branch decision from a shared deck, refilling it with four entries when
         /// empty. Draws come from the end, so the slot chosen by (int)(getFloat * 3) decides which
         /// draw in each group of four says branch; for a random value below 1 that is slot 0 to 2,
         /// never the first draw.
         /// </summary>
         public static bool branchTest(List<bool> deck)
         {
            if (deck.Count() <= 0)
            {
               deck.Clear();
               for (int i = 0; i < 4; i++)
               {
                  deck.Add(false);
               }
               deck[(int)(random.getFloat() * 3)] = true;
            }

            bool b = deck.Last();
            deck.RemoveAt(deck.Count() - 1);
            return b;
         }

         /// <summary>
         /// Grows a chain of n segments from (x, y), calling f for each one. Each step turns by up
         /// to ±0.1π, advances 30 units along (sin a, cos a) and clamps to 20–580. When the deck
         /// says branch and more than two segments remain, it recurses at ±0.35π with the remaining
         /// count and current colour. It returns the next unused group number.
         /// </summary>
         public static int p(float x, float y, float a, int g, int n, Vector3 c, List<bool> deck, coralCreateFunction f)
         {
            // Group numbering: the trunk keeps g, and branches take g + 1 onward. E.g. g = 0 with
            // two simple branches gives trunk 0, branches 1 and 2, and a return value of 3.
            int ngrow = g + 1;

            Vector3 ec = new Vector3(c.X, c.Y, c.Z);
            for (int i = 0; i < n; i++)
            {

               bool branch = branchTest(deck);
               if (branch && n - i > 2)
               {
                  if (random.getFloat() < 0.5f)
                     ngrow = p(x, y, a + math.pi * 0.35f, ngrow, n - i, ec, deck, f);
                  else
                     ngrow = p(x, y, a - math.pi * 0.35f, ngrow, n - i, ec, deck, f);
               }
               f(x, y, a, ec, g);

               // Segment i is drawn with cl(c, white, i / n), so the first segment is the base
               // colour and later ones fade toward white. A branch starts from the colour at its
               // branch point.
               ec = cl(c, white, (i + 1f) / n);
               a += ((random.getFloat() * 2 - 1) * math.pi * 0.1f);
               x += math.sin(a) * 30;
               y += math.cos(a) * 30;
               // Keeps every segment inside 20 to 580 on both axes even when the random walk heads
               // off the board.
               x = max(20, min(580, x));
               y = max(20, min(580, y));
            }
            return ngrow;
         }

         /// <summary>
         /// Coral segment as stationary food with zero spin.
         /// </summary>
         public static void csas(float x, float y, float a, Vector3 c, int g)
         {
            fsas(x, y, 0, a, c, g);
         }

         /// <summary>
         /// Coral segment as food on a reversible ellipse around (300, 300). Its radius is the
         /// segment's distance from the playfield centre, so it starts on a circle through where it
         /// was grown.
         /// </summary>
         public static void cce(float x, float y, float a, Vector3 c, int g)
         {
            float d = length(x - PLAYFIELD_SIZE_X / 2, y - PLAYFIELD_SIZE_Y / 2);
            fre(300, 300, d, d, 0.005f, vToA(x - PLAYFIELD_SIZE_X / 2, y - PLAYFIELD_SIZE_Y / 2, a), 0.05f, 0, 0.06f, c, g);
         }

         /// <summary>
         /// Grows coral as food chains, with some levels adding rings of soil-coloured threats. One
         /// deck is shared by every plant in a level, and g carries group numbers from plant to
         /// plant so groups never repeat.
         /// </summary>
         public static void coral()
         {
            board.targetBoardColour = cf(black);
            board.targetBoardColourize = cf(new Vector3(0.2f, 0.4f, 1.0f));
            string[] t =
            {
               "Neon Reef",
               "Tour departs 10pm"
            };
            zone(t);

            Vector3 soilColour = new Vector3(0.5f, 0.35f, 0.05f);

            tune("main");

            List<bool> deck = new List<bool>();

            if (currentLevel == 0)
            {
               string[] title =
               {
                  "This coral is very",
                  "pretty.",
               };

               levels.title(title);

               int g = 0;
               // Since movement is (sin a, cos a), π/2 grows rightward from the left edge, 3π/2
               // grows leftward from the right edge, and π grows upward from y = 580.
               g = p(0 + 20, PLAYFIELD_SIZE_Y / 2 + random.getFloat() * 100, math.pi * 0.5f, g, 7, cc(), deck, csas);
               g = p(0 + 580, PLAYFIELD_SIZE_Y / 2 + random.getFloat() * 100, math.pi * 1.5f, g, 7, cc(), deck, csas);
               g = p(250 + random.getFloat() * 100, 0 + 580, math.pi * 1.0f, g, 9, cc(), deck, csas);
               pf(300, 300, math.pi);
            }
            else if (currentLevel == 1)
            {
               string[] title =
               {
                  "Coral is pretty but not very yummy,",
                  "and yet I keep feeding it into my tummy.",
               };

               levels.title(title);

               int g = 0;
               g = p(0 + 20, PLAYFIELD_SIZE_Y / 3, math.pi * 0.5f, g, 12, cc(), deck, csas);
               g = p(0 + 580, PLAYFIELD_SIZE_Y / 3, math.pi * 1.5f, g, 8, cc(), deck, csas);
               g = p(0 + 20, PLAYFIELD_SIZE_Y / 3 * 2, math.pi * 0.5f, g, 8, cc(), deck, csas);
               g = p(0 + 580, PLAYFIELD_SIZE_Y / 3 * 2, math.pi * 1.5f, g, 12, cc(), deck, csas);
               pf(300, 300, math.pi);
            }
            else if (currentLevel == 2)
            {
               string[] title =
               {
                  "It grows up so slowly in fact that I might",
                  "feel guilty for eating so much in one bite.",
               };

               levels.title(title);

               int g = 0;

               // Three plants start 120° apart on a 110 by 60 ellipse and grow outward along their
               // start angle.
               float sa = math.pi * random.getFloat() * 2;
               for (int i = 0; i < 3; i++)
               {
                  g = p(300 + math.sin(sa) * 110, 300 + math.cos(sa) * 60, sa, g, 9, cc(), deck, csas);
                  sa += math.pi * 2 / 3;
               }

               sa = math.pi * random.getFloat() * 2;

               // Twenty stationary threats on an inner 80 by 40 ellipse, each tinted by adding up
               // to a quarter of white to the soil colour.
               for (int i = 0; i < 20; i++)
               {
                  esas(300 + math.sin(sa) * 80, 300 + math.cos(sa) * 40, 0.0f, sa + math.pi, ca(soilColour, white, random.getFloat() * 0.25f));
                  sa += math.pi * 2 / 20;
               }

               pf(300, PLAYFIELD_SIZE_Y - 50, math.pi);
            }
            else if (currentLevel == 3)
            {
               string[] title =
               {
                  "I really should leave it for others to see.",
                  "It's sad that it's gone, and it's gone 'cos of me.",
               };

               levels.title(title);

               int g = 0;

               float sa = math.pi * random.getFloat() * 2;
               // The angle steps by a tenth of a circle, so twenty plants wrap twice around an
               // inset ellipse. Each is jittered by up to one step and grows inward (sb + π) for
               // four segments.
               for (int i = 0; i < 20; i++)
               {
                  float sb = sa + random.getFloat() * math.pi * 2 / 10;
                  g = p(300 + math.sin(sb) * (PLAYFIELD_SIZE_X / 2 - 50), 300 + math.cos(sb) * (PLAYFIELD_SIZE_Y / 2 - 100), sb + math.pi, g, 4, cc(), deck, csas);
                  sa += math.pi * 2 / 10;
               }

               sa = math.pi * random.getFloat() * 2;
               // Seventy stationary threats ring the board on a 280 by 230 ellipse.
               for (int i = 0; i < 70; i++)
               {
                  esas(300 + math.sin(sa) * 280, 300 + math.cos(sa) * 230, 0.0f, sa, ca(soilColour, white, random.getFloat() * 0.25f));
                  sa += math.pi * 2 / 70;
               }

               pf(300, 300, random.getFloat() * math.pi * 2);
            }
            else
            {
               string[] title =
               {
                  "Alright then my conscience, I'll start to head back",
                  "(but quickly and quietly pack up a snack).",
               };

               levels.title(title);

               int g = 0;

               float sa = math.pi * random.getFloat() * 2;
               // Same layout as level 2, but segments become orbiting food through cce and the
               // soil ring becomes orbiting threats through ere.
               for (int i = 0; i < 3; i++)
               {
                  g = p(300 + math.sin(sa) * 110, 300 + math.cos(sa) * 60, sa, g, 9, cc(), deck, cce);
                  sa += math.pi * 2 / 3;
               }

               sa = math.pi * random.getFloat() * 2;

               for (int i = 0; i < 20; i++)
               {
                  float x = 300 + math.sin(sa) * 80;
                  float y = 300 + math.cos(sa) * 40;
                  float d = length(x - PLAYFIELD_SIZE_X / 2, y - PLAYFIELD_SIZE_Y / 2);
                  ere(300, 300, d, d, 0.005f, vToA(x - PLAYFIELD_SIZE_X / 2, y - PLAYFIELD_SIZE_Y / 2, sa), 0.05f, 0, 0.06f, ca(soilColour, white, random.getFloat() * 0.25f));
                  sa += math.pi * 2 / 20;
               }

               pf(300, PLAYFIELD_SIZE_Y - 50, math.pi);
            }
         }

         public static void instructions(string[] inst)
         {
            board.instructions = inst;
         }

         public static void title(params string[] t)
         {
            board.title = t;
         }

         /// <summary>
         /// Replaces the zone text and resets showZone to false.
         /// </summary>
         public static void zone(params string[] z)
         {
            board.zone = z;
            board.showZone = false;
         }

         /// <summary>
         /// Food helpers (names starting with f) add to board.food with the threat flag false and
         /// the given group. Threat helpers (starting with e) add to board.threats with the flag
         /// true and group 0. All pass colours through cf.
         /// </summary>
         public static void fsas(float x, float y, float f, float a, Vector3 c, int g)
         {
            board.food.Add(new GameBoard.Fishie(new SitAndSpin(x, y, f, a), false, cf(c), g, currentLevel, currentSet));
         }

         public static void fb(float x, float y, float dx, float dy, Vector3 c, int g)
         {
            board.food.Add(new GameBoard.Fishie(new Bouncer(x, y, dx, dy, GameBoard.bigRadius), false, cf(c), g, currentLevel, currentSet));
         }

         public static void fce(float x, float y, float rx, float ry, float f, float a, Vector3 c, int g)
         {
            board.food.Add(new GameBoard.Fishie(new CentredEllipsis(x, y, rx, ry, f, a), false, cf(c), g, currentLevel, currentSet));
         }

         public static void fre(float x, float y, float rx, float ry, float f, float a, float af, float aa, float ar, Vector3 c, int g)
         {
            board.food.Add(new GameBoard.Fishie(new ReversibleEllipsis(x, y, rx, ry, f, a, af, aa, ar), false, cf(c), g, currentLevel, currentSet));
         }

         public static void esas(float x, float y, float f, float a, Vector3 c)
         {
            board.threats.Add(new GameBoard.Fishie(new SitAndSpin(x, y, f, a), true, cf(c), 0, currentLevel, currentSet));
         }

         public static void eb(float x, float y, float dx, float dy, Vector3 c)
         {
            board.threats.Add(new GameBoard.Fishie(new Bouncer(x, y, dx, dy, GameBoard.bigRadius), true, cf(c), 0, currentLevel, currentSet));
         }

         public static void ece(float x, float y, float rx, float ry, float f, float a, Vector3 c)
         {
            board.threats.Add(new GameBoard.Fishie(new CentredEllipsis(x, y, rx, ry, f, a), true, cf(c), 0, currentLevel, currentSet));
         }

         public static void ere(float x, float y, float rx, float ry, float f, float a, float af, float aa, float ar, Vector3 c)
         {
            board.threats.Add(new GameBoard.Fishie(new ReversibleEllipsis(x, y, rx, ry, f, a, af, aa, ar), true, cf(c), 0, currentLevel, currentSet));
         }

         /// <summary>
         /// Records the spawn for later use. Only on level 0 of set 0 are the existing player
         /// fishies moved at once.
         /// </summary>
         public static void pf(float x, float y, float a)
         {
            playerSpawnX = x;
            playerSpawnY = y;
            playerSpawnAngle = a;
            if (currentLevel == 0 && currentSet == 0)
            {
               foreach (PlayerFishie p in board.playerFishies)
               {
                  Vector3 PF = getPlayerSpawn(p);
                  p.positionx = PF.X;
                  p.positiony = PF.Y;
                  p.angle = PF.Z;
               }
            }
         }

         /// <summary>
         /// Spreads players 50 units around the spawn point by hue; e.g. hue 0.25 gives angle π/2,
         /// so the player lands at x + 50, y + 0. The result is clamped so half the eating image
         /// stays inside the playfield. Z carries the spawn angle.
         /// </summary>
         public static Vector3 getPlayerSpawn(PlayerFishie pf)
         {
            Vector3 r = new Vector3();
            float rad = 50;
            float a = pf.hue * math.pi * 2;
            r.X = playerSpawnX + math.sin(a) * rad;
            r.Y = playerSpawnY + math.cos(a) * rad;
            r.Z = playerSpawnAngle;
            r.X = max(r.X, PCR.imageWidth(PlayerFishie.imageEatLeft) / 2);
            r.X = min(r.X, PLAYFIELD_SIZE_X - PCR.imageWidth(PlayerFishie.imageEatLeft) / 2);
            r.Y = max(r.Y, PCR.imageHeight(PlayerFishie.imageEatLeft) / 2);
            r.Y = min(r.Y, PLAYFIELD_SIZE_Y - PCR.imageHeight(PlayerFishie.imageEatLeft) / 2);
            return r;
         }

         /// <summary>
         /// Scales 0–1 components to 0–255, truncating and clamping; e.g. 0.53 gives (int)135.15 =
         /// 135, and 1.2 gives 306, which clamps to 255.
         /// </summary>
         public static Vector3 cf(Vector3 c)
         {
            return new Vector3(min(max((int)(c.X * 0xff), 0), 0xff), min(max((int)(c.Y * 0xff), 0), 0xff), min(max((int)(c.Z * 0xff), 0), 0xff));
         }

         /// <summary>
         /// Linear blend: a = 0 gives c1 and a = 1 gives c2; e.g. light blue (0.53, 0.8, 1) halfway
         /// to white gives (0.765, 0.9, 1).
         /// </summary>
         public static Vector3 cl(Vector3 c1, Vector3 c2, float a)
         {
            float na = 1 - a;
            return c1 * na + c2 * a;
         }

         /// <summary>
         /// Adds a scaled c2 without renormalising; e.g. soil (0.5, 0.35, 0.05) plus 0.25 white
         /// gives (0.75, 0.6, 0.3). Components above 1 are later clamped by cf.
         /// </summary>
         public static Vector3 ca(Vector3 c1, Vector3 c2, float a)
         {
            return c1 + a * c2;
         }

         public static Vector3 ca(Vector3 c1, Vector3 c2)
         {
            return c1 + c2;
         }

         /// <summary>
         /// Rotates (x, y) by a; e.g. (1, 0) with a = π/2 gives (0, -1).
         /// </summary>
         public static float rvx(float x, float y, float a) { return x * math.cos(a) + y * math.sin(a); }
         public static float rvy(float x, float y, float a) { return y * math.cos(a) - x * math.sin(a); }
         public static Vector2 rv(float x, float y, float a) { return new Vector2(rvx(x, y, a), rvy(x, y, a)); }

         /// <summary>
         /// Selects the song registered under songTitle for the board.
         /// </summary>
         public static void tune(string songTitle)
         {
            board.tune = Game1.songs[songTitle];
         }
      }
   }
}
