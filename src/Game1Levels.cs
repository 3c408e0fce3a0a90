/*
 * Builds the layouts of two zones of levels as static methods that first set shared board colour
 * targets, call zone and tune, and then pick a layout from currentLevel. Each branch calls title
 * with a couplet, places its pieces through helper calls, and ends with one pf call that takes a
 * position and an angle. Most positions and colours are computed from random.getFloat(), so each
 * call gives a different layout. Pieces are built as groups of four calls around a centre, and the
 * last argument of each call groups them, for example by coin, limb or arm. iToC picks a colour
 * base from an index modulo 3 for the second zone.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace FishieVsNORSAZA
{
    public partial class Game1 : Game
    {
        private partial class levels
        {
            /// <summary>
            /// Every layout here is centred on or near (300, 300), and the fixed positions suggest
            /// a board about 600 units across. Any currentLevel that is not 0 to 3, including a
            /// negative value, takes the final else branch.
            /// </summary>
            public static void doubloons()
            {
                board.targetBoardColour = cf(black);
                board.targetBoardColourize = cf(new Vector3(0, 0, 1));
                zone("Shipwreck Reef", "(It's a secret. Shh!)");
                tune("main");
                // Level 0 scatters five separate rings of four pieces at random spots and places
                // pf at a random spot as well.
                if (currentLevel == 0)
                {
                    title("What's that sparkle, down below?", "That twinkly, twonkly, golden show?");
                    for (int c = 0; c < 5; c++)
                    {
                        // The colour is recomputed for each of the five groups, so all four pieces
                        // of a group start from the same base. It is then passed through a second
                        // cl call with blue at factor 0.25.
                        Vector3 colour = cl(new Vector3(1, 1, 0), white, random.getFloat() * 0.5f);
                        colour = cl(colour, new Vector3(0, 0, 1), 0.25f);
                        float offsetAngle = random.getFloat() * math.pi * 2f;
                        float sx = random.getFloat() * 500f + 50f;
                        float sy = random.getFloat() * 500f + 50f;
                        float distFromCentre = 15f;
                        for (int i = 0; i < 4; i++)
                        {
                            // The four angles a are a quarter turn apart and start at offsetAngle.
                            // With distFromCentre at 15, the pieces sit 15 units from (sx, sy) at
                            // offsets sin(a)*15 and cos(a)*15.
                            float a = (float)i / 4f * math.pi * 2f + offsetAngle;
                            // The factor -cos(a)*0.3 lies between -0.3 and 0.3, so the shading of
                            // the four pieces follows their angle around the ring.
                            Vector3 c2 = ca(colour, new Vector3(1, 1, 1), -math.cos(a) * 0.3f);
                            // The angle argument a + pi/2 is a quarter turn from each piece's
                            // placement angle. The last argument is the group index c, so the four
                            // pieces of one group share it.
                            fsas(sx + math.sin(a) * distFromCentre, sy + math.cos(a) * distFromCentre, 0f, a + math.pi * 0.5f, c2, c);
                        }
                    }
                    // Each random term adds 100 to random.getFloat() * 400, which keeps this start
                    // point nearer the centre than the groups placed from 50 + random * 500.
                    pf(random.getFloat() * 400f + 100f, random.getFloat() * 400f + 100f, random.getFloat() * math.pi * 2f);
                }
                else if (currentLevel == 1)
                {
                    title("What's that sparkle, down below?", "That twinkly, twonkly, golden show?");
                    // Level 1 places fifteen groups inside a square from 150 to 450 on each axis
                    // and passes each one to fce with 100, 100 and a small rate.
                    for (int c = 0; c < 15; c++)
                    {
                        Vector3 colour = cl(new Vector3(1, 1, 0), white, random.getFloat() * 0.5f);
                        float offsetAngle = random.getFloat() * math.pi * 2f;
                        float sx = random.getFloat() * 300f + 150f;
                        float sy = random.getFloat() * 300f + 150f;
                        float distFromCentre = 15f;
                        // vToA receives the vector from the group centre to (300, 300), so defa
                        // depends on where the group lies relative to the board centre.
                        float defa = vToA(300f - sx, 300f - sy, 0f);
                        // The rate ra is 0.03 - 0.015 = 0.015 for groups left of x = 300 and
                        // -0.015 otherwise. Groups on opposite halves therefore get opposite
                        // signs.
                        float ra = ((sx < 300) ? 1 : 0) * 0.03f - 0.015f;
                        for (int i = 0; i < 4; i++)
                        {
                            float a = (float)i / 4f * math.pi * 2f + offsetAngle;
                            Vector3 c2 = ca(colour, new Vector3(1, 1, 1), -math.cos(a) * 0.3f);
                            // The angle argument defa - ra*50 shifts defa by 0.75 against the
                            // direction of ra. For a group at sx = 200, ra is 0.015 and the passed
                            // angle is defa - 0.75.
                            fce(sx + math.sin(a) * distFromCentre, sy + math.cos(a) * distFromCentre, 100, 100, ra, defa - ra * 50f, c2, c);
                        }
                    }
                    // In this level pf is fixed near the lower edge at (300, 550) with angle pi,
                    // while the other chest levels use (300, 100) with angle 0.
                    pf(300f, 550f, math.pi);
                }
                else if (currentLevel == 2)
                {
                    title("It's gold doubloons in chests. How kitsch.", "Forget that though. I'm rich! I'm rich!");
                    // distToMult scales the seven fixed outline offsets of each chest. For
                    // example, (-3, -1) becomes (-60, -20) before it is passed to rv with angleZ.
                    const float distToMult = 20f;
                    for (int c = 0; c < 3; c++)
                    {
                        float cf = random.getFloat();
                        // c takes the values 0, 1 and 2, so the three chests sit at x = 100, 300
                        // and 500.
                        float sx = 300 + (c - 1) * 200;
                        float sy = 450f + random.getFloat() * 75f;
                        // angleZ is (random * 2 - 1) * 0.1 * pi, a tilt of up to a tenth of a half
                        // turn either way. It is shared by the coins and the outline of the same
                        // chest.
                        float angleZ = (random.getFloat() * 2f - 1f) * math.pi * 0.1f;
                        float distFromCentre = 15f;
                        // Each chest stacks six coins, and each coin is a ring of four pieces. The
                        // local y offset -coin*15 gives 0, -15, …, -75, and x gets random jitter
                        // of up to 22.5 either way, before rv applies angleZ.
                        for (int coin = 0; coin < 6; coin++)
                        {
                            Vector2 o = rv((random.getFloat() - 0.5f) * distFromCentre * 3f, -coin * distFromCentre, angleZ);
                            Vector3 colour = cl(new Vector3(1, 1, 0), white, random.getFloat() * 0.5f);
                            for (int i = 0; i < 4; i++)
                            {
                                float a = (float)i / 4f * math.pi * 2f + angleZ;
                                Vector3 c2 = ca(colour, white, -math.cos(a) * 0.3f);
                                // Pieces pass 0.01 where level 0 passed 0. All 24 pieces of one
                                // chest carry the chest index c as their last argument.
                                fsas(sx + o.X + math.sin(a) * distFromCentre, sy + o.Y + math.cos(a) * distFromCentre, 0.01f, a + math.pi * 0.5f, c2, c);
                            }
                        }
                        Vector2 o2;

                        // The seven esas calls trace one chest outline from the same offset table
                        // used in levels 3 and 4. Their order does not link them, because each
                        // call gets its own position.
                        o2 = rv(-3 * distToMult, -1 * distToMult, angleZ);
                        esas(sx + o2.X, sy + o2.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                        o2 = rv(-2.5f * distToMult, 1 * distToMult, angleZ);
                        esas(sx + o2.X, sy + o2.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                        o2 = rv(-2f * distToMult, 2.5f * distToMult, angleZ);
                        esas(sx + o2.X, sy + o2.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                        o2 = rv(0f * distToMult, 2.5f * distToMult, angleZ);
                        esas(sx + o2.X, sy + o2.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                        o2 = rv(2f * distToMult, 2.5f * distToMult, angleZ);
                        esas(sx + o2.X, sy + o2.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                        o2 = rv(3 * distToMult, -1 * distToMult, angleZ);
                        esas(sx + o2.X, sy + o2.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                        o2 = rv(2.5f * distToMult, 1 * distToMult, angleZ);
                        esas(sx + o2.X, sy + o2.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                    }
                    pf(300f, 100f, 0f);
                }
                else if (currentLevel == 3)
                {
                    title("Snap! This chest is like a trap.", "There's gold untold within its lap.");
                    float sx = 300f;
                    float sy = 450f + random.getFloat() * 75f;
                    float angleZ = (random.getFloat() * 2f - 1f) * math.pi * 0.1f;
                    float thickness = 0.01f;
                    float distFromCentre = 15f;

                    // Level 3 builds one chest at x = 300 with twelve limbs of coins around it.
                    // The chest outline and lid are built further down with a scale of 20.
                    for (int limb = 0; limb < 12; limb++)
                    {
                        // listDist is random * 150 + 100 and serves as the local x offset of the
                        // limb and as both radius arguments of fre.
                        float listDist = random.getFloat() * 150f + 100f;
                        float listCurve = random.getFloat() * math.pi * 0.25f + math.pi * 0.25f;
                        float offsetRase = 0f;
                        // Odd limbs negate listDist and keep offsetRase at 0, while even limbs
                        // keep listDist positive but add a half turn and negate listCurve. The
                        // limbs therefore alternate between the two sides of the chest, with
                        // mirrored curvature.
                        if (limb % 2 != 0)
                        {
                            listDist = -listDist;
                            offsetRase = 0f;
                        }
                        else
                        {
                            offsetRase = math.pi;
                            listCurve = -listCurve;
                        }
                        Vector2 o2 = rv(listDist, 0f, angleZ);
                        Vector3 colour = cl(new Vector3(1, 1, 0), white, random.getFloat() * 0.5f);
                        float sat = random.getFloat() * math.pi * 2f;
                        for (int i = 0; i < 4; i++)
                        {
                            float a = (float)i / 4f * math.pi * 2f + sat;
                            Vector3 c2 = ca(colour, new Vector3(1, 1, 1), -math.cos(a) * 0.3f);
                            // The angle argument is the angle of the limb offset from vToA, plus
                            // offsetRase, plus half of listCurve, and the sweep argument is also
                            // half of listCurve. The last argument is the limb index, so the four
                            // pieces of a limb share it.
                            fre(o2.X + sx + math.sin(a) * distFromCentre, o2.Y + sy + math.cos(a) * distFromCentre, listDist, listDist, 0, offsetRase + vToA(o2.X, o2.Y, 0f) + listCurve * 0.5f, thickness, 0, listCurve * 0.5f, c2, limb);
                        }
                    }

                    // distFromCentre is reused from here on as the scale of the outline and lid,
                    // so it must be 20 to match distToMult in the other chest levels.
                    distFromCentre = 20f;

                    Vector2 outline = rv(-3 * distFromCentre, -1 * distFromCentre, angleZ);
                    esas(sx + outline.X, sy + outline.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                    outline = rv(-2.5f * distFromCentre, 1 * distFromCentre, angleZ);
                    esas(sx + outline.X, sy + outline.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                    outline = rv(-2f * distFromCentre, 2.5f * distFromCentre, angleZ);
                    esas(sx + outline.X, sy + outline.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                    outline = rv(0f * distFromCentre, 2.5f * distFromCentre, angleZ);
                    esas(sx + outline.X, sy + outline.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                    outline = rv(2f * distFromCentre, 2.5f * distFromCentre, angleZ);
                    esas(sx + outline.X, sy + outline.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                    outline = rv(3 * distFromCentre, -1 * distFromCentre, angleZ);
                    esas(sx + outline.X, sy + outline.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                    outline = rv(2.5f * distFromCentre, 1 * distFromCentre, angleZ);
                    esas(sx + outline.X, sy + outline.Y, 0, angleZ + math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));

                    // hinge
                    Vector2 h = rv(-3.5f * distFromCentre, -1.75f * distFromCentre, angleZ);
                    // Every lid piece is an ere arc centred on the hinge h, at local (-3.5, -1.75)
                    // * 20 = (-70, -35). Its radius la is the distance from h to one lid point, so
                    // each arc passes through its own point.
                    Vector2 lid = rv(-3 * distFromCentre, -2.5f * distFromCentre, angleZ);
                    float la = length(lid.X - h.X, lid.Y - h.Y);
                    // The angle argument is the direction from the hinge to the lid point plus a
                    // quarter turn, and each arc spans a quarter turn. For the first lid point, at
                    // (-60, -50) in local terms, the hinge vector is (10, -15) and la is about 18.
                    ere(sx + h.X, sy + h.Y, la, la, 0, vToA(lid.X - h.X, lid.Y - h.Y, 0f) + math.pi * 0.5f, thickness, 0, math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                    lid = rv(-1 * distFromCentre, -2.5f * distFromCentre, angleZ);
                    la = length(lid.X - h.X, lid.Y - h.Y);
                    ere(sx + h.X, sy + h.Y, la, la, 0, vToA(lid.X - h.X, lid.Y - h.Y, 0f) + math.pi * 0.5f, thickness, 0, math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                    lid = rv(1 * distFromCentre, -2.5f * distFromCentre, angleZ);
                    la = length(lid.X - h.X, lid.Y - h.Y);
                    ere(sx + h.X, sy + h.Y, la, la, 0, vToA(lid.X - h.X, lid.Y - h.Y, 0f) + math.pi * 0.5f, thickness, 0, math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                    lid = rv(3 * distFromCentre, -2.5f * distFromCentre, angleZ);
                    la = length(lid.X - h.X, lid.Y - h.Y);
                    ere(sx + h.X, sy + h.Y, la, la, 0, vToA(lid.X - h.X, lid.Y - h.Y, 0f) + math.pi * 0.5f, thickness, 0, math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));

                    // The last three lid points are higher, at y = -3.5 and -4 times 20, and give
                    // the larger arcs of the domed top of the lid.
                    lid = rv(-2f * distFromCentre, -3.5f * distFromCentre, angleZ);
                    la = length(lid.X - h.X, lid.Y - h.Y);
                    ere(sx + h.X, sy + h.Y, la, la, 0, vToA(lid.X - h.X, lid.Y - h.Y, 0f) + math.pi * 0.5f, thickness, 0, math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                    lid = rv(0f * distFromCentre, -4f * distFromCentre, angleZ);
                    la = length(lid.X - h.X, lid.Y - h.Y);
                    ere(sx + h.X, sy + h.Y, la, la, 0, vToA(lid.X - h.X, lid.Y - h.Y, 0f) + math.pi * 0.5f, thickness, 0, math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));
                    lid = rv(2f * distFromCentre, -3.5f * distFromCentre, angleZ);
                    la = length(lid.X - h.X, lid.Y - h.Y);
                    ere(sx + h.X, sy + h.Y, la, la, 0, vToA(lid.X - h.X, lid.Y - h.Y, 0f) + math.pi * 0.5f, thickness, 0, math.pi * 0.5f, (new Vector3(0.7f, 0.5f, 0.3f)));

                    pf(300f, 100f, 0f);
                }
                else
                {
                    title("The final chests, they heave about.", "I'll leave, but first I'll clean them out.");
                    const float distToMult = 20f;
                    // The final branch shares its outline table with level 2, but the chests are
                    // 150 apart, at x = 150, 300 and 450, and sit higher, at y from 350.
                    for (int c = 0; c < 3; c++)
                    {
                        float cf = random.getFloat();
                        float sx = 300 + (c - 1) * 150;
                        float sy = 350f + random.getFloat() * 75f;
                        float angleZ = (random.getFloat() * 2f - 1f) * math.pi * 0.1f;
                        float distFromCentre = 15f;
                        // cvi is 0.02 - 0.01 = 0.01 or 0 - 0.01 = -0.01, chosen by a coin flip,
                        // and sr is a random starting angle from random * 2. Both are shared by
                        // the coins and the outline of one chest.
                        float cvi = ((random.getFloat() < 0.5f) ? 1 : 0) * 0.02f - 0.01f;
                        float sr = random.getFloat() * 2f;
                        float cw = 25f;
                        float ch = 75f;
                        for (int coin = 0; coin < 6; coin++)
                        {
                            Vector2 o = rv((random.getFloat() - 0.5f) * distFromCentre * 3f, -coin * distFromCentre, angleZ);
                            Vector3 colour = cl(new Vector3(1, 1, 0), white, random.getFloat() * 0.5f);
                            for (int i = 0; i < 4; i++)
                            {
                                float a = (float)i / 4f * math.pi * 2f + angleZ;
                                Vector3 c2 = ca(colour, new Vector3(1, 1, 1), -math.cos(a) * 0.3f);

                                // Each coin's angle argument steps by cvi*20 per coin. With cvi =
                                // 0.01, coin 5 gets sr - 1.0 while coin 0 gets sr, so the stack
                                // fans out. cw = 25 and ch = 75 are passed as fixed sizes.
                                fce(sx + o.X + math.sin(a) * distFromCentre, sy + o.Y + math.cos(a) * distFromCentre, cw, ch, cvi, sr - cvi * coin * 20f, c2, c);

                            }
                        }
                        Vector2 o2;

                        // The outline pieces pass cvi and sr unchanged through ece, so they match
                        // the angle of coin 0 rather than the stacked coins.
                        o2 = rv(-3 * distToMult, -1 * distToMult, angleZ);
                        ece(sx + o2.X, sy + o2.Y, cw, ch, cvi, sr, (new Vector3(0.7f, 0.5f, 0.3f)));
                        o2 = rv(-2.5f * distToMult, 1 * distToMult, angleZ);
                        ece(sx + o2.X, sy + o2.Y, cw, ch, cvi, sr, (new Vector3(0.7f, 0.5f, 0.3f)));
                        o2 = rv(-2f * distToMult, 2.5f * distToMult, angleZ);
                        ece(sx + o2.X, sy + o2.Y, cw, ch, cvi, sr, (new Vector3(0.7f, 0.5f, 0.3f)));
                        o2 = rv(0f * distToMult, 2.5f * distToMult, angleZ);
                        ece(sx + o2.X, sy + o2.Y, cw, ch, cvi, sr, (new Vector3(0.7f, 0.5f, 0.3f)));
                        o2 = rv(2f * distToMult, 2.5f * distToMult, angleZ);
                        ece(sx + o2.X, sy + o2.Y, cw, ch, cvi, sr, (new Vector3(0.7f, 0.5f, 0.3f)));
                        o2 = rv(3 * distToMult, -1 * distToMult, angleZ);
                        ece(sx + o2.X, sy + o2.Y, cw, ch, cvi, sr, (new Vector3(0.7f, 0.5f, 0.3f)));
                        o2 = rv(2.5f * distToMult, 1 * distToMult, angleZ);
                        ece(sx + o2.X, sy + o2.Y, cw, ch, cvi, sr, (new Vector3(0.7f, 0.5f, 0.3f)));
                    }
                    pf(300f, 100f, 0f);
                }
            }

            /// <summary>
            /// iToC chooses one of three colour bases from i % 3 and passes it to cl with black and
            /// a random factor. In C#, a negative i gives a remainder of 0, -1 or -2, so -3 takes
            /// the first branch, while -1, -2, -4 and -5 all fall to the last branch.
            /// </summary>
            public static Vector3 iToC(int i)
            {
                if (i % 3 == 0) return cl(new Vector3(1, 0, 0), black, random.getFloat() * 0.5f);
                else if (i % 3 == 1) return cl(new Vector3(1, 1, 0), black, random.getFloat() * 0.5f);
                else return cl(new Vector3(0, 1, 0), black, random.getFloat() * 0.5f);
            }

            /// <summary>
            /// Only levels 0 to 4 have branches. Any other currentLevel still sets the board
            /// colours, zone and tune, but it places no pieces and makes no pf call.
            /// </summary>
            public static void dreads()
            {
                board.targetBoardColour = cf(new Vector3(0.11f, 0, 0.31f));
                board.targetBoardColourize = cf(new Vector3(1, 1, 1));
                zone("Starfish Cove", "Celebrity Hangout");
                tune("main");
                if (currentLevel == 0)
                {

                    title("I've found all these colourful beads on the floor.", "I wonder I wonder... what could they be for?");
                    float sat = random.getFloat() * math.pi * 2f;
                    // The loop runs for i from -5 to 5, which places eleven beads at 40-unit
                    // spacing along one random line through (300, 300). The two ends are 200 units
                    // from the centre.
                    for (int i = -5; i < 6; i++)
                    {
                        float sx = math.sin(sat) * i * 40 + 300f;
                        float sy = math.cos(sat) * i * 40 + 300f;
                        float distFromCentre = 15f;
                        for (int j = 0; j < 4; j++)
                        {
                            Vector3 colour = iToC(i);
                            float a = (float)j / 4f * math.pi * 2f;
                            // Both the angle argument a + i*0.1 and the fourth-from-last argument
                            // i*2pi/3 change with the bead index, and the last argument i groups
                            // the four pieces of each bead. The negative values of i reach iToC
                            // unchanged.
                            fre(sx, sy, distFromCentre, distFromCentre, 0, a + i * 0.1f, 0.02f, i * math.pi * 2f / 3f, math.pi, colour, i);
                        }
                    }
                    float startAngle = random.getFloat() * math.pi * 2f;
                    // pf is placed 250 units from the centre at a random angle, and its angle
                    // argument is a half turn from that placement angle.
                    pf(300f + math.sin(startAngle) * 250f, 300f + math.cos(startAngle) * 250f, startAngle + math.pi);
                }
                else if (currentLevel == 1)
                {

                    title("I've found all these colourful beads on the floor.", "I wonder I wonder... what could they be for?");
                    float sat = random.getFloat() * math.pi * 2f;
                    int next = 0;
                    // Eight arms are built, and sat advances by an eighth of a turn before each
                    // one. The counter next runs from 1 to 24, so each of the three beads on each
                    // arm gets its own group.
                    for (int r = 0; r < 8; r++)
                    {
                        sat += math.pi * 2f / 8f;
                        for (int i = 0; i < 3; i++)
                        {
                            next++;
                            float distFromCentre = 15f;
                            for (int j = 0; j < 4; j++)
                            {
                                Vector3 colour = iToC(i);
                                float a = (float)j / 4f * math.pi * 2f;
                                // All pieces are centred around (300, 300), and each bead's
                                // distance appears only as the radius argument i*40 + 100, which
                                // gives 100, 140 or 180. The angle argument sat is shared by the
                                // three beads of the same arm.
                                fre(300f + math.sin(a) * distFromCentre, 300f + math.cos(a) * distFromCentre, i * 40 + 100, i * 40 + 100, 0, sat, 0.01f, i * -0.1f, math.pi * 0.5f, colour, next);
                            }
                        }

                    }

                    float startAngle = random.getFloat() * math.pi * 2f;
                    pf(300f + math.sin(startAngle) * 270f, 300f + math.cos(startAngle) * 270f, startAngle + math.pi);
                }



                else if (currentLevel == 2)
                {

                    title("Wow! Get an autograph, don't be a wuss.", "It's the famous and fabulous Dreadloctopus!");
                    float sat = random.getFloat() * math.pi * 2f;
                    int next = 0;
                    Vector3 cc = default(Vector3);
                    for (int r = 0; r < 8; r++)
                    {

                        sat += math.pi * 2f / 8f;
                        for (int i = 0; i < 3; i++)
                        {
                            next++;
                            // The arm angle is bent by up to 0.1 through a sine of the radius. For
                            // the first bead, at radius 130, the offset is sin(3.9 + sat) * 0.1.
                            float da = sat + math.sin((i * 40 + 130) * 0.03f + sat) * 0.1f;
                            float dx = math.sin(da) * (i * 40 + 130) + 300f;
                            float dy = math.cos(da) * (i * 40 + 130) + 300f;
                            float distFromCentre = 15f;
                            for (int j = 0; j < 4; j++)
                            {
                                cc = iToC(i);
                                float a = (float)j / 4f * math.pi * 2f;
                                fre(dx, dy, distFromCentre, distFromCentre, 0, a, 0.02f, i * math.pi * 2f / 3f, math.pi, cc, next);
                            }
                        }
                        for (int i = 0; i < 3; i++)
                        {
                            // Three esas pieces run along each arm at radii 30, 60 and 90. The
                            // blend factor (float)i / 2 * 0.5 + 0.2 gives 0.2, 0.45 and 0.7.
                            float o = 30 + i * 30;
                            float sa = sat + math.sin(o * 0.03f + sat) * 0.1f;
                            cc = cl(white, new Vector3(1, 0, 1), (float)i / 2 * 0.5f + 0.2f);
                            esas(300f + math.sin(sa) * o, 300f + math.cos(sa) * o, 0f, sat, cc);
                        }
                        // The extra piece at radius 240 reuses cc from the last loop pass, which
                        // is the 0.7 blend, and it gets the same sine bend as the beads.
                        float offStart = 8 * 30f;
                        float offa = sat + math.sin(offStart * 0.03f + sat) * 0.1f;
                        esas(300f + math.sin(offa) * offStart, 300f + math.cos(offa) * offStart, 0f, sat, cc);
                    }
                    // After eight steps sat has gained a full turn, so this angle lies a sixteenth
                    // of a turn past an arm. That is halfway between two neighbouring arms, and pf
                    // starts 270 units out along it.
                    float startAngle = sat + math.pi * 2f / (16f);
                    pf(300f + math.sin(startAngle) * 270f, 300f + math.cos(startAngle) * 270f, startAngle + math.pi);
                }
                else if (currentLevel == 3)
                {

                    title("Shall we dance? Oh I say, your hair looks divine.", "Oh thankyou! Let's lunch. Have your people call mine.");
                    float sat = random.getFloat() * math.pi * 2f;
                    int next = 0;
                    Vector3 cc = default(Vector3);

                    for (int r = 0; r < 8; r++)
                    {
                        sat += math.pi * 2f / 8f;
                        for (int i = 0; i < 3; i++)
                        {
                            next++;
                            float distFromCentre = 15f;
                            // dist is 130, 170 or 210. It is passed as the radius of fre, and
                            // dist*-0.0025 + pi/2 is passed as the fourth-from-last argument,
                            // which for 130 gives about 1.246.
                            float dist = i * 40 + 130;
                            for (int j = 0; j < 4; j++)
                            {
                                cc = iToC(i);
                                float a = (float)j / 4f * math.pi * 2f;
                                // Here the last argument is the arm index r rather than next, so
                                // all twelve bead pieces on one arm share a group.
                                fre(300f + math.sin(a) * distFromCentre, 300f + math.cos(a) * distFromCentre, dist, dist, 0, sat, 0.005f, dist * -0.0025f + math.pi * 0.5f, math.pi * 0.5f, cc, r);
                            }
                        }
                        for (int i = 0; i < 3; i++)
                        {
                            float o = 30 + i * 30;
                            cc = cl(white, new Vector3(1, 0, 1), (float)i / 2 * 0.5f + 0.2f);
                            // The three arcs per arm are centred exactly on (300, 300), with radii
                            // 30, 60 and 90, and the extra arc at 240 reuses the 0.7-blend colour.
                            ere(300f, 300f, o, o, 0, sat, 0.005f, o * -0.0025f + math.pi * 0.5f, math.pi * 0.5f, cc);
                        }
                        float offStart = 8 * 30f;
                        ere(300f, 300f, offStart, offStart, 0, sat, 0.005f, offStart * -0.0025f + math.pi * 0.5f, math.pi * 0.5f, cc);
                    }
                    float startAngle = sat + math.pi * 2f / (16f);
                    pf(300f + math.sin(startAngle) * 270f, 300f + math.cos(startAngle) * 270f, startAngle + math.pi);
                }
                else if (currentLevel == 4)
                {
                    title("Your hair's come undone! Oh my, I'm so sorry.", "It's a follicle tent... I mean, tentacle folly.");

                    float sat = random.getFloat() * math.pi * 2f;
                    int next = 0;
                    float dist;
                    Vector3 cc;
                    for (int r = 0; r < 8; r++)
                    {
                        sat += math.pi * 2f / 8f;

                        // Each arm gets four arcs at radii 30, 60, 90 and 120, with blend factors
                        // 0.2, 0.45, 0.7 and 0.95. This level uses twice the rate of level 3, at
                        // dist*-0.005.
                        for (int m = 0; m < 4; m++)
                        {
                            dist = 30 + m * 30;
                            cc = cl(white, new Vector3(1, 0, 1), (float)m / 2 * 0.5f + 0.2f);

                            ere(300f, 300f, dist, dist, 0, sat, 0.02f, dist * -0.005f + math.pi * 0.5f, math.pi * 0.5f, cc);
                        }

                        next++;
                        // Each arm has one bead, with its distance set to 50 plus random * 100.
                        dist = 50f + random.getFloat() * 100f;
                        // The bead angle sat is nudged by a small amount. For dist = 100 the inner
                        // value is 0.02 * 1.0708 ≈ 0.0214, which adds about 0.034 to sat.
                        float sa = sat + math.sin(0.02f * (dist * -0.005f + math.pi * 0.5f)) * math.pi * 0.5f;
                        float spo = 2f;
                        float soffs = math.pi * random.getFloat() * 2f;
                        float distFromCentre = 15f;
                        for (int j = 0; j < 4; j++)
                        {
                            // iToC receives next, which is 1 to 8, so the colour bases cycle
                            // through the three branches of iToC arm by arm.
                            cc = iToC(next);
                            float a = (float)j / 4f * math.pi * 2f + soffs;
                            // The four pieces form a ring of radius 15 around the bead, rotated by
                            // the random soffs. The third and fourth arguments are sin(sa) and
                            // cos(sa) scaled by spo = 2, which points them along the bead's own
                            // angle.
                            fb(300f + math.sin(sa) * dist + math.sin(a) * distFromCentre, 300f + math.cos(sa) * dist + math.cos(a) * distFromCentre, math.sin(sa) * spo, math.cos(sa) * spo, cc, next);
                        }
                    }
                    // This uses the same halfway-between-arms start as levels 2 and 3, since sat
                    // again ends one full turn past its random start.
                    float startAngle = sat + math.pi * 2f / (16f);
                    pf(300f + math.sin(startAngle) * 270f, 300f + math.cos(startAngle) * 270f, startAngle + math.pi);
                }
            }
        }
    }
}
