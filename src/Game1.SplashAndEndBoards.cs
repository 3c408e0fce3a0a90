/*
 * Defines the boards for the startup splash sequence, the new-high-score screen and the two
 * end-of-game screens. The splash chain runs PriretraSplashBoard, then one MultiSplashBoard for
 * each entry in MultiSplashBoard.images, then StorageSelectionBoard. Each board adds its successor
 * to the shared boards list and then removes itself. NewHighScoreBoard saves the score and fades
 * in. A key press then starts a SplashBoard in restart state and fades this board out.
 * GameOverBoard and GameLoseBoard first wait for the tune to stop, then run a 1200-unit timeline
 * that resets the game and calls postGameBoard, and they remove themselves once their particles
 * finish. All of them share Game1 state: boards, the boardColour and target colour arrays,
 * worldShake and highScore.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using System.Xml.Serialization;

namespace FishieVsNORSAZA
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        partial class NewHighScoreBoard : Board
        {
            /// <summary>
            /// Starts invisible (alpha 0) and fading in, starts the looping noise instances and
            /// saves the score immediately. The current board colour is set to white while its
            /// target is set to black, with white colourize on both.
            /// </summary>
            public NewHighScoreBoard()
            {
                wanted = true;
                alpha = 0;
                soundInstances = new List<SoundEffectInstance>();
                // Eleven looping instances are panned evenly from -1 to 1 in steps of 0.2. Because
                // pan is a float that adds up rounding error, the loop count rests on the last step
                // landing just under or just over 1.
                for (float pan = -1; pan <= 1; pan += 0.2f)
                {
			  // The 0.1 volume given here only holds until the first update, which overwrites
			  // every instance's volume each frame.
			  soundInstances.Add(Game1.PC.playSoundInstance(Game1.PriretraSplashBoard.sound, 0.1f, 0, pan, true));
                }

			 // The save happens at construction, as soon as the board appears, so the score is
			 // written whether or not the player ever presses a key.
			 saveHighScore();

                Game1.boardColour[0] = 255;
                Game1.boardColour[1] = 255;
                Game1.boardColour[2] = 255;
                Game1.boardColourize[0] = 255;
                Game1.boardColourize[1] = 255;
                Game1.boardColourize[2] = 255;
                Game1.targetBoardColour[0] = 0;
                Game1.targetBoardColour[1] = 0;
                Game1.targetBoardColour[2] = 0;
                Game1.targetBoardColourize[0] = 255;
                Game1.targetBoardColourize[1] = 255;
                Game1.targetBoardColourize[2] = 255;
			}

			 /// <summary>
			 /// Writes highScore only when a storage device is set and reports IsConnected.
			 /// FileMode.Create truncates any earlier highscore.xml in the container. The two using
			 /// declarations dispose the stream first and then the container at the end of the
			 /// block. Any exception thrown while saving is caught and dropped, so the board
			 /// carries on either way.
			 /// </summary>
			 public void saveHighScore()
			 {
				try
				{
				    if (storageDevice != null && storageDevice.IsConnected)
				    {
					   using StorageContainer container = storageDevice.OpenContainer("FSTMSaveData");

					   string filename = Path.Combine(container.Path, "highscore.xml");

					   // Create the file, replacing any previous one
					   using FileStream stream = File.Open(filename, FileMode.Create);

					   // Convert the object to XML data and put it in the stream
					   XmlSerializer serializer = new XmlSerializer(typeof(int));
					   // A serializer built for typeof(int) writes the score as a single int
					   // element, so anything reading the file back must deserialize it as int
					   // too.
					   serializer.Serialize(stream, highScore);
				    }
				}
				catch
				{}
			 }

            /// <summary>
            /// Advances time, re-randomises every sound's volume, and moves alpha toward 1 while
            /// wanted or toward 0 once keyDown has cleared wanted. At alpha 0 the board removes
            /// itself and stops its sounds.
            /// </summary>
            public override void update(float delta)
            {
                time += delta;

                foreach (SoundEffectInstance inst in soundInstances)
                {
			  // While fading in or shown, the random volume is not scaled by alpha, so the noise
			  // is at full random level from the first frame. Only during fade-out does alpha pull
			  // it down along with the picture.
			  inst.Volume = random.getFloat() * 0.25f * (wanted ? 1 : alpha);
                }

                if (wanted)
                {
                    // Fades in at 0.01 per time unit, so with delta 1 per frame it takes 100
                    // frames to go from 0 to 1. The clamp keeps alpha from overshooting.
                    alpha += delta * 0.01f;
                    if (alpha >= 1)
                    {
                        alpha = 1;
                    }
                }
                else
                {
                    alpha += delta * (-0.01f);
                    if (alpha <= 0)
                    {
                        alpha = 0;
                        // Self-removal and stopping every instance happen in the same step, so no
                        // sound keeps looping after the board is gone.
                        boards.Remove(this);
                        foreach (SoundEffectInstance inst in soundInstances)
                        {
                            inst.Stop();
                        }
                    }
                }
            }

            /// <summary>
            /// Draws in layers. The FISHIE layer gets the pulsing highScoreText and two
            /// counter-rotating wellDoneText copies. The NORSAZA layer gets the zooming frame
            /// images after the draw mode switch. Both layers get the score lines with shared
            /// jitter. While wanted, two squares are filled on STENCIL each frame.
            /// </summary>
            public override void draw()
            {
                int ialpha = (int)(255 * alpha);

                PC.setColourize(FISHIE);
                PC.setColour(FISHIE, 255, 255, 255, ialpha);

                // Width and height swing in opposite directions. At sin = 1 scaleX is 350 and
                // scaleY is 250, so the image is drawn 700 by 500 and centred on (300, 300).
                float scaleX = 300 + math.sin(time * 0.2f) * 50;
                float scaleY = 300 - math.sin(time * 0.2f) * 50;

                PC.drawImageScaled(FISHIE, highScoreText, 300 - scaleX, 300 - scaleY, scaleX * 2, scaleY * 2);

			 // Swings between -π/4 and π/4 with a period of about 62.8 time units. The copies at x
			 // 150 and x 450 use rot and -rot, so they mirror each other.
			 float rot = math.sin(time * 0.1f) * math.pi * 0.25f;

			 PC.drawImageRotF(FISHIE, wellDoneText, 150 - PCR.imageWidth(wellDoneText) * 0.5f, 300 - PCR.imageHeight(wellDoneText) * 0.5f, rot);
			 PC.drawImageRotF(FISHIE, wellDoneText, 450 - PCR.imageWidth(wellDoneText) * 0.5f, 300 - PCR.imageHeight(wellDoneText) * 0.5f, -rot);

                PC.drawmodeAdd();

                PC.setColourize(NORSAZA);
                // The NORSAZA fade is carried by the RGB values with alpha fixed at 255, unlike
                // the FISHIE layer, which fades through its alpha channel.
                PC.setColour(NORSAZA, ialpha, ialpha, ialpha, 255);



                // Frame index and zoom share one 15-unit cycle: every 15 units the next image in
                // norsazaHighScoreText is shown, and t runs 0 to 1 inside it, so the zoom restarts
                // with each new image. Example: time 37 gives image 2 (mod Count) and t about
                // 0.47.
                Texture2D img = norsazaHighScoreText[(int)(time / 15 % norsazaHighScoreText.Count)];
                float t = time / 15 % 1;
                // Over each 15-unit cycle halfSize grows from 300 to 500, so the image goes from
                // 600 to 1000 pixels wide, always centred on (300, 300).
                float halfSize = t * 200 + 300;
                PC.drawImageScaled(NORSAZA, img, 300 - halfSize, 300 - halfSize, halfSize * 2, halfSize * 2);

                PC.setFont(FISHIE, baseFont);
                PC.setFont(NORSAZA, baseFontNorsaza);

                // One jitter pair is drawn per frame and used for both text lines on both layers,
                // so the two layers shake together and stay lined up.
                float jitterX = random.getFloat() * 6 - 3;
                float jitterY = random.getFloat() * 6 - 3;

                // Both layers are centred on x = 300 using a width measured once with baseFont.
                String s = getCommaScore(highScore) + " IS A";
                float w = PCR.stringWidth(s, baseFont);
                PC.drawString(FISHIE, s, 300 - w / 2 + jitterX, 300 + jitterY);
                PC.drawString(NORSAZA, s, 300 - w / 2 + jitterX, 300 + jitterY);

                s = "NEW HIGH SCORE!";
                w = PCR.stringWidth(s, baseFont);
                // The second line sits 1.5 font ascents below the first and carries the same
                // jitter.
                PC.drawString(FISHIE, s, 300 - w / 2 + jitterX, 300 + jitterY + PCR.fontAscent(baseFont) * 1.5f);
                PC.drawString(NORSAZA, s, 300 - w / 2 + jitterX, 300 + jitterY + PCR.fontAscent(baseFont) * 1.5f);

                if (wanted)
                {
                    // Both squares share one centre, which moves on sin and cos at different rates
                    // (0.01 and 0.01523), so the path takes a long time to repeat. Only the random
                    // half-size differs, and its cap swings between 0 and 600 with sin(time *
                    // 0.004).
                    for (int i = 0; i < 2; ++i)
                    {
                        int squareHalfSize = (int)(random.getFloat() * 300 * (math.sin(time * 0.004f) + 1));

                        float x = math.sin(time * 0.01f) * 300 + 300;
                        float y = math.cos(time * 0.01523f) * 300 + 300;
                        PC.fillRect(STENCIL, (int)x - squareHalfSize, (int)y - squareHalfSize, squareHalfSize * 2, squareHalfSize * 2);
                    }

                    // Keeps the shake at 0.01 or more while the board is shown. The max leaves any
                    // larger shake set elsewhere untouched.
                    worldShake = max(0.01f, worldShake);
                }
            }

            /// <summary>
            /// Keys count only once the board is fully faded in and still wanted. Clearing wanted
            /// right after adding the SplashBoard means later key presses are ignored, so exactly
            /// one SplashBoard is created.
            /// </summary>
            public override void keyDown(int key)
            {
                if (wanted && alpha >= 1)
                {
                    boards.Add(new SplashBoard(false));
                    wanted = false;
                }
            }
        }

        /// <summary>
        /// Draws a logo during drawMenu, scaled by the current volume. The natural size is read
        /// from the static image in the constructor, so image must be assigned before any instance
        /// is built.
        /// </summary>
        class LogoAndOptionsBoard : Board
        {
            float imageWidth;
            float imageHeight;

            public static Texture2D image;
            public static Texture2D overlayImage;

            public LogoAndOptionsBoard()
            {
                drawHeight = 0;
                menuHeight = 0;
                imageWidth = PCR.imageWidth(image);
                imageHeight = PCR.imageHeight(image);
            }

            public override void drawMenu()
            {
                // The logo's horizontal centre is 775 on widescreen and 700 otherwise.
                float x = widescreen ? 775 : 700;
                PC.setColour(FISHIE, 255, 255, 255, 255);
                // The logo scales up to three times with the volume.
                float w = imageWidth * (1 + PC.getVolume() * 2) * 1.25f;
                float h = imageHeight * (1 + PC.getVolume() * 2) * 1.25f;
                // The top edge is imageHeight/2 - h/2, so the logo's centre stays fixed at y =
                // imageHeight/2 and the image grows equally up and down around it.
                PC.drawImageScaled(FISHIE, image, x - w / 2, 0 - h / 2 + imageHeight / 2, w, h);
            }
        }

        /// <summary>
        /// Plays the win sequence. It waits for the tune to stop, then burps and rumbles, and
        /// sprays backsplash particles while a huge sated image shrinks to natural size. At alpha 1
        /// it swaps to the winner image with a star burst. At alpha 1.2 it resets the game and
        /// drops the image off screen.
        /// </summary>
        class GameOverBoard : Board
        {
            float imageWidth;
            float imageHeight;

            static public Texture2D satedImage;
            static public Texture2D winnerImage;
            static public Texture2D starImage;

            static public SoundEffect burp;
            static public SoundEffect ding;

            float time;
            float alpha;

            /// <summary>
            /// While true, update returns before advancing time, so the whole timeline starts only
            /// once isTunePlaying reports false.
            /// </summary>
            bool awaitingStop;

            public List<Particle> particles;

            /// <summary>
            /// Set once the reset at alpha 1.2 has run, so newGame and postGameBoard happen only
            /// once. The board then waits for its particles to finish.
            /// </summary>
            bool done;

            /// <summary>
            /// Counts down by delta and can go negative. The spawn loop keeps adding particles
            /// until it is positive again, so a large delta produces several particles in one
            /// frame.
            /// </summary>
            float backSplashCooldown;

            /// <summary>
            /// Only satedImage's size is cached, and drawWinner uses it for winnerImage too, so
            /// both images are drawn at the sated image's size. Stopping the tune here is what lets
            /// update's wait end.
            /// </summary>
            public GameOverBoard()
            {
                awaitingStop = true;
                time = 0;
                alpha = 0;
                drawHeight = 0;
                menuHeight = 0;
                imageWidth = PCR.imageWidth(satedImage);
                imageHeight = PCR.imageHeight(satedImage);
                particles = new List<Particle>();

                done = false;

                backSplashCooldown = 0;

                Game1.PC.stopTune();
            }

            public override void update(float delta)
            {
                if (awaitingStop)
                {
                    if (Game1.PC.isTunePlaying())
                        return;
                    else
                    {
                        awaitingStop = false;
                        // The burp and the 850/850 rumble fire on the first update after the tune
                        // ends, because awaitingStop is cleared in the same step.
                        Game1.PC.playSound(burp, 1, 0, -1);
                        Game1.PC.rumble(850, 850);
                    }
                }

                time += delta;


                float prevAlpha = alpha;
                // alpha is not clamped. It reaches 1 at 1000 time units, when the winner image and
                // star burst appear, and 1.2 at 1200 units, when the reset runs.
                alpha = time / 1000;
                // The shake falls off as (1 - alpha)^4 * 0.1. It is 0.1 at the start, 0.00625 at
                // alpha 0.5 and 0 from alpha 1 on.
                worldShake = max(worldShake, pow(max(1 - alpha, 0), 4) * 0.1f);

                // The reset clears the active and confirmed flags for every player index below
                // numPlayers before postGameBoard runs.
                if (alpha >= 1.2f && !done)
                {
                    levels.newGame();

                    for (int i = 0; i < numPlayers; ++i)
                    {
                        playersActive[i] = false;
                        playersConfirmedActive[i] = false;
                    }

                    postGameBoard();

                    done = true;

                    PC.playSound(LevelIntroBoard.inSplashSound);
                }
                else
                {
                    // This else branch also runs on every frame after done is set, so these target
                    // colours keep being rewritten until the board removes itself.
                    float a = alphaSubset(0, 0.25f, alpha);

                    targetBoardColour[0] = 0 * a;
                    targetBoardColour[1] = 40.8f * a;
                    targetBoardColour[2] = 124.95f * a;
                    targetBoardColourize[0] = 255 * a;
                    targetBoardColourize[1] = 255 * a;
                    targetBoardColourize[2] = 255 * a;
                }

          
                // Backsplash particles spawn only during the first 900 time units.
                if (alpha < 0.9)
                {
                    backSplashCooldown -= delta;

                    while (backSplashCooldown <= 0)
                    {

                        float rot = random.getFloat() * math.pi * 2;
                        // Taking the square root of a uniform random value spreads spawn points
                        // evenly over a disc. The disc shrinks with (1 - alpha)^2.5, so at alpha
                        // 0.5 its radius is about 300 * 0.177 ≈ 53.
                        float rad = pow(random.getFloat(), 0.5f) * pow(1 - alpha, 2.5f) * 300;

                        // Each particle's colour comes from a random hue passed to levels.cl
                        // together with white and 0.5.
                        Vector3 rgb = levels.cl(getColourFromHue(random.getFloat()), new Vector3(255, 255, 255), 0.5f);

                        // The spawn centre is (300, 320). The food-frame index takes modulo Count,
                        // so it stays in range even if the random value reaches 1, though the list
                        // must not be empty. The vertical value starts between -10 and -20 and
                        // shrinks to 0 as alpha approaches 0.95.
                        particles.Add(
                            new Vom(
                                random.getFloat() < 0.5f ? GameBoard.Fishie.smallLeftImage : GameBoard.Fishie.smallRightImage,
                                GameBoard.flareImage,
                                allNorsazaFoodFrames[(int)(allNorsazaFoodFrames.Count * random.getFloat()) % allNorsazaFoodFrames.Count],
                                math.sin(rot) * rad + 300, math.cos(rot) * rad + 300 + 20,
                                (-10 - random.getFloat() * 10) * (1 - pow(alphaSubset(0, 0.95f, alpha), 2)),
                                (random.getFloat() * 2 - 1) * 2, random.getFloat() * math.pi * 2, (random.getFloat() * 2 - 1) * 0.1f, 50, rgb,
                                1, 1, 1
                        ));

                        // The gap between spawns grows with alpha, from 1 unit at the start to 1.9
                        // at alpha 0.9, so the spray thins out over time.
                        backSplashCooldown += 1 + alpha;
                    }
                }

               

                // Comparing against prevAlpha makes this fire only on the single frame when alpha
                // crosses 1, so the ding and burst happen once.
                if (prevAlpha < 1 && alpha >= 1)
                {
                    PC.playSound(ding);

                    // Adds 16 × 4 = 64 stars, all starting at (300, 300) because rad is 0. mag is
                    // 0 for j = 0 and up to 1 for j = 3, so speeds run from 2 to 8. Colours run
                    // from (255, 128, 0) at mag 0 to white at mag 1.
                    for (int i = 0; i < 16; ++i)
                    {
                        float rot = (i + 0.5f) / 16 * math.pi * 2;

                        for (int j = 0; j < 4; ++j)
                        {
                            float rad = 0;
                            float x = math.sin(rot) * rad + 300;
                            float y = math.cos(rot) * rad + 300;
                            float mag = j / 3.0f * random.getFloat();
                            float magX = mag * 6 + 2;
                            float dirRot = random.getFloat() * math.pi * 2;
                            float oX = math.sin(dirRot) * magX;
                            float oY = math.cos(dirRot) * magX - 4;

                            Vector3 rgb2 = new Vector3(255, 128 + 127 * pow(mag, 0.5f), 255 * pow(mag, 1));

                            particles.Add(
                                new Vom(
                                    starImage,
                                    GameBoard.flareImage,
                                    starImage,
                                    x, y,
                                    oX, oY,
                                    random.getFloat() * math.pi * 2,( random.getFloat() * 2 - 1) * 0.2f,
                                    25 + random.getFloat() * 125,
                                    rgb2,
                                    0, 0, 1
                            ));
                        }
                    }

                    // A single Exploder is added at the centre alongside the stars.
                    particles.Add(new Exploder(0, GameBoard.splashImage, null, 300, 300, 900, 900, 175, new Vector3(255, 255, 255), 1, 0, 0, 0));
                }

                // Finished particles are collected first and removed afterwards, because removing
                // from a List while a foreach is running over it throws InvalidOperationException.
                List<Particle> dead = new List<Particle>();

                foreach (Particle p in particles)
                {
                    // Each particle's step is scaled by alphaSubset(0, 1, alpha), so particle
                    // motion is tied to the board's timeline rather than to raw delta.
                    p.update(delta * alphaSubset(0, 1, alpha));
                    if (p.done())
                    {
                        dead.Add(p);
                    }
                }

                foreach (Particle p in dead)
                {
                    particles.Remove(p);
                }

                // The board leaves only after the reset has run and every particle reports done,
                // so a particle that never finishes keeps the board alive.
                if (done && particles.Count == 0)
                {
                    boards.Remove(this);
                }
            }

            /// <summary>
            /// The scale is 1 / (0.001 + s² * 0.999), where s = alphaSubset(0, 0.9, alpha). s = 0
            /// gives 1000 times the size, s = 0.5 about 4 times, and s = 1 natural size. The
            /// 50-pixel position jitter fades with the same s. With u = alphaSubset(1.17, 1.2,
            /// alpha), the drop is (1.2u - 0.2)² * 650: 26 pixels at u = 0, 0 at u = 1/6, and 650
            /// at u = 1.
            /// </summary>
            public void drawWinner()
            {
                PC.hueShift(FISHIE, 1);
                PC.hueShift(NORSAZA, 1);
                PC.setColourize(FISHIE, 1);
                PC.setColourize(NORSAZA, 1);
                PC.setColour(FISHIE, (int)winColour.X, (int)winColour.Y, (int)winColour.Z, 127);
                PC.setColour(NORSAZA, (int)winColour.X, (int)winColour.Y, (int)winColour.Z, 127);

                float sc = 1 / (0.001f + pow(alphaSubset(0, 0.9f, alpha), 2) * 0.999f);

                Texture2D img = satedImage;

                if (alpha >= 1)
                {
                    img = winnerImage;
                }

                float offAmount = 1 - pow(alphaSubset(0, 0.9f, alpha), 2);

                float x = 300 + (random.getFloat() * 2 - 1) * 50 * offAmount;
                float y = 300 + (random.getFloat() * 2 - 1) * 50 * offAmount + pow(alphaSubset(1.17f, 1.2f, alpha) * 1.2f - 0.2f, 2) * 650;

                PC.drawImageScaled(FISHIE, img, x - imageWidth * 0.5f * sc, y - imageHeight * 0.5f * sc,
                    imageWidth * sc, imageHeight * sc);
                PC.drawImageScaled(NORSAZA, img, x - imageWidth * 0.5f * sc, y - imageHeight * 0.5f * sc,
                    imageWidth * sc, imageHeight * sc);

                // Hue shift and colourize are turned back off for both layers, so later draws are
                // not tinted with winColour.
                PC.hueShift(FISHIE, 0);
                PC.hueShift(NORSAZA, 0);
                PC.setColourize(FISHIE, 0);
                PC.setColourize(NORSAZA, 0);
            }

            /// <summary>
            /// Draws every particle body first, then every flare in a second pass after switching
            /// FISHIE to additive, so flares always sit on top of the bodies.
            /// </summary>
            public void drawParticles()
            {
                PC.drawmodeAdd();
                foreach (Particle p in particles)
                {
                    p.draw();
                }
                PC.drawmodeAdd(FISHIE);
                foreach (Particle p in particles)
                {
                    p.drawFlare();
                }
                PC.drawmodeNormal();
            }

            /// <summary>
            /// Before alpha 1 the shrinking sated image is drawn under the particles. From alpha 1
            /// the order flips, so the winner image sits on top of the star burst.
            /// </summary>
            public override void draw()
            {
                PC.drawmodeAdd();
                if (alpha < 1)
                {
                    drawWinner();
                    drawParticles();
                }
                else
                {
                    drawParticles();
                    drawWinner();
                }
                
            }
        }

        /// <summary>
        /// Runs the same timeline as GameOverBoard, reusing its static images and sounds. Its
        /// winner image is drawn on the NORSAZA layer only, so GameOverBoard's statics must be
        /// loaded before this board is built.
        /// </summary>
        class GameLoseBoard : Board
        {
            float imageWidth;
            float imageHeight;

            float time;
            float alpha;

            bool awaitingStop;

            public List<Particle> particles;

            bool done;

            float backSplashCooldown;

            public GameLoseBoard()
            {
                awaitingStop = true;
                time = 0;
                alpha = 0;
                drawHeight = 0;
                menuHeight = 0;
                // The cached size comes from GameOverBoard.satedImage and is also used for the
                // winner image.
                imageWidth = PCR.imageWidth(GameOverBoard.satedImage);
                imageHeight = PCR.imageHeight(GameOverBoard.satedImage);
                particles = new List<Particle>();

                done = false;

                backSplashCooldown = 0;

                Game1.PC.stopTune();
            }

            public override void update(float delta)
            {
                // As in GameOverBoard, nothing advances until the tune stopped by the constructor
                // has finished.
                if (awaitingStop)
                {
                    if (Game1.PC.isTunePlaying())
                        return;
                    else
                    {
                        awaitingStop = false;
                        Game1.PC.playSound(GameOverBoard.burp, 1, 0, -1);
                        Game1.PC.rumble(850, 850);
                    }
                }

                time += delta;


                float prevAlpha = alpha;
                alpha = time / 1000;
                worldShake = max(worldShake, pow(max(1 - alpha, 0), 4) * 0.1f);

                // The reset path is identical to GameOverBoard's: newGame, clearing every player's
                // flags, then postGameBoard and the splash sound, done once.
                if (alpha >= 1.2f && !done)
                {
                    levels.newGame();

                    for (int i = 0; i < numPlayers; ++i)
                    {
                        playersActive[i] = false;
                        playersConfirmedActive[i] = false;
                    }

                    postGameBoard();

                    done = true;

                    PC.playSound(LevelIntroBoard.inSplashSound);
                }
                else
                {
                    float a = alphaSubset(0, 0.25f, alpha);

                    targetBoardColour[0] = 0 * a;
                    targetBoardColour[1] = 40.8f * a;
                    targetBoardColour[2] = 124.95f * a;
                    targetBoardColourize[0] = 255 * a;
                    targetBoardColourize[1] = 255 * a;
                    targetBoardColourize[2] = 255 * a;
                }

          
                if (alpha < 0.9)
                {
                    backSplashCooldown -= delta;

                    while (backSplashCooldown <= 0)
                    {

                        float rot = random.getFloat() * math.pi * 2;
                        float rad = pow(random.getFloat(), 0.5f) * pow(1 - alpha, 2.5f) * 300;

                        Vector3 rgb = levels.cl(getColourFromHue(random.getFloat()), new Vector3(255, 255, 255), 0.5f);

                        particles.Add(
                            new Vom(
                                random.getFloat() < 0.5f ? GameBoard.Fishie.smallLeftImage : GameBoard.Fishie.smallRightImage,
                                GameBoard.flareImage,
                                allNorsazaFoodFrames[(int)(allNorsazaFoodFrames.Count * random.getFloat()) % allNorsazaFoodFrames.Count],
                                math.sin(rot) * rad + 300, math.cos(rot) * rad + 300 + 20,
                                (-10 - random.getFloat() * 10) * (1 - pow(alphaSubset(0, 0.95f, alpha), 2)),
                                (random.getFloat() * 2 - 1) * 2, random.getFloat() * math.pi * 2, (random.getFloat() * 2 - 1) * 0.1f, 50, rgb,
                                1, 1, 1
                        ));

                        backSplashCooldown += 1 + alpha;
                    }
                }

               

                // The star burst fires once, on the frame alpha crosses 1, and uses
                // GameOverBoard's ding and starImage.
                if (prevAlpha < 1 && alpha >= 1)
                {
                    PC.playSound(GameOverBoard.ding);

                    for (int i = 0; i < 16; ++i)
                    {
                        float rot = (i + 0.5f) / 16 * math.pi * 2;

                        for (int j = 0; j < 4; ++j)
                        {
                            float rad = 0;
                            float x = math.sin(rot) * rad + 300;
                            float y = math.cos(rot) * rad + 300;
                            float mag = j / 3.0f * random.getFloat();
                            float magX = mag * 6 + 2;
                            float dirRot = random.getFloat() * math.pi * 2;
                            float oX = math.sin(dirRot) * magX;
                            float oY = math.cos(dirRot) * magX - 4;

                            Vector3 rgb2 = new Vector3(255, 128 + 127 * pow(mag, 0.5f), 255 * pow(mag, 1));

                            particles.Add(
                                new Vom(
                                    GameOverBoard.starImage,
                                    GameBoard.flareImage,
                                    GameOverBoard.starImage,
                                    x, y,
                                    oX, oY,
                                    random.getFloat() * math.pi * 2,( random.getFloat() * 2 - 1) * 0.2f,
                                    25 + random.getFloat() * 125,
                                    rgb2,
                                    0, 0, 1
                            ));
                        }
                    }

                    particles.Add(new Exploder(0, GameBoard.splashImage, null, 300, 300, 900, 900, 175, new Vector3(255, 255, 255), 1, 0, 0, 0));
                }

                List<Particle> dead = new List<Particle>();

                foreach (Particle p in particles)
                {
                    p.update(delta * alphaSubset(0, 1, alpha));
                    if (p.done())
                    {
                        dead.Add(p);
                    }
                }

                foreach (Particle p in dead)
                {
                    particles.Remove(p);
                }

                if (done && particles.Count == 0)
                {
                    boards.Remove(this);
                }
            }

            /// <summary>
            /// Uses the same scale, jitter and drop maths as GameOverBoard.drawWinner, but tints
            /// and draws only the NORSAZA layer.
            /// </summary>
            public void drawWinner()
            {
                PC.hueShift(NORSAZA, 1);
                PC.setColourize(NORSAZA, 1);
                PC.setColour(NORSAZA, (int)winColour.X, (int)winColour.Y, (int)winColour.Z, 127);

                float sc = 1 / (0.001f + pow(alphaSubset(0, 0.9f, alpha), 2) * 0.999f);

                Texture2D img = GameOverBoard.satedImage;

                if (alpha >= 1)
                {
                    img = GameOverBoard.winnerImage;
                }

                float offAmount = 1 - pow(alphaSubset(0, 0.9f, alpha), 2);

                float x = 300 + (random.getFloat() * 2 - 1) * 50 * offAmount;
                float y = 300 + (random.getFloat() * 2 - 1) * 50 * offAmount + pow(alphaSubset(1.17f, 1.2f, alpha) * 1.2f - 0.2f, 2) * 650;

                PC.drawImageScaled(NORSAZA, img, x - imageWidth * 0.5f * sc, y - imageHeight * 0.5f * sc,
                    imageWidth * sc, imageHeight * sc);

                PC.hueShift(NORSAZA, 0);
                PC.setColourize(NORSAZA, 0);
            }

            /// <summary>
            /// Unlike GameOverBoard.drawParticles, the body pass here does not set a draw mode
            /// first, so it uses whatever mode is already active.
            /// </summary>
            public void drawParticles()
            {
                foreach (Particle p in particles)
                {
                    p.draw();
                }
                PC.drawmodeAdd(FISHIE);
                foreach (Particle p in particles)
                {
                    p.drawFlare();
                }
                PC.drawmodeNormal();
            }

            public override void draw()
            {
                if (alpha < 1)
                {
                    drawWinner();
                    drawParticles();
                }
                else
                {
                    drawParticles();
                    drawWinner();
                }
                
            }
        }

        /// <summary>
        /// Shows the first splash screen for 250 time units and plays its sound on construction.
        /// Key presses cannot skip it. When done, it hands over to the MultiSplashBoard chain.
        /// </summary>
        class PriretraSplashBoard : Board
        {
            static public Texture2D background;
            static public Texture2D priretra;
            static public Texture2D wwworg;
            static public SoundEffect sound;

            public float time;

            public PriretraSplashBoard()
            {
                drawHeight = 20;
                menuHeight = 20;
                time = 0;
                escPauses = false;
                escString = "";
			 inGame = false;

			 PC.playSound(sound);
            }

            public override void update(float delta)
            {
                time += delta;

                // After 250 units doEnd adds the next board and removes this one.
                if (time > 250)
                {
                    doEnd();
                }
            }

            /// <summary>
            /// boardColour and targetBoardColourize are replaced with new black arrays rather than
            /// written in place, so anything still holding the old arrays will not see the change.
            /// </summary>
            public void doEnd()
            {
                boards.Add(new MultiSplashBoard(0));
                boards.Remove(this);
                boardColour = new float[] { 0, 0, 0 };
                targetBoardColourize = new float[] { 0, 0, 0 };
            }

            /// <summary>
            /// Left empty so that key presses cannot skip this splash.
            /// </summary>
            public override void keyDown(int key)
            {
            }

            public override void draw()
            {
                PC.drawmodeNormal();
                PC.setColourize(FISHIE);

                // The background brightness starts at 255, and 255 * alphaSubset(200, 250, time)
                // is subtracted from it over the last 50 units.
                int col = 255 - (int)(255 * alphaSubset(200, 250, time));

                PC.setColour(FISHIE, col, col, col, 255);

                PC.drawImage(FISHIE, background, 0, 0);

                int priretraHeight = PCR.imageHeight(priretra);
                int www_orgHeight = PCR.imageHeight(wwworg);

                PC.drawmodeNormal();

                // Runs in three phases. From 0 to 50 the images fade in with alpha a² * 255, so
                // time 25 gives 63. From 50 to 150 they bounce. From 150 to 200 they fade out with
                // 255 - a² * 255, so time 175 gives 191. After 200 they are not drawn. Both images
                // sit at x 50 with their bottoms at y 300.
                if (time < 50)
                {
                    float a = (time - 0) / 50;

                    int alpha = (int)(pow(a, 2) * 255);

                    PC.setColour(FISHIE, 255, 255, 255, alpha);
                    PC.drawImageF(FISHIE, priretra, 50, 300 - priretraHeight);
                    PC.drawImageF(FISHIE, wwworg, 50, 300 - www_orgHeight);
                    PC.setColour(FISHIE, 255, 255, 255, 255);
                }
                else if (time < 150)
                {
                    float a = (time - 50) / 100;

                    // The square root of sin(aπ) is an envelope that is 0 at both ends of the
                    // bounce phase, so the hops start and stop smoothly. Only the positive halves
                    // of each sine count: priretra makes 4 hops and wwworg 6, each up to 25
                    // pixels.
                    float dur = pow(math.sin(a * math.pi), 0.5f);

                    PC.setColour(FISHIE, 255, 255, 255, 255);
                    PC.drawImageF(FISHIE, priretra, 50, 300 - priretraHeight - max(math.sin(a * math.pi * 8), 0) * 25 * dur);
                    PC.drawImageF(FISHIE, wwworg, 50, 300 - www_orgHeight - max(math.sin(-a * math.pi * 12), 0) * 25 * dur);
                }
                else if (time < 200)
                {
                    float a = (time - 150) / 50;

                    int alpha = (int)(255 - pow(a, 2) * 255);

                    PC.setColour(FISHIE, 255, 255, 255, alpha);
                    PC.drawImageF(FISHIE, priretra, 50, 300 - priretraHeight);
                    PC.drawImageF(FISHIE, wwworg, 50, 300 - www_orgHeight);
                    PC.setColour(FISHIE, 255, 255, 255, 255);
                }



                PC.drawmodeNormal();
                PC.setColourize(FISHIE, 0);
            }
        }

        /// <summary>
        /// Shows images[index] centred on a filled playfield for 250 time units. It then chains to
        /// the next index, or to StorageSelectionBoard after the last image. Any key skips straight
        /// to the next step.
        /// </summary>
        class MultiSplashBoard : Board
        {
            static public List<Texture2D> images;

            public SoundEffectInstance soundInstance;

            public float time;

            public int index;

            public MultiSplashBoard(int indexIn)
            {
                index = indexIn;
                drawHeight = 20;
                menuHeight = 20;
                time = 0;
                escPauses = false;
                escString = "";
                inGame = false;

                float volume = 1.0f;

                // The first image in the chain plays its sound at 0.05 volume; every later one
                // plays at 1.
                if (index == 0)
                {
				  volume = 0.05f;
                }

			 soundInstance = PC.playSoundInstance(PriretraSplashBoard.sound, volume);
            }

            public override void update(float delta)
            {
                time += delta;

                if (time > 250)
                {
                    doEnd();
                }
            }

            public void doEnd()
            {
                // The last image is reached when index >= images.Count - 1, and that board hands
                // control to storage selection instead of another splash.
                if (index >= images.Count - 1)
                {
                    boards.Add(new StorageSelectionBoard());
                }
                else
                {
                    boards.Add(new MultiSplashBoard(index + 1));
                }

                boards.Remove(this);
                boardColour = new float[] { 0, 0, 0 };
            }

            /// <summary>
            /// Skipping calls doEnd first and only then stops this board's sound instance.
            /// </summary>
            public override void keyDown(int key)
            {
                doEnd();
			    soundInstance.Stop();
            }

            public override void draw()
            {
                PC.drawmodeNormal();
                PC.setColourize(FISHIE);

                // col rises as alphaSubset(0, 50, time) grows and falls as alphaSubset(200, 250,
                // time) grows, fading the whole screen in and out. The same col tints both the
                // fill and the image.
                int col = (int)(255 * alphaSubset(0, 50, time)) - (int)(255 * alphaSubset(200, 250, time));

                PC.setColour(FISHIE, col, col, col, 255);

                PC.fillRect(FISHIE, 0, 0, PLAYFIELD_SIZE_X, PLAYFIELD_SIZE_Y);

                // imageWidth and imageHeight return int, so /2 uses integer division, and odd
                // sizes are offset half a pixel toward the top left.
                PC.drawImage(FISHIE, images[index], 300 - PCR.imageWidth(images[index]) / 2, 300 - PCR.imageHeight(images[index]) / 2);

                PC.drawmodeNormal();
                PC.setColourize(FISHIE, 0);
            }
        }

        partial class SplashBoard : Board
        {
            /// <summary>
            /// stateTime and state work together with the STATE_ constants. The constructor sets
            /// STATE_STARTUP for the first run and STATE_RESTART otherwise, which is the path
            /// NewHighScoreBoard takes by passing false.
            /// </summary>
            public float stateTime;
            public float time;
            public float hideAlpha;

            public Board demoBoard;
            public Board instructionBoard;

            public float x, y;
            public float a;
            public int state;

            public float imageWidth;
            public float imageHeight;

            static public Texture2D image;
            static public Texture2D overlayImage;

            static public Texture2D imageNorsaza;
            static public Texture2D overlayImageNorsaza;

            public delegate void newBoardFunctionClass();
            /// <summary>
            /// Starts null in the constructor.
            /// </summary>
            public newBoardFunctionClass newBoard;

            public float scrollerOffset;
            public String scrollerText;
            public String remainingScrollerText;

            /// <summary>
            /// Starts the attract tune and builds an InstructionBoard with a single line. The
            /// InstructionBoard is added to boards as a separate board, and a reference is kept in
            /// instructionBoard. Disables esc pausing and marks the game as not in play, then
            /// starts the scroller.
            /// </summary>
            public SplashBoard(bool firstRun)
            {
                stateTime = 0;
                time = 0;
                drawHeight = 20;
                menuHeight = 20;
                hideAlpha = 0;
                demoBoard = null;
                newBoard = null;
                // x and y start at 1000 and a at 0.
                x = 1000;
                y = 1000;
                a = 0;
                if (firstRun)
                {
                    state = STATE_STARTUP;
                }
                else
                {
                    state = STATE_RESTART;
                }
                // The cached size is half the static image's natural size, so image must be loaded
                // before a SplashBoard is built.
                imageWidth = PCR.imageWidth(image) * 0.5f;
                imageHeight = PCR.imageHeight(image) * 0.5f;

			 PC.playTune(songs["attract"], 1);

                String[] text = { "Do anything to start!" };

                instructionBoard = new InstructionBoard(text, 450, 400f, 21);

                boards.Add(instructionBoard);

                escPauses = false;
                escString = "";
                inGame = false;

                startScroller();
            }

            /// <summary>
            /// Rebuilds the scroller from the current highScore, so calling this again picks up a
            /// new score. It also resets remainingScrollerText to the full text and scrollerOffset
            /// to PLAYFIELD_SIZE_X.
            /// </summary>
            public void startScroller()
            {
                scrollerText = "HIGHSCORE: "+getCommaScore(highScore) + "    STORY: One day, while gliding majestically through the ocean, Fishie Fishie accidentally caught her fins in an icky time slick. This nasty fluid floats atop the sea, creating a portal back in time to when videogames were blocky and uninteresting, and Fishie herself was a squid. Trailing this goop behind her, Fishie was now cursed to oscillate between Fish, Squid, and an awkward Fish/Squid amalgam. Determined to return to her chosen form, Fishie embarked on a mission to purge the time slick from her body and the ocean around her. She is the Fish Squid Time Machine.";
                remainingScrollerText = scrollerText;
                scrollerOffset = PLAYFIELD_SIZE_X;
            }
        }
    }
}
