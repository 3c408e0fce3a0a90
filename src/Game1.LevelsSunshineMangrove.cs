/*
 * Builds the level layouts for two zones. sunshinePools and mangroveChomp each set the board's
 * target colours, pass zone lines to zone and a track name to tune, then branch on the shared
 * currentLevel. Each level branch passes title lines to title, places its pieces through calls
 * such as fsas, fb, esas, eb, fce and ece, and ends with exactly one pf call. Positions are laid
 * out around (300, 300) or on a two-column grid. random.getFloat adds offsets and jitter, so the
 * same level lays out differently on each call. crocPos supplies the seven per-segment offsets
 * that mangroveChomp uses for each crocodile shape.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Design;

namespace FishieVsNORSAZA
{
    public partial class Game1 : Game
    {
        private partial class levels
        {
            /// <summary>
            /// Sets up whichever sunshine level currentLevel selects. Levels 0 to 3 have their own
            /// branches, and the final else handles level 4 and every higher value.
            /// </summary>
            public static void sunshinePools()
            {
                board.targetBoardColour = cf(new Vector3(0f, 0.16f, 0.49f));
                board.targetBoardColourize = cf(white);
                string[] zones = { "Fishie Swim School", "New students welcome" };
                zone(zones);
                tune("main");
                // Lays out 80 calls to fsas on a ring around (300, 300). fish / 5 gives ringIndex
                // values 0 to 15, and (fish % 5) * 0.2 gives 0, 0.2, 0.4, 0.6 or 0.8. For example,
                // fish 7 gives scalingRing 1 and scalingCo 0.4, so it sits at distance 150 + 40 =
                // 190 from the centre, at angle 7/80 of a full turn.
                if (currentLevel == 0)
                {
                    string[] titles = { "Gosh,", "it sure is sunny today." };
                    title(titles);
                    for (int fish = 0; fish < 80; fish++)
                    {
                        float angle = ((float)fish / 80f) * math.pi * 2;
                        int scalingRing = (fish / 5);
                        float scalingCo = (fish % 5) * 0.2f;
                        // The third argument of cl alternates between 0 and 1 as scalingRing goes
                        // from even to odd, so neighbouring groups of five get different base
                        // colours.
                        Vector3 tint = cl(new Vector3(1, 1, 0), new Vector3(1, 0.5f, 0), scalingRing % 2);
                        tint = ca(tint, white, 1f - scalingCo);
                        // The fourth argument, (scalingRing - scalingCo * 3) * 2π / 16, steps by
                        // 1/16 turn per group. Within a group it steps back by 0.6 of that per
                        // fish. The last argument passes scalingRing as the group number.
                        fsas(300f + math.sin(angle) * (150 + (100 * scalingCo)), 300f + math.cos(angle) * (150 + (100 * scalingCo)), 0.02f, ((float)scalingRing - (scalingCo * 3f)) * math.pi * 2 / 16, tint, scalingRing);
                    }
                    pf(300f, 300f, random.getFloat() * math.pi * 2f);
                }
                else if (currentLevel == 1)
                {
                    string[] titles = { "I'm ever so hungry, please help me survive.", "It's too nice a day to stop being alive." };
                    title(titles);
                    // Ten rays of ten fb calls, each ray 1/10 turn apart and rotated as a whole by
                    // a random offset of up to π.
                    float fishOffset = random.getFloat() * math.pi;
                    for (int layers = 0; layers < 10; layers++)
                    {
                        for (int fish = 0; fish < 10; fish++)
                        {
                            float angle = ((float)layers * 0.1f) * math.pi * 2 + fishOffset;
                            // radius comes from pow on fish * 0.1, so fish 0 sits at the centre.
                            // The placement below scales radius by 100 units along the ray.
                            float radius = pow((float)fish * 0.1f, 2f);
                            // side moves each piece sideways along the direction angle + π/2,
                            // perpendicular to its ray, by at most 20 units. It shrinks to 0 as
                            // radius approaches 1.
                            float side = (1f - radius) * 20f * math.sin(random.getFloat() * math.pi * 2);
                            Vector3 tint = ca(new Vector3(1, 0.5f, 0), white, 1f - radius);
                            // Position is the centre plus radius * 100 along the ray plus side
                            // across it. The third and fourth arguments form a unit vector
                            // pointing from the ray back toward (300, 300).
                            fb(
                                300f + math.sin(angle) * radius * 100f + math.sin(angle + (math.pi * 0.5f)) * side,
                                300f + math.cos(angle) * radius * 100f + math.cos(angle + (math.pi * 0.5f)) * side,
                                math.sin(angle) * -1,
                                math.cos(angle) * -1,
                                tint, layers);
                        }
                    }
                    // Puts pf 250 units from the centre at a random angle and passes charAngle +
                    // π, the reverse of the direction used to place it.
                    float charAngle = random.getFloat() * math.pi * 2;
                    pf(300f + math.sin(charAngle) * 250, 300f + math.cos(charAngle) * 250, charAngle + math.pi);
                }
                else if (currentLevel == 2)
                {
                    string[] titles = { "The big fish are mean when they come out to play.", "They push me around if I get in their way." };
                    title(titles);
                    // 60 pieces in 12 groups of five. Each group shares one angle (group / 12 of a
                    // turn plus a random offset), and its five members are spread from 150 to 230
                    // units out.
                    float fishOffset = random.getFloat() * math.pi * 2;
                    for (int fish = 0; fish < 60; fish++)
                    {
                        int layers = (fish / 5);
                        float angle = ((float)layers / 12f) * math.pi * 2 + fishOffset;
                        float radius = (fish % 5) * 0.2f;
                        Vector3 tint = cl(new Vector3(1, 1, 0), new Vector3(1, 0.5f, 0), layers % 2);
                        tint = ca(tint, white, 1f - radius);
                        // Groups 0, 4 and 8 (15 pieces) go to esas without a group number. The
                        // other 45 go to fsas with their group index, all with the same -0.05 and
                        // the spread-based fourth argument radius * 2.
                        if (layers % 4 != 0)
                        {
                            fsas(300f + math.sin(angle) * (150 + (100 * radius)), 300f + math.cos(angle) * (150 + (100 * radius)), -0.05f, radius * 2f, tint, layers);
                        }
                        else
                        {
                            esas(300f + math.sin(angle) * (150 + (100 * radius)), 300f + math.cos(angle) * (150 + (100 * radius)), -0.05f, radius * 2f, tint);
                        }
                    }
                    pf(300f, 300f, random.getFloat() * math.pi * 2f);
                }
                else if (currentLevel == 3)
                {
                    string[] titles = { "Your lefting and righting is guiding me great.", "Did you know that tapping will make me go straight?" };
                    title(titles);
                    float fishOffset = random.getFloat() * math.pi * 2;
                    for (int fish = 0; fish < 60; fish++)
                    {
                        // Unlike level 2, every fish gets its own angle, running the opposite way
                        // round (negative) from the random offset. Five consecutive fish share a
                        // layer and step outward from 150 to 230 units.
                        float angle = (-(float)fish / 60f) * math.pi * 2 + fishOffset;
                        int layers = (fish / 5);
                        float radius = (fish % 5) * 0.2f;
                        Vector3 tint = cl(new Vector3(1, 1, 0), new Vector3(1, 0.5f, 0), layers % 2);
                        tint = ca(tint, white, 1f - radius);
                        // Layers 0 and 6 (10 pieces) go to ece and the other 50 go to fce. Both
                        // get the centre (300, 300), equal x and y radii, 0.005 and the start
                        // angle.
                        if (layers % 6 != 0)
                        {
                            fce(300f, 300f, 150 + (100 * radius), 150 + (100 * radius), 0.005f, angle, tint, layers);
                        }
                        else
                        {
                            ece(300f, 300f, 150 + (100 * radius), 150 + (100 * radius), 0.005f, angle, tint);
                        }
                    }
                    pf(300f, 300f, random.getFloat() * math.pi * 2f);
                }
                else
                {
                    string[] titles = { "It's fun in the sun, but I want to explore.", "Let's look for adventure. I need to eat more!" };
                    title(titles);
                    // Five rays 1/5 turn apart. Each ray gets ten fb calls spread out to 150 units
                    // with sideways jitter of up to 50, plus one eb call.
                    float fishOffset = random.getFloat() * math.pi;
                    for (int layers = 0; layers < 5; layers++)
                    {
                        float angle = ((float)layers * 0.2f) * math.pi * 2 + fishOffset;
                        for (int fish = 0; fish < 10; fish++)
                        {
                            float radius = pow((float)fish * 0.1f, 2f);
                            float side = (1f - radius) * 50f * math.sin(random.getFloat() * math.pi * 2);
                            Vector3 tint = ca(new Vector3(1, 0.5f, 0), white, 1f - radius);
                            fb(
                                300f + math.sin(angle) * radius * 150 + math.sin(angle + (math.pi * 0.5f)) * side,
                                300f + math.cos(angle) * radius * 150 + math.cos(angle + (math.pi * 0.5f)) * side,
                                math.sin(angle) * -1.5f,
                                math.cos(angle) * -1.5f,
                                tint, layers);
                        }
                        // The eb piece for each ray sits 30 units from the centre on the opposite
                        // side from that ray. It gets the same -1.5-scaled vector as the fb pieces
                        // on the ray, so it is aimed the same way they are.
                        eb(
                            300f - math.sin(angle) * 30,
                            300f - math.cos(angle) * 30,
                            math.sin(angle) * -1.5f,
                            math.cos(angle) * -1.5f,
                                white
                        );
                    }
                    float charAngle = random.getFloat() * math.pi * 2;
                    pf(300f + math.sin(charAngle) * 250, 300f + math.cos(charAngle) * 250, charAngle + math.pi);
                }
            }
            /// <summary>
            /// Returns the offset of one crocodile segment, id 0 to 6, for a shape spaced by
            /// spaceing. Any other id yields (0, 0). Each branch hands rv a local x and y offset
            /// together with the angle reduced by a quarter turn.
            /// </summary>
            public static Vector2 crocPos(float angle, int id, float spaceing)
            {
                // Every caller passes the raw heading, and this quarter-turn shift is applied once
                // here before every id, so the layout below is given in the shape's own frame.
                angle -= math.pi * 0.5f;
                // In units of spaceing, ids 0, 1 and 4 lie on y = 0 at x = -2.5, -1.5 and 1.5. Ids
                // 2 and 3 sit at x = ∓0.5 with y = -0.3, and ids 6 and 5 at the same x values with
                // y = +0.3. For example, with spaceing 20, id 3 is (10, -6).
                if (id == 0)
                {
                    return rv(-2.5f * spaceing, 0, angle);
                }
                else if (id == 1)
                {
                    return rv(-1.5f * spaceing, 0, angle);
                }
                else if (id == 2)
                {
                    return rv(-0.5f * spaceing, -0.3f * spaceing, angle);
                }
                else if (id == 3)
                {
                    return rv(0.5f * spaceing, -0.3f * spaceing, angle);
                }
                else if (id == 4)
                {
                    return rv(1.5f * spaceing, 0, angle);
                }
                else if (id == 5)
                {
                    return rv(0.5f * spaceing, 0.3f * spaceing, angle);
                }
                else if (id == 6)
                {
                    return rv(-0.5f * spaceing, 0.3f * spaceing, angle);
                }
                else
                {
                    return new Vector2(0, 0);
                }
            }
            /// <summary>
            /// Sets up the swamp level that currentLevel selects, for levels 0 to 4. Any higher
            /// value still sets colours, zone and tune but places nothing and makes no pf call.
            /// </summary>
            public static void mangroveChomp()
            {
                board.targetBoardColour = cf(new Vector3(0.3f, 0.2f, 0.1f));
                board.targetBoardColourize = cf(new Vector3(0.5f, 0.5f, 0.5f));
                string[] zones = { "Muckitty Swamp", "Crocodile Nursery" };
                zone(zones);
                tune("main");
                if (currentLevel == 0)
                {
                    string[] titles = { "Yum! Eggs!" };
                    title(titles);
                    // Ten eggs on a two-column grid. egg % 2 picks x = 100 or 500, and integer egg
                    // / 2 picks rows y = 100, 200, ..., 500, each with up to ±20 random jitter.
                    // Egg 9, for example, lands near (500, 500).
                    for (int egg = 0; egg < 10; egg++)
                    {
                        float x = 100 + (400 * (egg % 2)) + ((random.getFloat() * 2 - 1) * 20);
                        float y = (egg / 2 * 100) + 100 + ((random.getFloat() * 2 - 1) * 20);
                        Vector3 tint = cl(new Vector3(0, 1, 0), new Vector3(0.5f, 0.5f, 0), random.getFloat());
                        float sizeFar = (15f + random.getFloat() * 10f);
                        float offset = random.getFloat() * math.pi * 2;
                        // Six fsas calls spaced a sixth of a turn apart on a ring of radius
                        // sizeFar (15 to 25) form the shell, then one more at the egg's centre.
                        // All seven share the egg index as their last argument.
                        for (int seg = 0; seg < 6; seg++)
                        {
                            float angle = ((float)seg / 6f) * math.pi * 2 + offset;
                            float sx = math.sin(angle) * sizeFar;
                            float sy = math.cos(angle) * sizeFar;
                            // cos(angle) * 0.5 + 0.5 maps the segment's angle into 0 to 1 as the
                            // weight of the inner cl, so the ring's shading varies with direction.
                            Vector3 ctint = cl(tint, cl(white, new Vector3(1, 0.8f, 0.7f), math.cos(angle) * 0.5f + 0.5f), 0.95f);
                            fsas(sx + x, sy + y, 0, angle + (math.pi * 0.5f), ctint, egg);
                        }
                        Vector3 btint = cl(tint, white, 0.95f);
                        fsas(x, y, 0, math.pi, btint, egg);
                    }
                    // Places pf at x = 300 and a random y from 50 to 550. It passes π when that y
                    // is below the middle (greater than 300) and 0 otherwise.
                    float fishY = random.getFloat() * 500 + 50;
                    pf(300, fishY, (fishY > 300 ? 1 : 0) * math.pi);
                }
                else if (currentLevel == 1)
                {
                    string[] titles = { "These eggs that I'm eating are starting to hatch.", "They're crocodile chicks! Can I catch the whole batch?" };
                    title(titles);
                    for (int egg = 0; egg < 10; egg++)
                    {
                        float x = 100 + (400 * (egg % 2)) + ((random.getFloat() * 2 - 1) * 20);
                        float y = (egg / 2 * 100) + 100 + ((random.getFloat() * 2 - 1) * 20);
                        // Left-column eggs (even index) get a heading of π/2 and right-column eggs
                        // get 3π/2, each jittered by up to ±0.2 radians.
                        float angle = ((egg % 2) * math.pi + (math.pi * 0.5f)) + ((random.getFloat() * 2f - 1f) * 0.2f);
                        Vector3 tint = cl(new Vector3(1f, 0.75f, 0.75f), new Vector3(1f, 0.95f, 0.75f), random.getFloat());
                        float spaceing = 15f + random.getFloat() * 10f;
                        float size = 0.5f + random.getFloat() * 2f;
                        // Each crocodile is seven fb calls at crocPos offsets from its egg
                        // position. All seven share the same heading vector scaled by size (0.5 to
                        // 2.5) and the egg index. Segments 3 and 5 have their tint mixed half-way
                        // toward red.
                        for (int seg = 0; seg < 7; seg++)
                        {
                            Vector2 pos = crocPos(angle, seg, spaceing);
                            Vector3 ctint = ((seg == 3 || seg == 5) ? cl(tint, new Vector3(1f, 0, 0), 0.5f) : tint);
                            fb(pos.X + x, pos.Y + y, size * math.sin(angle), size * math.cos(angle), ctint, egg);
                        }
                    }
                    float fishY = random.getFloat() * 500 + 50;
                    pf(300, fishY, (fishY > 300 ? 1 : 0) * math.pi);
                }
                else if (currentLevel == 2)
                {
                    string[] titles = { "They look all like logs laid along in a line.", "Will they keep to their sleep in this belly of mine?" };
                    title(titles);
                    // Five random removals from the ten-entry list leave five entries, and each
                    // one picks a fresh index against the shrinking Count. Egg indices still in
                    // frozen are drawn with fsas and their index, and the rest with esas without
                    // one.
                    List<int> frozen = range(10);
                    for(int i = 0; i <5; i++)
                    {
                        frozen.Remove(frozen[(int)(random.getFloat()*frozen.Count())]);
                    }
                    for (int egg = 0; egg < 10; egg++)
                    {
                        float x = 100 + (400 * (egg % 2)) + ((random.getFloat() * 2 - 1) * 20);
                        float y = (egg / 2 * 100) + 100 + ((random.getFloat() * 2 - 1) * 20);
                        float angle = ((egg % 2) * math.pi + (math.pi * 0.5f)) + ((random.getFloat() * 2f - 1f) * 0.2f);
                        Vector3 tint = cl(new Vector3(0f, 1f, 0f), new Vector3(0.5f, 0.5f, 0f), random.getFloat());
                        float spaceing;
                        // Eggs in frozen get tighter spacing (15 to 25 against 25 to 35) and a
                        // pink tint that replaces the green one. The green tint has already
                        // consumed a random draw, so the random sequence is the same either way.
                        if (frozen.Contains(egg))
                        {
                            spaceing = 15f + random.getFloat() * 10f;
                            tint = cl(new Vector3(1f, 0.75f, 0.75f), new Vector3(1f, 0.95f, 0.75f), random.getFloat());
                        }
                        else
                        {
                            spaceing = 25f + random.getFloat() * 10f;
                        }
                        for (int seg = 0; seg < 7; seg++)
                        {
                            Vector2 pos = crocPos(angle, seg, spaceing);
                            Vector3 ctint = ((seg == 3 || seg == 5) ? cl(tint, new Vector3(1f, 0, 0), 0.5f) : tint);
                            if (frozen.Contains(egg))
                            {
                                fsas(pos.X + x, pos.Y + y, 0, angle, ctint, egg);
                            }
                            else
                            {
                                esas(pos.X + x, pos.Y + y, 0, angle, ctint);
                            }
                        }
                    }
                    float fishY = random.getFloat() * 500 + 50;
                    pf(300, fishY, (fishY > 300 ? 1 : 0) * math.pi);
                }
                else if (currentLevel == 3)
                {
                    string[] titles = { "The crocodiles woke, and they're moving about.", "Can I munch on their young as I dart in and out?" };
                    title(titles);
                    List<int> frozen = range(10);
                    for (int i = 0; i < 5; i++)
                    {
                        frozen.Remove(frozen[(int)(random.getFloat() * frozen.Count())]);
                    }
                    for (int egg = 0; egg < 10; egg++)
                    {
                        // Same grid as level 2, but with the columns pulled in to x = 150 and 450.
                        float x = 150 + (300 * (egg % 2)) + ((random.getFloat() * 2 - 1) * 20);
                        float y = (egg / 2 * 100) + 100 + ((random.getFloat() * 2 - 1) * 20);
                        float angle = ((egg % 2) * math.pi + (math.pi * 0.5f)) + ((random.getFloat() * 2f - 1f) * 0.2f);
                        Vector3 tint = cl(new Vector3(0f, 1f, 0f), new Vector3(0.5f, 0.5f, 0f), random.getFloat());
                        float spaceing;
                        float size;
                        // Eggs in frozen use fb with a heading vector scaled by 1 to 2 and their
                        // index. The rest use eb with a smaller scale of 0.25 to 0.75 and no
                        // index.
                        if (frozen.Contains(egg))
                        {
                            spaceing = 15f + random.getFloat() * 10f;
                            size = 1f + random.getFloat();
                            tint = cl(new Vector3(1f, 0.75f, 0.75f), new Vector3(1f, 0.95f, 0.75f), random.getFloat());
                        }
                        else
                        {
                            spaceing = 25f + random.getFloat() * 10f;
                            size = 0.25f + random.getFloat()*0.5f;
                        }
                        for (int seg = 0; seg < 7; seg++)
                        {
                            Vector2 pos = crocPos(angle, seg, spaceing);
                            Vector3 ctint = ((seg == 3 || seg == 5) ? cl(tint, new Vector3(1f, 0, 0), 0.5f) : tint);
                            if (frozen.Contains(egg))
                            {
                                fb(pos.X + x, pos.Y + y, size * math.sin(angle), size * math.cos(angle), ctint, egg);
                            }
                            else
                            {
                                eb(pos.X + x, pos.Y + y, size * math.sin(angle), size * math.cos(angle), ctint);
                            }
                        }
                    }
                    float fishY = random.getFloat() * 500 + 50;
                    pf(300, fishY, (fishY > 300 ? 1 : 0) * math.pi);
                }else if (currentLevel == 4)
                {
                    string[] titles = { "They're cross and they're angry, and quite rightly too.", "I've eaten their kids! Now I'm off. Toodeloo!" };
                    title(titles);
                    // Six shapes instead of ten, with three of six indices kept in frozen. Rows
                    // are 150 units apart starting at y = 150, so the rows fall near 150, 300 and
                    // 450.
                    List<int> frozen = range(6);
                    for (int i = 0; i < 3; i++)
                    {
                        frozen.Remove(frozen[(int)(random.getFloat() * frozen.Count())]);
                    }
                    for (int egg = 0; egg < 6; egg++)
                    {
                        float x = 150 + (300 * (egg % 2)) + ((random.getFloat() * 2 - 1) * 20);
                        float y = (egg / 2 * 150) + 150 + ((random.getFloat() * 2 - 1) * 20);
                        // Headings here are jittered by up to ±π/2 instead of ±0.2, so shapes can
                        // point anywhere within the half-turn around their column's base heading.
                        float angle = ((egg % 2) * math.pi + (math.pi * 0.5f)) + ((random.getFloat() * 2f - 1f) * (math.pi * 0.5f));
                        Vector3 tint = cl(new Vector3(0f, 1f, 0f), new Vector3(0.5f, 0.5f, 0f), random.getFloat());
                        float spaceing;
                        float size;
                        // Eggs in frozen use fb with a heading scale of 1 to 3. The others use eb
                        // with a scale of 1 to 2, so both kinds now get comparable vectors.
                        if (frozen.Contains(egg))
                        {
                            spaceing = 15f + random.getFloat() * 10f;
                            size = 1f + random.getFloat()*2f;
                            tint = cl(new Vector3(1f, 0.75f, 0.75f), new Vector3(1f, 0.95f, 0.75f), random.getFloat());
                        }
                        else
                        {
                            spaceing = 25f + random.getFloat() * 10f;
                            size = 1f + random.getFloat()*1f;
                        }
                        for (int seg = 0; seg < 7; seg++)
                        {
                            Vector2 pos = crocPos(angle, seg, spaceing);
                            // Segments 3 and 5 are mixed only 0.85 toward a pale red here, rather
                            // than half-way toward full red as in the earlier levels.
                            Vector3 ctint = ((seg == 3 || seg == 5) ? cl(tint, new Vector3(1f, 0.5f, 0.5f), 0.85f) : tint);
                            if (frozen.Contains(egg))
                            {
                                fb(pos.X + x, pos.Y + y, size * math.sin(angle), size * math.cos(angle), ctint, egg);
                            }
                            else
                            {
                                eb(pos.X + x, pos.Y + y, size * math.sin(angle), size * math.cos(angle), ctint);
                            }
                        }
                    }
                    float fishY = random.getFloat() * 500 + 50;
                    pf(300, fishY, (fishY > 300 ? 1 : 0) * math.pi);
                }
            }
        }
    }
}
