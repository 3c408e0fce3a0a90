/*
 * Sets up and runs the game's shared state: the constructor wires the PC and PCR helpers and gamer
 * services, and LoadContent fills static image, sound, font and song fields on the board and
 * sprite classes through PCR. Initialize then builds the speech line sets, clears the input flags,
 * fills the per-player lists and colours, sets up levels and adds the first boards to the shared
 * boards list. The static maths helpers are used for screen-space shadows, facing angles, unit
 * vectors, fade curves and hue-to-RGB colours. At game end, postGameBoard compares the best player
 * score with highScore to choose the next board, and getCommaScore formats scores for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;



namespace FishieVsNORSAZA {
    public partial class Game1 : Microsoft.Xna.Framework.Game {
        const int FISHIE = 0;
        const int NORSAZA = 1;
        const int STENCIL = 2;
        /// <summary>
        /// The playing area is 600 by 600, so 300 is its centre on both axes, the point shadowPos
        /// pulls towards.
        /// </summary>
        const int PLAYFIELD_SIZE_X = 600;
        const int PLAYFIELD_SIZE_Y = 600;

        /// <summary>
        /// Held in a field as well as added to boards in Initialize, so the same ScoreBoard
        /// instance can be reached directly.
        /// </summary>
        static ScoreBoard scoreBoard;
        static Effect hueShift;
        /// <summary>
        /// Fifty-five input flags, all cleared together with pauseButton by initButtons.
        /// </summary>
        static bool[] buttons;
        static bool pauseButton;

        /// <summary>
        /// Builds one SpeechManager per game event from a fixed set of lines. Lines that mention
        /// points carry %s where the number is read out. Initialize calls this before any board is
        /// added, so every speech field is set by the time a board exists.
        /// </summary>
        public void initSpeech() {
            string[] mini = { "Darn, %s point", "Whoops, only %s point", "Aww, just %s point", "%s point? Hmph!" };
            miniScoreSpeech = new SpeechManager(mini);

            string[] small = { "*BURP* %s points", "%s points *BURP*", "*GULP* %s points", "%s points" };
            smallScoreSpeech = new SpeechManager(small);

            string[] med = { "Cool, %s points", "%s points... Yay!", "Ooh, %s points!", "Ding! %s points!" };
            mediumScoreSpeech = new SpeechManager(med);

            string[] big = { "WOO! %s POINTS!", "%s POINTS! AWESOME!", "YAY! %s POINTS!", "%s POINTS! YIPPEE!" };
            bigScoreSpeech = new SpeechManager(big);

            string[] hungry = { "I'm a bit hungry", "Could I get something to eat?", "Can I have some food?", "Gee I'm hungry" };
            hungrySpeech = new SpeechManager(hungry);

            string[] veryHungry = { "OW MY TUMMY!", "SOOOO HUNGRY!", "I NEED FOOD!", "FOODFOODFOOD!", "FEED ME!" };
            veryHungrySpeech = new SpeechManager(veryHungry);

            string[] relief = { "Phew!", "Aahhh", "That's better", "Yay!" };
            reliefSpeech = new SpeechManager(relief);

            string[] pain = { "OW!", "MEANINE!", "HEY!", "ARGH!", "YOWCH!", "GACK!" };
            painSpeech = new SpeechManager(pain);

            string[] eat = { "*munch*", "Mmm", "Yummy!", "*crunch*", "*chomp*" };
            eatSpeech = new SpeechManager(eat);

            string[] sml = { "*Phew* That was tough!", "Aww, that was too hard.", "Wow... we made it.", "Guh... I'm exhausted.", "I really need a nap." };
            smallLevelWinSpeech = new SpeechManager(sml);

            string[] blg = { "%s points? Hey, that's good!", "That's *BURP* uh, %s points *BURP*", "Woo! We got %s points!", "%s points? You're pretty good!", "Hey wow, you got %s points!" };
            bigLevelWinSpeech = new SpeechManager(blg);

            string[] perf = { "OH WOW OH WOW... A PERFECT SCORE!", "PERFECT SCORE! YAAAAY!", "PER-FECT SCORE! PER-FECT SCORE!", "PERFECT SCORE! WOOOOOO!",
                              "AWESOME! PERFECT SCORE!", "1000 points? PERFECT SCORE!", "LALALA PERFECT SCORE LALALA" };
            perfectLevelWinSpeech = new SpeechManager(perf);

            string[] d1 = { "Huh? Am I... am I dead?", "Oh." };
            string[] d2 = { "Ooh... am I dead? Cool!" };
            string[] d3 = { "What the...? Oh wow! I'm dead!", "Weird!" };
            // Unlike the other sets, the death lines go in as an object array of three string
            // arrays, each one a group of one or two lines, rather than as one flat string array.
            object[] deaths = { d1, d2, d3 };
            deathSpeech = new SpeechManager(deaths);


            string[] ret = { "Hey, maybe you could try again!", "Hey, let's give it another go!", "Maybe you'll do better next time." };
            retrySpeech = new SpeechManager(ret);

            string[] high = { "Wow, you got a high score!", "You got a high score! Nice work!", "Hey, you got a high score. Awesome!" };
            highscoreSpeech = new SpeechManager(high);

            string[] zomb = { "Yay!", "Woo!", "Whee!", "YAY!", "WOO!", "WHEE!", "Yay!", "Woo!", "Whee!", "We're free!", "Freedom!", "Free at last!", "Hurrah!", "Braaains!", "Yippee!" };

            zombieSpeech = new SpeechManager(zomb);
        }
        /// <summary>
        /// Starts every one of the 55 flags and the pause flag as not pressed; called once from
        /// Initialize.
        /// </summary>
        public static void initButtons() {
            pauseButton = false;
            buttons = new bool[55];
            for (int i = 0; i < buttons.Length; i++) {
                buttons[i] = false;
            }
        }

        /// <summary>
        /// An index at or past the end of scores gives 0 rather than throwing; for example, with
        /// four entries, playerNum 4 returns 0.
        /// </summary>
        public static int getTotalScore(int playerNum) {
            if (scores.Count > playerNum) {
                return scores[playerNum];
            }
            return 0;
        }

        /// <summary>
        /// Moves the coordinate ten percent of the way towards the centre at 300, so the same
        /// formula serves for x and y. For example, 500 becomes 300 + 200 * 0.9 = 480, and 100
        /// becomes 120.
        /// </summary>
        public static float shadowPos(float xy, float d) {
            return 300.0f + (xy - 300.0f) * 0.9f;
        }

        /// <summary>
        /// Atan2 is given x first, so the angle is measured from the +y axis towards +x: (0, 1)
        /// gives 0 and (1, 0) gives pi/2.
        /// </summary>
        public static float vToA(float x, float y, float a) {
            // A zero vector has no direction, so the caller's current angle a is passed back
            // unchanged.
            if (x == 0 && y == 0) {
                return a; // default to original direction.
            }

            return (float)Math.Atan2(x, y);
        }

        /// <summary>
        /// Returns the unit direction in X and Y and the vector's length in Z. For a zero vector,
        /// the caller's fallback (fx, fy, fd) is returned instead, which avoids dividing by a zero
        /// length.
        /// </summary>
        public static Vector3 normalize(float x, float y, float fx, float fy, float fd) {
            if (x == 0 && y == 0) {
                return new Vector3(fx, fy, fd);
            }

            // The same pow(x*x + y*y, 0.5f) value that length computes; both components are
            // divided by it.
            float dist = pow(x * x + y * y, 0.5f);

            return new Vector3(x / dist, y / dist, dist);
        }

        /// <summary>
        /// Maps alpha linearly from the span start..end onto 0..1 and clamps outside it. For
        /// example, start 0.2, end 0.6 and alpha 0.5 give 0.3 / 0.4 = 0.75.
        /// </summary>
        public static float alphaSubset(float start, float end, float alpha) {
            // When start equals end, these two checks cover every alpha, so the division below is
            // never reached with a zero span.
            if (alpha <= start) {
                return 0;
            }

            if (alpha >= end) {
                return 1;
            }

            return (alpha - start) / (end - start);
        }

        /// <summary>
        /// Feeds pow an argument of -1 at alpha 0, 0 at alpha 0.5 and 1 at alpha 1, so the result
        /// is symmetric about the midpoint.
        /// </summary>
        public static float alphaBump(float alpha) {
            return 1 - pow(alpha * 2 - 1, 2);
        }

        public static float length(float x, float y) {
            return pow(x * x + y * y, 0.5f);
        }

        /// <summary>
        /// Turns a hue into an RGB colour on a 0 to 255 scale, with the brightest channel always at
        /// 255.
        /// </summary>
        public static Vector3 getColourFromHue(float hue) {
            // These loops wrap the hue into 0..1. Exactly 1 is kept as it is, and the next step
            // sends it to red, the same as 0.
            while (hue > 1) {
                hue--;
            }

            while (hue < 0) {
                hue++;
            }

            // Reverses the direction and scales to 0..3, so each third of the hue range blends
            // between two primaries. Hue 0 gives 3, which the modulo turns to 0 (red). Hue 0.5
            // gives 1.5, in the second band.
            hue = (1 - hue) * 3;
            hue %= 3;

            Vector3 ret;

            // The bands run red to green, green to blue, and blue to red. The two active channels
            // always sum to 1, so their larger value is at least 0.5.
            if (hue < 1) {
                ret = new Vector3(1 - 1 * (hue % 1), 1 * (hue % 1) + 0, 0);
            } else if (hue < 2) {
                ret = new Vector3(0, 1 - 1 * (hue % 1), 1 * (hue % 1) + 0);
            } else {
                ret = new Vector3(1 * (hue % 1) + 0, 0, 1 - 1 * (hue % 1));
            }

            // Max is never below 0.5, so the scaling below cannot divide by zero.
            float max = Game1.max(ret.X, Game1.max(ret.Y, ret.Z));

            // Scales so the largest channel is 255. For hue 0.25, the value 2.25 falls in the last
            // band as (0.25, 0, 0.75); multiplying by 255 / 0.75 = 340 gives (85, 0, 255).
            ret *= 255 / max;

            return ret;
        }

        /// <summary>
        /// Writes the colour for one player into playerColours at that index, so that list must
        /// already hold an entry there, as initPlayers ensures. The hue comes from playerHues, and
        /// alpha is set by index band.
        /// </summary>
        public static void setPlayerColour(int playerIndex) {
            Vector3 col = getColourFromHue(playerHues[playerIndex]);
            float alpha = 127;

            // In each block of eight below 32, places 4 and 5 get alpha 255 and places 6 and 7 get
            // 63 in the next check, so the two pairs that share a hue differ. The rest keep 127.
            if (playerIndex < 8 * 4 && (playerIndex % 8 >= 4) && (playerIndex % 8 < 6)) {
                alpha = 255;
            }

            if (playerIndex < 8 * 4 && (playerIndex % 8 >= 6)) {
                alpha = 63;
            }

            // Indices 32 to 39 get alpha 191.
            if (playerIndex >= 8 * 4 && playerIndex < 8 * 4 + 8) {
                alpha = 191;
            }

            // Indices 40 to 43 ignore their hue and become white with alpha 0.
            if (playerIndex >= 8 * 4 + 8 && playerIndex < 8 * 4 + 8 + 4) {
                col.X = 255;
                col.Y = 255;
                col.Z = 255;
                alpha = 0;
            }

            // Indices 44 to 51 keep their hue colour but get alpha 0. Any index of 52 or more
            // keeps the default of 127.
            if (playerIndex >= 8 * 4 + 8 + 4 && playerIndex < 8 * 4 + 8 + 4 + 8) {
                alpha = 0;
            }

            // RGB and alpha are all stored on the 0 to 255 scale, not 0 to 1.
            playerColours[playerIndex] = new Vector4(col.X, col.Y, col.Z, alpha);
        }

        /// <summary>
        /// Adds the next board based on the best score this game. Only a score strictly above
        /// highScore counts, so a tie goes to the splash board.
        /// </summary>
        public static void postGameBoard() {
            // Starting at 0 means a game in which nobody scored above 0 never counts as a new high
            // score.
            int highestScorer = 0;
            for (int i = 0; i < scores.Count; i++) {
                highestScorer = max(scores[i], highestScorer);
            }

            if (highestScorer > highScore) {
                highScore = highestScorer;
                boards.Add(new NewHighScoreBoard());
            } else {
                boards.Add(new SplashBoard(false));
            }
        }

        /// <summary>
        /// Groups the digits in threes from the right; for example, 1234567 becomes "1,234,567".
        /// </summary>
        public static string getCommaScore(int score) {
            string scoreStr = score.ToString();
            string ret = "";
            for (int i = 0; i < scoreStr.Length; i++) {
                ret += scoreStr[i];
                // Length - i is how many digits remain, including this one. A comma follows when
                // that count is 4, 7, 10 and so on. The last digit, where the count is 1, gets no
                // comma, so numbers of up to three digits pass through unchanged.
                if ((scoreStr.Length - i) > 1 && (scoreStr.Length - i) % 3 == 1) {
                    ret += ',';
                }
            }
            return ret;
        }

        /// <summary>
        /// The PC and PCR helpers are handed this game before anything else runs, so their later
        /// calls in LoadContent have it available.
        /// </summary>
        public Game1() {
            Game1.PC.init(this);
            Game1.PCR.init(this);
            Content.RootDirectory = "Content";

            // XNA's Guide, used in Initialize, needs the GamerServicesComponent to be registered
            // on the game.
            Components.Add(new GamerServicesComponent(this));
        }

        /// <summary>
        /// One line set per game event, all filled by initSpeech.
        /// </summary>
        static SpeechManager miniScoreSpeech;
        static SpeechManager smallScoreSpeech;
        static SpeechManager mediumScoreSpeech;
        static SpeechManager bigScoreSpeech;
        static SpeechManager hungrySpeech;
        static SpeechManager veryHungrySpeech;
        static SpeechManager reliefSpeech;
        static SpeechManager painSpeech;
        static SpeechManager eatSpeech;
        static SpeechManager smallLevelWinSpeech;
        static SpeechManager bigLevelWinSpeech;
        static SpeechManager perfectLevelWinSpeech;
        static SpeechManager deathSpeech;
        static SpeechManager retrySpeech;
        static SpeechManager highscoreSpeech;
        static SpeechManager zombieSpeech;

        /// <summary>
        /// Creates fresh per-player lists, replacing any earlier ones. Every list except playerHues
        /// gets exactly numPlayers entries. The hue table holds 52 fixed entries and is padded up
        /// to numPlayers if that is larger.
        /// </summary>
        public static void initPlayers() {
            playersActive = new List<bool>();
            playersConfirmedActive = new List<bool>();
            scores = new List<int>();
            scorePositions = new List<float>();
            playerActiveTimes = new List<float>();
            desiredScorePositions = new List<int>();
            playerHues = new List<float>();
            playerColours = new List<Vector4>();
            playerImages = new List<Texture2D>();

            for (int i = 0; i < numPlayers; i++) {
                playersActive.Add(false);
                playersConfirmedActive.Add(false);
                scores.Add(0);
                scorePositions.Add(0);
                playerActiveTimes.Add(0);
                desiredScorePositions.Add(0);
                playerImages.Add(null);
            }
            // Indices 0 to 31 form four blocks of eight. Each block is offset by a = i / 32, which
            // is 0, 0.03125, 0.0625 or 0.09375. Places 6 and 7 repeat the hues of places 4 and 5
            // in swapped order, and setPlayerColour tells the pairs apart by alpha.
            for (int i = 0; i < 4; i++) {
                float a = (i / 8.0f) / 4.0f;
                playerHues.Add(0.25f + a); // rectangles
                playerHues.Add(0.875f + a);
                playerHues.Add(0.5f + a);
                playerHues.Add(0.0f + a);
                playerHues.Add(0.375f + a);
                playerHues.Add(0.75f + a);
                playerHues.Add(0.75f + a);
                playerHues.Add(0.375f + a);
            }
            // Indices 32 to 39, which setPlayerColour gives alpha 191.
            for (int i = 0; i < 4; i++) {
                float a = (i / 8.0f) / 4.0f;
                playerHues.Add(0.125f + a); // right half circles
                playerHues.Add(0.625f + a);
            }
            // Indices 40 to 43. The 0.5 hue here is overridden, because setPlayerColour paints
            // these white.
            for (int i = 0; i < 4; i++) {
                playerHues.Add(0.5f); // left half circles, but they're all white.
            }
            // Indices 44 to 51, which setPlayerColour gives alpha 0.
            for (int i = 0; i < 4; i++) {
                float a = (i / 8.0f) / 4.0f;
                playerHues.Add(0.125f + a); // semicircles - the other ones
                playerHues.Add(0.625f + a);
            }
            while (playerHues.Count < numPlayers) {
                playerHues.Add(0.5f);
            }

            // A placeholder is added before each call, because setPlayerColour assigns through the
            // list indexer rather than adding.
            for (int i = 0; i < numPlayers; i++) {
                playerColours.Add(new Vector4(0, 0, 0, 0));
                setPlayerColour(i);
            }
        }

        /// <summary>
        /// Boards are added only after the speech, input, player and level setup, so that this
        /// state already exists when each board is constructed.
        /// </summary>
        protected override void Initialize() {
            // In XNA, base.Initialize also runs LoadContent, so the static images, sounds and
            // fonts below are set before any board is created.
            base.Initialize();

            // Runs the game as the full version in the XNA Guide rather than as a simulated trial.
            Guide.SimulateTrialMode = false;
            
            initSpeech();
            initButtons();
            initPlayers();

            levels.setup();

            // These boards are added in this order: the logo and options board, the score board,
            // then the splash board.
            boards.Add(new LogoAndOptionsBoard());
            scoreBoard = new ScoreBoard();
            boards.Add(scoreBoard);

            boards.Add(new PriretraSplashBoard());
        }


        /// <summary>
        /// Fills static fields on many board and sprite classes through PCR, so those classes share
        /// one copy of each asset. Numbered files are loaded in loops whose counts must match the
        /// files present; for example, there are six norsazaHighScoreText images and five fishbits
        /// images.
        /// </summary>
        protected override void LoadContent() {
            // PC gets its load step before any asset is requested through PCR.
            Game1.PC.onLoadContent();
            

            background = Game1.PCR.loadImage("Res\\Images\\ColouredBoard");
            norsazaBackground = Game1.PCR.loadImage("Res\\Images\\NorsazaColouredBoard");
            masktest = Game1.PCR.loadImage("Res\\masktest");
            foreground = Game1.PCR.loadImage("Res\\Images\\foreground");
            norsazaForeground = Game1.PCR.loadImage("Res\\Images\\norsazaForeground");
            stencilCircle = Game1.PCR.loadImage("Res\\Images\\bigCircle");
            hueShift = Game1.PCR.loadEffect("Res\\HueShift");

            titleSound = Game1.PCR.loadSound("Res\\Sounds\\voices\\title");
            bonusSound = Game1.PCR.loadSound("Res\\Sounds\\voices\\speedbonus");
            letsGoNorsazaSound = Game1.PCR.loadSound("Res\\Sounds\\voices\\letsgosynso");

            alertSound = Game1.PCR.loadSound("Res\\Sounds\\alert");
            shootSound = Game1.PCR.loadSound("Res\\Sounds\\shoot");
            horseSound = Game1.PCR.loadSound("Res\\Sounds\\horse");
            registerSound = Game1.PCR.loadSound("Res\\Sounds\\register");
            spawnSound = Game1.PCR.loadSound("Res\\Sounds\\pop");
            boomSound = Game1.PCR.loadSound("Res\\Sounds\\boom");
            PlayerDeath.sound = Game1.PCR.loadSound("Res\\Sounds\\playerDeath");
            NewHighScoreBoard.highScoreText = Game1.PCR.loadImage("Res\\Images\\highScore\\fishieHighScoreText");
            NewHighScoreBoard.wellDoneText = Game1.PCR.loadImage("Res\\Images\\highScore\\wellDoneText");
            NewHighScoreBoard.norsazaHighScoreText = new List<Texture2D>();
            for (int i = 1; i <= 6; i++) {
                NewHighScoreBoard.norsazaHighScoreText.Add(Game1.PCR.loadImage("Res\\Images\\highScore\\norsazaHighScoreText" + i));
            }
            BonusDonkey.image = Game1.PCR.loadImage("Res\\Images\\bonusdonkey");
            NastyDeath.image = Game1.PCR.loadImage("Res\\Images\\norsazaEnemyBoom");

            GameBoard.PlayerBullet.norsazaImage = Game1.PCR.loadImage("Res\\Images\\SYNSObullet");
            GameBoard.PlayerBullet.fishieImages = new List<Texture2D>();
            for (int i = 1; i <= 5; i++) {
                GameBoard.PlayerBullet.fishieImages.Add(Game1.PCR.loadImage("Res\\Images\\fishbits" + i));
            }

            PlayerFishie.imageLeft = Game1.PCR.loadImage("Res\\Images\\left");
            PlayerFishie.imageRight = Game1.PCR.loadImage("Res\\Images\\right");
            PlayerFishie.imageEatLeft = Game1.PCR.loadImage("Res\\Images\\eatLeft");
            PlayerFishie.imageEatRight = Game1.PCR.loadImage("Res\\Images\\eatRight");
            PlayerFishie.imagePukeLeft = Game1.PCR.loadImage("Res\\Images\\pukeLeft");
            PlayerFishie.imagePukeRight = Game1.PCR.loadImage("Res\\Images\\pukeRight");
            PlayerFishie.norsazaFrames = new List<Texture2D>();
            for (int i = 1; i <= 7; i++) {
                PlayerFishie.norsazaFrames.Add(Game1.PCR.loadImage("Res\\Images\\norsazaPlayer" + i));
            }
            GameBoard.Fishie.bigLeftImage = Game1.PCR.loadImage("Res\\Images\\nastyLeft");
            GameBoard.Fishie.bigRightImage = Game1.PCR.loadImage("Res\\Images\\nastyRight");
            GameBoard.Fishie.bigShadow = Game1.PCR.loadImage("Res\\Images\\largeshadow");
            GameBoard.Fishie.bigOverlay = Game1.PCR.loadImage("Res\\Images\\nastyOverlay");
            GameBoard.Fishie.bigOverlayAlt = Game1.PCR.loadImage("Res\\Images\\nastyOverlayAlt");
            GameBoard.Fishie.smallLeftImage = Game1.PCR.loadImage("Res\\Images\\leftFood");
            GameBoard.Fishie.smallRightImage = Game1.PCR.loadImage("Res\\Images\\rightFood");
            GameBoard.Fishie.smallShadow = Game1.PCR.loadImage("Res\\Images\\smallshadow");
            GameBoard.Fishie.smallOverlay = Game1.PCR.loadImage("Res\\Images\\foodOverlay");
            GameBoard.Fishie.smallOverlayAlt = Game1.PCR.loadImage("Res\\Images\\foodOverlayAlt");
            GameBoard.splashImage = Game1.PCR.loadImage("Res\\Images\\Wave");
            GameBoard.norsazaPlayerTrailImage = Game1.PCR.loadImage("Res\\Images\\norsazaPlayerTrail");
            GameBoard.splashShadow = Game1.PCR.loadImage("Res\\Images\\WaveShadow");
            GameBoard.flareImage = Game1.PCR.loadImage("Res\\Images\\Flare");
            Winner.leftImage = Game1.PCR.loadImage("Res\\Images\\BurpLeft");
            Winner.rightImage = Game1.PCR.loadImage("Res\\Images\\BurpRight");
            SplashBoard.image = Game1.PCR.loadImage("Res\\Images\\SplashTitleOnly");
            SplashBoard.overlayImage = Game1.PCR.loadImage("Res\\Images\\SplashTitleOnlyOverlay");
            SplashBoard.imageNorsaza = Game1.PCR.loadImage("Res\\Images\\SplashTitleOnlyNorsaza");
            SplashBoard.overlayImageNorsaza = Game1.PCR.loadImage("Res\\Images\\SplashTitleOnlyOverlayNorsaza");
            LogoAndOptionsBoard.image = Game1.PCR.loadImage("Res\\Images\\MenuLogo");
            LogoAndOptionsBoard.overlayImage = Game1.PCR.loadImage("Res\\Images\\MenuLogoOverlay");
            LevelIntroBoard.titleImage = Game1.PCR.loadImage("Res\\Images\\ReadyTitle");
            LevelIntroBoard.titleImageNorsaza = Game1.PCR.loadImage("Res\\Images\\ReadyTitleNorsaza");
            LevelIntroBoard.illusImage = Game1.PCR.loadImage("Res\\Images\\ReadyIllus");
            LevelIntroBoard.howToPlay = Game1.PCR.loadImage("Res\\Images\\HowToPlay");
            LevelIntroBoard.post = Game1.PCR.loadImage("Res\\Images\\post");
            LevelIntroBoard.welcomeBottom = Game1.PCR.loadImage("Res\\Images\\welcomeBottom");
            LevelIntroBoard.welcomeTop = Game1.PCR.loadImage("Res\\Images\\welcomeTop");
            LevelIntroBoard.teacher = Game1.PCR.loadImage("Res\\Images\\Teacher");
            LevelIntroBoard.droplet = Game1.PCR.loadImage("Res\\Images\\droplet");
            LevelIntroBoard.startSound = Game1.PCR.loadSound("Res\\Sounds\\start");

            PriretraSplashBoard.priretra = Game1.PCR.loadImage("Res\\Images\\priretra");
            PriretraSplashBoard.wwworg = Game1.PCR.loadImage("Res\\Images\\wwworg");
            PriretraSplashBoard.background = Game1.PCR.loadImage("Res\\Images\\600x600bg");
            PriretraSplashBoard.sound = Game1.PCR.loadSound("Res\\Sounds\\farbsfarbsfarbs");

            MultiSplashBoard.images = new List<Texture2D>();
            MultiSplashBoard.images.Add(Game1.PCR.loadImage("Res\\Images\\RobSplash"));
            MultiSplashBoard.images.Add(Game1.PCR.loadImage("Res\\Images\\IKSplash"));
            MultiSplashBoard.images.Add(Game1.PCR.loadImage("Res\\Images\\CaltavelSplash"));
            MultiSplashBoard.images.Add(Game1.PCR.loadImage("Res\\Images\\prinomexSplash"));
            MultiSplashBoard.images.Add(Game1.PCR.loadImage("Res\\Images\\evvivanSplash"));
            MultiSplashBoard.images.Add(Game1.PCR.loadImage("Res\\Images\\5PSplash"));
            MultiSplashBoard.images.Add(Game1.PCR.loadImage("Res\\Images\\LanSplash"));

            Winner.burpSound = Game1.PCR.loadSound("Res\\Sounds\\burp");

            GameOverBoard.satedImage = Game1.PCR.loadImage("Res\\Images\\SatedIllus");
            GameOverBoard.winnerImage = Game1.PCR.loadImage("Res\\Images\\WinnerIllus");
            GameOverBoard.starImage = Game1.PCR.loadImage("Res\\Images\\star");
            GameOverBoard.burp = Game1.PCR.loadSound("Res\\Sounds\\burplong");
            GameOverBoard.ding = Game1.PCR.loadSound("Res\\Sounds\\ding");

            // Collects only the food frames of the four enemy kinds, 5 + 6 + 6 + 4 = 21 textures
            // in order; the nasty frames are kept out.
            allNorsazaFoodFrames = new List<Texture2D>();

            CentredEllipsis.norsazaFramesFood = new List<Texture2D>();
            for (int i = 1; i <= 5; i++) {
                CentredEllipsis.norsazaFramesFood.Add(Game1.PCR.loadImage("Res\\Images\\norsazaIdler" + i));
            }
            allNorsazaFoodFrames.AddRange(CentredEllipsis.norsazaFramesFood);
            CentredEllipsis.norsazaFramesNasty = new List<Texture2D>();
            for (int i = 1; i <= 4; i++) {
                CentredEllipsis.norsazaFramesNasty.Add(Game1.PCR.loadImage("Res\\Images\\norsazaRobot" + i));
            }

            ReversibleEllipsis.norsazaFramesFood = new List<Texture2D>();
            for (int i = 1; i <= 6; i++) {
                ReversibleEllipsis.norsazaFramesFood.Add(Game1.PCR.loadImage("Res\\Images\\norsazaGhost" + i));
            }

            allNorsazaFoodFrames.AddRange(ReversibleEllipsis.norsazaFramesFood);
            ReversibleEllipsis.norsazaFramesNasty = new List<Texture2D>();
            for (int i = 1; i <= 4; i++) {
                ReversibleEllipsis.norsazaFramesNasty.Add(Game1.PCR.loadImage("Res\\Images\\norsazaDevil" + i));
            }

            Bouncer.norsazaFramesFood = new List<Texture2D>();
            for (int i = 1; i <= 6; i++) {
                Bouncer.norsazaFramesFood.Add(Game1.PCR.loadImage("Res\\Images\\norsazaTadpole" + i));
            }
            allNorsazaFoodFrames.AddRange(Bouncer.norsazaFramesFood);
            Bouncer.norsazaFramesNasty = new List<Texture2D>();
            for (int i = 1; i <= 7; i++) {
                Bouncer.norsazaFramesNasty.Add(Game1.PCR.loadImage("Res\\Images\\norsazaMushroom" + i));
            }

            SitAndSpin.norsazaFramesFood = new List<Texture2D>();
            for (int i = 1; i <= 4; i++) {
                SitAndSpin.norsazaFramesFood.Add(Game1.PCR.loadImage("Res\\Images\\norsazaPlane" + i));
            }
            allNorsazaFoodFrames.AddRange(SitAndSpin.norsazaFramesFood);
            SitAndSpin.norsazaFramesNasty = new List<Texture2D>();
            for (int i = 1; i <= 3; i++) {
                SitAndSpin.norsazaFramesNasty.Add(Game1.PCR.loadImage("Res\\Images\\norsazaTurret" + i));
            }

            // Songs are looked up by the keys "main" and "attract".
            songs["main"] = Game1.PCR.loadTune("Res\\Music\\ompav2grungy");
            songs["attract"] = Game1.PCR.loadTune("Res\\Music\\Samba Chip");

            // The same font file is loaded twice, and each result is given its own scale: 1.5 for
            // baseFont and 1.0 for smallFont. The score and Norsaza fonts follow the same pattern.
            baseFont = Game1.PCR.loadFont("Res\\Fonts\\StoneHinge20");
            Game1.PCR.setFontScale(baseFont, 1.5f);
            smallFont = Game1.PCR.loadFont("Res\\Fonts\\StoneHinge20");
            Game1.PCR.setFontScale(smallFont, 1.0f);
            ScoreBoard.font = Game1.PCR.loadFont("Res\\Fonts\\ScoreHinge20");
            Game1.PCR.setFontScale(ScoreBoard.font, 1.5f);

            baseFontNorsaza = Game1.PCR.loadFont("Res\\Fonts\\StoneHingeNorsaza20");
            Game1.PCR.setFontScale(baseFontNorsaza, 1.5f);
            smallFontNorsaza = Game1.PCR.loadFont("Res\\Fonts\\StoneHingeNorsaza20");
            Game1.PCR.setFontScale(smallFontNorsaza, 1.0f);
            ScoreBoard.fontNorsaza = Game1.PCR.loadFont("Res\\Fonts\\ScoreHingeNorsaza20");
            Game1.PCR.setFontScale(ScoreBoard.fontNorsaza, 1.5f);

            // These boards reuse the already scaled base fonts instead of loading their own.
            InstructionBoard.font = baseFont;
            LevelIntroBoard.font = baseFont;
            InstructionBoard.fontNorsaza = baseFontNorsaza;
            LevelIntroBoard.fontNorsaza = baseFontNorsaza;

            LevelIntroBoard.scruffyFont = Game1.PCR.loadFont("Res\\Fonts\\Scruffy36");

            PlayerFishie.eatSound = Game1.PCR.loadSound("Res\\Sounds\\Eat");
            // Sound loops count from 0 but name files from i + 1, so the files read Scream1 to
            // Scream5, Roar1 to Roar7, Splish1 to Splish7 and hooray-1 to hooray-9.
            GameBoard.Fishie.screamSounds = new List<SoundEffect>();
            for (int i = 0; i < 5; i++) {
                GameBoard.Fishie.screamSounds.Add(Game1.PCR.loadSound("Res\\Sounds\\Scream" + (i + 1)));
            }
            GameBoard.Fishie.roarSounds = new List<SoundEffect>();
            for (int i = 0; i < 7; i++) {
                GameBoard.Fishie.roarSounds.Add(Game1.PCR.loadSound("Res\\Sounds\\Roar" + (i + 1)));
            }
            PlayerFishie.splishSounds = new List<SoundEffect>();
            for (int i = 0; i < 7; i++) {
                PlayerFishie.splishSounds.Add(Game1.PCR.loadSound("Res\\Sounds\\Splish" + (i + 1)));
            }
            GameBoard.Fishie.hooraySounds = new List<SoundEffect>();
            for (int i = 0; i < 9; i++) {
                GameBoard.Fishie.hooraySounds.Add(Game1.PCR.loadSound("Res\\Sounds\\voices\\hooray-" + (i + 1)));
            }

            LevelIntroBoard.inSplashSound = Game1.PCR.loadSound("Res\\Sounds\\insplash");
            LevelIntroBoard.outSplashSound = Game1.PCR.loadSound("Res\\Sounds\\outsplash");

        }

    }
}
