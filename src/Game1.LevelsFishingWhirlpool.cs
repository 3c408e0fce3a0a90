/*
 * Builds the stage layouts for two zones, picking one branch by currentLevel, with any value other
 * than 0 to 3 falling to the last branch. Each layout writes the board's target colours, calls
 * zone, tune and title, and then places pieces through the helper calls. The fishing layouts lay
 * out segmented chains in shuffled rows and a hooked line from the top. The whirlpool layouts lay
 * out paired arcs around (300, 300) and branches that come in from outside. Every branch ends with
 * a pf call, and random.getFloat varies the placement each time a layout is built.
 */
namespace FishieVsNORSAZA
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Media;
	using Microsoft.Xna.Framework.Storage;

	public partial class Game1 : Game
	{
		partial class levels
		{
			/// <summary>
			/// Levels 0 and 1 use six columns 90 apart. Level 2 uses six of seven 75-apart slots.
			/// Level 3 and above use all seven slots. Every branch ends with the same pf call at
			/// (300, 550).
			/// </summary>
			public static void fishing()
			{
				board.targetBoardColour = cf(new Vector3(0.1f, 0.1f, 0.2f));
				board.targetBoardColourize = cf(new Vector3(0.6f, 0.8f, 1f));
				zone(new string[]{"Angler's Reef", "Fishing contest today!"});
				tune("main");
				// Base colour for each chain's first piece; the following pieces get copies
				// blended by ca.
				Vector3 pink = new Vector3(1f, 0.7f, 0.7f);
				if(currentLevel == 0)
				{
					title(new string[]{"Hmm..."});

					// Entries are drawn out of nums without replacement, so no value repeats
					// across the columns.
					List<int> nums = range(6);
					for(int i = 0; i < 6; i++)
					{
						float x = 75 + 90 * i;
						// The drawn value sets the row: a value of 2 gives y = 250.
						int rowI = (int)(random.getFloat() * nums.Count());
						float y = 50 + 100 * nums[rowI];
						nums.RemoveAt(rowI);
						// The heading is π/2 with up to ±0.3 of jitter, and da is a per-step turn
						// in [0.1, 0.4).
						float angle = math.pi * 0.5f +  (random.getFloat() - 0.5f) * 0.6f;
						float da = random.getFloat() * 0.3f + 0.1f;
						// These copies keep the head's start values so the second loop can grow a
						// second run backwards from the same point.
						float a = da;
						float tX = x;
						float tY = y;
						float tA = angle;
						fsas(x, y, 0f, angle, pink, i);
						// The turn drifts by up to ±0.1 each step, and each step moves 17 units.
						// The ca factor is 0.3 for j = 0 and 0 for j = 1, so the pieces alternate
						// shade.
						for(int j = 0; j < 2; j++)
						{
							da += (random.getFloat() - 0.5f) * 0.2f;
							angle += da;
							x += math.sin(angle) * 17f;
							y += math.cos(angle) * 17f;
							fsas(x, y, 0f, angle, ca(pink, new Vector3(-1f, -1f, -1f), 0.3f - j % 2 * 0.3f), i);
						}
						// Subtracting both the turn and the step mirrors the forward run,
						// extending the chain from the other side of the head.
						for(int j = 0; j < 2; j++)
						{
							a += (random.getFloat() - 0.5f) * 0.2f;
							tA -= a;
							tX -= math.sin(tA) * 17f;
							tY -= math.cos(tA) * 17f;
							fsas(tX, tY, 0f, tA, ca(pink, new Vector3(-1f, -1f, -1f), 0.3f - j % 2 * 0.3f), i);
						}
					}
					// The start angle is a coin flip between π/2 and 3π/2.
					pf(300f, 550f, math.pi * 0.5f + math.pi * (random.getFloat() < 0.5f ? 1 : 0));
				}
				else if(currentLevel == 1)
				{
					title(new string[]{"What is this? A present from heaven to me?", "How lucky to find all these worms in the sea!"});

					List<int> nums = range(6);
					for(int i = 0; i < 6; i++)
					{
						float x = 75 + 90 * i;
						int rowI = (int)(random.getFloat() * nums.Count());
						float y = 75f;
						float z = 0f;
						// The fourth argument comes from the drawn value, 0.15 for value 0 up to
						// 0.9 for value 5, so each column gets a different one.
						float w = (nums[rowI] + 1) * 0.15f;
						nums.Remove(nums[rowI]);
						// Unlike level 0, the head angle is fully random and the turn is in
						// ±0.375.
						float angle = random.getFloat() * math.pi * 2f;
						float da = (random.getFloat() - 0.5f) * 0.75f;
						float a = da;
						float tX = x;
						float tY = y;
						float tA = angle;
						fb(x, y, z, w, pink, i);
						for(int j = 0; j < 2; j++)
						{
							da += (random.getFloat() - 0.5f) * 0.2f;
							angle += da;
							x += math.sin(angle) * 17f;
							y += math.cos(angle) * 17f;
							fb(x, y, z, w, ca(pink, new Vector3(-1f, -1f, -1f), 0.3f - j % 2 * 0.3f), i);
						}
						for(int j = 0; j < 2; j++)
						{
							a += (random.getFloat() - 0.5f) * 0.2f;
							tA -= a;
							tX -= math.sin(tA) * 17f;
							tY -= math.cos(tA) * 17f;
							fb(tX, tY, z, w, ca(pink, new Vector3(-1f, -1f, -1f), 0.3f - j % 2 * 0.3f), i);
						}
					}
					pf(300f, 550f, math.pi * 0.5f + math.pi * (random.getFloat() < 0.5f ? 1 : 0));
				}
				else if(currentLevel == 2)
				{
					title(new string[]{"A hook on a string? What a thing. It's a trap!", "I feel like a fool. It makes my fins flap!"});

					List<int> nums = range(6);
					// Skipping i = 3 leaves x = 75, 150, 225, 375, 450, 525 and keeps x = 300 free
					// for the line at lineX. It also matches the six entries in nums.
					for(int i = 0; i < 7; i++)
					{
						if(i != 3)
						{
							float x = 75 + 75 * i;
							int rowI = (int)(random.getFloat() * nums.Count());
							float y = 75f;
							float z = 0f;
							// The scale here is 0.05, so the values run from 0.05 to 0.3.
							float w = (nums[rowI] + 1) * 0.05f;
							nums.RemoveAt(rowI);
							float angle = random.getFloat() * math.pi * 2f;
							float da = (random.getFloat() - 0.5f) * 0.75f;
							float a = da;
							float tX = x;
							float tY = y;
							float tA = angle;
							fb(x, y, z, w, pink, i);
							for(int j = 0; j < 2; j++)
							{
								da += (random.getFloat() - 0.5f) * 0.2f;
								angle += da;
								x += math.sin(angle) * 17f;
								y += math.cos(angle) * 17f;
								fb(x, y, z, w, ca(pink, new Vector3(-1f, -1f, -1f), 0.3f - j % 2 * 0.3f), i);
							}
							for(int j = 0; j < 2; j++)
							{
								a += (random.getFloat() - 0.5f) * 0.2f;
								tA -= a;
								tX -= math.sin(tA) * 17f;
								tY -= math.cos(tA) * 17f;
								fb(tX, tY, z, w, ca(pink, new Vector3(-1f, -1f, -1f), 0.3f - j % 2 * 0.3f), i);
							}
						}
					}
					float lineX = 300f;
					float lineY = 0f;
					// Nine pieces at y = 0 to 240, leaving lineY at 270.
					for(int j = 0; j < 9; j++)
					{
						esas(lineX, lineY, 0f, 0f, new Vector3(1f, 0.8f, 0.5f));
						lineY += 30f;
					}
					// Three white pieces at y = 270, 295 and 320, leaving lineY at 345.
					for(int j = 0; j < 3; j++)
					{
						esas(lineX, lineY, 0f, 0f, white);
						lineY += 25f;
					}
					float angle2 = math.pi * 0.5f;
					// Each piece is placed before the angle changes. Each step turns by 0.15π
					// (2π·0.75/10), so ten 25-unit steps sweep 1.5π, a three-quarter curl starting
					// at (300, 345).
					for(int j = 0; j < 10; j++)
					{
						esas(lineX, lineY, 0f, angle2, white);
						angle2 -= math.pi * 2f * 0.75f / 10f;
						lineX += math.sin(angle2) * 25f;
						lineY += math.cos(angle2) * 25f;
					}

					pf(300f, 550f, math.pi * 0.5f + math.pi * (random.getFloat() < 0.5f ? 1 : 0));
				}
				else if(currentLevel == 3)
				{
					title(new string[]{"I'm fuller than full and the danger keeps growing.", "I'll take all their bait, but then I'll get going..."});

					// With seven entries, all seven slots are used, including x = 300 beneath the
					// line.
					List<int> nums = range(7);
					for(int i = 0; i < 7; i++)
					{
						float x = 75 + 75 * i;
						int rowI = (int)(random.getFloat() * nums.Count());
						float y = 75f;
						float z = 0f;
						float w = (nums[rowI] + 1) * 0.05f;
						nums.RemoveAt(rowI);
						float angle = random.getFloat() * math.pi * 2f;
						float da = (random.getFloat() - 0.5f) * 0.75f;
						float a = da;
						float tX = x;
						float tY = y;
						float tA = angle;
						fb(x, y, z, w, pink, i);
						for(int j = 0; j < 2; j++)
						{
							da += (random.getFloat() - 0.5f) * 0.2f;
							angle += da;
							x += math.sin(angle) * 17f;
							y += math.cos(angle) * 17f;
							fb(x, y, z, w, ca(pink, new Vector3(-1f, -1f, -1f), 0.3f - j % 2 * 0.3f), i);
						}
						for(int j = 0; j < 2; j++)
						{
							a += (random.getFloat() - 0.5f) * 0.2f;
							tA -= a;
							tX -= math.sin(tA) * 17f;
							tY -= math.cos(tA) * 17f;
							fb(tX, tY, z, w, ca(pink, new Vector3(-1f, -1f, -1f), 0.3f - j % 2 * 0.3f), i);
						}
					}
					float lineX = 300f;
					float lineY = 0f;
					// One coin-flip value is passed to every line piece, so the whole line shares
					// it.
					float swayAngle = math.pi * 0.5f + (random.getFloat() < 0.5f ? 1 : 0) * math.pi;
					float dirChangeSpeed = 0.01f;
					for(int j = 0; j < 9; j++)
					{
						// p runs from 0 to 1 over the nine pieces, taking the third argument from
						// 100 to 150; every later piece keeps 150. Each call passes 50 above the
						// piece's y.
						float p = j / 8f;
						ere(lineX, lineY - 50f, 100f + 50f * p, 50f, 0f, 0f, dirChangeSpeed, swayAngle, math.pi * 0.5f, new Vector3(1f, 0.8f, 0.5f));
						lineY += 30f;
					}
					for(int j = 0; j < 3; j++)
					{
						ere(lineX, lineY - 50f, 150f, 50f, 0f, 0f, dirChangeSpeed, swayAngle, math.pi * 0.5f, white);
						lineY += 25f;
					}
					float angle2 = math.pi * 0.5f;
					// The positions follow the same curl as level 2, but angle2 is not passed;
					// every piece gets swayAngle and π/2.
					for(int j = 0; j < 10; j++)
					{
						ere(lineX, lineY - 50f, 150f, 50f, 0f, 0f, dirChangeSpeed, swayAngle, math.pi * 0.5f, white);
						angle2 -= math.pi * 2f * 0.75f / 10f;
						lineX += math.sin(angle2) * 25f;
						lineY += math.cos(angle2) * 25f;
					}
					pf(300f, 550f, math.pi * 0.5f + math.pi * (random.getFloat() < 0.5f ? 1 : 0));
				}
				else
				{
					// This branch handles currentLevel 4 and any other value the earlier checks
					// did not match.
					title(new string[]{"...to bed, where my head will be rested upstream", "in a nice quiet river. I'll sleep and I'll dream."});

					List<int> nums = range(7);
					for(int i = 0; i < 7; i++)
					{
						float x = 75 + 75 * i;
						int rowI = (int)(random.getFloat() * nums.Count());
						float y = 75f;
						float z = 0f;
						float w = (nums[rowI] + 1) * 0.05f;
						nums.RemoveAt(rowI);
						float angle = random.getFloat() * math.pi * 2f;
						float da = (random.getFloat() - 0.5f) * 0.75f;
						float a = da;
						float tX = x;
						float tY = y;
						float tA = angle;
						fb(x, y, z, w, pink, i);
						for(int j = 0; j < 2; j++)
						{
							da += (random.getFloat() - 0.5f) * 0.2f;
							angle += da;
							x += math.sin(angle) * 17f;
							y += math.cos(angle) * 17f;
							fb(x, y, z, w, ca(pink, new Vector3(-1f, -1f, -1f), 0.3f - j % 2 * 0.3f), i);
						}
						for(int j = 0; j < 2; j++)
						{
							a += (random.getFloat() - 0.5f) * 0.2f;
							tA -= a;
							tX -= math.sin(tA) * 17f;
							tY -= math.cos(tA) * 17f;
							fb(tX, tY, z, w, ca(pink, new Vector3(-1f, -1f, -1f), 0.3f - j % 2 * 0.3f), i);
						}
					}
					// Three lines sit at x = 100, 300 and 500, with angles 0, 2π/3 and 4π/3. Each
					// gets its own dirChangeSpeed in [0.002, 0.005) and a 400 offset above every
					// piece.
					for(int i = 0; i < 3; i++)
					{
						float x = 100 + 200 * i;
						float y = 0;
						float angle = math.pi * 2f / 3f * i;
						float dirChangeSpeed = 0.002f + random.getFloat() * 0.003f;
						for(int j = 0; j < 9; j++)
						{
							float p = j / 8f;
							ere(x, y - 400f, 50f * p, 400f, 0f, 0f, dirChangeSpeed, angle, math.pi * 0.5f, new Vector3(1f, 0.8f, 0.5f));
							y += 30f;
						}
						for(int j = 0; j < 3; j++)
						{
							ere(x, y - 400f, 50f, 400f, 0f, 0f, dirChangeSpeed, angle, math.pi * 0.5f, white);
							y += 25f;
						}
						float angle2 = math.pi * 0.5f;
						for(int j = 0; j < 10; j++)
						{
							ere(x, y - 400f, 50f, 400f, 0f, 0f, dirChangeSpeed, angle, math.pi * 0.5f, white);
							angle2 -= math.pi * 2f * 0.75f / 10f;
							x += math.sin(angle2) * 25f;
							y += math.cos(angle2) * 25f;
						}
					}
					pf(300f, 550f, math.pi * 0.5f + math.pi * (random.getFloat() < 0.5f ? 1 : 0));
				}
			}

			/// <summary>
			/// All the rings are centred on (300, 300). The fifth fce argument is positive on
			/// levels 0, 2 and 3 and negative on levels 1 and 4.
			/// </summary>
			public static void whirlpool()
			{
				board.targetBoardColour = cf(new Vector3(0.01f, 0.11f, 0.11f));
				board.targetBoardColourize = cf(new Vector3(0.35f, 0.65f, 0.35f));
				zone(new string[]{"Whirligig Pond", "DANGER!"});
				tune("main");
				if(currentLevel == 0)
				{
					title(new string[]{"Hmm...", "What do these ripples mean?"});

					// For i from 4 to 7, r = (i/7)²·270 runs from about 88.2 to 270. The count c =
					// 2 + (int)(r/30) gives 4 pieces at r = 88.2 and 11 at r = 270. Because c is
					// at least 2, c - 1 is never zero below.
					for(int i = 4; i < 8; i++)
					{
						float r = pow(i / 7f, 2f) * 270f;
						float baseAng = random.getFloat() * math.pi * 2f;
						for(int j = 0, c = 2 + (int)(r / 30f); j < c; j++)
						{
							// The pieces spread over a 0.3π arc from baseAng. Dividing by c rather
							// than c - 1 stops the last piece short of the full arc.
							float a = baseAng + (float)j / (float)c * math.pi * 0.3f;
							// The blend factor is a tent, 0 at both ends and highest in the
							// middle: for c = 4 it gives 0, 0.667, 0.667, 0.
							Vector3 o = cl(new Vector3(0.5f, 1f, 0.5f), white, 1f - abs(1f - (float)j / (float)(c - 1) * 2f));
							// Odd pieces sit 10 units further out than even ones.
							float rr = r + j % 2 * 10;
							// The value falls as r grows: (1 - (r/300)^0.05)·0.02 is about 0.0012
							// at r = 88.2 and 0.0001 at r = 270. The second call places the
							// opposite arc at a + π, and the indices 2i and 2i + 1 keep the two
							// arcs distinct.
							fce(300f, 300f, rr, rr, (1f - pow(r / 300f, 0.05f)) * 0.02f, a, o, 2 * i);
							fce(300f, 300f, rr, rr, (1f - pow(r / 300f, 0.05f)) * 0.02f, a + math.pi, o, 2 * i + 1);
						}
					}

					pf(300f, 550f, math.pi);
				}
				else if(currentLevel == 1)
				{
					title(new string[]{"WHEE! It's a whirlpool, all spinning around.", "I'm glad I'm a fish 'cos I cannot be drowned..."});

					// The radii are 16.875, 67.5, 151.875 and 270.
					for(int i = 1; i < 5; i++)
					{
						float r = pow(i / 4f, 2f) * 270f;
						float baseAng = random.getFloat() * math.pi * 2f;
						for(int j = 0, c = 2 + (int)(r / 30f); j < c; j++)
						{
							float a = baseAng + (float)j / (float)c * math.pi * 0.3f;
							Vector3 o = cl(new Vector3(0.5f, 1f, 0.5f), white, 1f - abs(1f - (float)j / (float)(c - 1) * 2f));
							float rr = r + j % 2 * 10;
							// The -0.001 keeps the value away from zero even where the power term
							// is tiny; at r = 270 it comes to about -0.0036.
							fce(300f, 300f, rr, rr, (1f - pow(r / 300f, 0.05f)) * -0.5f - 0.001f, a, o, 2 * i);
							fce(300f, 300f, rr, rr, (1f - pow(r / 300f, 0.05f)) * -0.5f - 0.001f, a + math.pi, o, 2 * i + 1);
						}
					}

					pf(300f, 550f, math.pi);
				}
				else if(currentLevel == 2)
				{
					title(new string[]{"...but I can run aground, so beware of that tree", "and it's sticks that are straining to shish-kebab me."});
					for(int i = 1; i < 5; i++)
					{
						float r1 = pow(i / 4f, 2f) * 270f;
						float baseAng = random.getFloat() * math.pi * 2f;
						for(int j = 0, c = 2 + (int)(r1 / 30d); j < c; j++)
						{
							float a = baseAng + (float)j / (float)c * math.pi * 0.3f;
							Vector3 o = cl(new Vector3(0.5f, 1f, 0.5f), white, 1f - abs(1f - (float)j / (float)(c - 1) * 2f));
							float rr = r1 + j % 2 * 10;
							// At r = 270 this gives about 0.00226.
							fce(300f, 300f, rr, rr, (1f - pow(r1 / 300f, 0.05f)) * 0.05f + 0.002f, a, o, 2 * i);
							fce(300f, 300f, rr, rr, (1f - pow(r1 / 300f, 0.05f)) * 0.05f + 0.002f, a + math.pi, o, 2 * i + 1);
						}
					}
					// baseAng2 lies in [0, 2) radians. Since i/3·2π repeats every three steps,
					// branches i and i + 3 start from the same point and differ only by their
					// random wander.
					float baseAng2 = random.getFloat() * 2f;
					for(int i = 0; i < 6; i++)
					{
						float a = baseAng2 + i / 3f * math.pi * 2f;
						// Each branch starts 450 units from (300, 300), beyond the outermost ring
						// pieces at 270 to 280.
						float x = 300f - math.sin(a) * 450f;
						float y = 300f - math.cos(a) * 450f;
						for(int j = 0; j < 10; j++)
						{
							// The heading accumulates a wander of up to ±0.5 per step with 30-unit
							// steps, so a branch can curl.
							a += (random.getFloat() * 2f - 1f) * 0.5f;
							x += math.sin(a) * 30f;
							y += math.cos(a) * 30f;
							// Squaring the random value before scaling gives a factor in [0, 0.5)
							// that leans towards the first colour.
							Vector3 c = cl(new Vector3(1f, 0.8f, 0.5f),
								new Vector3(0.5f, 1f, 0.5f), pow(random.getFloat(), 2f) * 0.5f);
							esas(x, y, 0f, a, c);
						}
					}
					float startAng = random.getFloat() * math.pi * 2f;
					// On this level pf is placed at the centre with a random angle instead of at
					// (300, 550).
					pf(300f, 300f, startAng);
				}
				else if(currentLevel == 3)
				{
					title(new string[]{"Faster it goes! There must be a flood.", "The branches are bouncing around in the mud."});
					for(int i = 1; i < 5; i++)
					{
						float r1 = pow(i / 4f, 2f) * 270f;
						float baseAng = random.getFloat() * math.pi * 2f;
						for(int j = 0, c = 2 + (int)(r1 / 30f); j < c; j++)
						{
							float a = baseAng + (float)j / (float)c * math.pi * 0.3f;
							Vector3 o = cl(new Vector3(0.5f, 1f, 0.5f), white, 1f - abs(1f - (float)j / (float)(c - 1) * 2f));
							float rr = r1 + j % 2 * 10;
							// At r = 270 this gives about 0.0087, with larger magnitudes further
							// in.
							fce(300f, 300f, rr, rr, (1f - pow(r1 / 300f, 0.05f)) * 0.7f + 0.005f, a, o, 2 * i);
							fce(300f, 300f, rr, rr, (1f - pow(r1 / 300f, 0.05f)) * 0.7f + 0.005f, a + math.pi, o, 2 * i + 1);
						}
					}
					float baseAng2 = random.getFloat() * 2f * math.pi;
					for(int i = 0; i < 6; i++)
					{
						float a = baseAng2 + i / 3f * math.pi * 2f;
						float x = 300f - math.sin(a) * 450f;
						float y = 300f - math.cos(a) * 450f;
						// The branch start is kept so each piece can be passed as a distance and
						// angle from it, along with 0.03, the current heading a and 0.15.
						float startX = x;
						float startY = y;
						for(int j = 0; j < 10; j++)
						{
							a += (random.getFloat() * 2f - 1f) * 0.5f;
							x += math.sin(a) * 30f;
							y += math.cos(a) * 30f;
							Vector3 c = cl(new Vector3(1f, 0.8f, 0.5f),
								new Vector3(0.5f, 1f, 0.5f), pow(random.getFloat(), 2f) * 0.5f);
							float dist = length(x - startX, y - startY);
							float angle = vToA(x - startX, y - startY, 0f);
							ere(startX, startY, dist, dist, 0f, angle, 0.03f, a, 0.15f, c);
						}
					}
					float startAng = random.getFloat() * math.pi * 2f;
					pf(300f, 300f, startAng);
				}
				else
				{
					title(new string[]{"*CRACKITTY-SPLASH* Hey, what hit my fin?", "The tree's lost its ground and it's all fallen in!"});

					for(int i = 1; i < 5; i++)
					{
						float r1 = pow(i / 4f, 2f) * 270f;
						float baseAng = random.getFloat() * math.pi * 2f;
						for(int j = 0, c = 2 + (int)(r1 / 30f); j < c; j++)
						{
							float a = baseAng + (float)j / (float)c * math.pi * 0.3f;
							Vector3 o = cl(new Vector3(0.5f, 1f, 0.5f), white, 1f - abs(1f - (float)j / (float)(c - 1) * 2f));
							float rr = r1 + j % 2 * 10;
							// This is the same magnitude as level 3 with the sign reversed.
							fce(300f, 300f, rr, rr, (1f - pow(r1 / 300f, 0.05f)) * -0.7f - 0.005f, a, o, 2 * i);
							fce(300f, 300f, rr, rr, (1f - pow(r1 / 300f, 0.05f)) * -0.7f - 0.005f, a + math.pi, o, 2 * i + 1);
						}
					}

					// A single branch starts 450 units from the centre.
					float treeAng = random.getFloat() * 2f * math.pi;
					float baseAng2 = treeAng;
					float x = 300f - math.sin(treeAng) * 450f;
					float y = 300f - math.cos(treeAng) * 450f;

					for(int j = 0; j < 15; j++)
					{
						// Each step resets the heading to the base angle plus up to ±1 rather than
						// adding to it, so the path wobbles around one direction instead of
						// curling.
						treeAng = baseAng2 + (random.getFloat() * 2f - 1f) * 1f;
						x += math.sin(treeAng) * 30f;
						y += math.cos(treeAng) * 30f;
						Vector3 c = cl(new Vector3(1f, 0.8f, 0.5f),
							new Vector3(0.5f, 1f, 0.5f), pow(random.getFloat(), 2f) * 0.5f);
						// The pieces are passed as distance and angle from the ring centre (300,
						// 300); -0.005 has the same sign as this level's ring values.
						float dist = length(x - 300f, y - 300f);
						float angle = vToA(x - 300f, y - 300f, 0f);
						ece(300f, 300f, dist, dist, -0.005f, angle, c);
					}
					// The variable is reused here to give pf a random start angle.
					treeAng = random.getFloat() * math.pi * 2f;
					pf(300f, 300f, treeAng);
				}
			}
		}
	}
}
