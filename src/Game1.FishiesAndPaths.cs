/*
 * Simulates and draws the moving actors on the game board: path-following Fishie objects,
 * button-steered PlayerFishie objects and the PlayerBullet objects they fire. Each Fishie asks its
 * MovementProvider for a position on every update. It then layers its own state machine (spawning,
 * swimming, reviving, ingested) on top, plus an optional pull toward a PlayerFishie that is
 * consuming it. A PlayerFishie turns one way or the other by a single button, thrusts along its
 * heading, and bounces off walls and other players. Calling bite on it adds five bullets to the
 * board's list. The providers are ellipse and circle paths driven by an angle that grows with
 * time, and they also choose the animated overlay frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace FishieVsNORSAZA
{
	public partial class Game1 : Microsoft.Xna.Framework.Game
	{
		partial class GameBoard : Board
		{
			public partial class Fishie
			{
				/// <summary>
				/// State codes held in the state field. update moves a fish from SPAWNING after 200
				/// units or from REVIVING after 100 units to SWIMMING, and only SWIMMING advances
				/// the path.
				/// </summary>
				public static int STATE_SWIMMING = 0;
				public static int STATE_INGESTED = 1;
				public static int STATE_REVIVING = 2;
				public static int STATE_SPAWNING = 3;
				
				/// <summary>
				/// Tint truncated from the constructor's Vector3; draw swaps the second and third
				/// entries on the NORSAZA layer.
				/// </summary>
				public int[] colour = {0, 0, 0};
				
				/// <summary>
				/// Every fish starts in SPAWNING with a zero-delta path read, so the provider's
				/// clock does not advance; that spawn position also becomes the first revive point.
				/// </summary>
				public Fishie(MovementProvider movementProvider, bool big, Vector3 colour, int group, int level, int set)
				{
					this.consumer = null;
					this.movementProvider = movementProvider;
					this.group = group;
					this.level = level;
					this.set = set;
					if (big)
					{
						this.imageLeft = bigLeftImage;
						this.imageRight = bigRightImage;
						this.shadow = bigShadow;
						this.overlay = bigOverlay;
						this.overlayAlt = bigOverlayAlt;
					}
					else
					{
						this.imageLeft = smallLeftImage;
						this.imageRight = smallRightImage;
						this.shadow = smallShadow;
						this.overlay = smallOverlay;
						this.overlayAlt = smallOverlayAlt;
					}
					// Radii are half the image width and centre the sprite on the position; the
					// height is never read, so each sprite is centred as if square.
					this.radius = PCR.imageWidth(this.imageLeft) * 0.5f;
					this.shadowRadius = PCR.imageWidth(this.shadow) * 0.5f;
					
					this.angle = 0f;
					this.dx = 0f;
					this.dy = 0f;
					
					this.big = big;
					this.colour[0] = (int)colour.X;
					this.colour[1] = (int)colour.Y;
					this.colour[2] = (int)colour.Z;
					
					doAltOverlay = false;
					
					state = STATE_SPAWNING;
					stateTime = 0f;
					
					Vector2 pos = movementProvider.update(0f);
					this.positionx = pos.X;
					this.positiony = pos.Y;
					
					// A provider that reports an angle sets the heading; otherwise update derives
					// it from each frame's motion.
					if (movementProvider.providesAngle())
					{
						this.angle = movementProvider.getAngle();
					}
					
					revivex = this.positionx;
					revivey = this.positiony;
				}
				
				public void update(float delta)
				{
					// stateTime counts delta units since the last state change; each transition
					// below resets it to zero.
					stateTime += delta;
					
					// The previous position is kept so that dx and dy cover all of this frame's
					// movement, including the revive easing and the consumer pull.
					float lastx = positionx;
					float lasty = positiony;
					
					// Only swimming fish advance their provider. Spawning and reviving fish leave
					// the path clock paused, and ingested fish stay where they are.
					if (state == STATE_SWIMMING)
					{
						Vector2 pos = movementProvider.update(delta);
						this.positionx = pos.X;
						this.positiony = pos.Y;
						if (movementProvider.providesAngle())
						{
							this.angle = movementProvider.getAngle();
						}
					}
					
					// These checks run after movement, so a fish whose state ends this frame keeps
					// its last position and resumes along the path on the next update.
					if (state == STATE_REVIVING && stateTime >= 100f)
					{
						state = STATE_SWIMMING;
						stateTime = 0f;
					}
					
					if (state == STATE_SPAWNING && stateTime >= 200f)
					{
						state = STATE_SWIMMING;
						stateTime = 0f;
					}
					
					if (state == STATE_REVIVING)
					{
						// Ease-out on t in 0..1: at stateTime 50, t is 0.5 and becomes 0.75, so
						// the fish sits three quarters of the way from the revive point to its
						// place on the path, read with a zero delta so the path time holds.
						float t = stateTime / 100f;
						t = 1f - (1f - t) * (1f - t);
						Vector2 pos = movementProvider.update(0f);
						positionx = t * pos.X + (1f - t) * this.revivex;
						positiony = t * pos.Y + (1f - t) * this.revivey;
					}
					
					// While being consumed, the position blends toward the consumer, with f
					// falling from 1 to 0 as consumeTime runs out. With initialConsumeTime 10.25,
					// after 5.125 units f is 0.5 and the fish sits halfway. Once the time is used
					// up, the clamp keeps it on the consumer.
					if (consumer != null)
					{
						consumeTime -= delta;
						float f = max(consumeTime / initialConsumeTime, 0f);
						positionx = positionx * f + consumer.positionx * (1f - f);
						positiony = positiony * f + consumer.positiony * (1f - f);
					}
					
					dx = positionx - lastx;
					dy = positiony - lasty;
					
					// Without a provider angle, the heading comes from this frame's displacement,
					// and the old angle is passed to vToA as well.
					if (!movementProvider.providesAngle())
					{
						angle = vToA(dx, dy, angle);
					}
					
					// A consumed fish's heading comes from the offset from consumer to fish,
					// overriding both sources above.
					if (consumer != null)
					{
						angle = vToA(positionx - consumer.positionx, positiony - consumer.positiony, angle);
					}
				}
				
				public void draw(bool left, float time)
				{
					// Ingested fish draw nothing here, and drawFlare and drawShadow skip them too.
					if (state != STATE_INGESTED)
					{
						if (state != STATE_SPAWNING)
						{
							// A fixed tilt of 0.05 radians for big fish or 0.1 for small ones is
							// subtracted when left is true and added otherwise.
							float angle = this.angle + (left ? -1f : 1f) * (big ? 0.05f : 0.1f);
							
							PC.drawmodeNormal(FISHIE);
							PC.setColourize(FISHIE, 1);
							// Swimming fish are opaque. The only other state reaching here is
							// reviving, which is drawn at alpha 63 so it looks faded.
							if (state == STATE_SWIMMING)
							{
								PC.setColour(FISHIE, colour[0], colour[1], colour[2], 255);
							}
							else
							{
								PC.setColour(FISHIE, colour[0], colour[1], colour[2], 63);
							}
							Texture2D img;
							if (left)
							{
								img = imageLeft;
							}
							else
							{
								img = imageRight;
							}
							PC.drawImageRotF(FISHIE, img, positionx - radius, positiony - radius, angle);
							// The overlay is drawn with colourize off, so it keeps its own colours
							// over the tinted body.
							PC.setColourize(FISHIE, 0);
							PC.drawmodeNormal(FISHIE);
							if (doAltOverlay)
							{
								PC.drawImageRotF(FISHIE, overlayAlt, positionx - radius, positiony - radius, angle);
							}
							else
							{
								PC.drawImageRotF(FISHIE, overlay, positionx - radius, positiony - radius, angle);
							}
			
							// Big fish take the provider's nasty frame and small fish its food
							// frame. A null frame, which the base MovementProvider returns, skips
							// the whole NORSAZA pass.
							Texture2D norsazaFrame = big ? movementProvider.getNorsazaFrameNasty() : movementProvider.getNorsazaFrameFood();
							if (norsazaFrame != null)
							{
								// Reads as big ? (rotateNasty ? angle : PI) : (rotateFood ? angle
								// : PI), so non-rotating frames are drawn at a fixed angle of PI.
								float norsazaAngle = big ? movementProvider.norsazaRotateNasty() ? angle : (float)Math.PI : movementProvider.norsazaRotateFood() ? angle : (float)Math.PI;
								PC.drawmodeAdd(NORSAZA);
								if (state == STATE_SWIMMING)
								{
									// The additive colour swaps the green and blue channels of the
									// tint. Non-swimming fish dim by quartering each channel
									// rather than by lowering alpha.
									PC.setColour(NORSAZA, colour[0], colour[2], colour[1], 255);
								}
								else
								{
									PC.setColour(NORSAZA, colour[0] / 4, colour[2] / 4, colour[1] / 4, 255);
								}
								PC.drawImageRotF(NORSAZA, norsazaFrame, positionx - norsazaFrame.Width * 0.5f, positiony - norsazaFrame.Height * 0.5f, norsazaAngle);
								
								if (big)
								{
									// Big fish add a double-size copy centred up to 10 units away
									// on each axis. It is re-jittered every draw and drawn at half
									// intensity with unswapped channels.
									float x = positionx + random.getFloat() * 20f - 10f;
									float y = positiony + random.getFloat() * 20f - 10f;
									PC.setColour(NORSAZA, colour[0] / 2, colour[1] / 2, colour[2] / 2, 255);
									PC.drawImageRotScaledF(NORSAZA, norsazaFrame, x - norsazaFrame.Width * 1f, y - norsazaFrame.Height * 1f, norsazaAngle, norsazaFrame.Width * 2, norsazaFrame.Height * 2);
								}
							}
						}
						else
						{
							// A spawning fish shows a shape that shrinks linearly from its radius
							// to nothing over 200 units, drawn the same on both layers: a square
							// for big fish and a plus sign for small ones.
							if (big)
							{
								float r = (1f - stateTime / 200f) * this.radius;
								PC.setColour(FISHIE, this.colour[0], this.colour[1], this.colour[2], 255);
								PC.fillRect(FISHIE, (int)(positionx - r), (int)(positiony - r), (int)(r * 2f), (int)(r * 2f));
								PC.setColour(NORSAZA, this.colour[0], this.colour[1], this.colour[2], 255);
								PC.fillRect(NORSAZA, (int)(positionx - r), (int)(positiony - r), (int)(r * 2f), (int)(r * 2f));
							}
							else
							{
								// r1 is the arm half-length and r2 a quarter of it. At stateTime
								// 100 on a radius 16 fish, r1 is 8 and r2 is 2, so each bar is 16
								// long and 4 thick.
								float r1 = (1f - stateTime / 200f) * this.radius;
								float r2 = (1f - stateTime / 200f) * this.radius * 0.25f;
								PC.setColour(FISHIE, this.colour[0], this.colour[1], this.colour[2], 255);
								PC.fillRect(FISHIE, (int)(positionx - r2), (int)(positiony - r1), (int)(r2 * 2f), (int)(r1 * 2f));
								PC.fillRect(FISHIE, (int)(positionx - r1), (int)(positiony - r2), (int)(r1 * 2f), (int)(r2 * 2f));
								PC.setColour(NORSAZA, this.colour[0], this.colour[1], this.colour[2], 255);
								PC.fillRect(NORSAZA, (int)(positionx - r2), (int)(positiony - r1), (int)(r2 * 2f), (int)(r1 * 2f));
								PC.fillRect(NORSAZA, (int)(positionx - r1), (int)(positiony - r2), (int)(r1 * 2f), (int)(r2 * 2f));
							}
						}
					}
				}
				
				public void drawFlare(float time)
				{
					if (state != STATE_INGESTED && !big)
					{
						// The fifteenth power lights the flare only near the sine's peaks. |sin|
						// must reach about 0.82 to pass the cutoff of 10, and at |sin| 0.9 the
						// alpha is about 41. The phase drifts with time and shifts with heading.
						int blueness = (int)(abs(pow(math.sin(angle + time * 0.01f), 15f)) * 200f);
						if (blueness < 10)
						{
							return;
						}
						PC.drawmodeAdd(FISHIE);
						PC.setColourize(FISHIE, 1);
						PC.setColour(FISHIE, colour[0], colour[1], colour[2], blueness);
						
						// The flare is a 40 by 40 image centred on the fish, drawn additively with
						// the fish tint.
						PC.drawImageScaled(FISHIE, flareImage, positionx - 20f, positiony - 20f, 40f, 40f);
					}
				}
				
				public void drawShadow()
				{
					if (state != STATE_INGESTED)
					{
						// shadowPos displaces the shadow's top-left corner; player shadows use the
						// same helper.
						float x = shadowPos(positionx - this.shadowRadius, 1f);
						float y = shadowPos(positiony - this.shadowRadius, 1f);
						PC.drawImageF(FISHIE, shadow, x, y);
					}
				}
				
				/// <summary>
				/// Starts update's 100-unit ease from (x, y) back onto the path;
				/// groupConsumeRelease calls it with the current position.
				/// </summary>
				public void revive(float x, float y)
				{
					state = STATE_REVIVING;
					stateTime = 0f;
					this.revivex = x;
					this.revivey = y;
				}
				
				/// <summary>
				/// Clearing the consumer stops the pull in update; the fish stays hidden until
				/// revive changes its state.
				/// </summary>
				public void ingest()
				{
					state = STATE_INGESTED;
					stateTime = 0f;
					consumer = null;
				}
				
				/// <summary>
				/// The sound pool rotates: the last entry plays and is reinserted at index 0, 1 or
				/// 2, so with four or more sounds the one just played is not next. Pan maps x 0 to
				/// -1 and x 600 to 1. The cooldown is half the clip length in seconds and is only
				/// set here.
				/// </summary>
				public void hooray()
				{
					if (hoorayCooldown <= 0f)
					{
						SoundEffect sound = hooraySounds[hooraySounds.Count - 1];
						hooraySounds.RemoveAt(hooraySounds.Count - 1);
						PC.playSound(sound, 1f, (this.positionx - 300f) / 300f, 0f);
						hooraySounds.Insert((int)(random.getFloat() * 3f), sound);
						hoorayCooldown = (float)sound.Duration.TotalSeconds * 0.5f;
					}
				}
				
				public void scream()
				{
					// Same rotation as hooray but with no cooldown, at volume 0.3 and a random
					// pitch between -0.25 and 0.25.
					SoundEffect sound = screamSounds[screamSounds.Count - 1];
					screamSounds.RemoveAt(screamSounds.Count - 1);
					PC.playSound(sound, 0.3f, (this.positionx - 300f) / 300f, random.getFloat() * 0.5f - 0.25f);
					screamSounds.Insert((int)(random.getFloat() * 3f), sound);
				}
				
				public void roar()
				{
					// Uses scream's volume and pitch spread but draws from the roar pool.
					SoundEffect sound = roarSounds[roarSounds.Count - 1];
					roarSounds.RemoveAt(roarSounds.Count - 1);
					PC.playSound(sound, 0.3f, (this.positionx - 300f) / 300f, random.getFloat() * 0.5f - 0.25f);
					roarSounds.Insert((int)(random.getFloat() * 3f), sound);
				}
				
				/// <summary>
				/// Repeating the same consumer does not restart the timer. The pull time is a
				/// quarter of the distance plus 0.25, so a consumer 40 units away takes 10.25 units
				/// to arrive.
				/// </summary>
				public void groupConsume(PlayerFishie consumer)
				{
					if (this.consumer != consumer)
					{
						this.consumer = consumer;
						initialConsumeTime = pow(pow(consumer.positionx - positionx, 2f) + pow(consumer.positiony - positiony, 2f), 0.5f) * 0.25f + 0.25f;
						consumeTime = initialConsumeTime;
					}
				}
				
				/// <summary>
				/// Only the current consumer can release the fish, and only a swimming fish is
				/// freed: it revives from its pulled position and eases back to its path. Otherwise
				/// the consumer stays set.
				/// </summary>
				public void groupConsumeRelease(PlayerFishie releaser)
				{
					if (this.consumer == releaser)
					{
						if (state == STATE_SWIMMING)
						{
							this.consumer = null;
							revive(positionx, positiony);
						}
					}
				}
			}
			
			/// <summary>
			/// A projectile from PlayerFishie.bite. It moves in a straight line while its fish
			/// sprite spins, and it draws a dim copy at its previous drawn position.
			/// </summary>
			public class PlayerBullet
			{
				/// <summary>
				/// Indexed by bitIndex, so it needs at least five entries for the bullets bite
				/// creates.
				/// </summary>
				public static List<Texture2D> fishieImages;
				public static Texture2D norsazaImage = null;
				public float positionx, positiony;
				public float dx, dy;
				public float a;
				public bool seenBefore;
				public float lastDrawx, lastDrawy;
				public float fa, da;
				public int bitIndex;
				public int r, g, b;
				
				public PlayerBullet(float xin, float yin, float dxin, float dyin, float ain, float iin, int bitIn, int rin, int gin , int bin)
				{
					this.positionx = xin;
					this.positiony = yin;
					this.dx = dxin;
					this.dy = dyin;
					// Atan2 takes x first, which matches the sin-for-x, cos-for-y convention used
					// throughout. The image therefore points along the actual velocity, including
					// the shooter's own motion.
					this.a = (float)Math.Atan2(dxin, dyin);
					this.seenBefore = false;
					// Spin starts at a random phase. The spin rate scales with the spread index,
					// so a bite's centre bullet (index 0) does not spin and the outer pair spin
					// fastest, in opposite directions.
					this.fa = random.getFloat() * (float)Math.PI * 2f;
					this.da = iin * 0.1f;
					this.bitIndex = bitIn;
					r = rin;
					g = gin;
					b = bin;
				}
				
				public bool update(float delta)
				{
					positionx += dx * delta;
					positiony += dy * delta;
					
					fa += da * delta;
					
					// Returns false once the bullet leaves the -300..900 range on either axis, and
					// true while it is inside.
					if (positionx < -300 || positionx > 900 || positiony < -300 || positiony > 900)
					{
						return false;
					}
					
					return true;
				}
				
				public void draw()
				{
					PC.drawmodeNormal(FISHIE);
					PC.setColourize(FISHIE, 1);
					// Bullets with bitIndex 0 or 1 are drawn white; the rest take the shooter's
					// colour.
					if (bitIndex < 2)
					{
						PC.setColour(FISHIE, 255, 255, 255, 255);
					}
					else
					{
						PC.setColour(FISHIE, r, g, b, 255);
					}
					Texture2D fishieImage = fishieImages[bitIndex];
					PC.drawImageRotF(FISHIE, fishieImage, (int)(positionx - PCR.imageWidth(fishieImage) * 0.5f), (int)(positiony - PCR.imageHeight(fishieImage) * 0.5f), fa);
					
					PC.setColour(NORSAZA, 255, 255, 255, 255);
					PC.drawImageRotF(NORSAZA, norsazaImage, positionx - PCR.imageWidth(norsazaImage) * 0.5f, positiony - PCR.imageHeight(norsazaImage) * 0.5f, a);
					// From the second draw on, a grey copy at the last drawn position gives a
					// one-frame trail. The position is saved after drawing for the next call.
					if (seenBefore)
					{
						PC.setColour(NORSAZA, 127, 127, 127, 255);
						PC.drawImageRotF(NORSAZA, norsazaImage, lastDrawx - PCR.imageWidth(norsazaImage) * 0.5f, lastDrawy - PCR.imageHeight(norsazaImage) * 0.5f, a);
					}
					
					seenBefore = true;
					lastDrawx = positionx;
					lastDrawy = positiony;
				}
			}
		}
		
		/// <summary>
		/// A fish steered by one button. The button picks the turning direction, thrust always
		/// pushes along the heading, and a change of direction adds a splash impulse. When
		/// playerDriven is false, the fish presses its own button on a timer.
		/// </summary>
		class PlayerFishie
		{
			public static Texture2D imageLeft;
			public static Texture2D imageRight;
			
			public static Texture2D imageEatLeft;
			public static Texture2D imageEatRight;
			public static Texture2D imagePukeLeft;
			public static Texture2D imagePukeRight;
			public static SoundEffect eatSound;
			public static List<SoundEffect> splishSounds;
			
			public static List<Texture2D> norsazaFrames;
			
			public float positionx, positiony;
			public float angle;
			/// <summary>
			/// button is the requested direction; goLeft follows it, and any mismatch between the
			/// two triggers a splash.
			/// </summary>
			public bool button;
			public bool goLeft;
			public float velocityx, velocityy;
			
			public float turnTime;
			public bool playerDriven;
			public bool smart;
			
			public float radius;
			public float scale;
			public float shadowRadius;
			
			public bool doSplash;
			public float stunTime;
			
			public float time;
			
			public int playerNum;
			
			public bool eatExpression;
			
			public Vector4 colour;
			public float hue;
			
			public GameBoard board;
			
			public PlayerFishie(int playerNum, GameBoard boardIn)
			{
				// Uses this player's entry in the shared buttons list if there is one; otherwise
				// the starting direction is random.
				if (playerNum < buttons.Count())
				{
					button = buttons[playerNum];
				}
				else
				{
					button = random.getFloat() < 0.5f;
				}
				
				board = boardIn;
				goLeft = button;
				velocityx = 0f;
				velocityy = 0f;
				
				positionx = 300f;
				positiony = 300f;
				angle = (float)Math.PI;
				
				// The first AI turn comes after 10 to 60 units of realDelta.
				turnTime = 10f + random.getFloat() * 50f;
				playerDriven = true;
				
				shadowRadius = PCR.imageWidth(GameBoard.Fishie.bigShadow) * 0.5f;
				
				doSplash = false;
				stunTime = 0f;
				
				time = 0f;
				
				this.playerNum = playerNum;
				
				eatExpression = false;
				// playerNum indexes both playerHues and playerColours, so it must be in range for
				// both.
				hue = playerHues[this.playerNum];
				colour = playerColours[this.playerNum];
				
				updateScale();
			}
			
			
			/// <summary>
			/// Scale is fixed at 1.2, so radius is 1.2 times half the big shadow width.
			/// </summary>
			public void updateScale()
			{
				scale = 1.2f;
				radius = scale * PCR.imageWidth(GameBoard.Fishie.bigShadow) * 0.5f;
			}
			
			public void update(float delta, GameBoard board, float realDelta)
			{
				updateScale();
				// m scales turning and thrust, at 0.8 of delta.
				float m = delta * 0.8f;
				
				if (playerDriven)
				{
					// A splash happens only on the update where the button first differs from the
					// direction; other player-driven updates clear it.
					if (goLeft != button)
					{
						goLeft = button;
						doSplash = true;
					}
					else
					{
						doSplash = false;
					}
				}
				else
				{
					// The AI timer runs on realDelta. Each expiry adds 5 to 10 units, plus up to
					// 100 more with a 5% chance. The default choice is then to reverse direction.
					turnTime -= realDelta;
					if (turnTime <= 0f)
					{
						turnTime += 5f + random.getFloat() * 5f;
						if (random.getFloat() < 0.05)
						{
							turnTime += random.getFloat() * 100f;
						}
						
						bool newButton = !goLeft;
						
						if (smart)
						{
							float nearestAngle = angle;
							GameBoard.Fishie nearestFishie = null;
							float nearestDistance = 0f;
							// Finds the nearest swimming fish by squared distance; because the
							// test is <=, a later fish at an equal distance wins.
							foreach (GameBoard.Fishie f in board.food)
							{
								if (f.state == GameBoard.Fishie.STATE_SWIMMING)
								{
									if (nearestFishie == null || (pow(f.positionx - this.positionx, 2f) + pow(f.positiony - this.positiony, 2f) <= nearestDistance))
									{
										nearestFishie = f;
										nearestDistance = pow(f.positionx - this.positionx, 2f) + pow(f.positiony - this.positiony, 2f);
										
										nearestAngle = vToA(f.positionx - this.positionx, f.positiony - this.positiony, angle);
									}
								}
							}
							
							if (nearestFishie != null)
							{
								// The target angle is wrapped into 0..2π relative to the heading.
								// Above π, turning the other way is shorter: at 5 radians, a turn
								// of -1.28 reaches it, so the button is pressed, goLeft becomes
								// true and the angle decreases.
								float relativeAngle = nearestAngle - angle;
								while (relativeAngle < 0f)
								{
									relativeAngle += (float)Math.PI * 2f;
								}
								while (relativeAngle > (float)Math.PI * 2f)
								{
									relativeAngle -= (float)Math.PI * 2f;
								}
								
								newButton = relativeAngle > (float)Math.PI;
							}
						}
						else
						{
							newButton = random.getFloat() > 0.5f;
						}
						
						// The choice is written back into the shared buttons list that the
						// constructor reads from.
						buttons[playerNum] = newButton;
						if (newButton != goLeft)
						{
							goLeft = newButton;
							doSplash = true;
						}
					}
					else
					{
						doSplash = false;
					}
				}
				
				// The splash uses the rotating sound pool, with pitch from 0 to 0.5.
				if (doSplash)
				{
					SoundEffect sound = splishSounds[splishSounds.Count - 1];
					splishSounds.RemoveAt(splishSounds.Count - 1);
					PC.playSound(sound, 0.2f, (this.positionx - 300f) / 300f, random.getFloat() * 0.5f);
					splishSounds.Insert((int)(random.getFloat() * 3f), sound);
				}
					
				stunTime = max(0f, stunTime - delta);
				
				time += delta;
				
				float oldPositionx = positionx;
				float oldPositiony = positiony;
				
				// Velocity keeps 0.98 raised to the larger of delta and realDelta, so one unit
				// loses 2% and two units about 4%.
				velocityx *= pow(0.98f, max(delta, realDelta));
				velocityy *= pow(0.98f, max(delta, realDelta));
				
				if (goLeft)
				{
					angle -= 0.05f * m;
				}
				else
				{
					angle += 0.05f * m;
				}
				// C# % keeps the sign, so the angle stays within (-2π, 2π) rather than 0..2π.
				angle %= (float)Math.PI + (float)Math.PI;
				
				velocityx += math.sin(angle) * 0.05f * m * scale;
				velocityy += math.cos(angle) * 0.05f * m * scale;
				
				// The splash is a one-off push of 0.6 times scale along the heading, not scaled by
				// delta.
				if (doSplash)
				{
					velocityx += math.sin(angle) * 0.6f * scale;
					velocityy += math.cos(angle) * 0.6f * scale;
				}
				
				positionx += velocityx * delta;
				positiony += velocityy * delta;
				
				// Walls sit radius*0.7+15 from each edge. A fish that crosses one is placed on it,
				// and its velocity on that axis is turned inward at half speed.
				if (positionx > PLAYFIELD_SIZE_X - radius * 0.7f - 15f)
				{
					positionx = PLAYFIELD_SIZE_X - radius * 0.7f - 15f;
					velocityx = -abs(velocityx) * 0.5f;
				}
				if (positionx < radius * 0.7f + 15f)
				{
					positionx = radius * 0.7f + 15f;
					velocityx = abs(velocityx) * 0.5f;
				}
				if (positiony > PLAYFIELD_SIZE_Y - radius * 0.7f - 15f)
				{
					positiony = PLAYFIELD_SIZE_Y - radius * 0.7f - 15f;
					velocityy = -abs(velocityy) * 0.5f;
				}
				if (positiony < radius * 0.7f + 15f)
				{
					positiony = radius * 0.7f + 15f;
					velocityy = abs(velocityy) * 0.5f;
				}
				
				// Other players within 1.5 radii of this fish's pre-move position push it away,
				// scaled by delta, so fish that already overlap drift apart.
				foreach (PlayerFishie f in board.playerFishies)
				{
					if (f != this)
					{
						if ((f.positionx - oldPositionx) * (f.positionx - oldPositionx) + (f.positiony - oldPositiony) * (f.positiony - oldPositiony) <= radius * 1.5 * (radius * 1.5))
						{
							Vector3 v = normalize(positionx - f.positionx, positiony - f.positiony, 0f, 0f, 0f) * 0.01f;
							velocityx += v.X * delta;
							velocityy += v.Y * delta;
						}
					}
				}
				
				// hit records an overlap that existed before this move. In that case the bounce
				// below is skipped and only the push above separates the fish.
				bool hit = false;
				foreach (PlayerFishie f in board.playerFishies)
				{
					if (f != this)
					{
						if ((f.positionx - oldPositionx) * (f.positionx - oldPositionx) + (f.positiony - oldPositiony) * (f.positiony - oldPositiony) <= radius * 1.5 * (radius * 1.5))
						{
							hit = true;
						}
					}
				}
				
				if (!hit)
				{
					foreach (PlayerFishie f in board.playerFishies)
					{
						if (f != this)
						{
							if ((f.positionx - positionx) * (f.positionx - positionx) + (f.positiony - positiony) * (f.positiony - positiony) <= radius * 1.5 * (radius * 1.5))
							{
								// momentum here
								float relativex = positionx - f.positionx;
								float relativey = positiony - f.positiony;
								float relativevx = velocityx - f.velocityx;
								float relativevy = velocityy - f.velocityy;
								
								// Equal-mass exchange along the line between centres:
								// extraMomentum is the relative velocity projected onto the offset
								// over its squared length. With offset (10, 0), this fish at vx -2
								// and the other at rest, it is -0.2, so this fish stops and the
								// other takes vx -2. The move is then undone.
								float extraMomentum = (relativevx * relativex + relativevy * relativey) / (relativex * relativex + relativey * relativey);
								
								velocityx -= extraMomentum * relativex;
								f.velocityx += extraMomentum * relativex;
								velocityy -= extraMomentum * relativey;
								f.velocityy += extraMomentum * relativey;
								
								positionx = oldPositionx;
								positiony = oldPositiony;
							}
						}
					}
				}
			}
			
			/// <summary>
			/// The key code is ignored: any press sets the button and any release clears it.
			/// </summary>
			public void keyDown(int key)
			{
				button = true;
			}
			
			public void keyUp(int key)
			{
				button = false;
			}
			
			/// <summary>
			/// The stunned face takes priority over the eating face. The eating face shows for the
			/// first 8 of every 20 time units, so at time 25 (25 % 20 = 5) it shows. When goLeft is
			/// false, the Left images are returned.
			/// </summary>
			public Texture2D getImage()
			{
				if (!goLeft)
				{
					if (stunTime > 0f)
					{
						return imagePukeLeft;
					}
					
					if (eatExpression && time % 20f < 8f)
					{
						return imageEatLeft;
					}
					
					return imageLeft;
				}
				else
				{
					if (stunTime > 0f)
					{
						return imagePukeRight;
					}
					
					if (eatExpression && time % 20f < 8f)
					{
						return imageEatRight;
					}
					
					return imageRight;
				}
			}
			
			public void draw()
			{
				// FISHIE uses the colour's W as alpha, while NORSAZA is always opaque.
				PC.setColour(FISHIE, (int)colour.X, (int)colour.Y, (int)colour.Z, (int)colour.W);
				PC.setColour(NORSAZA, (int)colour.X, (int)colour.Y, (int)colour.Z, 255);
				
				float drawx = positionx;
				float drawy = positiony;
				
				// A stunned fish shakes by up to 2.5 units each draw; the stencil circles below
				// still use the unshaken position.
				if (stunTime > 0f)
				{
					drawx += random.getFloat() * 5f - 2.5f;
					drawy += random.getFloat() * 5f - 2.5f;
				}
				
				PC.drawImageRotScaledF(FISHIE, getImage(), drawx - radius, drawy - radius, angle, radius * 2f, radius * 2f);
				
				// The overlay steps one frame per 3 time units and is drawn at 2.5 times the body
				// size.
				PC.drawImageRotScaledF(NORSAZA, norsazaFrames[(int)(time / 3f) % norsazaFrames.Count], drawx - radius * 2.5f, drawy - radius * 2.5f, angle, radius * 5f, radius * 5f);
				
				// Skipped only on level 0 of set 0. Each circle has r1 between 1 and 3 radii and
				// an offset below r1/2, so r0 always exceeds the offset and every circle covers
				// the fish centre.
				if (levels.currentLevel != 0 || levels.currentSet != 0)
				{
					for (int i = 0; i < 5; i++)
					{
						float r1 = radius * (0.5f + pow(random.getFloat(), 2f)) * 2f;
						float dist = random.getFloat() * r1 * 0.5f;
						float r0 = r1 - dist;
						float ra = random.getFloat() * (float)Math.PI * 2f;
						PC.drawImageScaled(STENCIL, stencilCircle, positionx + math.sin(ra) * dist - r0, positiony + math.cos(ra) * dist - r0, r0 * 2f, r0 * 2f);
					}
				}
			}
			
			public void drawShadow()
			{
				float realx = shadowPos(positionx - shadowRadius, 1f);
				float realy = shadowPos(positiony - shadowRadius, 1f);
				// Always uses the big fish shadow, matching the shadowRadius taken in the
				// constructor.
				PC.drawImageF(FISHIE, GameBoard.Fishie.bigShadow, realx, realy);
			}
			
			public void stun(GameBoard.Fishie fishie)
			{
				// A new stun starts only after the previous one has fully run out, since update
				// floors stunTime at zero.
				if (stunTime == 0f)
				{
					stunTime = 300f;
					float outx = positionx - fishie.positionx;
					float outy = positiony - fishie.positiony;
					// Knockback replaces the velocity with speed 2.5 directly away from the fish.
					// At identical positions there is no direction, so the velocity is kept.
					if (outx != 0f || outy != 0f)
					{
						float outlen = pow(outx * outx + outy * outy, 0.5f);
						outx *= 2.5f / outlen;
						outy *= 2.5f / outlen;
						velocityx = outx;
						velocityy = outy;
					}
					PC.playSound(eatSound, 1f, (this.positionx - 300f) / 300f, random.getFloat() * 0.5f - 0.75f);
				}
			}
			
			public bool isStunned()
			{
				return stunTime != 0f;
			}
			
			public void bite(int totalFishies, int r, int g, int b)
			{
				// volume rises with the board multiplier and crossfades two sounds. With
				// multiplier 5 and a random 0.05 it is 0.55, so spawnSound plays at 0.1125 and
				// shootSound at 0.1375, both at pitch 0.55.
				float volume = board.getMultiplier() * 0.1f + random.getFloat() * 0.1f;
				volume = min(volume, 1f);
				
				PC.playSound(spawnSound, 0.25f * (1 - volume), (this.positionx - 300) / 300f, volume);
				PC.playSound(shootSound, 0.25f * volume, (this.positionx - 300) / 300f, volume);
				updateScale();
				
				// Five bullets are fired between -0.2 and 0.2 radians around the heading, starting
				// one radius ahead, with speed 5 added to the fish's velocity. order gives each a
				// distinct random bitIndex from 0 to 4; Remove works by value, which equals the
				// value picked.
				List<int> order = new List<int>();
				for (int i = 0; i < 5; i++)
				{
					order.Add(i);
				}
				for (int i = -2; i <= 2; i++)
				{
					float a = angle + i * 0.1f;
					int index = order[(int)(random.getFloat() * order.Count)];
					order.Remove(index);
					board.playerBullets.Add(new GameBoard.PlayerBullet(positionx + radius * math.sin(angle), positiony + radius * math.cos(angle), velocityx + math.sin(a) * 5f, velocityy + math.cos(a) * 5f, a, i, index, r, g, b));
				}
			}
		}
		
		/// <summary>
		/// The base path stays at the origin with no heading and no frames. Fishie.draw skips the
		/// overlay whenever a frame is null.
		/// </summary>
		class MovementProvider
		{
			/// <summary>
			/// Fishie calls this with delta 0 to read the current position without advancing the
			/// subclasses' clocks.
			/// </summary>
			public virtual Vector2 update(float delta)
			{
				return new Vector2(0, 0);
			}
			
			public virtual bool providesAngle()
			{
				return false;
			}
			
			public virtual float getAngle()
			{
				return 0f;
			}
			
			public virtual Texture2D getNorsazaFrameFood()
			{
				return null;
			}
			
			public virtual Texture2D getNorsazaFrameNasty()
			{
				return null;
			}
			
			public virtual bool norsazaRotateNasty()
			{
				return false;
			}
			
			public virtual bool norsazaRotateFood()
			{
				return false;
			}
		}
		
		/// <summary>
		/// Ellipse around (x, y) with radii rx and ry, whose angle a advances by f per delta unit.
		/// At a = 0 the point is (x, y + ry).
		/// </summary>
		class CentredEllipsis : MovementProvider
		{
			public static List<Texture2D> norsazaFramesFood;
			public static List<Texture2D> norsazaFramesNasty;
			
			public float x, y, rx, ry, f, a, time, frameOffset;
			
			public CentredEllipsis(float x, float y, float rx, float ry, float f, float a)
			{
				this.x = x;
				this.y = y;
				this.rx = rx;
				this.ry = ry;
				this.f = f;
				this.a = a;
				this.time = 0f;
				// A random phase in the frame cycle keeps fish on these paths from animating in
				// step.
				this.frameOffset = random.getFloat();
			}
			
			public override Vector2 update(float delta)
			{
				this.time += delta;
				this.a += delta * f;
				return new Vector2(x + math.sin(a) * rx, y + math.cos(a) * ry);
			}
			
			public override Texture2D getNorsazaFrameFood()
			{
				// Advances one frame per 20 time units, with the offset shifting the start by up
				// to the list length. With 4 frames, offset 0.5 and time 60: 3 + 2 = 5, and 5 % 4
				// gives frame 1.
				return norsazaFramesFood[(int)(this.time * 0.05f + this.frameOffset * norsazaFramesFood.Count) % norsazaFramesFood.Count];
			}
			
			public override Texture2D getNorsazaFrameNasty()
			{
				return norsazaFramesNasty[(int)(this.time * 0.05f + this.frameOffset * norsazaFramesFood.Count) % norsazaFramesNasty.Count];
			}
		}
		
		/// <summary>
		/// The angle is a + f*time plus a sine wobble of amplitude ar, so its rate is f +
		/// ar*af*cos(...). When |ar*af| exceeds |f|, the fish swings back and forth along the
		/// ellipse.
		/// </summary>
		class ReversibleEllipsis : MovementProvider
		{
			public static List<Texture2D> norsazaFramesFood;
			public static List<Texture2D> norsazaFramesNasty;
			
			public float x, y, rx, ry, f, a, time, af, aa, ar, frameOffset;
			
			public ReversibleEllipsis(float x, float y, float rx, float ry, float f, float a, float af, float aa, float ar)
			{
				this.x = x;
				this.y = y;
				this.rx = rx;
				this.ry = ry;
				this.f = f;
				this.a = a;
				this.af = af;
				this.aa = aa;
				this.ar = ar;
				this.time = 0f;
				this.frameOffset = random.getFloat();
			}
			
			public override Vector2 update(float delta)
			{
				time += delta;
				// The local aa shadows the field aa, which serves as the wobble's starting phase.
				float aa = this.a + time * f + math.sin(this.aa + time * af) * this.ar;
				return new Vector2(x + math.sin(aa) * rx, y + math.cos(aa) * ry);
			}
			
			public override Texture2D getNorsazaFrameFood()
			{
				return norsazaFramesFood[(int)(this.time * 0.05f + this.frameOffset * norsazaFramesFood.Count) % CentredEllipsis.norsazaFramesFood.Count];
			}
			
			public override Texture2D getNorsazaFrameNasty()
			{
				return norsazaFramesNasty[(int)(this.time * 0.05f + this.frameOffset * norsazaFramesFood.Count) % CentredEllipsis.norsazaFramesNasty.Count];
			}
		}
		
		/// <summary>
		/// Ellipse inscribed in the box from (x1, y1) to (x2, y2): the box (0, 0)-(100, 50) gives
		/// centre (50, 25) and radii 50 and 25. Its frames come from the CentredEllipsis lists.
		/// </summary>
		class BoxEllipsis : MovementProvider
		{
			public float x, y, rx, ry, f, a, time, frameOffset;
			
			public BoxEllipsis(float x1, float y1, float x2, float y2, float f, float a)
			{
				x = (x1 + x2) * 0.5f;
				y = (y1 + y2) * 0.5f;
				rx = (x2 - x1) * 0.5f;
				ry = (y2 - y1) * 0.5f;
				this.f = f;
				this.a = a;
				this.time = 0f;
				this.frameOffset = random.getFloat();
			}
			
			public override Vector2 update(float delta)
			{
				this.time += delta;
				a += delta * f;
				return new Vector2(x + math.sin(a) * rx, y + math.cos(a) * ry);
			}
			
			public override Texture2D getNorsazaFrameFood()
			{
				return CentredEllipsis.norsazaFramesFood[(int)(this.time * 0.05f + this.frameOffset * CentredEllipsis.norsazaFramesFood.Count) % CentredEllipsis.norsazaFramesFood.Count];
			}
			
			public override Texture2D getNorsazaFrameNasty()
			{
				return CentredEllipsis.norsazaFramesNasty[(int)(this.time * 0.05f + this.frameOffset * CentredEllipsis.norsazaFramesFood.Count) % CentredEllipsis.norsazaFramesNasty.Count];
			}
		}
		
		partial class PosCircle : MovementProvider
		{
			/// <summary>
			/// Circle path whose radius is stored in both rx and ry. Only the food frame is
			/// overridden, so big fish on this path get a null nasty frame and draw no overlay.
			/// </summary>
			public float x, y, rx, ry, f, a, time, frameOffset;
			
			/// <summary>
			/// The radius is the distance from centre (cx, cy) to (sx, sy), and the start angle is
			/// vToA of that offset.
			/// </summary>
			public PosCircle(float cx, float cy, float sx, float sy, float f)
			{
				x = cx;
				y = cy;
				rx = pow(pow(cx - sx, 2f) + pow(cy - sy, 2f), 0.5f);
				ry = rx;
				this.f = f;
				this.a = vToA(sx - cx, sy - cy, 0f);
				this.time = 0f;
				this.frameOffset = random.getFloat();
			}
			
			public override Vector2 update(float delta)
			{
				this.time += delta;
				a += delta * f;
				return new Vector2(x + math.sin(a) * rx, y + math.cos(a) * ry);
			}
			
			public override Texture2D getNorsazaFrameFood()
			{
				return CentredEllipsis.norsazaFramesFood[(int)(this.time * 0.05f + this.frameOffset * CentredEllipsis.norsazaFramesFood.Count) % CentredEllipsis.norsazaFramesFood.Count];
			}
		}
	}
}
