/*
 * Runs the game's front-end screens as boards that each advance in update(delta) and render in
 * draw(): a title screen, a per-level intro with an optional how-to-play page, a delayed on-screen
 * prompt, and a score ranking that moves on to the next level. Each board keeps its own state
 * number and a stateTime that is reset on every transition. Positions and opacities come from the
 * fraction of a fixed duration that has passed. Boards create and remove each other through the
 * shared boards list. The title spawns demo GameBoards and, when its exit finishes, calls newBoard
 * (newPlay adds a LevelIntroBoard). The intro adds its own GameBoard and InstructionBoard. After
 * onGameEnd, ScoreBoard adds the next LevelIntroBoard or a GameOverBoard. The title and intro
 * boards act on key presses only in their idle states, so keys pressed during an animation are
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

namespace FishieVsNORSAZA
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        private partial class SplashBoard : Board
        {
            /// <summary>
            /// Values for state. STARTUP and RESTART both settle into IDLE in update. IDLE leaves
            /// only through startExit (to NEWBOARD) or doQuit (to SHUTDOWN).
            /// </summary>
            public static int STATE_STARTUP = 0;
            public static int STATE_RESTART = 1;
            public static int STATE_IDLE = 2;
            public static int STATE_NEWBOARD = 3;
            public static int STATE_SHUTDOWN = 4;

            public override void update(float delta)
            {
                // time keeps running across states and drives the bobbing in draw. stateTime is
                // zeroed at each transition, so every state measures progress from its own start.
                stateTime += delta;
                time += delta;
                float progress;
                float ease;

                if (state == STATE_STARTUP)
                {
                    // Startup lasts 100 time units. At progress 0.5 the ease is 0.25, so x = 75 -
                    // 0.75 * imageWidth, a = 1 and hideAlpha = 0.9375. The logo comes in from the
                    // left, slowly at first, while the black cover fades out.
                    progress = (stateTime / 100);
                    if (progress >= 1)
                    {
                        // Snaps to the exact resting values, so the idle pose does not depend on
                        // how far the last frame overshot.
                        x = 300f;
                        y = 300f;
                        a = 0f;
                        hideAlpha = 0f;
                        state = STATE_IDLE;
                        stateTime = 0;
                        escString = "*SNORE* ...or ESC to quit\"";

                        allowSpawn = true;
                        PC.playSound(titleSound, 0.75f);
                    }
                    else
                    {
                        ease = progress * progress;
                        x = ease * 300f + (1 - ease) * -imageWidth;
                        y = 300f;
                        // a starts at 2 and falls to 0. In draw it tilts the logo by a * 5 and
                        // lowers the scroller by a * 1.5 ascents.
                        a = Math.Max((1 - progress) * 2, 0);
                        hideAlpha = 1 - (progress * progress * progress * progress);
                    }
                }
                else if (state == STATE_RESTART)
                {
                    // Restart has the same 100-unit timing as startup but comes in from the right
                    // edge (PLAYFIELD_SIZE_X + imageWidth). It leaves hideAlpha as it is.
                    progress = (stateTime / 100);
                    if (progress >= 1)
                    {
                        x = 300f;
                        y = 300f;
                        a = 0f;
                        hideAlpha = 0f;
                        state = STATE_IDLE;
                        stateTime = 0;
                        escString = "*SNORE* ...or ESC to quit\"";

                        allowSpawn = true;
                        PC.playSound(titleSound, 0.75f);
                    }
                    else
                    {
                        ease = progress * progress;
                        x = ease * 300f + (1 - ease) * (PLAYFIELD_SIZE_X + imageWidth);
                        y = 300f;
                        a = (1 - progress) * 2;
                    }
                }
                else if (state == STATE_IDLE)
                {
                    // Moves the scroller left by 2 pixels per time unit.
                    scrollerOffset -= delta * 2;
                    // Once the first character has fully left the screen, it is dropped and its
                    // width is added back to the offset. The remaining text then stays exactly
                    // where it was drawn, and draw only ever needs the first 40 characters.
                    while (remainingScrollerText.Length > 0 && scrollerOffset < -PCR.stringWidth(remainingScrollerText.Substring(0, 1), baseFont))
                    {
                        scrollerOffset += PCR.stringWidth(remainingScrollerText.Substring(0, 1), baseFont);
                        remainingScrollerText = remainingScrollerText.Remove(0, 1);
                    }
                    // Refills the scroller after the last character has scrolled away.
                    if (remainingScrollerText.Length == 0)
                    {
                        startScroller();
                    }

                    // The demo cycle is 128 time units long. stateTime is reset only when a new
                    // demo starts.
                    progress = stateTime / 128;


                    // Creates the first demo as soon as the title becomes idle, without waiting
                    // for the first cycle to end.
                    if (demoBoard == null)
                    {
                        levels.demoGame();
                        demoBoard = new GameBoard(true); 
                        boards.Add(demoBoard);
                    }
                    // Every 128 units the running demo is told to exit and a fresh demo game and
                    // GameBoard replace it.
                    if (progress >= 1)
                    {
                        if (demoBoard != null)
                        {
                            demoBoard.doExit();
                        }
                        levels.demoGame();
                        demoBoard = new GameBoard(true);
                        boards.Add(demoBoard);
                        stateTime = 0;
                    }
                }
                else if (state == STATE_NEWBOARD)
                {
                    // The exit takes 50 units. The logo slides from x = 300 to off the right edge
                    // while a rises from 0 to 1.
                    progress = (stateTime / 50);
                    if (progress >= 1)
                    {
                        // newBoard runs before this board removes itself, so the next screen is
                        // already in the list when the title is removed.
                        newBoard();
                        boards.Remove(this);
                        highScoreHighlight = -1;
                    }
                    else
                    {
                        // ease = 0.5p + 0.5p² goes from 0 to 1 and speeds up along the way. At p =
                        // 0.5 it is 0.375.
                        ease = progress * 0.5f + (progress * progress * 0.5f);
                        x = ease * (PLAYFIELD_SIZE_X + imageWidth) + (1 - ease) * 300;
                        y = 300f;
                        a = progress;
                    }
                }
                else if (state == STATE_SHUTDOWN)
                {
                    // Shutdown uses the same 50-unit curve but slides left. doAppExit is set only
                    // when it finishes.
                    progress = (stateTime / 50);
                    if (progress >= 1)
                    {
                        doAppExit = true;
                    }
                    else
                    {
                        ease = progress * 0.5f + (progress * progress * 0.5f);
                        x = ease * -imageWidth + (1 - ease) * 300;
                        y = 300f;
                        a = progress;
                        // The black cover rises quickly at first. At p = 0.5, hideAlpha = 1 -
                        // 0.0625 = 0.9375.
                        hideAlpha = 1 - pow(1 - progress, 4);

                    }
                }
                
            }

            /// <summary>
            /// Starts the exit animation and sets newBoard to newPlay, so a new game begins when
            /// the NEWBOARD state ends.
            /// </summary>
            public void doPlay()
            {
                startExit();
                escPauses = true;
                inGame = true;

                newBoard = newPlay;
                escString = "*SNORE* ...or ESC to end the game\"";
            }
            /// <summary>
            /// Sends the demo and the instruction prompt to their exits and disables pausing before
            /// the shutdown animation runs.
            /// </summary>
            public void doQuit()
            {
                state = STATE_SHUTDOWN;
                stateTime = 0;
                if (demoBoard != null)
                {
                    demoBoard.doExit();
                }
                instructionBoard.doExit();
                canPause = false;
            }

            /// <summary>
            /// Restarts stateTime so the NEWBOARD animation begins at progress 0. The demo check
            /// covers a key pressed before any demo exists.
            /// </summary>
            public void startExit()
            {
                state = STATE_NEWBOARD;
                stateTime = 0;
                if (demoBoard != null)
                {
                    demoBoard.doExit();
                }
                instructionBoard.doExit();
            }

            /// <summary>
            /// Resets the level sequence and clears each player's score and confirmation before the
            /// first level intro is added.
            /// </summary>
            public void newPlay()
            {
                levels.newGame();
                for (int i = 0; i < numPlayers; i++)
                {
                    scores[i] = 0;
                    playersConfirmedActive[i] = false;
                }
                boards.Add(new LevelIntroBoard());
            }

            /// <summary>
            /// Any key starts a game, but only while idle, so keys pressed during the slide-in or
            /// the exit are ignored.
            /// </summary>
            public override void keyDown(int key)
            {
                if (state == STATE_IDLE)
                {
                    doPlay();  
                }
            }
            
            public override void draw()
            {
                PC.drawmodeNormal(FISHIE);
                // Covers the 800 x 600 area in black. The cover's alpha is hideAlpha clamped to
                // [0, 1] and scaled to 0–255.
                if (hideAlpha != 0)
                {
                    PC.setColourize(FISHIE, 1);                    
                    PC.setColour(FISHIE, 0, 0, 0, (int) (Math.Max(Math.Min(hideAlpha, 1), 0) * 0xFF));
                    PC.fillRect(FISHIE, 0, 0, 800, 600);
                }
                PC.setColourize(FISHIE, 0);
                PC.setColourize(NORSAZA, 0);

                PC.drawmodeNormal(NORSAZA);
                float phase;
                // Draws three copies, each lagging the next by 0.5 time units, so the bouncing
                // logo leaves a short trail. The last copy, i = 0, is the current pose.
                for (int i = -2; i <= 0; i++)
                {
                    // One full sine period every 60 time units. abs() turns the sine into a bounce
                    // of up to 100 pixels.
                    phase = (time + i * 0.5f) / 60 * math.pi * 2;
                    // The tilt is a * 5 from the slide animation, plus a wobble of up to ±0.25
                    // that follows the bounce.
                    PC.drawImageRotF(FISHIE, image, x - imageWidth, y - imageHeight - abs(math.sin(phase) * 100.0f), a * 5 + math.sin(phase) * 0.25f);
                    PC.drawImageRotF(NORSAZA, imageNorsaza, x - imageWidth, y - imageHeight - abs(math.sin(phase) * 100.0f), a * 5 + math.sin(phase) * 0.25f);
                    // The overlay bounces and wobbles at 75% of the base image's amount, so the
                    // two layers shift against each other.
                    PC.drawImageRotF(FISHIE, overlayImage, x - imageWidth, y - imageHeight - abs(math.sin(phase) * 100.0f) * 0.75f, a * 5 + math.sin(phase) * 0.25f * 0.75f);
                    PC.drawImageRotF(NORSAZA, overlayImageNorsaza, x - imageWidth, y - imageHeight - abs(math.sin(phase) * 100.0f) * 0.75f, a * 5 + math.sin(phase) * 0.25f * 0.75f);
                }

                PC.setFont(FISHIE, baseFont);
                PC.setFont(NORSAZA, baseFontNorsaza);
                PC.setColour(FISHIE, 0xFF, 0xFF, 0xFF, 0xFF);
                PC.setColour(NORSAZA, 0xFF, 0xFF, 0xFF, 0xFF);
                PC.drawmodeAdd(NORSAZA);
                // Draws at most the first 40 characters. The scroll loop in update has already
                // trimmed the characters that have left the screen.
                string drawnScrollerText = remainingScrollerText.Substring(0, min(40, remainingScrollerText.Length));
                // Sits at y = 580 once a reaches 0. During the slide animations it drops further
                // by 1.5 font ascents for each unit of a.
                PC.drawString(FISHIE, drawnScrollerText, scrollerOffset, 580 + PCR.fontAscent(baseFont) * 1.5f * a);
                PC.drawString(NORSAZA, drawnScrollerText, scrollerOffset, 580 + PCR.fontAscent(baseFont) * 1.5f * a);

                for (int i = 0; i < 1; i++)
                {
                    int wide = PC.graphics.PreferredBackBufferWidth;
                    int high = PC.graphics.PreferredBackBufferHeight;

                    // Two rectangles move with time for STENCIL: a full-width band a third of the
                    // screen tall that sweeps vertically, and a quarter-width, full-height band
                    // whose x follows two mixed sine waves.
                    PC.fillRect(STENCIL, 400 - wide / 2, (int)( abs(math.sin(time * 0.01f)) * high - high / 6), wide, high / 3);
                    PC.fillRect(STENCIL, (int)( (math.sin(time * 0.0127f) * 0.7f + math.sin(time * 0.0227f) * 0.3f) * wide * 0.75f + 300 - wide / 8), 300 - high / 2 + (int)((math.sin(time * 0.0153f) + 1) * high / 2), wide / 4, high);
                }
                PC.drawmodeAdd(NORSAZA);
            }
        }
        
        /// <summary>
        /// Shows one level's intro over a GameBoard it creates itself. The intro first shows a
        /// title or zone page and, if the level has instructions, then a how-to-play page. A key
        /// press then activates the game and the intro fades out.
        /// </summary>
        private class LevelIntroBoard : Board
        {
            public static int STATE_ENTERING = 0;
            public static int STATE_IDLE = 1;
            public static int STATE_EXITING = 2;
            public static int STATE_INSTENTERING = 3;
            public static int STATE_INSTIDLE = 4;
            public static int STATE_INSTEXITING = 5;
            public static PCFont font;
            public static PCFont fontNorsaza;
            public static PCFont scruffyFont;
            public static Texture2D titleImage;
            public static Texture2D titleImageNorsaza;
            public static Texture2D illusImage;
            public static Texture2D howToPlay;
            public static Texture2D teacher;
            public static Texture2D post;
            public static Texture2D welcomeBottom;
            public static Texture2D welcomeTop;
            public static SoundEffect inSplashSound;
            public static SoundEffect outSplashSound;
            public static Texture2D droplet;
            public static SoundEffect startSound;
            public int state;
            public float time;
            public float stateTime;
            public float stateAlpha;
            public GameBoard gameBoard;
            public bool showZone;
            public List<string> instructions;
            public List<float> instructionWidths;
            public InstructionBoard instructionBoard;
            public string[] strings;
            public List<float> stringWidths;
            public List<float> scruffyWidths;
            public float titleImageWidth;
            public float titleImageHeight;
            public float titleImageWidthNorsaza;
            public float titleImageHeightNorsaza;
            public float illusImageWidth;
            public float illusImageHeight;
            public float howToPlayWidth;
            public float howToPlayHeight;
            public float teacherWidth;
            public float teacherHeight;
            public float stringAscent;

            /// <summary>
            /// Adds a new inactive GameBoard and a delayed prompt. It also measures all text and
            /// images up front, so draw can centre items with stored half-sizes.
            /// </summary>
            public LevelIntroBoard()
            {
                drawHeight = 30;
                menuHeight = 20;
                time = 0;
                stateTime = 0;
                stateAlpha = 0;
                state = STATE_ENTERING;
                gameBoard = new GameBoard(false);
                showZone = gameBoard.showZone;
                boards.Add(gameBoard);

                instructions = new List<string>();

                // Level 0 puts the prompt lower, at 500 instead of 400.
                int instructionHeight = (levels.currentLevel == 0) ? 500 : 400;

                // With no instructions, the prompt already says "start", because one key press
                // goes straight into the game.
                if (System.Linq.Enumerable.Count(gameBoard.instructions) == 0)
                {
                    string[] newInstruction = { "Do anything to start" };
                    instructionBoard = new InstructionBoard(newInstruction, instructionHeight, 125, 31);
                    boards.Add(instructionBoard);
                }
                else
                {
                    instructionWidths = new List<float>();
                    foreach (string instruction in gameBoard.instructions)
                    {
                        instructions.Add(instruction);
                    }
                    // Wraps the whole block in quotes by changing only the first and last lines.
                    // With a single line, both quotes land on that line.
                    instructions[0] = "\"" + instructions[0];
                    instructions[System.Linq.Enumerable.Count(instructions) - 1] = instructions[System.Linq.Enumerable.Count(instructions) - 1] + "\"";
                    foreach (string instruction in instructions)
                    {
                        // Half-widths: a line is centred at x = 300 by drawing it at 300 minus its
                        // stored value.
                        instructionWidths.Add(PCR.stringWidth(instruction, font) * 0.5f);
                    }

                    float instructionWaitTime;
                    // The continue prompt appears after 50 units on zone pages and after 125 on
                    // title pages.
                    if (showZone)
                    {
                        instructionWaitTime = 50;
                    }
                    else
                    {
                        instructionWaitTime = 125;
                    }

                    string[] newInstruction = { "Do anything to continue" };
                    instructionBoard = new InstructionBoard(newInstruction, instructionHeight, instructionWaitTime, 31);
                    boards.Add(instructionBoard);
                }
                // Zone pages use the zone lines as they are. Title pages wrap the title lines in
                // quotes in the same way as the instructions.
                if (showZone)
                {
                    strings = gameBoard.zone;
                }
                else
                {
                    strings = gameBoard.title;
                    strings[0] = "\"" + strings[0];
                    strings[System.Linq.Enumerable.Count(strings) - 1] = strings[System.Linq.Enumerable.Count(strings) - 1] + "\"";
                }

                stringWidths = new List<float>();
                scruffyWidths = new List<float>();
                foreach (string s in strings)
                {
                    // Each line is measured in both fonts. Zone text is drawn with scruffyFont, so
                    // draw uses scruffyWidths for it.
                    stringWidths.Add(PCR.stringWidth(s, font) * 0.5f);
                    scruffyWidths.Add(PCR.stringWidth(s, scruffyFont) * 0.5f);
                }


                // All image sizes are stored halved. draw uses them to centre images and to push
                // them fully off screen.
                titleImageWidth = PCR.imageWidth(titleImage) * 0.5f;
                titleImageHeight = PCR.imageHeight(titleImage) * 0.5f;
                titleImageWidthNorsaza = PCR.imageWidth(titleImageNorsaza) * 0.5f;
                titleImageHeightNorsaza = PCR.imageHeight(titleImageNorsaza) * 0.5f;

                illusImageWidth = PCR.imageWidth(illusImage) * 0.5f;
                illusImageHeight= PCR.imageHeight(illusImage)* 0.5f;

                howToPlayWidth = PCR.imageWidth(howToPlay)* 0.5f;
                howToPlayHeight= PCR.imageHeight(howToPlay)* 0.5f;

                teacherWidth = PCR.imageWidth(teacher) * 0.5f;
                teacherHeight = PCR.imageHeight(teacher) * 0.5f;

                stringAscent = PCR.fontAscent(font) * 0.5f;

                if (showZone)
                {
                    PC.playSound(outSplashSound);
                }
                else
                {
                    PC.playSound(outSplashSound, 1, -1);
                }
            }
            /// <summary>
            /// Runs its clock 1.5 times as fast as delta, so the 75-unit entry takes 50 real units
            /// and each 50-unit exit takes about 33.
            /// </summary>
            public override void update(float delta)
            {
                delta *= 1.5f;
                time += delta;
                stateTime += delta;
                if (state == STATE_ENTERING)
                {
                    float enterTime;
                    if (showZone)
                    {
                        enterTime = 75;
                    }
                    else
                    {
                        enterTime = 75;
                    }
                    // stateAlpha runs from 0 to 1 during each timed state and is reset to 0 on
                    // entering the next state.
                    stateAlpha = stateTime / enterTime;
                    if (stateAlpha >= 1)
                    {
                        state = STATE_IDLE;
                        stateTime = 0;
                        stateAlpha = 0;                        
                    }
                }
                else if (state == STATE_IDLE)
                {
                }
                else if (state == STATE_EXITING)
                {
                    // Exiting states remove the board once their animation finishes. The GameBoard
                    // stays, because it was activated when the exit started.
                    stateAlpha = stateTime / 50;
                    if (stateAlpha >= 1)
                    {
                        boards.Remove(this);
                    }
                }
                else if (state == STATE_INSTENTERING)
                {
                    stateAlpha = stateTime / 100;
                    if (stateAlpha >= 1)
                    {
                        state = STATE_INSTIDLE;
                        stateTime = 0;
                        stateAlpha = 0;
                    }
                }
                else if (state == STATE_INSTIDLE)
                {
                    
                }
                else if (state == STATE_INSTEXITING)
                {
                    stateAlpha = stateTime / 50;
                    if (stateAlpha >= 1)
                    {
                        boards.Remove(this);
                    }
                }
                PC.markDirty();
            }

            /// <summary>
            /// In IDLE, a key either moves on to the how-to-play page or starts the game directly.
            /// In INSTIDLE it starts the game. Other states ignore keys.
            /// </summary>
            public override void keyDown(int key)
            {
                if (state == STATE_IDLE)
                {
                    // When there are instructions, the old prompt is replaced with a "start"
                    // prompt at height 500 that appears after 125 units.
                    if (System.Linq.Enumerable.Count(instructions) > 0)
                    {
                        state = STATE_INSTENTERING;
                        instructionBoard.doExit();
                        string[] newInstruction = { "Do anything to start" };
                        instructionBoard = new InstructionBoard(newInstruction, 500, 125, 31);
                        boards.Add(instructionBoard);
                    }
                    else
                    {
                        gameBoard.activate();
                        state = STATE_EXITING;
                        instructionBoard.doExit();
                        // The last argument grows with the level as -1 + level / 2: -1 at level 0,
                        // 0 at level 2 and 1 at level 4.
                        PC.playSound(LevelIntroBoard.startSound, 0.25f, 0, -1 + (levels.currentLevel / 4.0f) * 2);
                    }
                    stateTime = 0;
                    stateAlpha = 0;
                    if (showZone)
                    {
                        PC.playSound(inSplashSound);
                    }
                    else
                    {
                        PC.playSound(inSplashSound, 1, 1);
                    }
                }
                else if (state == STATE_INSTIDLE)
                {
                    gameBoard.activate();
                    state = STATE_INSTEXITING;
                    stateTime = 0;
                    stateAlpha = 0;
                    instructionBoard.doExit();

                    PC.playSound(LevelIntroBoard.startSound, 0.35f, 0, -1 + (levels.currentLevel / 4.0f) * 2);

                }
            }

            /// <summary>
            /// Computes an opacity or position factor for each element from state and stateAlpha,
            /// then draws the how-to-play layer and the title or zone layer. The title or zone
            /// layer is also drawn during INSTENTERING, so it can fly out while the instructions
            /// fly in.
            /// </summary>
            public override void draw()
            {
                float overlayAlpha = 0;
                float titleImageAlpha = 0;
                float illusImageAlpha = 0;
                float hallwayaAlpha = 0;
                float hallwaybAlpha = 0;
                float instructionAlpha = 0;

                if (state == STATE_ENTERING)
                {
                    // Entering: the overlay and title follow squared curves. The illustration
                    // eases out to 0.9 and a linear term adds the last 0.1, so it reaches exactly
                    // 1.
                    overlayAlpha = pow(alphaSubset(0, 0.25f, stateAlpha), 2);
                    titleImageAlpha = pow(alphaSubset(0, 0.4f, stateAlpha), 2);
                    illusImageAlpha = (1 - pow(1 - alphaSubset(0.4f, 1f, stateAlpha), 2)) * 0.9f + stateAlpha * 0.1f;
                    float subset = alphaSubset(0f, 0.8f, stateAlpha);
                    // s + 3s(1 - s) overshoots before settling. With s = 2/3 it gives 1.33 and
                    // with s = 1 it gives 1. The hallway pieces rise past their rest position and
                    // drop back into it.
                    hallwayaAlpha = subset + 3 * (subset - subset * subset);
                    subset = alphaSubset(0.1f, 0.9f, stateAlpha);
                    hallwaybAlpha = subset + 3 * (subset - subset * subset);
                    subset = alphaSubset(0.2f, 1f, stateAlpha);
                    instructionAlpha = subset + 3 * (subset - subset * subset);
                }
                else if (state == STATE_IDLE)
                {
                    overlayAlpha = 1;
                    titleImageAlpha = 1;
                    illusImageAlpha = 1;
                    hallwayaAlpha = 1;
                    hallwaybAlpha = 1;
                    instructionAlpha = 1;
                }
                else if (state == STATE_EXITING)
                {
                    overlayAlpha = pow(1 - alphaSubset(0, 0.25f, stateAlpha), 2);
                    // On exit, the factors grow from 1 to 3. In the position formula below, 3
                    // moves an image far off the right side.
                    titleImageAlpha = 1 + 2 * pow(stateAlpha, 2);
                    illusImageAlpha = 1 + 2 * pow((alphaSubset(0.4f, 1f, stateAlpha)), 2);
                    float subset = alphaSubset(0f, 0.8f, stateAlpha);
                    // 1 - s + 3s(1 - s) starts at 1, peaks at 1.25 when s = 0.5 and ends at 0.
                    // Each piece lifts a little before dropping off the bottom.
                    hallwayaAlpha = 1 - subset + 3 * (subset - subset * subset);
                    subset = alphaSubset(0.1f, 0.9f, stateAlpha);
                    hallwaybAlpha = 1 - subset + 3 * (subset - subset * subset);
                    subset = alphaSubset(0.2f, 1f, stateAlpha);
                    instructionAlpha = 1 - subset + 3 * (subset - subset * subset);
                }

                // Factors for the how-to-play layer. They stay 0 outside the three instruction
                // states.
                float overlayAlpha0 = 0;
                float titleImageAlpha0 = 0;
                float illusImageAlpha0 = 0;
                if (state == STATE_INSTENTERING)
                {
                    // The title layer leaves in the first half of this state, using the same
                    // 1-to-3 and overshoot curves as the exit. The how-to-play layer comes in from
                    // about the middle onwards.
                    overlayAlpha = pow(alphaSubset(0, 0.25f, stateAlpha), 2);
                    overlayAlpha0 = pow(alphaSubset(0.35f, 0.9f, stateAlpha), 2);
                    titleImageAlpha0 = (1 - pow(1 - alphaSubset(0.4f, 0.95f, stateAlpha), 2)) * 0.9f + stateAlpha * 0.1f;
                    illusImageAlpha0 = pow(alphaSubset(0.45f, 1f, stateAlpha), 2);
                    
                    titleImageAlpha = 1 + 2 * pow(alphaSubset(0f, 0.5f, stateAlpha), 2);
                    illusImageAlpha = 1 + 2 * pow(alphaSubset(0.2f, 0.5f, stateAlpha), 2);

                    float subset = alphaSubset(0f, 0.4f, stateAlpha);
                    hallwayaAlpha = 1 - subset + 3 * (subset - subset * subset);
                    subset = alphaSubset(0.05f, 0.45f, stateAlpha);
                    hallwaybAlpha = 1 - subset + 3 * (subset - subset * subset);
                    subset = alphaSubset(0.1f, 0.5f, stateAlpha);
                    instructionAlpha = 1 - subset + 3 * (subset - subset * subset);
                }
                else if (state == STATE_INSTIDLE)
                {
                    overlayAlpha = 1;
                    overlayAlpha0 = 1;
                    titleImageAlpha0 = 1;
                    illusImageAlpha0 = 1;
                }
                else if (state == STATE_INSTEXITING)
                {
                    overlayAlpha = pow(1 - alphaSubset(0, 0.25f, stateAlpha), 2);
                    overlayAlpha0 = 1 + 2 * pow(alphaSubset(0.2f, 1f, stateAlpha), 2);
                    illusImageAlpha0 = 1 + 2 * pow(alphaSubset(0.1f, 0.9f, stateAlpha), 2);
                    titleImageAlpha0 = 1 + 2 * pow(alphaSubset(0f, 0.8f, stateAlpha), 2);
                }

                PC.setColourize(FISHIE, 0);
                PC.drawmodeAdd(NORSAZA);
                PC.setColour(NORSAZA, 255, 255, 255, 255);
                if (state == STATE_INSTENTERING || state == STATE_INSTIDLE || state == STATE_INSTEXITING)
                {
                    PC.drawmodeNormal(FISHIE);
                    PC.setColourize(FISHIE, 1);
                    // A black veil at up to half opacity (alpha 127) darkens the game behind the
                    // instructions.
                    PC.setColour(FISHIE, 0, 0, 0, (int)(overlayAlpha * 255 * 0.5f));
                    PC.fillRect(FISHIE, 0, 0, PLAYFIELD_SIZE_X, PLAYFIELD_SIZE_Y);
                    PC.setColourize(FISHIE, 0);
                    PC.setColour(FISHIE, 255, 255, 255, 255);
                    PC.setColour(NORSAZA, 255, 255, 255, 255);
                    PC.setFont(FISHIE, font);
                    PC.setFont(NORSAZA, fontNorsaza);
                    for (int i = 0; i < System.Linq.Enumerable.Count(instructions); i++)
                    {
                        // With half-width w, the x position is (350 + w) * f - 2w - 50. At f = 0
                        // the text is fully off the left edge. At f = 1 it is centred at 300. At f
                        // = 3 it is at 1000 + w. Each line is 1.5 full ascents below the one
                        // before.
                        PC.drawString(FISHIE, instructions[i], (300 + instructionWidths[i] + 50) * illusImageAlpha0 - instructionWidths[i] * 2 - 50, 300 + stringAscent * (1 + 3 * i));
                        PC.drawString(NORSAZA, instructions[i], (300 + instructionWidths[i] + 50) * illusImageAlpha0 - instructionWidths[i] * 2 - 50, 300 + stringAscent * (1 + 3 * i));
                    }
                    // The how-to-play image uses the same slide formula, driven by overlayAlpha0,
                    // and is centred at y = 150.
                    PC.drawImageF(FISHIE, howToPlay, (300 + howToPlayWidth + 50) * overlayAlpha0 - howToPlayWidth * 2 - 50, 150 - howToPlayHeight);


                    // 75-unit cycle. sway is a triangle wave from -10 to +10, and hop is a
                    // parabola that reaches -25 at the quarter points, twice per cycle.
                    float cycle = (time % 75.0f) / 75.0f;
                    float sway;
                    if (cycle < 0.50f)
                    {
                        sway = (cycle * (40)) - 10;
                    }
                    else
                    {
                        sway = ((1 - cycle) * (40)) - 10; ;
                    }
                    float hop = (1 - pow((cycle % 0.5f) * 2 * 2 - 1, 2)) * (-25.0f);
                    // The sliding figure is centred at x = 550 plus the sway. It tilts by sway *
                    // -0.02, up to about ±0.2.
                    PC.drawImageRotF(FISHIE, teacher, (550 + teacherWidth + 50) * titleImageAlpha0 - teacherWidth * 2 + sway - 50, 125 - teacherHeight + hop, sway * -0.02f);
                    
                }

                // In INSTIDLE and INSTEXITING the title and zone layer has already left and is not
                // drawn.
                if (state == STATE_ENTERING || state == STATE_IDLE || state == STATE_EXITING || state == STATE_INSTENTERING)
                {
                    if (showZone)
                    {
                        PC.setColourize(FISHIE, 0);

                        // y = 600 - 500 * factor puts a piece at the bottom edge when the factor
                        // is 0 and at y = 100 when it is 1. Overshoot values lift it higher for a
                        // moment.
                        PC.drawImageF(FISHIE, post, 0, 600 - 500f * hallwayaAlpha);

                        // The lower sign and the second zone line appear only when the zone has
                        // more than one line.
                        if (System.Linq.Enumerable.Count(strings) > 1)
                        {
                            PC.drawImageF(FISHIE, welcomeBottom, 0, 600 - 500f * hallwaybAlpha);
                            PC.setFont(FISHIE, scruffyFont);
                            PC.setColour(FISHIE, 255, 255, 255, 255);
                            // The text moves with its image, 280 pixels below the image's top, so
                            // it lands at y = 380.
                            PC.drawString(FISHIE, strings[1], 300 - scruffyWidths[1], 880 - 500f * hallwaybAlpha);
                        }
                        

                        PC.drawImageF(FISHIE, welcomeTop, 0, 600 - 500f * instructionAlpha);
                        PC.setFont(FISHIE, scruffyFont);
                        PC.setColour(FISHIE, 255, 255, 255, 255);
                        // Centred on 300, but never left of x = 150. This keeps wide first lines
                        // on the sign.
                        PC.drawString(FISHIE, strings[0], max(300 - scruffyWidths[0], 150), 760 - 500f * instructionAlpha);
                    }
                    else
                    {
                        float cycle = (time % 75.0f) / 75.0f;
                        float sway;
                        if (cycle < 0.50f)
                        {
                            // The same sway as on the how-to-play page, but wider: sway runs from
                            // -50 to +50 and the hop reaches -100.
                            sway = (cycle * 200) - 50;
                        }
                        else
                        {
                            sway = ((1 - cycle) * 200) - 50;
                        }
                        float hop = (1 - pow((cycle % 0.5f) * 2 * 2 - 1, 2)) * (-25.0f * 4);
                        // The illustration hops up to 100 pixels and tilts only by sway * -0.005,
                        // which is less than the figure on the how-to-play page.
                        PC.drawImageRotF(FISHIE, illusImage, (300 + illusImageWidth + 50) * illusImageAlpha - illusImageWidth * 2 + sway - 50, 250 - illusImageHeight + hop, sway * -0.005f);
                        // Rebuilds cycle from a doubled copy of the same clock, so the title's
                        // smaller hop, up to -12.5, repeats twice per sway cycle.
                        cycle = alphaSubset(0f, 0.25f, cycle * 2 % 1);
                        hop = (1 - pow(cycle * 2 - 1, 2)) * (-12.5f);
                        // Both title images use the slide formula with their own half-sizes, so
                        // each stays centred on 300 whatever its size.
                        PC.drawImageF(FISHIE, titleImage, (300 + titleImageWidth + 50) * titleImageAlpha - titleImageWidth * 2 - 50, 300 - titleImageHeight + hop);
                        PC.drawImageF(NORSAZA, titleImageNorsaza, (300 + titleImageWidthNorsaza + 50) * titleImageAlpha - titleImageWidthNorsaza * 2 - 50, 300 - titleImageHeightNorsaza + hop);
                    }

                }
            }
        }
        /// <summary>
        /// Shows a short prompt that waits, slides up from the bottom while fading in, blinks while
        /// idle, and fades out and removes itself after doExit.
        /// </summary>
        private class InstructionBoard : Board
        {
            public static int STATE_WAITING = 0;
            public static int STATE_ENTERING = 1;
            public static int STATE_IDLE = 2;
            public static int STATE_EXITING = 3;
            public float time;
            public float minHeight;
            public float alpha;
            public int state;
            public float waitTime;
            public string[] instructions;
            public float stringAscent;
            public float maxWidth;
            public static PCFont font;
            public static PCFont fontNorsaza;
            public float x;

            /// <summary>
            /// minHeightIn is the resting y, waitTimeIn the delay before the prompt appears, and
            /// drawHeightIn is stored as drawHeight.
            /// </summary>
            public InstructionBoard(string[] instructionsIn, int minHeightIn, float waitTimeIn, int drawHeightIn)
            {
                time = 0;
                minHeight = minHeightIn;
                alpha = 0;
                state = STATE_WAITING;
                waitTime = waitTimeIn;
                // Copies the caller's array, so later changes to it do not reach this board.
                instructions = (string[]) instructionsIn.Clone();
                drawHeight = drawHeightIn;
                menuHeight = 20;

                maxWidth = 0;
                foreach (string s in instructions)
                {
                    maxWidth = max(maxWidth, PCR.stringWidth(s, font));
                    // x places the widest line centred on 300. Narrower lines share the same left
                    // edge.
                    x = 300 - maxWidth * 0.5f;
                    stringAscent = PCR.fontAscent(font);
                }
            }
            public override void update(float delta)
            {
                time += delta;
                if (state == STATE_WAITING)
                {
                    // Any leftover time below zero is not carried into the fade-in.
                    waitTime -= delta;
                    if (waitTime <= 0)
                    {
                        state = STATE_ENTERING;
                    }
                }
                else if (state == STATE_ENTERING)
                {
                    // Fading in at 0.04 per unit takes 25 units. alpha is clamped to 1 so the
                    // easing in draw stays in range.
                    alpha += delta * 0.04f;
                    if (alpha >= 1)
                    {
                        alpha = 1;
                        state = STATE_IDLE;
                    }
                }
                else if (state == STATE_IDLE)
                {

                }
                else if (state == STATE_EXITING)
                {
                    // Fading out also takes 25 units. The board removes itself as soon as alpha
                    // reaches 0.
                    alpha -= delta * 0.04f;
                    if (alpha <= 0)
                    {
                        boards.Remove(this);
                    }
                }
            }

            /// <summary>
            /// Can be called in any state. From WAITING the fade-out starts at alpha 0, so the
            /// board is removed on the next update.
            /// </summary>
            public override void doExit()
            {
                state = STATE_EXITING;
            }

            public override void draw()
            {
                // Nothing is drawn until the wait ends.
                if (state == STATE_WAITING)
                {
                    return;
                }
                // Ease-out: alpha 0.5 gives 0.75, so the prompt moves fast at first and then slows
                // down.
                float easedAlpha = 1 - (1 - alpha) * (1 - alpha);
                PC.setFont(FISHIE, font);
                PC.setFont(NORSAZA, fontNorsaza);
                PC.drawmodeNormal(FISHIE);
                // Alternates between white and light grey every 25 time units.
                if (time % 50 < 25)
                {
                    PC.setColour(FISHIE, 255, 255, 255, 255);
                    PC.setColour(NORSAZA, 255, 255, 255, 255);
                }
                else
                {
                    PC.setColour(FISHIE, 200, 200, 200, 255);
                    PC.setColour(NORSAZA, 200, 200, 200, 255);
                }
                // Moves from y = 600 up to minHeight as the eased alpha goes from 0 to 1.
                float y = minHeight * easedAlpha + 600 * (1 - easedAlpha);
                // Adds a new random jitter of up to ±2.5 pixels on each axis every frame.
                float drawX = x + (random.getFloat() - 0.5f) * 5;
                float drawY = y + (random.getFloat() - 0.5f) * 5;
                foreach (string instruction in instructions)
                {
                    y += stringAscent * 1.2f;
                    PC.drawString(FISHIE, instruction, drawX, drawY);
                    PC.drawString(NORSAZA, instruction, drawX, drawY);
                }
            }
        }
        private partial class ScoreBoard : Board
        {
            public static PCFont font;
            public float postLevelCooldown;
            public float cooldownAlpha;
            public bool isAwaitingNextLevel;
            public static PCFont fontNorsaza;
            public float time;
            /// <summary>
            /// Starts with no level pending and no cooldown running.
            /// </summary>
            public ScoreBoard()
            {
                postLevelCooldown = 0;
                cooldownAlpha = 0;
                isAwaitingNextLevel = false;
                menuHeight = -1;
                time = 0;
            }

            /// <summary>
            /// Re-ranks players every frame and moves each displayed position toward its rank.
            /// After onGameEnd it counts down and adds the next screen.
            /// </summary>
            public override void update(float delta)
            {
                time += delta;
                sortScores();
                for (int i = 0; i < playersActive.Count; i++)
                {
                    // A player is ranked and animated while active or while having any score, so
                    // someone with points who has dropped out stays on the board.
                    if (playersActive[i] || (getTotalScore(i) > 0))
                    {
                        playerActiveTimes[i] += delta;
                        // The fraction 1 - 0.5^(delta * 0.1) closes half the gap every 10 time
                        // units, however those units are split across frames. Positions settle
                        // without overshoot.
                        scorePositions[i] += (1 - pow(0.5f, delta * 0.1f)) * (desiredScorePositions[i] - scorePositions[i]);
                    }
                }
                if (isAwaitingNextLevel)
                {
                    postLevelCooldown -= delta;
                    if (postLevelCooldown <= 0)
                    {
                        // When the cooldown ends, the next level's intro is added. After the last
                        // level a GameOverBoard is added instead. Both paths clear the cooldown
                        // state first.
                        if (!levels.isFinished())
                        {
                            isAwaitingNextLevel = false;
                            postLevelCooldown = 0;
                            boards.Add(new LevelIntroBoard());
                            cooldownAlpha = 0;
                        }
                        else
                        {
                            isAwaitingNextLevel = false;
                            postLevelCooldown = 0;
                            boards.Add(new GameOverBoard());
                            cooldownAlpha = 0;
                        }
                    }
                    else
                    {
                        // cooldownAlpha falls from 1 to 0 over the 100-unit countdown.
                        cooldownAlpha = postLevelCooldown / 100;
                    }
                }
                else
                {
                    cooldownAlpha = 0;
                }
                PC.setTuneVolume(PC.getTuneVolume() * (cooldownAlpha > 0.5f ? 0.25f : 1f));
            }

            /// <summary>
            /// Removes unconfirmed players before the countdown starts, so they are not carried
            /// into the next level.
            /// </summary>
            public void onGameEnd()
            {
                cullUnconfirmedPlayers();
                isAwaitingNextLevel = true;
                postLevelCooldown = 100;
            }

            /// <summary>
            /// Assigns ranks by repeatedly taking the highest remaining score. Players ranked are
            /// those active or with a score above 0. With scores [5, 9, 5], index 1 gets rank 0,
            /// index 0 rank 1 and index 2 rank 2.
            /// </summary>
            public void sortScores()
            {
                List<int> sortable = new List<int>();
                for (int i = 0; i < playersActive.Count; i++)
                {
                    if (playersActive[i] || scores[i] > 0)
                    {
                        sortable.Add(i);
                    }
                }
                int rank = 0;
                // Each pass removes one player, so the loop runs once per ranked player. Selecting
                // the maximum each time costs O(n²), which is small for a handful of players.
                while (sortable.Count > 0)
                {
                    int highestScore = 0;
                    int highest = -1;
                    for (int i = 0; i < sortable.Count; i++)
                    {
                        // The first candidate is always taken. After that, a strict > keeps the
                        // earlier index on ties, so equal scores are ranked by player index.
                        if (highest == -1 || scores[sortable[i]] > highestScore)
                        {
                            highestScore = scores[sortable[i]];
                            highest = i;
                        }
                    }
                    // The leader's colour becomes winColour. When no player qualifies, winColour
                    // is left unchanged.
                    if (rank == 0)
                    {
                        winColour = playerColours[sortable[highest]];
                    }
                    desiredScorePositions[sortable[highest]] = rank;
                    sortable.RemoveAt(highest);
                    rank++;
                }
            }
        }
    }
}
