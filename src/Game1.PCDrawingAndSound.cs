/*
 * Records drawing calls into per-layer command lists during a frame and replays them at the end of
 * the frame through a stencil mask. Each queueing method takes a DrawCommand from
 * getNextCommand(type) and fills it in; doDeferredDraw then runs the stencil list, the fishie list
 * and the norsaza list in that order, each through processDrawCommands. The stencil values built
 * up across frames decide which layer shows at each pixel, and a band of tint overlays shades
 * pixels near the switch-over value. The same class also wraps SoundEffect and MediaPlayer
 * playback and controller rumble, and PCR keeps the game reference plus a few size helpers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using System.IO.IsolatedStorage;

namespace FishieVsNORSAZA
{
	#region Game1
	public partial class Game1 : Microsoft.Xna.Framework.Game
	{
		#region PC
		private partial class PC
		{
				/// <summary>
				/// Stretched over rectangles for FILLRECT and for the full-screen quads in
				/// doDeferredDraw, so it must hold a texture by the time any of those are drawn.
				/// </summary>
				static Texture2D blankTexture = null;

				/// <summary>
				/// Flipped on every doDeferredDraw call, so the full-screen stencil decrement runs
				/// on every second frame only.
				/// </summary>
				static bool doWander = true;

				/// <summary>
				/// The stencil buffer is cleared only while this is true and it is reset straight
				/// after, so stencil values carry over from frame to frame until something sets it
				/// again.
				/// </summary>
				public static bool clearStencil = true;

			/*
			 * Draw Commands
			 */
			private class DrawCommand
			{
				/// <summary>
				/// Replay opcodes; DRAWIMAGE and DRAWIMAGEF, and DRAWIMAGEROT and DRAWIMAGEROTF,
				/// are handled identically by processDrawCommands.
				/// </summary>
				public enum COMMAND
				{
					FINISH,
					SETCOLOURIZE,
					DRAWIMAGE,
					DRAWIMAGEF,
					DRAWIMAGEROT,
					DRAWIMAGEROTF,
					DRAWIMAGESCALED,
					DRAWIMAGEROTSCALEDF,
					DRAWSTRING,
					HUESHIFT,
					DRAWMODEADD,
					DRAWMODENORMAL,
					FILLRECT,
					SETCOLOUR,
					SETFONT
				};

				/// <summary>
				/// Selects which of the other fields processDrawCommands reads.
				/// </summary>
				public COMMAND command;

				/// <summary>
				/// Read by SETCOLOURIZE (1 colourizes, anything else reverts to white) and HUESHIFT
				/// (non-zero turns the shader on).
				/// </summary>
				public int flag;

				public Texture2D image;

				/// <summary>
				/// Top-left of the target in the 800x600 playfield, or the text baseline start for
				/// DRAWSTRING.
				/// </summary>
				public float x;

				public float y;

				public float angle;

				/// <summary>
				/// Target size in pixels; the scaled image commands divide it by the texture size
				/// to get the scale.
				/// </summary>
				public float width;

				public float height;

				public float rotation;

				public string text;

				/// <summary>
				/// Raw channel values; they are clamped to 0..255 only when the SETCOLOUR command
				/// is replayed.
				/// </summary>
				public int red, green, blue, alpha;

				public PCFont font;
			};

			/// <summary>
			/// Tint for image commands: white unless colourize is on, in which case it follows
			/// specifiedDrawColour.
			/// </summary>
			static Color actualDrawColour = Color.White;

			/// <summary>
			/// Last colour set by SETCOLOUR; strings and filled rectangles use it directly, and
			/// doDeferredDraw also reuses it for its overlay quads.
			/// </summary>
			static Color specifiedDrawColour = Color.White;

			/// <summary>
			/// When true, each SETCOLOUR also updates actualDrawColour.
			/// </summary>
			static bool drawingColourized = false;

			/// <summary>
			/// Mirrors which blend mode the current sprite batch was begun with, so a mode command
			/// can tell whether a restart is needed.
			/// </summary>
			static bool drawingAdditive = false;

			/// <summary>
			/// Whether the hue shift effect pass is currently begun around the sprite batch.
			/// </summary>
			static bool hueShifting = false;

			/// <summary>
			/// The tune last passed to playTune; getTune only reports it while MediaPlayer is
			/// playing.
			/// </summary>
			static Song currentTune = null;


			/*
			 * Graphics
			 */
			static Vector2 drawPosition = new Vector2(0, 0);

			/// <summary>
			/// Scratch values reused by every command and overlay instead of building new ones per
			/// draw.
			/// </summary>
			static Rectangle drawRect = new Rectangle();

			static SpriteEffects effects = SpriteEffects.None;

			static Vector2 drawOrigin = new Vector2(0, 0);

			/// <summary>
			/// Starts at zero but every command that passes it to SpriteBatch sets both components
			/// first.
			/// </summary>
			static Vector2 drawScale = new Vector2(0, 0);

			/// <summary>
			/// Persists across layers and frames because doDeferredDraw does not reset it, so a
			/// SETFONT in one list applies to later lists until another SETFONT.
			/// </summary>
			static PCFont currentFont = null;

			/*
			 * Audio
			 */
			static float volume = 0f;

			/// <summary>
			/// Only stored and returned by the tune volume accessors shown here.
			/// </summary>
			static float tuneVolume = 0.5f;

			static float oldTuneVolume = 0.5f;

			static bool onBeat = false;

			static int beatCount = 0;

			static VisualizationData visualizationData = new VisualizationData();

			/*
			 * Input
			 */
			static float leftRumbleCooldown = 0.0f;

			/// <summary>
			/// Raised by rumble to the longest pending request per motor, in the same time units as
			/// the rumble arguments.
			/// </summary>
			static float rightRumbleCooldown = 0.0f;

			/*
			 * Deferred Draw Commands
			 */
			static List<DrawCommand> fishieCommands = new List<DrawCommand>();

			/// <summary>
			/// One list per layer. Only the first entries up to the matching counter are valid for
			/// the current frame; entries beyond it are ignored by processDrawCommands.
			/// </summary>
			static List<DrawCommand> norsazaCommands = new List<DrawCommand>();

			static List<DrawCommand> stencilCommands = new List<DrawCommand>();

			/// <summary>
			/// Set back to zero once the list has been replayed, so each frame starts with an empty
			/// queue for every layer.
			/// </summary>
			static int fishieCommandCounter = 0;

			static int norsazaCommandCounter = 0;

			static int stencilCommandCounter = 0;

			/// <summary>
			/// Replays the three queued lists in a fixed order: the stencil list first, to raise
			/// the mask, then the fishie and norsaza layers, each clipped by the mask, and finally
			/// the tint overlays that read the same mask. Changing that order changes which layer
			/// the mask chooses.
			/// </summary>
			public static void doDeferredDraw()
			{
				// The shake offset has a random direction and a length of up to 50 *
				// sqrt(worldShake). For example, worldShake 4 gives up to 100 px. Fishie is
				// shifted by +offset and Norsaza by -offset, so the two layers move apart.
				float wanderAngle = random.getFloat() * math.pi * 2.0f;
				float wanderDist = random.getFloat() * pow(Game1.worldShake, 0.5f) * 50.0f;
				float wanderX = math.sin(wanderAngle) * wanderDist;
				float wanderY = math.cos(wanderAngle) * wanderDist;

				{
					// Stencil state is set directly on the device; the SpriteBatch calls below are
					// begun with SaveStateMode.None.
					GraphicsDevice device = game.GraphicsDevice;

					//Settings
					if (clearStencil == true)
					{
						// Zeroes every stencil value; the colour buffer is left alone because only
						// ClearOptions.Stencil is passed.
						device.Clear(ClearOptions.Stencil, Color.Black, 0.0f, 0);

							clearStencil = false;
					}

					// During the stencil list every pixel the batch draws raises its stored value
					// by one, saturating rather than wrapping.
					device.RenderState.StencilEnable = true;
					device.RenderState.StencilFunction = CompareFunction.Always;
					device.RenderState.StencilPass = StencilOperation.IncrementSaturation;
					device.RenderState.ReferenceStencil = 1;

					device.RenderState.AlphaBlendEnable = true;
					device.RenderState.SourceBlend = Blend.Zero;
					device.RenderState.DestinationBlend = Blend.One;

					//Reset
					specifiedDrawColour = Color.White;
					// Colour and blend state are reset before each list so one layer's settings do
					// not leak into the next.
					actualDrawColour = Color.White;
					drawingColourized = false;
					drawingAdditive = false;

					//Stencil buffer
					

					transformMatrix = Matrix.CreateTranslation((graphics.PreferredBackBufferWidth - 800) / 2, (graphics.PreferredBackBufferHeight - 600) / 2, 0);
					// The translation centres the 800x600 playfield in the back buffer. For
					// example, a 1024x768 buffer gives an offset of (112, 84) from integer
					// division.
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, transformMatrix);
					// Replays the stencil list with incrementing stencil writes, adding to
					// whatever value each pixel kept from earlier frames.
					processDrawCommands(stencilCommands, stencilCommandCounter);
					spriteBatch.End();
					stencilCommandCounter = 0;

					//Part 2
					if (doWander == true)
					{
						// Covers the whole back buffer, not just the centred playfield, because
						// this quad is drawn with the identity matrix.
						drawRect.X = 0;
						drawRect.Y = 0;
						drawRect.Width = graphics.PreferredBackBufferWidth;
						drawRect.Height = graphics.PreferredBackBufferHeight;

						// Lowers every pixel by one, saturating at zero. With one stencil draw per
						// frame a covered pixel nets +1 every two frames (+1-1, then +1), so it
						// needs about 62 frames to reach 31, while uncovered pixels fall back by
						// one every second frame.
						device.RenderState.StencilPass = StencilOperation.DecrementSaturation;
						device.RenderState.StencilFunction = CompareFunction.Always;

						spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
						specifiedDrawColour.R = 255;
						specifiedDrawColour.G = 255;
						specifiedDrawColour.B = 255;
						specifiedDrawColour.A = 255;
						spriteBatch.Draw(blankTexture, drawRect, specifiedDrawColour);
						spriteBatch.End();
					}
					doWander = !doWander;

					// The comparison is reference against buffer. Fishie draws only where the
					// stored value is below 31, and Norsaza, further down, only where it is 31 or
					// more. The two layers never overlap, and the mask decides which one shows.
					device.RenderState.ReferenceStencil = 31;
					device.RenderState.StencilFunction = CompareFunction.Greater;
					device.RenderState.StencilPass = StencilOperation.Keep;

					// Normal alpha blending for the visible layers.
					device.RenderState.SourceBlend = Blend.SourceAlpha;
					device.RenderState.DestinationBlend = Blend.InverseSourceAlpha;


					//FISHIE!
					specifiedDrawColour = Color.White;
					actualDrawColour = Color.White;
					drawingColourized = false;
					drawingAdditive = false;

					// The fishie layer uses the centring offset plus the shake offset.
					transformMatrix = Matrix.CreateTranslation((graphics.PreferredBackBufferWidth - 800) / 2 + wanderX, (graphics.PreferredBackBufferHeight - 600) / 2 + wanderY, 0);
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, transformMatrix);

					// Drawn only where the stencil value is below 31.
					processDrawCommands(fishieCommands, fishieCommandCounter);

					spriteBatch.End();
					fishieCommandCounter = 0;

					//NORSAZA
					device.RenderState.ReferenceStencil = 31;
					device.RenderState.StencilFunction = CompareFunction.LessEqual;
					device.RenderState.StencilPass = StencilOperation.Keep;

					specifiedDrawColour = Color.White;
					actualDrawColour = Color.White;
					drawingColourized = false;
					drawingAdditive = false;

					transformMatrix = Matrix.CreateTranslation((graphics.PreferredBackBufferWidth - 800) / 2 - wanderX, (graphics.PreferredBackBufferHeight - 600) / 2 - wanderY, 0);
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, transformMatrix);

					// Drawn only where the stencil value is 31 or more, using the opposite shake
					// offset.
					processDrawCommands(norsazaCommands, norsazaCommandCounter);

					spriteBatch.End();
					norsazaCommandCounter = 0;


					//Colour box time
					drawRect.X = 0;
					// Six full-screen quads, one per exact stencil value from 33 down to 28.
					// Values 31 to 33 get black at alpha 63, 31 and 15, and values 30 to 28 get
					// white at alpha 63, 31 and 15. The effect is a shading band that is strongest
					// next to the 31 threshold and fades out on both sides; pixels outside 28..33
					// get no overlay.
					drawRect.Y = 0;
					drawRect.Width = graphics.PreferredBackBufferWidth;
					drawRect.Height = graphics.PreferredBackBufferHeight;

					device.RenderState.StencilPass = StencilOperation.Keep;
					device.RenderState.StencilFunction = CompareFunction.Equal;
					// Equal passes only when the stored value is exactly the reference, so each
					// quad tints just one stencil level.
					device.RenderState.ReferenceStencil = 33;
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
					specifiedDrawColour.R = 0;
					specifiedDrawColour.G = 0;
					specifiedDrawColour.B = 0;
					specifiedDrawColour.A = 15;
					spriteBatch.Draw(blankTexture, drawRect, specifiedDrawColour);
					spriteBatch.End();

					device.RenderState.StencilFunction = CompareFunction.Equal;
					device.RenderState.ReferenceStencil = 32;
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
					specifiedDrawColour.R = 0;
					specifiedDrawColour.G = 0;
					specifiedDrawColour.B = 0;
					specifiedDrawColour.A = 31;
					spriteBatch.Draw(blankTexture, drawRect, specifiedDrawColour);
					spriteBatch.End();

					device.RenderState.StencilFunction = CompareFunction.Equal;
					device.RenderState.ReferenceStencil = 31;
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
					// Color.Black supplies zero RGB; only the alpha is then overridden.
					specifiedDrawColour = Color.Black;
					specifiedDrawColour.A = 63;
					spriteBatch.Draw(blankTexture, drawRect, specifiedDrawColour);
					spriteBatch.End();

					device.RenderState.StencilFunction = CompareFunction.Equal;
					device.RenderState.ReferenceStencil = 30;
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
					specifiedDrawColour.R = 255;
					specifiedDrawColour.G = 255;
					specifiedDrawColour.B = 255;
					specifiedDrawColour.A = 63;
					spriteBatch.Draw(blankTexture, drawRect, specifiedDrawColour);
					spriteBatch.End();

					device.RenderState.StencilFunction = CompareFunction.Equal;
					device.RenderState.ReferenceStencil = 29;
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
					specifiedDrawColour.R = 255;
					specifiedDrawColour.G = 255;
					specifiedDrawColour.B = 255;
					specifiedDrawColour.A = 31;
					spriteBatch.Draw(blankTexture, drawRect, specifiedDrawColour);
					spriteBatch.End();

					device.RenderState.StencilFunction = CompareFunction.Equal;
					device.RenderState.ReferenceStencil = 28;
					spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
					specifiedDrawColour.R = 255;
					specifiedDrawColour.G = 255;
					specifiedDrawColour.B = 255;
					specifiedDrawColour.A = 15;
					spriteBatch.Draw(blankTexture, drawRect, specifiedDrawColour);
					spriteBatch.End();

					// Stencil testing is left enabled after the frame, with Always and Keep, so
					// later drawing passes and does not change the mask.
					device.RenderState.StencilFunction = CompareFunction.Always;
				}
			}

			/// <summary>
			/// Replays the first count commands of a list into the already begun SpriteBatch, and
			/// tracks colourize, blend mode and hue shift state as it goes. Mode commands may end
			/// and restart the batch, so the caller's End call closes whichever batch is open when
			/// the loop finishes.
			/// </summary>
			private static void processDrawCommands(List<DrawCommand> commands, int count)
			{
				int c;
				for (c = 0; c < count; c++)
				{
					DrawCommand command = commands[c];

					switch (command.command)
					{
						case DrawCommand.COMMAND.DRAWIMAGE:

							// Drawn at its natural size with the top-left at (x, y), tinted by
							// actualDrawColour.
							drawPosition.X = command.x;
							drawPosition.Y = command.y;
							spriteBatch.Draw(command.image, drawPosition, actualDrawColour);
							break;

						case DrawCommand.COMMAND.DRAWIMAGEF:

							drawPosition.X = command.x;
							drawPosition.Y = command.y;
							spriteBatch.Draw(command.image, drawPosition, actualDrawColour);
							break;

						case DrawCommand.COMMAND.DRAWIMAGEROT:
						case DrawCommand.COMMAND.DRAWIMAGEROTF:

							// Negating the angle makes callers' angles turn in the opposite sense
							// to SpriteBatch's own rotation direction; the value is in radians as
							// SpriteBatch takes it.
							command.angle = -command.angle;

							// Rotates about the image centre while keeping the unrotated top-left
							// at (x, y). For example, a 64x32 image at (100, 50) gets position
							// (132, 66) and origin (32, 16).
							drawPosition.X = command.x + command.image.Width * 0.5f;
							drawPosition.Y = command.y + command.image.Height * 0.5f;
							drawOrigin.X = command.image.Width * 0.5f;
							drawOrigin.Y = command.image.Height * 0.5f;
							drawScale.X = 1;
							drawScale.Y = 1;

							spriteBatch.Draw(command.image, drawPosition, null, actualDrawColour, command.angle, drawOrigin, drawScale, effects, 0);

							break;

						case DrawCommand.COMMAND.DRAWIMAGEROTSCALEDF:

							command.angle = -command.angle;

							// Centres the scaled image in the target rectangle. For example, a
							// 32x32 image with width 64 and height 16 gets scale (2, 0.5) and
							// rotates about its own centre.
							drawPosition.X = command.x + command.width * 0.5f;
							drawPosition.Y = command.y + command.height * 0.5f;
							drawOrigin.X = command.image.Width * 0.5f;
							drawOrigin.Y = command.image.Height * 0.5f;
							drawScale.X = command.width / command.image.Width;
							drawScale.Y = command.height / command.image.Height;

							spriteBatch.Draw(command.image, drawPosition, null, actualDrawColour, command.angle, drawOrigin, drawScale, effects, 0);

							break;

						case DrawCommand.COMMAND.DRAWIMAGESCALED:

							drawPosition.X = command.x;
							drawPosition.Y = command.y;
							drawOrigin.X = 0;
							drawOrigin.Y = 0;
							// Origin zero keeps the scaled image anchored at its top-left corner.
							drawScale.X = command.width / command.image.Width;
							drawScale.Y = command.height / command.image.Height;

							spriteBatch.Draw(command.image, drawPosition, null, actualDrawColour, 0, drawOrigin, drawScale, effects, 0);

							break;

						case DrawCommand.COMMAND.DRAWSTRING:

							if (currentFont == null)
								return;

							// Characters are laid out left to right; distance holds the scaled
							// advance so far.
							float distance = 0;
							int i;
							for (i = 0; i < command.text.Length; i++)
							{
								PCFont.PCFontChar fontChar = getChar(command.text[i], currentFont);
								if (fontChar != null)
								{
									drawPosition.X = command.x + distance + fontChar.offset.X * currentFont.scale;
									// Subtracting the scaled ascent makes y the text baseline
									// rather than the top of the glyphs.
									drawPosition.Y = command.y + fontChar.offset.Y * currentFont.scale - currentFont.ascent * currentFont.scale;
									drawOrigin.X = 0;
									drawOrigin.Y = 0;
									drawScale.X = currentFont.scale;
									drawScale.Y = currentFont.scale;

									// Text uses specifiedDrawColour, so it takes the set colour
									// whether or not colourize is on.
									spriteBatch.Draw(currentFont.image, drawPosition, fontChar.rect, specifiedDrawColour, 0, drawOrigin, drawScale, effects, 0);
									// Advance is the glyph width times the font scale. For
									// example, width 10 at scale 2 moves the next glyph 20 px
									// right; characters that getChar cannot find are skipped and
									// add no advance.
									distance += fontChar.width * currentFont.scale;
								}
							}

							break;

						case DrawCommand.COMMAND.FILLRECT:

							// Coordinates and size are truncated toward zero, so 10.9 becomes 10.
							drawRect.X = (int)command.x;
							drawRect.Y = (int)command.y;
							drawRect.Width = (int)command.width;
							drawRect.Height = (int)command.height;

							// Like text, filled rectangles ignore colourize and use
							// specifiedDrawColour.
							spriteBatch.Draw(blankTexture, drawRect, specifiedDrawColour);
							break;
							
						case DrawCommand.COMMAND.FINISH:

							// Ends the replay of this list even if more counted entries follow.
							return;

						case DrawCommand.COMMAND.HUESHIFT:
						case DrawCommand.COMMAND.DRAWMODEADD:
						case DrawCommand.COMMAND.DRAWMODENORMAL:
							{
								//Current Things
								bool nowHueShifting = hueShifting;
								if (command.command == DrawCommand.COMMAND.HUESHIFT)
									nowHueShifting = (command.flag != 0);

								bool nowAdditive = drawingAdditive;
								if (command.command == DrawCommand.COMMAND.DRAWMODEADD)
									nowAdditive = true;
								else if (command.command == DrawCommand.COMMAND.DRAWMODENORMAL)
									nowAdditive = false;

								//Whether we need to switch changing state
								if (nowHueShifting == hueShifting && nowAdditive == drawingAdditive)
									break;

								// The blend mode of a SpriteBatch cannot change while it is open,
								// so any change ends the shader pass and the batch and restarts
								// both. The same transformMatrix is reused so the restarted batch
								// keeps the layer's offset.
								if (hueShifting)
								{
									Game1.hueShift.CurrentTechnique.Passes[0].End();
									Game1.hueShift.End();
								}
								spriteBatch.End();

								//Replace
								hueShifting = nowHueShifting;
								drawingAdditive = nowAdditive;

								//Restart sprite batch
								if (drawingAdditive)
									spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None, transformMatrix);
								else
									spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, transformMatrix);

								//Restart shader
								if (hueShifting)
								{
									Game1.hueShift.Begin();
									Game1.hueShift.CurrentTechnique.Passes[0].Begin();
								}
							}
							break;

						case DrawCommand.COMMAND.SETCOLOUR:

							// Each channel is clamped to 0..255 before the byte cast. For example,
							// 300 becomes 255 and -5 becomes 0, instead of wrapping around.
							specifiedDrawColour.R = (byte)Math.Max(Math.Min(command.red, 255), 0);
							specifiedDrawColour.G = (byte)Math.Max(Math.Min(command.green, 255), 0);
							specifiedDrawColour.B = (byte)Math.Max(Math.Min(command.blue, 255), 0);
							specifiedDrawColour.A = (byte)Math.Max(Math.Min(command.alpha, 255), 0);

							// With colourize on, a new colour takes effect on image commands at
							// once.
							if (drawingColourized == true)
								actualDrawColour = specifiedDrawColour;

							break;

						case DrawCommand.COMMAND.SETCOLOURIZE:

							// Colourize picks up the colour set most recently; later SETCOLOUR
							// commands keep it in step.
							if (command.flag == 1) //Colourize to specified draw colour
							{
								actualDrawColour = specifiedDrawColour;
								drawingColourized = true;
							}
							else //Decolourize to white
							{
								actualDrawColour = Color.White;
								drawingColourized = false;
							}
							break;

						case DrawCommand.COMMAND.SETFONT:

							currentFont = command.font;

							break;
					}
				}
			}

			/// <summary>
			/// Call once per frame after all queueing; the replay also empties every queue.
			/// </summary>
			public static void finiDraw()
			{
				//Deferred Drawing
				doDeferredDraw();
			}

			/// <summary>
			/// Keeps the longer of the pending and requested times per motor. For example, a
			/// pending 0.5 with a request of 0.2 stays 0.5.
			/// </summary>
			public static void rumble(float leftTime, float rightTime)
			{
				leftRumbleCooldown = max(leftRumbleCooldown, leftTime);
				rightRumbleCooldown = max(rightRumbleCooldown, rightTime);

				applyRumble();
			}

			/// <summary>
			/// Queued like any other command, so it affects only commands queued after it in the
			/// same layer.
			/// </summary>
			public static void setColourize(int type, int colourize)
			{
				DrawCommand command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.SETCOLOURIZE;
				command.flag = colourize;
			}

			/// <summary>
			/// Turns colourize on for one layer; setColourize(type, 0) turns it off again.
			/// </summary>
			public static void setColourize(int type)
			{
				setColourize(type, 1);
			}

			public static void allowAllAccess(String fileName)
			{
			}

			public static void clearClipRect()
			{
			}

			/// <summary>
			/// The integer coordinates are stored as floats; on replay this behaves exactly like
			/// drawImageF.
			/// </summary>
			public static void drawImage(int type, Texture2D image, int x, int y)
			{
				DrawCommand command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.DRAWIMAGE;
				command.image = image;
				command.x = x;
				command.y = y;
			}

			public static void drawImageF(int type, Texture2D image, float fx, float fy)
			{
				DrawCommand command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.DRAWIMAGEF;
				command.image = image;
				command.x = fx;
				command.y = fy;
			}

			/// <summary>
			/// The angle is negated when replayed.
			/// </summary>
			public static void drawImageRot(int type, Texture2D image, int x, int y, float angle)
			{
				DrawCommand command;
				command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.DRAWIMAGEROT;
				command.image = image;
				command.x = x;
				command.y = y;
				command.angle = angle;
			}

			public static void drawImageRotF(int type, Texture2D image, float x, float y, float angle)
			{
				DrawCommand command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.DRAWIMAGEROTF;
				command.image = image;
				command.x = x;
				command.y = y;
				command.angle = angle;
			}

			/// <summary>
			/// Width and height are the on-screen size, not a scale factor.
			/// </summary>
			public static void drawImageScaled(int type, Texture2D image, float x, float y, float width, float height)
			{
				DrawCommand command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.DRAWIMAGESCALED;
				command.image = image;
				command.x = x;
				command.y = y;
				command.width = width;
				command.height = height;
			}

			/// <summary>
			/// The rectangle (x, y, width, height) is where the image lands before rotation; it
			/// turns about that rectangle's centre.
			/// </summary>
			public static void drawImageRotScaledF(int type, Texture2D image, float x, float y, float angle, float width, float height)
			{
				DrawCommand command;
				command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.DRAWIMAGEROTSCALEDF;
				command.image = image;
				command.x = x;
				command.y = y;
				command.angle = angle;
				command.width = width;
				command.height = height;
			}

			/// <summary>
			/// The font is the one active when this command is replayed, set by the latest SETFONT
			/// in any earlier replayed list.
			/// </summary>
			public static void drawString(int type, String str, float x, float y)
			{
				DrawCommand command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.DRAWSTRING;
				command.text = str;
				command.x = x;
				command.y = y;
			}

			/// <summary>
			/// Any non-zero doShift turns the hue shift effect on; zero turns it off.
			/// </summary>
			public static void hueShift(int type, int doShift)
			{
				DrawCommand command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.HUESHIFT;
				command.flag = doShift;
			}

			/// <summary>
			/// Linear search that returns the first entry whose character matches, or null when the
			/// font has no such character.
			/// </summary>
			public static PCFont.PCFontChar getChar(char search, PCFont font)
			{
				//Search for character index
				int i;
				int count = font.chars.Count();
				for (i = 0; i < count; i++)
				{
					if (font.chars[i].character == search)
						return font.chars[i];
				}

				return null;
			}

			/// <summary>
			/// Queued into one layer; drawmodeNormal(type) switches that layer back.
			/// </summary>
			public static void drawmodeAdd(int type)
			{
				DrawCommand command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.DRAWMODEADD;
			}

			public static void drawmodeNormal(int type)
			{
				DrawCommand command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.DRAWMODENORMAL;
			}

			/// <summary>
			/// Sets the blend mode of both the fishie and the norsaza layer.
			/// </summary>
			public static void drawmodeAdd()
			{
				drawmodeAdd(FISHIE);
				drawmodeAdd(NORSAZA);
			}

			/// <summary>
			/// Queues normal blending for both visible layers; the stencil list is not touched.
			/// </summary>
			public static void drawmodeNormal()
			{
				drawmodeNormal(FISHIE);
				drawmodeNormal(NORSAZA);
			}

			/// <summary>
			/// The integer values are stored as floats and truncated back to integers on replay.
			/// </summary>
			public static void fillRect(int type, int x, int y, int width, int height)
			{
				DrawCommand command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.FILLRECT;
				command.x = x;
				command.y = y;
				command.width = width;
				command.height = height;
			}

			public static void getAppDataFolder()
			{
			}

			public static bool getFullscreen()
			{
				return true;
			}

			public static void markDirty()
			{
				return;
			}

			/// <summary>
			/// Panning is clamped to -1..1 before playing, so 3 becomes 1. Note that
			/// SoundEffect.Play takes volume, pitch, pan in that order.
			/// </summary>
			public static void playSound(SoundEffect sound, float volume, float panning, float pitch)
			{
				sound.Play(volume, pitch, max(-1.0f, min(1.0f, panning)));
			}
			/// <summary>
			/// The shorter overloads default pitch and panning to 0 and volume to 1.
			/// </summary>
			public static void playSound(SoundEffect sound, float volume, float panning)
			{
				playSound(sound, volume, panning, 0.0f);
			}

			public static void playSound(SoundEffect sound, float volume)
			{
				playSound(sound, volume, 0.0f, 0.0f);
			}

			public static void playSound(SoundEffect sound)
			{
				playSound(sound, 1.0f, 0.0f, 0.0f);
			}

			/// <summary>
			/// Returns the playing instance so the caller can stop it later, which a looping sound
			/// needs.
			/// </summary>
			public static SoundEffectInstance playSoundInstance(SoundEffect sound, float volume, float panning, float pitch, bool loop)
			{
				SoundEffectInstance instance;
				instance = sound.CreateInstance();
				instance.Volume = volume;
				instance.Pitch = pitch;
				instance.Pan = max(-1.0f, min(1.0f, panning));
				instance.IsLooped = loop;
				instance.Play();

				return instance;
			}
			/// <summary>
			/// The shorter overloads never loop.
			/// </summary>
			public static SoundEffectInstance playSoundInstance(SoundEffect sound, float volume, float panning)
			{
				return playSoundInstance(sound, volume, panning, 0.0f, false);
			}

			public static SoundEffectInstance playSoundInstance(SoundEffect sound, float volume)
			{
				return playSoundInstance(sound, volume, 0.0f, 0.0f, false);
			}

			public static SoundEffectInstance playSoundInstance(SoundEffect sound)
			{
				return playSoundInstance(sound, 1.0f, 0.0f, 0.0f, false);
			}

			public static void stopSoundInstance(SoundEffectInstance instance)
			{
				instance.Stop();
			}

			/// <summary>
			/// A loop value of 0 plays once and any other value repeats; a null tune stops playback
			/// instead.
			/// </summary>
			public static void playTune(Song tune, int loop)
			{
				if (tune != null)
				{
					MediaPlayer.IsRepeating = !(loop == 0);
					MediaPlayer.Play(tune);
					currentTune = tune;
				}
				else
				{
					stopTune();
				}
			}

			/// <summary>
			/// Stores the value only; it is not passed to MediaPlayer here.
			/// </summary>
			public static void setTuneVolume(float volumeIn)
			{
				if (tuneVolume != volumeIn)
				{
					tuneVolume = volumeIn;
				}
			}

			public static float getTuneVolume()
			{
				return tuneVolume;
			}

			public static float getVolume()
			{
				return volume;
			}

			public static bool getOnBeat()
			{
				return onBeat;
			}

			public static int getBeatCount()
			{
				return beatCount;
			}

			/// <summary>
			/// Returns null while paused or stopped even when currentTune is still set.
			/// </summary>
			public static Song getTune()
			{
				if (MediaPlayer.State != MediaState.Playing)
					return null;

				return currentTune;
			}

			public static String readReg(String key)
			{
				return "";
			}

			public static void setClipRect(float x, float y, float width, float height)
			{
			}

			/// <summary>
			/// Values outside 0..255 are accepted here and clamped when replayed.
			/// </summary>
			public static void setColour(int type, int red, int green, int blue, int alpha)
			{
				DrawCommand command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.SETCOLOUR;
				command.red = red;
				command.green = green;
				command.blue = blue;
				command.alpha = alpha;
			}

			/// <summary>
			/// Takes effect for text replayed after it in this and later lists.
			/// </summary>
			public static void setFont(int type, PCFont font)
			{
				DrawCommand command = getNextCommand(type);
				command.command = DrawCommand.COMMAND.SETFONT;
				command.font = font;
			}

			public static void setFullscreen(bool fullscreen)
			{
			}

			public static void setTranslation(float x, float y)
			{
				return;
			}

			public static void showMouse(bool show)
			{
			}

			/// <summary>
			/// Clears currentTune so getTune keeps returning null even after MediaPlayer state
			/// changes.
			/// </summary>
			public static void stopTune()
			{
				MediaPlayer.Stop();
				currentTune = null;
			}

			/// <summary>
			/// Reads MediaPlayer directly, so it also reflects tunes that were not started through
			/// playTune.
			/// </summary>
			public static bool isTunePlaying()
			{
				return (MediaPlayer.State == MediaState.Playing);
			}

			public static void writeReg(String key, String data)
			{
			}
		}
		#endregion

		#region PCR
		private partial class PCR
		{
			/// <summary>
			/// Set by init.
			/// </summary>
			static Microsoft.Xna.Framework.Game game;

			public static void init(Microsoft.Xna.Framework.Game inGame)
			{
				game = inGame;
			}

			/// <summary>
			/// The same scaled ascent that DRAWSTRING subtracts to turn y into a baseline.
			/// </summary>
			public static float fontAscent(PCFont font)
			{
				return font.ascent * font.scale;
			}

			public static int imageHeight(Texture2D image)
			{
				return image.Height;
			}

			public static int imageWidth(Texture2D image)
			{
				return image.Width;
			}
		}
		#endregion
	}

	#endregion
}
