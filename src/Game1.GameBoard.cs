/*
 * Runs the fish-eating game board and its side score panel. GameBoard builds a level through
 * levels.makeLevel. Each update scales time by levelSpeed and a start-up ramp, then advances
 * players, food, threats, bullets and particles. Collisions become score, player deaths and group
 * consumption, and the board then moves to the next level or exits. doExit turns everything into
 * particles and sets STATE_EXITING, and update removes the board once no particles remain.
 * GameBoard.update writes player images into playerImages every frame, and ScoreBoard.drawMenu
 * draws and then clears them; both also share scores, playersActive and the allowSpawn flag that
 * gates joining.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FishieVsNORSAZA
{
    public partial class Game1 : Microsoft.Xna.Framework.Game

    {
        private partial class ScoreBoard : Board
        {
            /// <summary>
            /// Draws the side score panel: one score per player who is active or has scored, a
            /// blinking "Join in!" prompt under the last score, and a fish icon beside each active
            /// player. Channel 0 uses normal blending with font and channel 1 uses additive
            /// blending with fontNorsaza, so every string is drawn twice to layer the two looks.
            /// </summary>
            public override void drawMenu()
            {
                // Both channels get the same setup apart from blend mode and font. The resets at
                // the end turn hue shift and colourize off and put both channels back in normal
                // mode for whatever draws next.
                PC.drawmodeNormal(FISHIE);
                PC.drawmodeAdd(NORSAZA);
                PC.setFont(FISHIE, font);
                PC.setFont(NORSAZA, fontNorsaza);
                PC.setColourize(FISHIE, 1);
                PC.hueShift(FISHIE, 1);
                PC.setColourize(NORSAZA, 1);
                PC.hueShift(NORSAZA, 1);

                // Counts the rows to be drawn, using the same test as the drawing loop, so the
                // font can shrink to fit them. An index beyond playersActive is skipped rather
                // than indexed.
                int numScorers = 0;
                for (int i = 0; i < numPlayers; i++)
                {
                    if (i < playersActive.Count())
                    {
                        if (playersActive[i] || getTotalScore(i) > 0)
                        {
                            numScorers++;
                        }
                    }
                }

                float scale = 1.5f;
                if (numScorers > 0)
                {
                    // Fits about 350 pixels of rows at 20 units each. For example, 10 scorers give
                    // 1.75, which is capped to 1.5; 14 give 1.25; 35 give 0.5.
                    scale = min(1.5f, 350f / numScorers / 20f);
                }
                PCR.setFontScale(font, scale);
                PCR.setFontScale(fontNorsaza, scale);

                // The score column starts at 720 on widescreen and 640 otherwise. The icon column
                // further down sits 70 pixels to its left.
                float fx = widescreen ? 720f : 640f;
                float fy;
                float y = 0;

                for (int i = 0; i < numPlayers; i++)
                {
                    Vector4 playerCol = playerColours[i];
                    PC.setColour(FISHIE, (int)playerCol.X, (int)playerCol.Y, (int)playerCol.Z, 127);
                    PC.setColour(NORSAZA, (int)playerCol.X, (int)playerCol.Y, (int)playerCol.Z, 127);

                    if (i < playersActive.Count() && (playersActive[i] || getTotalScore(i) > 0))
                    {
                        string scoreString = getCommaScore(getTotalScore(i));

                        // The row comes from scorePositions rather than i, so rows follow that
                        // array's ordering. y keeps the lowest row drawn so the prompt can go
                        // beneath it.
                        fy = 150 + PCR.fontAscent(font) * scorePositions[i];
                        y = max(y, fy);

                        // Slides the score in from 200 pixels to the right with a quadratic ease
                        // over 50 units of playerActiveTimes. A time of 0 gives +200, 25 gives
                        // +150, and 50 or more gives +0.
                        var x = fx + (1f - pow(min(playerActiveTimes[i], 50f) / 50f, 2)) * 200f;

                        if (i < scores.Count)
                        {
                            PC.drawString(FISHIE, scoreString, x, fy + PCR.fontAscent(font) * 0.5f);
                            PC.drawString(NORSAZA, scoreString, x, fy + PCR.fontAscent(fontNorsaza) * 0.5f);
                        }
                    }
                }

                // The prompt shows only when at least one row exists, the line below the last row
                // stays above y 600, and joining is allowed. time modulo 0.2 below 0.1 turns it on
                // for half of each 0.2 period.
                if (numScorers > 0 && y + PCR.fontAscent(font) * 2f < 600f && time % 0.2f < 0.1f && allowSpawn)
                {
                    // Centred between the score column and the icon column: 685 on widescreen, 605
                    // otherwise.
                    fx = ((widescreen ? 720 : 640) + (widescreen ? 650 : 570)) * 0.5f;
                    PC.setColour(FISHIE, 255, 255, 255, 127);
                    PC.setColour(NORSAZA, 255, 255, 255, 127);
                    fy = PCR.fontAscent(font) + y;
                    PC.drawString(FISHIE, "Join in!", fx, fy + PCR.fontAscent(font) * 1f);
                    PC.drawString(NORSAZA, "Join in!", fx, fy + PCR.fontAscent(fontNorsaza) * 1f);
                }

                fx = widescreen ? 650f : 570f;

                for (int i = 0; i < numPlayers; i++)
                {
                    Vector4 playerCol = playerColours[i];
                    // Icons use the player colour's own alpha (W), unlike the score text, which is
                    // fixed at 127.
                    PC.setColour(FISHIE, (int)playerCol.X, (int)playerCol.Y, (int)playerCol.Z, (int)playerCol.W);

                    if (i < playersActive.Count() && playersActive[i])
                    {
                        fy = 150 + PCR.fontAscent(font) * scorePositions[i];
                        // When no board supplied an image for this player this frame, this falls
                        // back to a right- or left-facing image chosen by the button state.
                        if (playerImages[i] == null)
                        {
                            if (buttons[i])
                            {
                                playerImages[i] = PlayerFishie.imageRight;
                            }
                            else
                            {
                                playerImages[i] = PlayerFishie.imageLeft;
                            }
                        }

                        // Icons ease in with a square root over 25 units, faster than the text. A
                        // time of 0 gives +200, 6.25 gives +100, and 25 or more gives +0.
                        var x = fx + (1f - pow(min(playerActiveTimes[i], 25f) / 25f, 0.5f)) * 200f;
                        var r = PCR.imageWidth(GameBoard.Fishie.bigShadow) * 0.5f;
                        // Drawn at the big shadow's size, turned a quarter turn and tilted 0.2
                        // radians one way or the other by the button state.
                        PC.drawImageRotScaledF(FISHIE, playerImages[i], x, fy - r, -math.pi * 0.5f + (buttons[i] ? -0.2f : 0.2f), r * 2f, r * 2f);
                    }

                    // Cleared every frame so an image is never reused stale; GameBoard.update
                    // writes a fresh one for each living player.
                    if (i < playerImages.Count)
                    {
                        playerImages[i] = null;
                    }
                }

                PC.hueShift(FISHIE, 0);
                PC.setColourize(FISHIE, 0);
                PC.drawmodeNormal(FISHIE);
                PC.hueShift(NORSAZA, 0);
                PC.setColourize(NORSAZA, 0);
                PC.drawmodeNormal(NORSAZA);
            }
        }

        private partial class GameBoard : Board
        {
            public static Texture2D flareImage;

            public static Texture2D splashImage;
            public static Texture2D splashShadow;
            public static Texture2D norsazaPlayerTrailImage;

            /// <summary>
            /// INACTIVE waits for activate(). PLAYING runs the game. EXITING lets particles finish
            /// before the board removes itself.
            /// </summary>
            public static int STATE_INACTIVE = 0;
            public static int STATE_PLAYING = 1;
            public static int STATE_EXITING = 2;

            public partial class Fishie
            {
                public static Texture2D bigLeftImage;
                public static Texture2D bigRightImage;
                public static Texture2D bigShadow;
                public static Texture2D bigOverlay;
                public static Texture2D bigOverlayAlt;

                public static Texture2D smallLeftImage;
                public static Texture2D smallRightImage;
                public static Texture2D smallShadow;
                public static Texture2D smallOverlay;
                public static Texture2D smallOverlayAlt;

                public static List<SoundEffect> screamSounds;
                public static List<SoundEffect> roarSounds;
                public static List<SoundEffect> hooraySounds;

                /// <summary>
                /// Decays in GameBoard.update by 0.01 per unit of raw delta, so it does not depend
                /// on levelSpeed.
                /// </summary>
                public static float hoorayCooldown = 0f;

                public MovementProvider movementProvider;

                /// <summary>
                /// Food sharing the same group, level and set is consumed together. When one of
                /// them is eaten with no consumer, every matching item gets groupConsume.
                /// </summary>
                public int group;
                public int level;
                public int set;
                /// <summary>
                /// The player that claimed this food through groupConsume. If a threat kills that
                /// player, groupConsumeRelease is called on this item.
                /// </summary>
                public PlayerFishie consumer;

                public bool big;
                public Texture2D imageLeft;
                public Texture2D imageRight;
                public Texture2D shadow;
                public Texture2D overlay;
                public Texture2D overlayAlt;
                public float radius;
                public float shadowRadius;
                public float angle;
                public float dx, dy;
                /// <summary>
                /// doAltOverlay is rebuilt from proximity on every update, and didAltOverlay keeps
                /// the previous update's value. This lets a scream or roar fire only when a player
                /// first comes near.
                /// </summary>
                public bool doAltOverlay = false;
                public bool didAltOverlay = false;
                public int state = 0;
                public float stateTime = 0f;
                public float positionx = 0;
                public float positiony = 0;
                public float revivex;
                public float revivey;
                public float consumeTime;
                public float initialConsumeTime;
            }

            public bool demo;

            /// <summary>
            /// time advances by the scaled delta, while realTime advances by the raw delta and
            /// drives draw animation. realPlayingTime counts raw time only while playing outside
            /// demo mode and feeds the start ramp.
            /// </summary>
            public float time = 0f;
            public float realTime = 0f;

            public float realPlayingTime = 0f;

            /// <summary>
            /// Multiplies every scaled delta; while it is 0, gameplay time stands still.
            /// </summary>
            public float levelSpeed = 0f;
            public string[] instructions = new string[0];
            /// <summary>
            /// Copied into Game1.targetBoardColour and Game1.targetBoardColourize after every
            /// makeLevel call.
            /// </summary>
            public Vector3 targetBoardColour;
            public Vector3 targetBoardColourize;
            public string[] title = null;
            public string[] zone = null;
            public bool showZone = false;
            public int state;

            /// <summary>
            /// Half the widths of the big and small food images. Set in the constructor and shared
            /// by every board.
            /// </summary>
            public static float bigRadius;
            public static float smallRadius;

            public List<Particle> particles;

            public List<PlayerFishie> playerFishies;

            public List<Fishie> food;
            public List<Fishie> threats;
            public List<PlayerBullet> playerBullets;

            public float bigSwishPeriod = 35f;
            public float bigSwishOffset = 12.5f;

            public float smallSwishPeriod = 15f;
            public float smallSwishOffset = 0f;

            public Song tune;

            /// <summary>
            /// Countdown in scaled time to the next level load; doLevels resets it to 700.
            /// </summary>
            public float spawnCooldown = 700f;

            /// <summary>
            /// Counts food eaten since the last threat kill; getMultiplier turns it into points per
            /// bite.
            /// </summary>
            public int foodComboCount = 0;

            /// <summary>
            /// Set only when every player has died; decides whether postGameBoard runs as the board
            /// leaves.
            /// </summary>
            public bool gameLost = false;

            public GameBoard(bool demo)
            {
                this.demo = demo;

                time = 0f;
                realTime = 0f;
                realPlayingTime = 0f;

                drawHeight = 1;
                menuHeight = 20;

                spawnCooldown = 700f;

                gameLost = false;

                playerFishies = new List<PlayerFishie>();

                // Outside demo mode, every score is zeroed, a fishie is spawned for each active
                // player, and the board waits in STATE_INACTIVE. A demo board plays at once with
                // no players.
                if (!demo)
                {
                    for (int i = 0; i < numPlayers; i++)
                    {
                        scores[i] = 0;
                        if (playersActive[i])
                        {
                            spawnPlayerFishie(i);
                        }
                    }
                    state = STATE_INACTIVE;
                }
                else
                {
                    state = STATE_PLAYING;
                }

                // The radii come from image widths before the level is built.
                smallRadius = PCR.imageWidth(Fishie.smallLeftImage) * 0.5f;
                bigRadius = PCR.imageWidth(Fishie.bigLeftImage) * 0.5f;

                // The lists exist before makeLevel runs, and the loops below walk whatever it put
                // in them.
                food = new List<Fishie>();
                threats = new List<Fishie>();
                playerBullets = new List<PlayerBullet>();
                particles = new List<Particle>();

                bigSwishPeriod = 35f;
                bigSwishOffset = 12.5f;

                smallSwishPeriod = 15f;
                smallSwishOffset = 0f;

                instructions = new string[] { };

                levels.makeLevel(this);

                // Pushes the colours left by makeLevel into the shared Game1 target arrays.
                Game1.targetBoardColour[0] = targetBoardColour.X;
                Game1.targetBoardColour[1] = targetBoardColour.Y;
                Game1.targetBoardColour[2] = targetBoardColour.Z;

                Game1.targetBoardColourize[0] = targetBoardColourize.X;
                Game1.targetBoardColourize[1] = targetBoardColourize.Y;
                Game1.targetBoardColourize[2] = targetBoardColourize.Z;

                // Every food and threat starts swimming and takes one 0.01 step, so each has run
                // update once before the first real frame.
                foreach (var item in food)
                {
                    item.state = Fishie.STATE_SWIMMING;
                }

                foreach (var item in threats)
                {
                    item.state = Fishie.STATE_SWIMMING;
                }

                foreach (var item in food)
                {
                    item.update(0.01f);
                }

                foreach (var item in threats)
                {
                    item.update(0.01f);
                }

                // Snapshot of the level's food count, passed to bite on every eat.
                initialFoodCount = food.Count();

                if (!demo)
                {
                    // Restarts the tune when it differs from the one playing, or on the very first
                    // level of the first set.
                    if (PC.getTune() != tune || (levels.currentLevel == 0 && levels.currentSet == 0))
                    {
                        PC.playTune(tune, 1);
                    }
                }

                foodComboCount = 0;
            }

            public override void update(float inDelta)
            {
                realTime += inDelta;
                float speedMod = 1f;
                if (state == STATE_PLAYING && !demo)
                {
                    realPlayingTime += inDelta;
                    // Eases speed in while playing. At 0 time the ramp gives 0, at 50 it gives 1 -
                    // 0.5² = 0.75, and from 100 on it gives 1. In demo mode or other states it
                    // stays 1.
                    speedMod = 1f - pow(1f - min(realPlayingTime * 0.01f, 1f), 2f);
                }
                float delta = inDelta * levelSpeed * speedMod;
                time += delta;

                Fishie.hoorayCooldown = max(Fishie.hoorayCooldown - inDelta * 0.01f, 0f);

                // In EXITING, doExit has already emptied players, food and threats, so mostly
                // bullets and timers still run here.
                if (state == STATE_PLAYING || state == STATE_EXITING)
                {
                    spawnCooldown -= delta;

                    // Each pass either refills the countdown by 700 through doLevels or leaves
                    // PLAYING through doExit.
                    while (state == STATE_PLAYING && spawnCooldown <= 0f)
                    {
                        if (!levels.isFinished())
                        {
                            doLevels();
                            if (levels.currentLevel == 0)
                            {
                                // Level 0 plays the intro sound with a random last argument in
                                // -0.5 to 0.5. Later levels play the alert with -1 + level/2:
                                // level 1 gives -0.5, level 2 gives 0, and level 4 gives 1.
                                PC.playSound(LevelIntroBoard.startSound, 0.5f, 0f, random.getFloat() - 0.5f);
                            }
                            else
                            {
                                PC.playSound(alertSound, 0.5f, 0f, -1f + levels.currentLevel / 4f * 2f);
                            }

                            // Board colours drop to zero for the new level, while the targets
                            // copied in doLevels hold the level's colours.
                            boardColour[0] = 0;
                            boardColour[1] = 0;
                            boardColour[2] = 0;

                            boardColourize[0] = 0;
                            boardColourize[1] = 0;
                            boardColourize[2] = 0;
                        }
                        else
                        {
                            // With no levels left, the board exits, a GameOverBoard is pushed and
                            // joining closes.
                            doExit();
                            boards.Add(new GameOverBoard());
                            allowSpawn = false;
                        }
                    }

                    foreach (var playerFishie in playerFishies)
                    {
                        // Cleared before each player update and set again below when food comes
                        // near.
                        playerFishie.eatExpression = false;
                        playerFishie.update(delta, this, inDelta);

                        if (playerFishie.doSplash)
                        {
                            // A splash spawns two particles behind the fishie, with offsets scaled
                            // by its size. A white splash goes on channel 0 at 20 units and a grey
                            // trail on channel 1 at 10 units.
                            particles.Add(new Exploder(0, splashImage, splashShadow,
                                playerFishie.positionx - math.sin(playerFishie.angle) * 20f * playerFishie.scale,
                                playerFishie.positiony - math.cos(playerFishie.angle) * 20f * playerFishie.scale,
                                0f, 60f * playerFishie.scale, 30f * playerFishie.scale,
                                new Vector3(255, 255, 255), 1f, 0f, 0f, 0f));
                            particles.Add(new Exploder(1, norsazaPlayerTrailImage, null,
                                playerFishie.positionx - math.sin(playerFishie.angle) * 10f * playerFishie.scale,
                                playerFishie.positiony - math.cos(playerFishie.angle) * 10f * playerFishie.scale,
                                30f * playerFishie.scale, 30f * playerFishie.scale, 200f,
                                new Vector3(127, 127, 127), 1f, 0f, 0f, 0f));
                        }
                    }

                    // Limits screams to one per 10 units of scaled time across all food.
                    screamTimer = max(0, screamTimer - delta);

                    {
                        var ate = false;
                        var eaten = new List<Fishie>();
                        foreach (var item in food)
                        {
                            // Moves this update's overlay flag into last-update's slot before
                            // proximity is tested again.
                            item.didAltOverlay = item.doAltOverlay;
                            item.doAltOverlay = false;
                        }
                        foreach (var item in food)
                        {

                            item.update(delta);

                            foreach (var playerFishie in playerFishies)
                            {
                                // Stunned players and food that has left STATE_SWIMMING take no
                                // part.
                                if (playerFishie.isStunned() || item.state != Fishie.STATE_SWIMMING) continue;

                                var distanceSquared = (item.positionx - playerFishie.positionx) * (item.positionx - playerFishie.positionx) + (item.positiony - playerFishie.positiony) * (item.positiony - playerFishie.positiony);

                                // The alarm range is twice the summed radii and the eat range is
                                // 0.8 times it. With radii summing to 30, food reacts within 60
                                // and is eaten within 24.
                                if (distanceSquared <= (item.radius + playerFishie.radius) * 2f * ((item.radius + playerFishie.radius) * 2f))
                                {
                                    // Screams only on the first update of an approach and only
                                    // when the shared timer has run out.
                                    if (!item.didAltOverlay && screamTimer == 0)
                                    {
                                        item.scream();
                                        screamTimer = 10;
                                    }
                                    item.doAltOverlay = true;
                                    playerFishie.eatExpression = true;
                                }

                                if (distanceSquared <= (item.radius + playerFishie.radius) * (item.radius + playerFishie.radius) * 0.8f * 0.8f)
                                {
                                    // Each bite adds one to the combo and adds the current
                                    // multiplier to the eater's score.
                                    foodComboCount += 1;
                                    scores[playerFishie.playerNum] = scores[playerFishie.playerNum] + getMultiplier();
                                    // ate is shared by the whole food pass, so only the first bite
                                    // in an update calls bite.
                                    if (!ate)
                                    {
                                        playerFishie.bite(initialFoodCount, item.colour[0], item.colour[1], item.colour[2]);
                                        ate = true;
                                    }
                                    // Removal waits until the pass ends because food is being
                                    // enumerated.
                                    eaten.Add(item);

                                    // The first bite on an unclaimed group claims every member
                                    // with the same group, level and set for this player.
                                    if (item.consumer == null)
                                    {
                                        foreach (var item2 in food)
                                        {
                                            if (item2.group == item.group && item2.level == item.level && item2.set == item.set)
                                            {
                                                item2.groupConsume(playerFishie);
                                            }
                                        }
                                    }
                                    // A quarter of the food colour plus 63, which pales the flare.
                                    // For example, a channel of 200 becomes 113.
                                    var col = new Vector3(item.colour[0] / 4 + 63, item.colour[1] / 4 + 63, item.colour[2] / 4 + 63);
                                    particles.Add(new Exploder(0, flareImage, null, item.positionx, item.positiony, 100, 200, 30, col, 1f, 0f, 0f, 0f));
                                }
                            }
                        }

                        foreach (var item in eaten)
                        {
                            food.Remove(item);
                        }
                    }

                    // Limits roars to one per 20 units of scaled time across all threats.
                    roarTimer = max(roarTimer - delta, 0f);
                    {
                        foreach (var item in threats)
                        {
                            item.didAltOverlay = item.doAltOverlay;
                            item.doAltOverlay = false;
                        }
                        var eaten = new List<PlayerFishie>();
                        foreach (var item in threats)
                        {
                            item.update(delta);

                            foreach (var playerFishie in playerFishies)
                            {
                                if (playerFishie.isStunned() || item.state != Fishie.STATE_SWIMMING) continue;

                                var distanceSquared = (item.positionx - playerFishie.positionx) * (item.positionx - playerFishie.positionx) + (item.positiony - playerFishie.positiony) * (item.positiony - playerFishie.positiony);

                                if (distanceSquared <= (item.radius + playerFishie.radius) * 2f * ((item.radius + playerFishie.radius) * 2f))
                                {
                                    if (!item.didAltOverlay && roarTimer == 0)
                                    {
                                        item.roar();
                                        roarTimer = 20;
                                    }
                                    item.doAltOverlay = true;
                                }
                                else
                                {
                                    // Outside alarm range the kill test is skipped. It could not
                                    // pass there anyway, because it uses half the summed radii.
                                    continue;
                                }

                                // Kill range: radii summing to 40 kill within 20.
                                if (distanceSquared <= (item.radius + playerFishie.radius) * (item.radius + playerFishie.radius) * 0.5 * 0.5)
                                {
                                    // Food this player claimed is released before the player is
                                    // removed.
                                    foreach (var item2 in food)
                                    {
                                        if (item2.consumer == playerFishie)
                                        {
                                            item2.groupConsumeRelease(playerFishie);
                                        }
                                    }
                                    eaten.Add(playerFishie);
                                    // Once inactive, the player is not respawned by doLevels and
                                    // loses its icon in the score panel. Its score still shows if
                                    // it is above zero.
                                    playersActive[playerFishie.playerNum] = false;
                                    particles.Add(new PlayerDeath(playerFishie.positionx, playerFishie.positiony, playerFishie.colour));
                                    worldShake = max(worldShake, 20);
                                }
                            }
                        }

                        foreach (var item in eaten)
                        {
                            playerFishies.Remove(item);
                        }
                    }

                    {
                        var hit = new List<PlayerBullet>();
                        var hurt = new List<Fishie>();
                        foreach (var playerBullet in playerBullets)
                        {
                            // A bullet whose update returns false is dropped; hitting a threat
                            // does not remove a bullet here.
                            if (!playerBullet.update(delta))
                            {
                                hit.Add(playerBullet);
                                continue;
                            }

                            foreach (var fishie in threats)
                            {
                                if (fishie.state != Fishie.STATE_SWIMMING) continue;

                                var distanceSquared = (fishie.positionx - playerBullet.positionx) * (fishie.positionx - playerBullet.positionx) + (fishie.positiony - playerBullet.positiony) * (fishie.positiony - playerBullet.positiony);
                                // A hit lands within radius times the square root of 1.5, about
                                // 1.22 radii. hurt keeps a threat struck by two bullets from
                                // exploding twice.
                                if (distanceSquared < fishie.radius * fishie.radius * 1.5 && !hurt.Contains(fishie))
                                {
                                    hurt.Add(fishie);
                                    var dir = random.getFloat() * math.pi * 2f;
                                    for (int i = 0; i < 3; i++)
                                    {
                                        particles.Add(new StencilBoom(fishie.positionx, fishie.positiony, dir + i * math.pi * 2f / 3f));
                                    }
                                    particles.Add(new NastyDeath(fishie.positionx, fishie.positiony));
                                    worldShake += 0.25f;
                                    // The third argument maps x from 0 to 600 onto -1 to 1.
                                    PC.playSound(boomSound, 0.25f, (fishie.positionx - 300) / 300f, 0);

                                    // A kill resets the combo, so the multiplier falls back to 1.
                                    foodComboCount = 0;
                                    fishie.hooray();
                                }
                            }
                        }
                        foreach (var playerBullet in hit)
                        {
                            playerBullets.Remove(playerBullet);
                        }
                        foreach (var fishie in hurt)
                        {
                            threats.Remove(fishie);
                        }
                    }
                }

                {
                    // Particles update in every state, which lets exit bursts finish and the
                    // EXITING check below succeed.
                    var deadParticles = new List<Particle>();
                    foreach (var particle in particles)
                    {
                        particle.update(delta);
                        if (particle.done())
                        {
                            deadParticles.Add(particle);
                        }
                    }

                    foreach (var particle in deadParticles)
                    {
                        particles.Remove(particle);
                    }

                    foreach (var playerFishie in playerFishies)
                    {
                        // Feeds ScoreBoard.drawMenu, which draws these images and then clears them
                        // each frame.
                        playerImages[playerFishie.playerNum] = playerFishie.getImage();
                    }

                    if (state == STATE_PLAYING)
                    {
                        // Clearing all food and threats loads the next level before the countdown
                        // runs out. It also flashes a yellow board and gives 1000 points to each
                        // living player.
                        if (food.Count == 0 && threats.Count == 0 && !levels.isFinished())
                        {
                            doLevels();
                            PC.playSound(horseSound, 0.5f, 0f, random.getFloat() - 0.5f);
                            PC.playSound(bonusSound, 1f, 0f, 0f);
                            particles.Add(new StencilBonus());
                            particles.Add(new BonusDonkey());

                            boardColour[0] = 255f;
                            boardColour[1] = 255f;
                            boardColour[2] = 127f;

                            boardColourize[0] = 255f;
                            boardColourize[1] = 255f;
                            boardColourize[2] = 255f;

                            foreach (var playerFishie in playerFishies)
                            {
                                scores[playerFishie.playerNum] = scores[playerFishie.playerNum] + 1000;
                            }
                        }

                        // With every player dead outside demo mode, the game is lost. gameLost
                        // sends the board to postGameBoard when it leaves.
                        if (!demo && playerFishies.Count == 0)
                        {
                            doExit();
                            gameLost = true;
                            allowSpawn = false;
                            PC.stopTune();
                        }
                    }
                    else if (state == STATE_EXITING)
                    {
                        // The board removes itself only once every exit particle is done.
                        if (particles.Count == 0)
                        {
                            boards.Remove(this);
                            if (gameLost)
                            {
                                postGameBoard();
                            }
                        }
                    }

                    PC.markDirty();
                }
            }

            public int getMultiplier()
            {
                // Combos 0 to 9 give 1, 10 to 19 give 2, and 90 or more give the cap of 10.
                return min((foodComboCount / 10) + 1, 10);
            }

            public void doLevels()
            {
                // Resets the countdown whether this call comes from the spawn loop or from an
                // early level clear.
                spawnCooldown = 700f;
                // Calling this after the last level ends the game the same way the spawn loop
                // does.
                if (levels.isFinished())
                {
                    boards.Add(new GameOverBoard());
                    doExit();
                    allowSpawn = false;
                    return;
                }
                // Any player marked active who has no fishie on the board is spawned before the
                // level is built.
                var alive = new List<int>();
                foreach (var playerFishie in playerFishies)
                {
                    alive.Add(playerFishie.playerNum);
                }

                for (int i = 0; i < playersActive.Count; i++)
                {
                    if (playersActive[i] && !alive.Contains(i))
                    {
                        spawnPlayerFishie(i);
                    }
                }

                levels.makeLevel(this);

                Game1.targetBoardColour[0] = targetBoardColour.X;
                Game1.targetBoardColour[1] = targetBoardColour.Y;
                Game1.targetBoardColour[2] = targetBoardColour.Z;

                Game1.targetBoardColourize[0] = targetBoardColourize.X;
                Game1.targetBoardColourize[1] = targetBoardColourize.Y;
                Game1.targetBoardColourize[2] = targetBoardColourize.Z;

                if (!demo)
                {
                    if (PC.getTune() != tune || (levels.currentLevel == 0 && levels.currentSet == 0))
                    {
                        PC.playTune(tune, 1);
                    }
                }
                // After the first set, joining closes for the rest of the game.
                if (levels.currentSet > 0)
                {
                    allowSpawn = false;
                }
            }

            public override void keyDown(int key)
            {
                // Negative keys carry no player number and are ignored.
                if (key < 0)
                {
                    return;
                }

                // Keys are player numbers. A key for an existing fishie marks that player
                // confirmed and goes to the fishie; otherwise a new fishie spawns if joining is
                // open.
                if (state == STATE_PLAYING || (state == STATE_INACTIVE && !demo))
                {
                    foreach (var playerFishie in playerFishies)
                    {
                        if (playerFishie.playerNum == key)
                        {
                            playersConfirmedActive[key] = true;
                            playerFishie.keyDown(key);
                            return;
                        }
                    }
                    if (allowSpawn)
                    {
                        spawnPlayerFishie(key);
                    }
                }
            }

            public PlayerFishie spawnPlayerFishie(int playerNum)
            {

                var pf = new PlayerFishie(playerNum, this);
                // Numbers below 52 are player driven, while 52 and 53 are not, and setSmart treats
                // those two specially.
                pf.playerDriven = playerNum < 52;
                // The spawn point comes from levels, with the facing angle in Z.
                var pos = levels.getPlayerSpawn(pf);
                pf.positionx = pos.X;
                pf.positiony = pos.Y;
                pf.angle = pos.Z;

                // The highest score among active players, used by setSmart to judge whether this
                // fishie is behind.
                var maxScore = 0;
                for (int i = 0; i < numPlayers; i++)
                {
                    if (playersActive[i])
                    {
                        maxScore = max(scores[i], maxScore);
                    }
                }
                setSmart(pf, maxScore);
                playerFishies.Add(pf);
                return pf;
            }

            public void setSmart(PlayerFishie pf, int maxScore)
            {
                if (pf.playerNum == 52)
                {
                    // Player 52 turns smart only when behind, with a 25% chance rolled at each
                    // spawn. Player 53 is smart whenever behind, so with scores 300 against a best
                    // of 500 it is always smart. All other players never are.
                    pf.smart = scores[pf.playerNum] < maxScore && random.getFloat() < 0.25f;
                }
                else if (pf.playerNum == 53)
                {
                    pf.smart = scores[pf.playerNum] < maxScore;
                }
                else
                {
                    pf.smart = false;
                }
            }

            public override void keyUp(int key)
            {
                // Same routing as keyDown, but it never spawns a fishie or confirms a player.
                if (state == STATE_PLAYING || (state == STATE_INACTIVE && !demo))
                {
                    foreach (var playerFishie in playerFishies)
                    {
                        if (playerFishie.playerNum == key)
                        {
                            playerFishie.keyUp(key);
                            return;
                        }
                    }
                }
            }

            public override void draw()
            {
                // Hue shift on channel 1 applies only while food and threats draw. Food flashes on
                // even beats, threats on the first two beats of every four.
                PC.hueShift(NORSAZA, 1);
                foreach (var fishie in food)
                {
                    fishie.draw(PC.getBeatCount() % 2 == 0, realTime);
                }
                foreach (var fishie in threats)
                {
                    fishie.draw(PC.getBeatCount() % 4 < 2, realTime);
                }
                PC.hueShift(NORSAZA, 0);

                // Bullets and flares draw additively on channel 1.
                PC.drawmodeAdd(NORSAZA);

                foreach (var playerBullet in playerBullets)
                {
                    playerBullet.draw();
                }
                foreach (var fishie in food)
                {
                    fishie.drawFlare(realTime);
                }

                // Both channels colourize and hue-shift the player fishies.
                PC.drawmodeNormal(FISHIE);
                PC.setColourize(FISHIE, 1);
                PC.hueShift(FISHIE, 1);
                PC.drawmodeAdd(NORSAZA);
                PC.setColourize(NORSAZA, 1);
                PC.hueShift(NORSAZA, 1);

                foreach (var playerFishie in playerFishies)
                {
                    playerFishie.draw();
                }

                // Only hue shift is switched off, so particles draw with colourize still on and
                // channel 1 still additive.
                PC.hueShift(FISHIE, 0);
                PC.hueShift(NORSAZA, 0);

                foreach (var item in particles)
                {
                    item.draw();
                }
            }

            public override void drawShadow()
            {
                // Shadows follow the same order as draw, without bullets.
                foreach (var item in food)
                {
                    item.drawShadow();
                }
                foreach (var item in threats)
                {
                    item.drawShadow();
                }

                foreach (var playerFishie in playerFishies)
                {
                    playerFishie.drawShadow();
                }

                foreach (var item in particles)
                {
                    item.drawShadow();
                }
            }

            public override void doExit()
            {
                // Entering EXITING stops level loading and the loss check in update.
                state = STATE_EXITING;
                var winners = new List<int>();
                var star = new Vector2(300, 300);
                var starScore = 0;
                // The winner is the living fishie with the highest score, and ties share the win.
                // star ends at the average position of the winners. For example, two tied at
                // (100,200) and (300,400) give (200,300). With no fishies, star stays at
                // (300,300).
                foreach (var playerFishie in playerFishies)
                {
                    if (winners.Count == 0 || scores[playerFishie.playerNum] > starScore)
                    {
                        winners = new List<int>();
                        winners.Add(playerFishie.playerNum);
                        star = new Vector2(playerFishie.positionx, playerFishie.positiony);
                        starScore = scores[playerFishie.playerNum];
                    }
                    else if (scores[playerFishie.playerNum] == starScore)
                    {
                        winners.Add(playerFishie.playerNum);
                        star += new Vector2(playerFishie.positionx, playerFishie.positiony);
                    }
                }
                if (winners.Count > 0)
                {
                    star /= winners.Count();
                }

                // Food not yet ingested bursts away from star at speed 3.
                foreach (var item in food)
                {
                    if (item.state != Fishie.STATE_INGESTED)
                    {
                        var dir = Vector2.Normalize(new Vector2(item.positionx - star.X, item.positiony - star.Y)) * 3f;
                        particles.Add(new Exploder(0, splashImage, splashShadow, item.positionx, item.positiony, 0f, 60f + random.getFloat() * 60f, 60f + random.getFloat() * 60f, new Vector3(item.colour[0], item.colour[1], item.colour[2]), 1f, 0f, dir.X, dir.Y));
                    }
                }
                food.Clear();

                foreach (var item in threats)
                {
                    // Threats burst away from star at speed 2 with larger splashes.
                    var dir = Vector2.Normalize(new Vector2(item.positionx - star.X, item.positiony - star.Y)) * 2f;
                    particles.Add(new Exploder(0, splashImage, splashShadow, item.positionx, item.positiony, 0f, 120f + random.getFloat() * 120f, 60f + random.getFloat() * 60f, new Vector3(item.colour[0], item.colour[1], item.colour[2]), 1f, 0f, dir.X, dir.Y));
                }
                threats.Clear();

                foreach (var playerFishie in playerFishies)
                {
                    // Winners get a large white splash. Others spin away from star at speed 10,
                    // turning one way or the other by goLeft.
                    if (winners.Contains(playerFishie.playerNum))
                    {
                        particles.Add(new Exploder(0, splashImage, splashShadow, playerFishie.positionx, playerFishie.positiony, 100f, 1000f, 60f, new Vector3(255, 255, 255), 1f, 20f, 0f, 0f));
                    }
                    else
                    {
                        var dir = Vector2.Normalize(new Vector2(playerFishie.positionx - star.X, playerFishie.positiony - star.Y)) * 10f;
                        particles.Add(new Spinner(playerFishie.goLeft ? PlayerFishie.imagePukeLeft : PlayerFishie.imagePukeRight,
                            GameBoard.Fishie.bigShadow, playerFishie.positionx, playerFishie.positiony, dir.X, dir.Y,
                            playerFishie.angle, playerFishie.goLeft ? 0.25f : -0.25f, 150f,
                            new Vector3(playerFishie.colour.X, playerFishie.colour.Y, playerFishie.colour.Z), 0f, 0f, 0.5f, true));
                    }
                }
                // Winner particles are added after every burst, so they draw above them.
                foreach (var playerFishie in playerFishies)
                {
                    if (winners.Contains(playerFishie.playerNum))
                    {
                        particles.Add(new Winner(playerFishie.playerNum, playerFishie.positionx, playerFishie.positiony));
                    }
                }
                // With players cleared and the state set to EXITING, update's loss check is not
                // reached again.
                playerFishies.Clear();
            }

            public void activate()
            {
                // Non-demo boards stay inactive until this call. Until then, update runs only
                // particles and timers, though keyDown can still spawn players.
                state = STATE_PLAYING;
            }
        }
    }
}
