/*
 * Builds the stage layouts for three areas, one static method each, and picks a layout from
 * currentLevel: 0 to 3 get their own branch and any other value falls to the last one. Each method
 * sets the board's two target colours through cf, passes a two-line zone array to zone and "main"
 * to tune, then per level passes one or two lines to title and places pieces with fce, fsas, fb,
 * eb, ece, fre or ere around the point (300, 300). Every position uses sin for x and cos for y of
 * an angle, so angle zero points along positive y. Angles, distances and jitter come from
 * random.getFloat, so a layout changes on each build.
 */
using System;
using System.Linq;
using XW = Microsoft.Xna.Framework;

namespace FishieVsNORSAZA
{
    public partial class Game1
    {
        private partial class levels
        {
            /// <summary>
            /// Each level's last integer argument comes from idc or i. It stays the same for every
            /// piece of one ring or arm and changes between them.
            /// </summary>
            public static void anemone()
            {

                board.targetBoardColour = cf(new XW.Vector3(0.2f, 0.2f, 0.2f));
                board.targetBoardColourize = cf(new XW.Vector3(1, 1, 0.8f));

                string[] zones = { "Sore-foot Sands", "Watch your step!" };
                zone(zones);

                tune("main");

                // In level 0 the body ring and the five arms are built around a centre that is
                // placed at random, away from (300, 300).
                if (currentLevel == 0)
                {

                    string[] lines = { "Blah" };
                    title(lines);

                    int idc = 0;
                    // This loop runs once and i is not read. Every value in it is local, so
                    // raising the count would just repeat the pattern with fresh random numbers.
                    for (int i = 0; i < 1; i++)
                    {

                        float a = math.pi * 2 * random.getFloat();
                        // The distance is 100 plus 75 times getFloat. With getFloat at 0.5 and a =
                        // 0, d is 137.5 and the centre lands at (300, 437.5).
                        float d = random.getFloat() * 75 + 100;
                        float x = math.sin(a) * d + 300;
                        float y = math.cos(a) * d + 300;

                        float r = random.getFloat() * math.pi * 2;

                        // All eight calls share one position and the same idc. Only the angle
                        // changes, stepping a quarter turn over two, so r, r+π/4 and on to r+7π/4.
                        for (int j = 0; j < 8; j++)
                        {
                            float r2 = r + j * math.pi * 2 / 8;
                            fce(x, y, 25, 25, 0.0001f, r2, new XW.Vector3(1, 1, 0.5f), idc);
                        }
                        // This increment runs after the ring, so the ring keeps idc 0 and the five
                        // arms get 1 to 5.
                        idc++;


                        // Each arm starts 20 units from the centre at one of five angles 72
                        // degrees apart, then takes three 20-unit steps.
                        for (int j = 0; j < 5; j++)
                        {
                            float r2 = r + j * math.pi * 2 / 5;
                            float x2 = x + math.sin(r2) * 20;
                            float y2 = y + math.cos(r2) * 20;

                            for (int k = 0; k < 3; k++)
                            {
                                // The angle is jittered by (getFloat - 0.5) * 0.5 before the step,
                                // so each segment both bends and moves along the bent heading. The
                                // bend adds up along the arm.
                                r2 += (random.getFloat() - 0.5f) * 0.5f;
                                x2 += math.sin(r2) * 20;
                                y2 += math.cos(r2) * 20;
                                // The blend weight (k + 1) / 3 gives 1/3, 2/3 and 1, so colours
                                // shift from the first vector to the second towards the arm's tip.
                                fsas(x2, y2, 0, r2, cl(new XW.Vector3(1, 1, 0.5f), new XW.Vector3(0.65f, 0.5f, 0.25f), (k + 1) / 3f), idc);
                            }

                            idc++;
                        }
                    }

                    pf(300, 300, random.getFloat() * math.pi * 2);
                }
                else if (currentLevel == 1)
                {

                    string[] lines = { "I can say \"Queequeg\", \"Madras\" and \"Persephone\"", "One word I can't say is \"Amenomemone\"" };
                    title(lines);

                    int idc = 0;
                    for (int i = 0; i < 1; i++)
                    {

                        float a = math.pi * 2 * random.getFloat();
                        float d = random.getFloat() * 75 + 100;
                        float x = math.sin(a) * d + 300;
                        float y = math.cos(a) * d + 300;

                        float r = random.getFloat() * math.pi * 2;

                        // Every piece of this cluster gets the same (dx, dy), a vector of length 2
                        // pointing from (300, 300) out through the cluster's centre.
                        float dx = math.sin(a) * 2;
                        float dy = math.cos(a) * 2;

                        for (int j = 0; j < 8; j++)
                        {
                            float r2 = r + j * math.pi * 2 / 8;
                            fb(x + math.sin(r2) * 25, y + math.cos(r2) * 25, dx, dy, new XW.Vector3(1, 1, 0.5f), idc);
                        }
                        idc++;


                        for (int j = 0; j < 5; j++)
                        {
                            float r2 = r + j * math.pi * 2 / 5;
                            // For a non-negative r2, these two steps bring it into the range -π to
                            // π around zero. With r2 = 1, it stays 1 and then becomes 1 - π.
                            r2 = r2 % (math.pi * 2); r2 -= math.pi;
                            // Adding a + π turns the arm's heading to face opposite (dx, dy). The
                            // arms therefore fan out behind the ring, within half a turn either
                            // side of that direction.
                            float x2 = x + math.sin(r2 + a + math.pi) * 20;
                            float y2 = y + math.cos(r2 + a + math.pi) * 20;

                            for (int k = 0; k < 3; k++)
                            {
                                // The step uses r2 before it is scaled. The first piece sits two
                                // steps (about 40 units) out, since the start point is already 20
                                // out.
                                x2 += math.sin(r2 + a + math.pi) * 20;
                                y2 += math.cos(r2 + a + math.pi) * 20;
                                // Scaling by 0.9 pulls each arm's offset angle towards the
                                // trailing direction on every step. An offset of 1 rad becomes 0.9
                                // and then 0.81.
                                r2 *= 0.9f;
                                fb(x2, y2, dx, dy, cl(new XW.Vector3(1, 1, 0.5f), new XW.Vector3(0.65f, 0.5f, 0.25f), (k + 1) / 3f), idc);
                            }

                            idc++;
                        }
                    }

                    pf(300, 300, random.getFloat() * math.pi * 2);
                }
                else if (currentLevel == 2)
                {

                    string[] lines = { "Anomony? Enamory? Oratory lobotomy?", "Look out! Right up ahead I see an enemy anemone!" };
                    title(lines);

                    int idc = 0;
                    for (int i = 0; i < 1; i++)
                    {

                        // Here the cluster sits at (300, 300), and d holds an angle, not a
                        // distance.
                        float x = 300, y = 300;
                        float d = random.getFloat() * math.pi * 2;

                        for (int j = 0; j < 8; j++)
                        {
                            float r2 = d + j * math.pi * 2 / 8;
                            // No idc is passed here and idc is not incremented after this loop, so
                            // the five arms use idc 0 to 4.
                            ece(x, y, 50, 50, 0.0001f, r2, new XW.Vector3(1, 1, 0.5f));
                        }


                        for (int j = 0; j < 5; j++)
                        {
                            float r2 = d + j * math.pi * 2 / 5;
                            // The arms start 50 out, matching the 50 passed with the ring, and
                            // each step adds 20.
                            float x2 = x + math.sin(r2) * 50;
                            float y2 = y + math.cos(r2) * 50;

                            for (int k = 0; k < 3; k++)
                            {
                                x2 += math.sin(r2) * 20;
                                y2 += math.cos(r2) * 20;
                                // Unlike level 0, the jitter comes after the step and spans
                                // (getFloat - 0.5) * 1. Each position therefore uses the angle
                                // from before the latest jitter, while the angle passed in has one
                                // more jitter than the position.
                                r2 += (random.getFloat() - 0.5f) * 1f;
                                fsas(x2, y2, 0, r2, cl(new XW.Vector3(1, 1, 0.5f), new XW.Vector3(0.65f, 0.5f, 0.25f), (k + 1) / 3f), idc);
                            }

                            idc++;
                        }
                    }

                    float ra = random.getFloat() * math.pi * 2;

                    // pf is placed 250 from (300, 300) at angle ra. Its angle ra + π is the
                    // opposite heading, pointing back at the centre.
                    pf(300 + math.sin(ra) * 250, 300 + math.cos(ra) * 250, ra + math.pi);
                }
                else if (currentLevel == 3)
                {
                    string[] lines = { "Anemome. I said it. Great!", "Let's eat one more to celebrate." };
                    title(lines);

                    int idc = 0;

                    for (int i = 0; i < 1; i++)
                    {

                        float a = math.pi * 2 * random.getFloat();
                        float x = 300, y = 300;

                        float r = random.getFloat() * math.pi * 2;
                        // The drift has length 1 here, half of level 1's value, and it is shared
                        // by the ring and the arms.
                        float dx = math.sin(a) * 1;
                        float dy = math.cos(a) * 1;

                        for (int j = 0; j < 20; j++)
                        {
                            float r2 = r + j * math.pi * 2 / 20;
                            // Twenty eb calls sit on a circle of radius 100, 18 degrees apart.
                            // They take no idc, but idc is still incremented below, so the arms
                            // get 1 to 5.
                            eb(x + math.sin(r2) * 100, y + math.cos(r2) * 100, dx, dy, new XW.Vector3(1, 1, 0.5f));
                        }
                        idc++;


                        for (int j = 0; j < 5; j++)
                        {
                            float r2 = r + j * math.pi * 2 / 5;
                            r2 = r2 % (math.pi * 2); r2 -= math.pi;
                            // The arms start at 105, just outside the ring's radius of 100, and
                            // take four steps. Their blend weights run 1/4 to 1.
                            float x2 = x + math.sin(r2 + a + math.pi) * 105;
                            float y2 = y + math.cos(r2 + a + math.pi) * 105;

                            for (int k = 0; k < 4; k++)
                            {
                                x2 += math.sin(r2 + a + math.pi) * 20;
                                y2 += math.cos(r2 + a + math.pi) * 20;
                                r2 *= 0.9f;
                                fb(x2, y2, dx, dy, cl(new XW.Vector3(1, 1, 0.5f), new XW.Vector3(0.65f, 0.5f, 0.25f), (k + 1) / 4f), idc);
                            }

                            idc++;
                        }

                    }

                    float ra = random.getFloat() * math.pi * 2;

                    pf(300 + math.sin(ra) * 250, 300 + math.cos(ra) * 250, ra + math.pi);
                }
                else
                {
                    string[] lines = { "Their stingers sting inside my tum,", "I'll finish these then find more fun." };
                    title(lines);

                    int idc = 0;

                    // The last level builds three clusters on the same centre. Each gets a heading
                    // a third of a turn apart plus a random offset from getFloat.
                    for (int i = 0; i < 3; i++)
                    {

                        float a = i * math.pi * 2 / 3 + random.getFloat();
                        float x = 300, y = 300;

                        float r = random.getFloat() * math.pi * 2;
                        // The drift length is 0.3, so all three clusters start overlapped and
                        // separate slowly along their own headings.
                        float dx = math.sin(a) * 0.3f;
                        float dy = math.cos(a) * 0.3f;

                        for (int j = 0; j < 6; j++)
                        {
                            float r2 = r + j * math.pi * 2 / 6;
                            eb(x + math.sin(r2) * 40, y + math.cos(r2) * 40, dx, dy, new XW.Vector3(1, 1, 0.5f));
                        }
                        // idc is not reset between clusters, so each cluster uses six values. The
                        // first cluster's arms get 1 to 5, the second's 7 to 11 and the third's 13
                        // to 17.
                        idc++;


                        for (int j = 0; j < 5; j++)
                        {
                            float r2 = r + j * math.pi * 2 / 5;
                            r2 = r2 % (math.pi * 2); r2 -= math.pi;
                            // The arms start at 55, outside the ring's radius of 40, and take five
                            // steps. Their blend weights run 1/5 to 1.
                            float x2 = x + math.sin(r2 + a + math.pi) * 55;
                            float y2 = y + math.cos(r2 + a + math.pi) * 55;

                            for (int k = 0; k < 5; k++)
                            {
                                x2 += math.sin(r2 + a + math.pi) * 20;
                                y2 += math.cos(r2 + a + math.pi) * 20;
                                r2 *= 0.9f;
                                fb(x2, y2, dx, dy, cl(new XW.Vector3(1, 1, 0.5f), new XW.Vector3(0.65f, 0.5f, 0.25f), (k + 1) / 5f), idc);
                            }

                            idc++;
                        }

                    }

                    float ra = random.getFloat() * math.pi * 2;

                    pf(300 + math.sin(ra) * 250, 300 + math.cos(ra) * 250, ra + math.pi);
                }
            }

