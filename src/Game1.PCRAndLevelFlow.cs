/*
 * Loads and measures the game's assets and moves the player from level to level. Fonts come from a
 * text script holding quoted characters and numeric lists, paired with a png atlas of the same
 * name. Images, sounds and tunes are opened from plain files under the content folder. The levels
 * class keeps the current set and level in static fields shared by all its methods. newGame,
 * demoGame and restartSet only position currentLevel, and the following makeLevel call advances
 * it, picks the set, runs that set's builder and may show instructions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FishieVsNORSAZA
{
    public partial class Game1 : Game
    {
        partial class PCR {
            /// <summary>
            /// Needs, in order: a comma-separated list of single characters in ' or " quotes, then
            /// a parenthesised statement of widths, one of rectangles, one of offsets, then
            /// LayerSetAscent, a statement for (' ') and SetDefaultPointSize. Each numeric
            /// statement runs from its "(" to the next ";".
            /// </summary>
            public static PCFont loadFont(string fileName) {
                using StreamReader reader = new StreamReader(TitleContainer.OpenStream("Content\\" + fileName + ".txt"));
                string fileContents = reader.ReadToEnd();
                int seekLoc = 0;
                PCFont pcFont = new PCFont();
                // seekLoc always rests on the opening quote of the current entry, so the character
                // is one place after it and a following comma is three places after it, as in
                // 'A',.
                seekLoc = fileContents.IndexOf("'");
                bool stop = false;
                while(!stop) {
                    PCFont.PCFontChar curChar = new PCFont.PCFontChar();
                    curChar.character = fileContents[seekLoc+1];
                    pcFont.chars.Add(curChar);
                    // Any entry not followed straight away by a comma, such as the last one before
                    // ")", ends the character list.
                    if (fileContents[seekLoc+3] == ',') {
                        int quote = fileContents.IndexOf("'", seekLoc+3);
                        int doubleQuote = fileContents.IndexOf('"', seekLoc+3);
                        if (quote != -1) {
                            if (doubleQuote != -1) {
                                seekLoc = min(quote, doubleQuote);
                            } else {
                                seekLoc = quote;
                            }
                        } else {
                            if (doubleQuote != -1) {
                                seekLoc = doubleQuote;
                            }
                        }
                    } else {
                        stop = true;
                    }
                }
                // The substring runs from just after "(" up to and including the ";", and
                // betterSplit turns both into separators.
                seekLoc = fileContents.IndexOf("(", seekLoc);
                int endLoc = fileContents.IndexOf(";", seekLoc);
                string substring = fileContents.Substring(seekLoc + 1, endLoc - seekLoc);
                string[] delimiters;
                delimiters = new string[] {",", ")", "(", " ", "\r\n", ";"};
                string[] params1 = betterSplit(substring, delimiters);
                int index = 0;
                foreach (string parameter in params1) {
                    // Widths go to the characters in the order they were listed.
                    pcFont.chars[index].width = int.Parse(parameter);
                    index++;
                }
                seekLoc = endLoc;
                // Runs once, and reads four numbers per character: X, Y, Width and Height of its
                // rectangle in the atlas.
                for (int i = 0; i < 1; i++) {
                    seekLoc = fileContents.IndexOf("(", seekLoc);
                    endLoc = fileContents.IndexOf(";", seekLoc);
                    substring = fileContents.Substring(seekLoc + 1, endLoc - seekLoc);
                    string[] params2 = betterSplit(substring, delimiters);
                    index = 0;
                    for (int j = 0; j < params2.Count(); j++) {
                        pcFont.chars[index].rect.X = int.Parse(params2[j]); j++;
                        pcFont.chars[index].rect.Y = int.Parse(params2[j]); j++;
                        pcFont.chars[index].rect.Width = int.Parse(params2[j]); j++;
                        pcFont.chars[index].rect.Height = int.Parse(params2[j]);
                        index++;
                    }
                    seekLoc = endLoc;
                }
                // Offsets come as X,Y pairs, one pair per character, in list order.
                seekLoc = fileContents.IndexOf("(", seekLoc);
                endLoc = fileContents.IndexOf(";", seekLoc);
                substring = fileContents.Substring(seekLoc + 1, endLoc - seekLoc);
                string[] params3 = betterSplit(substring, delimiters);
                index = 0;
                for (int i = 0; i < params3.Count(); i++) {
                    pcFont.chars[index].offset.X = int.Parse(params3[i]); i++;
                    pcFont.chars[index].offset.Y = int.Parse(params3[i]);
                    index++;
                }
                seekLoc = endLoc;
                seekLoc = fileContents.IndexOf("LayerSetAscent", seekLoc);
                endLoc = fileContents.IndexOf(";", seekLoc);
                // The substring starts one letter into the keyword, so only its last token is
                // used. For "LayerSetAscent(12);" that token is "12".
                substring = fileContents.Substring(seekLoc + 1, endLoc - seekLoc);
                string[] params4 = betterSplit(substring, delimiters);
                pcFont.ascent = int.Parse(params4.Last<string>());
                seekLoc = endLoc;
                seekLoc = fileContents.IndexOf("(' ')", seekLoc);
                endLoc = fileContents.IndexOf(";", seekLoc);
                substring = fileContents.Substring(seekLoc + 1, endLoc - seekLoc);
                string[] params5 = betterSplit(substring, delimiters);
                // The space is added after all listed characters and gets only a width, so its
                // rect and offset stay zero.
                PCFont.PCFontChar spaceChar = new PCFont.PCFontChar();
                spaceChar.character = ' ';
                spaceChar.width = int.Parse(params5.Last<string>());
                pcFont.chars.Add(spaceChar);
                seekLoc = endLoc;
                seekLoc = fileContents.IndexOf("SetDefaultPointSize", seekLoc);
                endLoc = fileContents.IndexOf(";", seekLoc);
                substring = fileContents.Substring(seekLoc + 1, endLoc - seekLoc);
                string[] params6 = betterSplit(substring, delimiters);
                // The value goes into pointSize; defaultPointSize keeps the 0 set by the
                // constructor.
                pcFont.pointSize = int.Parse(params6.Last<string>());
                seekLoc = endLoc;


                pcFont.scale = 1;
                // The atlas is the png with the same base name as the script.
                pcFont.image = loadImage(fileName);
                for (index = 0; index < pcFont.chars.Count<PCFont.PCFontChar>(); index++)
                {
                    // Any rectangle whose right edge passes 1024 moves 900 left and one rectangle
                    // height down, as often as needed. For example, X=1000 and Width=40 give 1040,
                    // so X becomes 100 and Y grows by Height.
                    while (pcFont.chars[index].rect.X + pcFont.chars[index].rect.Width > 1024)
                    {
                        pcFont.chars[index].rect.X -= 900;
                        pcFont.chars[index].rect.Y += pcFont.chars[index].rect.Height;
                    }
                }
                return pcFont;
            }
            /// <summary>
            /// Every delimiter becomes the first character of the first delimiter; runs of it
            /// collapse and are trimmed from both ends before the split. For example, "12,
            /// 8\r\n9);" becomes "12,8,9" and then ["12","8","9"].
            /// </summary>
            static string[] betterSplit(string source, string[] delimiters) { //splits the string into chunks using the set of delimiters
                string s = source;
                foreach (string delimiter in delimiters)
                {
                    // This compares string values, so only entries equal to the first delimiter
                    // are left as they are.
                    if (delimiter != delimiters[0])
                    {
                        s = s.Replace(delimiter, delimiters[0].Substring(0, 1));
                    }
                }
                // Replacing pairs again and again leaves one separator however long the run was.
                while(s.IndexOf(delimiters[0].Substring(0, 1) + delimiters[0].Substring(0, 1)) != -1)
                {
                    s = s.Replace(delimiters[0].Substring(0, 1) + delimiters[0].Substring(0, 1), delimiters[0].Substring(0, 1));
                }
                // Leading and trailing separators are removed so Split yields no empty first or
                // last token for int.Parse.
                while (s.IndexOf(delimiters[0]) == 0)
                {
                    s = s.Substring(1);
                }
                while (s.LastIndexOf(delimiters[0]) == s.Length-1)
                {
                    s = s.Substring(0, s.Length - 1);
                }
                return s.Split(new char[] { delimiters[0][0] });
            }
            // MonoGame's ContentManager reads only its own built .xnb files, so the images, sounds
            // and tunes are read from their plain files under the content folder.
            public static Texture2D loadImage(string fileName)
            {
                // The stream is disposed once the texture has been created from it.
                using (Stream stream = TitleContainer.OpenStream(game.Content.RootDirectory + "\\" + fileName + ".png")) {
                    return Texture2D.FromStream(game.GraphicsDevice, stream);
                }
            }
            /// <summary>
            /// The hue shift shader is not shipped, so every effect is MonoGame's plain sprite
            /// effect, which leaves sprites as they are.
            /// </summary>
            public static Effect loadEffect(string fileName) {
                return new SpriteEffect(game.GraphicsDevice);
            }
            public static SoundEffect loadSound(string fileName) {
                // Sounds use the same folder as images but with a .wav extension.
                using (Stream stream = TitleContainer.OpenStream(game.Content.RootDirectory + "\\" + fileName + ".wav")) {
                    return SoundEffect.FromStream(stream);
                }
            }
            public static Song loadTune(string fileName) {
                // Backslashes in the name become forward slashes before the .ogg path is built,
                // and the Uri is created with UriKind.Relative.
                string path = Path.Combine(AppContext.BaseDirectory, game.Content.RootDirectory, fileName.Replace('\\', '/') + ".ogg");
                return Song.FromUri(fileName, new Uri(path, UriKind.Relative));
            }

            public static void setFontScale(PCFont font, float scale) {
                font.scale = scale;
            }
            /// <summary>
            /// Adds the width of each character found by PC.getChar, scales the total and truncates
            /// it. For example, widths 10 and 12 at scale 1.5 give 33.
            /// </summary>
            public static int stringWidth(string inString, PCFont font) {
                if(font == null) {
                    return 0;
                }
                int width = 0;
                for(int i = 0; i < inString.Length; ++i) {
                    PCFont.PCFontChar character = PC.getChar(inString[i], font);
                    // Characters for which PC.getChar returns null add nothing to the width.
                    if(character != null) {
                        width += character.width;
                    }
                }        
                return (int)(width * font.scale);
            }
            /// <summary>
            /// Returns 0 whatever arguments it gets.
            /// </summary>
            public static int sysFont(string faceName, int pointSize, string script, int bold, int italics, int underline) {
                return 0;
            }

            /// <summary>
            /// These unload methods have empty bodies, so nothing is released through them.
            /// </summary>
            public static void unloadFont(PCFont font) {
            }
            public static void unloadImage(Texture2D image) {
            }
            public static void unloadSound(int sound) {
            }
            public static void unloadTune(int tune) {
            }
        }
        /// <summary>
        /// Holds a parsed font. The chars list keeps the script's order, with the space added last.
        /// </summary>
        class PCFont {
            public class PCFontChar {
                public char character;
                public int width;
                /// <summary>
                /// rect is the glyph's area in the atlas image, already wrapped to fit within 1024
                /// pixels by loadFont; offset is the X,Y pair read from the offsets statement.
                /// </summary>
                public Rectangle rect;
                public Vector2 offset;

            }
            public List<PCFontChar> chars;
            public int ascent;
            public Texture2D image;
            public int pointSize;
            public int defaultPointSize;
            /// <summary>
            /// Set to 1 by loadFont and changed by setFontScale; stringWidth multiplies by it.
            /// </summary>
            public float scale;

            public PCFont() {
                chars = new List<PCFontChar>();
                ascent = 0;
                image = null;
                pointSize = 0;
                defaultPointSize = 0;
                scale = 1;
            }
        };
        class random {
            /// <summary>
            /// One shared generator serves every caller; getFloat returns a value from 0 up to, but
            /// not including, 1.
            /// </summary>
            static Random rand = new Random();
            public static float getFloat() {
                return (float)rand.NextDouble();
            }
        }
        class math {
            public static float pi = (float)Math.PI;
            public static float sin(float a) {
                return (float)Math.Sin(a);
            }
            public static float cos(float a) {
                return (float)Math.Cos(a);
            }
        }
        partial class levels {
            /// <summary>
            /// Set on each makeLevel call; the random dream levels use it after the set builder has
            /// filled it.
            /// </summary>
            public static GameBoard board;

            public static void setup() {
                // Key 0 is set 0, level 0 under the set*5+level key that makeLevel uses.
                remainingInstructions.Add(0, instructions0);
            }
            /// <summary>
            /// Level -1 lets the first makeLevel increment land on level 0. In single-level test
            /// mode the level is fixed directly, because makeLevel then does not increment.
            /// </summary>
            public static void newGame() {
                if (levelTest == LEVELTEST_NONE) {
                    currentLevel = -1;
                    currentSet = 0;
                } else if (levelTest == LEVELTEST_SET) {
                    currentLevel = -1;
                    currentSet = testSet;
                } else {
                    currentLevel = testLevel;
                    currentSet = testSet;
                }
                // The starting set is removed, so it is not picked again when play first moves on
                // to another set.
                setsRemaining = range(setsAvailable);
                setsRemaining.Remove(currentSet);
            }

            /// <summary>
            /// Picks a random level from 0 to 4 other than the current one, and a random set from
            /// validDemoSets.
            /// </summary>
            public static void demoGame()
            {
                List<int> remainingLevels = new List<int>();
                for (int i = 0; i < 5; i++)
                {
                    if (i != currentLevel) {
                        remainingLevels.Add(i);
                    }
                }
                // The modulo keeps the index inside the list even if the scaled float reaches the
                // count.
                currentLevel = remainingLevels[(int)(random.getFloat() * remainingLevels.Count()) % remainingLevels.Count()];
                // Stores one less than the chosen level, so makeLevel's increment lands on it. A
                // pick of 0 gives -1 % 5 = -1, and the next makeLevel gives 0.
                currentLevel = (currentLevel - 1) % 5;
                currentSet = validDemoSets[(int)(random.getFloat() * validDemoSets.Count())];
            }

            /// <summary>
            /// Outside set 0 the next makeLevel starts the set again at level 0. In set 0 it
            /// rebuilds the same level.
            /// </summary>
            public static void restartSet() {
                if (currentSet != 0) {
                    currentLevel = -1;
                } else {
                    currentLevel--;
                }                
            }
            /// <summary>
            /// True only on level 4 of the set whose index is setsAvailable-1.
            /// </summary>
            public static bool isFinished() {
                return (currentSet == setsAvailable-1 && currentLevel == 4);
            }
            /// <summary>
            /// In normal play, the level goes up by one, and moving past 4 wraps to 0 and switches
            /// sets when more than one is available. Set test mode wraps within testSet, and level
            /// test mode always rebuilds testLevel of testSet.
            /// </summary>
            public static void makeLevel(GameBoard gameBoard) {
                board = gameBoard;
                if (levelTest == LEVELTEST_NONE) {
                    currentLevel++;
                    if (currentLevel >= 5) {
                        currentLevel = 0;
                        // With only one set, play stays in it and loops through its five levels.
                        if (setsAvailable > 1) {
                            // Demo boards jump to any other set at random and leave setsRemaining
                            // as it is.
                            if (board.demo)
                            {
                                List<int> remainingSets = range(setsAvailable);
                                remainingSets.Remove(currentSet);
                                currentSet = remainingSets[(int)(random.getFloat() * remainingSets.Count())];
                            }
                            else
                            {
                                // Normal play takes sets in queue order, from the front of
                                // setsRemaining.
                                currentSet = setsRemaining[0];
                                setsRemaining.Remove(currentSet);
                                if (setsRemaining.Count() <= 0)
                                {
                                    // Once the queue is empty it is refilled with every set in
                                    // random order, by drawing random entries out of a full list.
                                    // The refill can include the set just played.
                                    List<int> remainingSets = range(setsAvailable);
                                    while (remainingSets.Count() > 0)
                                    {
                                        //while we haven't ensured that all sets have been selected
                                        int index = (int)(random.getFloat() * remainingSets.Count());
                                        setsRemaining.Add(remainingSets[index]);
                                        remainingSets.RemoveAt(index);
                                    }
                                }
                            }
                        }
                    }
                } else if (levelTest == LEVELTEST_SET) {
                    currentLevel++;
                    currentSet = testSet;
                    if (currentLevel >= 5) {
                        currentLevel = 0;
                    }
                } else {
                    currentLevel = testLevel;
                    currentSet = testSet;
                }
                // Speed depends only on the set, not on the level within it.
                board.levelSpeed = pow(1.05f, currentSet);
                // The set's builder fills the board for currentLevel.
                setFuncs[currentSet]();
                if (levelTest == LEVELTEST_NONE || testHelp) {
                    if (!gameBoard.demo) {
                        // Set 2, level 3 gives key 13. Instructions are never shown on demo
                        // boards, and in test modes only when testHelp is on.
                        int key = currentSet * 5 + currentLevel;
                        if (remainingInstructions.ContainsKey(key) && remainingInstructions[key] != null) {
                            instructions(remainingInstructions[key]);
                        }
                    }
                }
            }

            /// <summary>
            /// Builds a random set's level-4 layout, then gives it the dark dream zone, colours,
            /// rhyming titles and darker fish.
            /// </summary>
            public static void randomHard() {
                int oldLevel = currentLevel;
                currentLevel = 4;
                List<levelCreationFunction> setList = new List<levelCreationFunction>();
                for (int i = 0; i < setsAvailable; i++) {
                    setList.Add(setFuncs[i]);
                }
                // The two random builders are taken out so the pick cannot call randomHard or
                // randomEasy, which would start the same random selection again.
                setList.Remove(randomEasy);
                setList.Remove(randomHard);
                setList[(int)(random.getFloat() * setList.Count())]();
                // The real level is restored after the layout is built, so the title chosen below
                // follows the player's actual level.
                currentLevel = oldLevel;
                zone("Subconscious Stream", "(Another dream sequence)");
                board.targetBoardColour = cf(new Vector3(0, 0, 0));
                board.targetBoardColourize = cf(new Vector3(0.1f, 0, 0));
                if (currentLevel == 0) {
                    title("asdf");
                } else if (currentLevel == 1) {
                    title("ARGH! What is this? Such a horrible dream!", "Oh those wickedly fish! In their eyes there's a gleam...");
                } else if (currentLevel == 2) {
                    title("...of anger? No. Sadness? No. Joyness? No. Sin?", "No, it's none of these things! Tell me, why do they grin?");
                } else if (currentLevel == 3) {
                    title("Was it something I've done? Was it something I said?", "Was it eating them? Yes! They don't want to be dead!");
                } else {
                    title("They're taunting me! Haunting me! Please make them stop!", "My tummy's so sore that I think it might...");
                }
                tune("main");

                // Each food and threat colour is passed through cl with black and 0.8, and the
                // result is written back as truncated ints.
                foreach (GameBoard.Fishie food in board.food)
                {
                    Vector3 colour = new Vector3(food.colour[0], food.colour[1], food.colour[2]);
                    colour = cl(colour, black, 0.8f);
                    food.colour[0] = (int)colour.X;
                    food.colour[1] = (int)colour.Y;
                    food.colour[2] = (int)colour.Z;
                }
                foreach (GameBoard.Fishie threat in board.threats)
                {
                    Vector3 colour = new Vector3(threat.colour[0], threat.colour[1], threat.colour[2]);
                    colour = cl(colour, black, 0.8f);
                    threat.colour[0] = (int)colour.X;
                    threat.colour[1] = (int)colour.Y;
                    threat.colour[2] = (int)colour.Z;
                }
            }
            /// <summary>
            /// Like randomHard, but it builds a level-0 layout and picks only from the first five
            /// set builders. It uses the lighter "Siesta Springs" zone and colours.
            /// </summary>
            public static void randomEasy() {
                int oldLevel = currentLevel;
                currentLevel = 0;
                List<levelCreationFunction> setList = new List<levelCreationFunction>();
                for (int i = 0; i < 5; i++) {
                    setList.Add(setFuncs[i]);
                }
                setList.Remove(randomEasy);
                setList.Remove(randomHard);
                setList[(int)(random.getFloat() * setList.Count())]();
                currentLevel = oldLevel;
                zone("Siesta Springs", "(Dream sequence ahead)");
                board.targetBoardColour = cf(new Vector3(0.5f, 0.3f, 0.3f));
                board.targetBoardColourize = cf(new Vector3(1, 1, 1));
                if (currentLevel == 0) {
                    title("asdf");
                } else if (currentLevel == 1) {
                    title("My belly is telling me now it feels great.", "Let's rest and remember the things that we ate.");
                } else if (currentLevel == 2) {
                    title("I'm dreaming of all our adventures today,", "before all the mean fish had come out to play.");
                } else if (currentLevel == 3) {
                    title("Such crunching and munching, and so much to eat,", "finding fast food in the fish that we meet.");
                } else if (currentLevel == 4) {
                    title("Thinking back on this snacking has boosted my mood.", "I no longer hunger, but let's get more food.");
                }
                tune("main");
                // Only food is tinted here, through cl with (255,200,200) and 0.5; threats keep
                // the colours their builder gave them.
                foreach (GameBoard.Fishie food in board.food) {
                    Vector3 colour = new Vector3(food.colour[0], food.colour[1], food.colour[2]);
                    colour = cl(colour, new Vector3(255, 200, 200), 0.5f);
                    food.colour[0] = (int)colour.X;
                    food.colour[1] = (int)colour.Y;
                    food.colour[2] = (int)colour.Z; 
                }
            }
        }
    }
}