            public static void sharks()
            {

                // This area pairs a black base with a red colourize target.
                board.targetBoardColour = cf(black);
                board.targetBoardColourize = cf(new XW.Vector3(1, 0, 0));

                string[] zones = { "White Pointer Bay", "Bring a bigger boat!" };
                zone(zones);

                tune("main");

                // The array holds fourteen triples of x offset, y offset and a flag. Each loop
                // reads i, i+1 and i+2, so the length must stay a multiple of three.
                int[] sharkPoints = new int[] { 65, 0, 0, 50, -10, 0, 50, 10, 1, 30, -12, 0, 30, 12, 1, 10, -12, 0, 10, 12, 1, -10, -10, 0, -10, 10, 1, -35, 0, 0, -55, -10, 0, -55, 10, 0, -75, -20, 0, -5, -25, 0 };

                if(currentLevel == 0)
                {

                    string[] lines = { "Huh?", "There's blood in the water." };
                    title(lines);

                    for (int i = 0; i < 5; i++)
                    {
                        // There are five groups, 72 degrees apart. Each has a random d of 50 plus
                        // 200 times getFloat and a random phase t.
                        float r = i / 5f * math.pi * 2;
                        float d = random.getFloat() * 200 + 50;

                        float t = random.getFloat() * math.pi * 2;

                        for (int j = 0; j < 10; j++)
                        {
                            float p = j / 10f;
                            // With p = j/10 the blend weight 1 - p runs from 1 down to 0.1, so
                            // colours go from the second vector back towards white along each
                            // group.
                            XW.Vector3 c = cl(white, new XW.Vector3(1, 0, 0), 1 - p);
                            // Each start point is jittered inside a 50-unit square from 275 to
                            // 325. The value p * π/2 + t spreads the ten pieces over a quarter
                            // turn from the phase t.
                            fre(275 + random.getFloat() * 50, 275 + random.getFloat() * 50, d, d, 0, r, 0.02f, p * math.pi * 0.5f + t, math.pi * 0.075f, c, i);
                        }
                    }

                    pf(300, 300, math.pi);
                }else if(currentLevel == 1)
                {

                    string[] lines = { "Why are these fishies all nervous and sorta", "all red? What's that smell? Is there blood in the water?" };
                    title(lines);

                    for (int i = 0; i < 50; i++)
                    {
                        float r = random.getFloat() * math.pi * 2;
                        float d = 25 + random.getFloat() * 100;

                        XW.Vector3 c = cl(white, new XW.Vector3(1, 0, 0), i / 50f);
                        float r2 = r + random.getFloat() * math.pi * 0.25f;
                        // The factor (1 - i % 2 * 2) is +1 for even i and -1 for odd i, so the
                        // value alternates between 0.02 and -0.02.
                        fre(300 + math.sin(r) * d, 300 + math.cos(r) * d, d, d, (1 - i % 2 * 2) * 0.02f, r2, 0.2f, random.getFloat() * math.pi * 2, 0.05f, c, i);
                        // The offset has the opposite sign to the first call's factor. Its size of
                        // 20/d rad is about 20 units of arc at distance d, so with d = 100 it adds
                        // or subtracts 0.2 rad.
                        r2 += (i % 2 * 2 - 1) * 20f / d;
                        // The second piece of each pair is pushed halfway further towards red than
                        // the first.
                        c = cl(c, new XW.Vector3(1, 0, 0), 0.5f);
                        fre(300 + math.sin(r) * d, 300 + math.cos(r) * d, d, d, (1 - i % 2 * 2) * 0.02f, r2, 0.2f, random.getFloat() * math.pi * 2, 0.05f, c, i);
                    }

                    float ra = random.getFloat() * math.pi * 2;

                    // pf is placed 250 out at angle ra. Its angle ra + π/2 is at right angles to
                    // the line from the centre.
                    pf(300 + 250 * math.sin(ra), 300 + 250 * math.cos(ra), ra + math.pi * 0.5f);
                }
                else if(currentLevel == 2)
                {

                    string[] lines = { "Shark! It's a shark! It's a shark! We must swim,", "for I fear all the terrible teeth trapped within!" };
                    title(lines);

                    for (int i = 0; i < 20; i++)
                    {
                        float r = random.getFloat() * math.pi * 2;
                        float d = 25 + random.getFloat() * 100;

                        // The blend weight still divides by 50 while i only reaches 19, so it tops
                        // out at 19/50 = 0.38.
                        XW.Vector3 c = cl(white, new XW.Vector3(1, 0, 0), i / 50f);
                        float r2 = r + random.getFloat() * math.pi * 0.25f;
                        fce(300 + math.sin(r) * d, 300 + math.cos(r) * d, d, d, (1 - i % 2 * 2) * 0.015f, r2, c, i);
                        r2 += (i % 2 * 2 - 1) * 20f / d;
                        c = cl(c, new XW.Vector3(1, 0, 0), 0.5f);
                        fce(300 + math.sin(r) * d, 300 + math.cos(r) * d, d, d, (1 - i % 2 * 2) * 0.015f, r2, c, i);
                    }

                    // The shape is placed twice. One copy sits at (300 + x, y), near y = 0. The
                    // other is mirrored in x at (300 - x, 600 + y), near y = 600. Both get the
                    // same rate and angle.
                    for (int i = 0; i < sharkPoints.Count(); i += 3)
                    {

                        XW.Vector3 c;
                        // Flagged points are white and all others are the half blend of white and
                        // black.
                        if (sharkPoints[i + 2] == 1)
                            c = white;
                        else
                            c = cl(white, black, 0.5f);

                        ece(300 + sharkPoints[i + 0], sharkPoints[i + 1], 300, 300, 0.0075f, math.pi * 0.35f, c);
                        ece(300 - sharkPoints[i + 0], 600 + sharkPoints[i + 1], 300, 300, 0.0075f, math.pi * 0.35f, c);
                    }

                    // pf is placed between the two shapes, near the lower one.
                    pf(300, 550, math.pi);
                }
                else if(currentLevel == 3)
                {
                    string[] lines = { "My appetite's gone, but the dangers abound.", "Two sharks have us parked as they circle around." };
                    title(lines);

                    for (int i = 0; i < 50; i++)
                    {
                        float d = 25 + random.getFloat() * 200;
                        XW.Vector3 c = cl(white, new XW.Vector3(1, 0, 0), i / 50f);
                        // Both pieces of a pair start at the centre. The second uses a d larger by
                        // 20, and the angle is a random fraction of π/4 whose sign follows the
                        // same even/odd factor as the rate.
                        fce(300, 300, d, 150, (1 - i % 2 * 2) * 0.015f, (1 - i % 2 * 2) * random.getFloat() * math.pi * 0.25f, c, i);
                        d += 20;
                        c = cl(c, new XW.Vector3(1, 0, 0), 0.5f);
                        fce(300, 300, d, 150, (1 - i % 2 * 2) * 0.015f, (1 - i % 2 * 2) * random.getFloat() * math.pi * 0.25f, c, i);
                    }

                    for (int i = 0; i < sharkPoints.Count(); i += 3)
                    {

                        XW.Vector3 c;
                        if (sharkPoints[i + 2] == 1)
                            c = white;
                        else
                            c = cl(white, black, 0.5f);

                        // Four copies are made. Each of the two mirrored placements near y = 150
                        // and y = 450 gets a second copy with its angle turned by π, half a turn
                        // from the first.
                        ece(300 + sharkPoints[i + 0], 150 + sharkPoints[i + 1], 300, 300, 0.0075f, -math.pi * 0.125f, c);
                        ece(300 - sharkPoints[i + 0], 450 + sharkPoints[i + 1], 300, 300, 0.0075f, -math.pi * 0.625f, c);
                        ece(300 + sharkPoints[i + 0], 150 + sharkPoints[i + 1], 300, 300, 0.0075f, math.pi - math.pi * 0.125f, c);
                        ece(300 - sharkPoints[i + 0], 450 + sharkPoints[i + 1], 300, 300, 0.0075f, math.pi - math.pi * 0.625f, c);
                    }

                    pf(300, 550, math.pi);
                }
                else
                {
                    string[] lines = { "WHAT IS THAT? There's a monster about to arrive!", "I must take a break if I somehow survive." };
                    title(lines);

                    float r;
                    float a;

                    // This grid covers x from -300 to 260 in steps of 40 and y from -300 to 280 in
                    // steps of 20.
                    for (int x = -300; x < 300; x += 40)
                    {
                        for (int y = -300; y < 300; y += 20)
                        {
                            // The C# % keeps the sign of the dividend, so y % 40 is -20 or 0 for
                            // negative y and 0 or 20 for positive y. With y = -300, x2 becomes x -
                            // 20, which staggers alternate rows.
                            int x2 = x + y % 40;
                            int y2 = y;

                            // Taking pow(..., 2) as the square, with f = (x2/1000 - 0.75)², a
                            // point is kept when |y2| < (1 - f) * 300. At x2 = 0 the limit is
                            // 131.25. At x2 = -300, f is 1.1025 and no y passes. A band with y2
                            // from -150 to -50 is also left out.
                            if (y2 > (pow(x2 / 1000f - 0.75f, 2) - 1) * 300 && y2 < -(pow(x2 / 1000f - 0.75f, 2) - 1) * 300 && abs(-100 - y2) > 50)
                            {
                                XW.Vector3 c;

                                // A 60-by-60 square centred on (-50, 50) is black. Below y2 = -100
                                // points are white, and everything else is the half grey.
                                if(abs(x2 + 50) < 30 && abs(y2 - 50) < 30)
                                {
                                    c = black;
                                }else if(y2 < -100)
                                {
                                    c = white;
                                }
                                else
                                {
                                    c = cl(white, black, 0.5f);

                                }

                                // The y value is flipped and shifted to 1300 - y2. Every grid
                                // piece shares the same motion arguments as the fre calls below.
                                ere(300 + x2, 1000 - y2 + 300, 1000, 1000, 0, math.pi - 0.5f, 0.001f, 0, 0.5f, c);
                            }
                        }
                    }

                    for(int i = 0; i < 4; i++)
                    {
                        // Four points lie on a radius-20 circle around (450, 1400). Their blend
                        // weight i/3 gives 0, 1/3, 2/3 and 1.
                        r = i / 4f * math.pi * 2;
                        a = 450 + 20 * math.sin(r);
                        float b = 400 + 20 * math.cos(r);
                        XW.Vector3 c = cl(white, new XW.Vector3(1, 0, 0), i / 3f);
                        fre(a, 1000 + b, 1000, 1000, 0, math.pi - 0.5f, 0.001f, 0, 0.5f, c, 0);
                    }
                    

                    pf(50, 400, math.pi / 2);
                }
            }

            public static void worms()
            {

                // This area sets a dark red base and a grey colourize target.
                board.targetBoardColour = cf(new XW.Vector3(0.1f, 0, 0));
                board.targetBoardColourize = cf(new XW.Vector3(0.3f, 0.3f, 0.3f));

                string[] zones = { "Wrigglesworth Farm", "Worms $2 a kilo" };
                zone(zones);

                tune("main");

                if(currentLevel == 0)
                {

                    string[] lines = { "Hello there little worms!" };
                    title(lines);

                    for (int i = 0; i < 10; i++)
                    {
                        // Ten worms start 36 degrees apart. Each takes its two distances from
                        // separate getFloat calls scaled by 275.
                        float r = math.pi * 2 / 10 * i;
                        float dC = random.getFloat() * 275;
                        float dHC = random.getFloat() * 275;

                        for (int j = 0; j < 5; j++)
                        {
                            // The factor (i % 2 * 2 - 1) is -1 for even and +1 for odd worms. It
                            // flips both the spacing of the five segments, 0.125 rad apart, and
                            // the sign of the 0.002 rate.
                            float rr = r + j * 0.125f * (i % 2 * 2 - 1);
                            // The second vector's green channel is 0.5 for even j and 1 for odd j.
                            // With weight j/4 running 0 to 1, the segments alternate while moving
                            // away from the dark first vector.
                            XW.Vector3 c = ca(new XW.Vector3(0.2f, 0.1f, 0.1f), new XW.Vector3(1, 0.5f + 0.5f * (j % 2), 0), j / 4f);
                            fce(300, 300, dC, dHC, 0.002f * (i % 2 * 2 - 1), rr, c, i);
                        }

                    }
                    
                }
                else if(currentLevel == 1)
                {

                    string[] lines = { "Some say that worms are a food for the friendless,", "the jibes I endure to eat them are endless." };
                    title(lines);

                    for (int i = 0; i < 10; i++)
                    {
                        float r = math.pi * 2 / 10 * i;
                        float dC = random.getFloat() * 275;
                        float dHC = random.getFloat() * 275;

                        for (int j = 0; j < 5; j++)
                        {
                            // Unlike level 0, every worm here turns the same way at the higher
                            // rate of 0.01.
                            float rr = r + j * 0.125f;
                            XW.Vector3 c = ca(new XW.Vector3(0.2f, 0.1f, 0.1f), new XW.Vector3(1, 0.5f + 0.5f * (j % 2), 0), j / 4f);
                            fce(300, 300, dC, dHC, 0.01f, rr, c, i);
                        }

                    }
                }else if(currentLevel == 2)
                {

                    string[] lines = { "But how can I stop when they all taste so yummy", "(Except for that big one that's bad for my tummy)?" };
                    title(lines);

                    float r, dC, dHC;

                    for (int i = 0; i < 10; i++)
                    {
                        r = math.pi * 2 / 10 * i;
                        dC = random.getFloat() * 275;
                        dHC = random.getFloat() * 275;

                        for (int j = 0; j < 5; j++)
                        {
                            float rr = r + j * 0.125f;
                            XW.Vector3 c = ca(new XW.Vector3(0.2f, 0.1f, 0.1f), new XW.Vector3(1, 0.5f + 0.5f * (j % 2), 0), j / 4f);
                            fce(300, 300, dC, dHC, 0.002f, rr, c, i);
                        }

                    }

                    // After the ten small worms, one larger worm gets a shared random angle and
                    // two distances from 150 to 250. Its rate of -0.01 has the opposite sign to
                    // the others.
                    r = math.pi * 2 * random.getFloat();
                    dC = random.getFloat() * 100 + 150;
                    dHC = random.getFloat() * 100 + 150;

                    for (int i = 0; i < 10; i++)
                    {
                        float rr = r + i * 0.15f;
                        // The first colour alternates with i % 2 between (0.5, 1, 0.5) and (1,
                        // 0.5, 1). The weight i / 4 * 0.25 equals i/16, which reaches 9/16 at i =
                        // 9.
                        XW.Vector3 c = cl(new XW.Vector3(0.5f + 0.5f * (i % 2), 1 - 0.5f * (i % 2), 0.5f + 0.5f * (i % 2)), new XW.Vector3(0.2f, 0.1f, 0.1f), i / 4f * 0.25f);
                        ece(300, 300, dC, dHC, -0.01f, rr, c);
                    }

                }else if(currentLevel == 3)
                {

                    string[] lines = { "But though they may also be good for my health,", "they're not good for people. Don't try this yourself!" };
                    title(lines);

                    float r, dC, dHC;

                    for (int i = 0; i < 10; i++)
                    {
                        r = math.pi * 2 / 10 * i;
                        dC = random.getFloat() * 100;
                        // This level narrows the first distance to at most 100 and sets the second
                        // to 175 or more.
                        dHC = random.getFloat() * 100 + 175;

                        for (int j = 0; j < 5; j++)
                        {
                            float rr = r + j * 0.125f;
                            XW.Vector3 c = ca(new XW.Vector3(0.2f, 0.1f, 0.1f), new XW.Vector3(1, 0.5f + 0.5f * (j % 2), 0), j / 4f);
                            fce(300, 300, dC, dHC, 0.01f, rr, c, i);
                        }

                    }

                    r = math.pi * 2 * random.getFloat();
                    dC = random.getFloat() * 50 + 225;
                    // The large worm here has twenty segments and a first distance of 225 or more,
                    // against a second of 50 or more.
                    dHC = random.getFloat() * 50 + 50;

                    for (int i = 0; i < 20; i++)
                    {
                        float rr = r + i * 0.15f;
                        XW.Vector3 c = cl(new XW.Vector3(0.5f + 0.5f * (i % 2), 1 - 0.5f * (i % 2), 0.5f + 0.5f * (i % 2)), new XW.Vector3(0.2f, 0.1f, 0.1f), i / 4f * 0.25f);
                        ece(300, 300, dC, dHC, -0.01f, rr, c);
                    }

                }else
                {

                    string[] lines = { "Hiding inside of the biggerest worm", "are the tastiest treats. Let's go make them squirm!" };
                    title(lines);

                    float rt = random.getFloat() * math.pi * 2;
                    float r;

                    for (int i = 0; i < 10; i++)
                    {
                        // Multiplying by 0.5 spreads the ten worms over half a turn, starting at
                        // the random rt.
                        r = math.pi * 2 / 10 * i * 0.5f + rt;
                        float dC = random.getFloat() * 75 + 175;
                        float dHC = random.getFloat() * 75 + 175;

                        for (int j = 0; j < 5; j++)
                        {
                            float rr = r + j * 0.125f;
                            XW.Vector3 c = ca(new XW.Vector3(0.2f, 0.1f, 0.1f), new XW.Vector3(1, 0.5f + 0.5f * (j % 2), 0), j / 4f);
                            fce(300, 300, dC, dHC, 0.01f, rr, c, i);
                        }

                    }

                    r = 0;

                    for (int i = 0; i < 20; i++)
                    {
                        // The step π/19 makes twenty segments run from rt to rt + π, exactly half
                        // a turn.
                        float rr = r + i * math.pi / 19 + rt;
                        // The weight 1 - i/16 falls from 1 at i = 0 to 1 - 19/16 = -0.1875 at i =
                        // 19.
                        XW.Vector3 c = cl(new XW.Vector3(0.5f + 0.5f * (i % 2), 1 - 0.5f * (i % 2), 0.5f + 0.5f * (i % 2)), new XW.Vector3(0.2f, 0.1f, 0.1f), 1 - i / 4f * 0.25f);
                        // Each segment is placed twice, on radius 275 and radius 150, with the
                        // same angle and colour.
                        ece(300, 300, 275, 275, 0.01f, rr, c);
                        ece(300, 300, 150, 150, 0.01f, rr, c);
                    }

                }

                // This call sits after the level branches, so every worm level places pf at the
                // centre facing angle 0, unlike the other two areas, which place it inside each
                // branch.
                pf(300, 300, 0);
            }
        }
    }
}
