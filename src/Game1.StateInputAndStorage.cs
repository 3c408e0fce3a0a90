/*
 * Holds the game's shared static state (storage device, high score, sounds, textures, per-player
 * lists, board colours, fonts and pause flags) and turns four gamepads into numbered key events.
 * updateInput polls each pad and, for each of 52 controls, calls keydown or keyup only when that
 * control changes state, keeping the previous state in the buttons array. padHasPlayers maps that
 * same numbering back to a pad. Screens are Board subclasses held in the boards list, and each one
 * swaps itself out by removing itself and adding the next board. SpeechManager serves lines from a
 * shuffled list so that a line does not come back soon after it is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FishieVsNORSAZA
{
	public partial class Game1 : Microsoft.Xna.Framework.Game
	{
		/// <summary>
		/// Set by StorageSelectionBoard.update when the player closes the device selector, then
		/// read by loadHighScore.
		/// </summary>
		static Microsoft.Xna.Framework.Storage.StorageDevice storageDevice = null;
		/// <summary>
		/// Stays 0 unless loadHighScore reads a saved value; a failed load leaves it unchanged.
		/// </summary>
		static int highScore = 0;
		static bool doAppExit = false;
		static bool wantMarketplace = false;
		static bool wantSignInNotification = false;
		static bool wantSignIn = false;
		static bool wantTrialAlert = true;
		static SoundEffect titleSound = null;
		static SoundEffect bonusSound = null;
		static SoundEffect letsGoNorsazaSound = null;
		static SoundEffect alertSound = null;
		static SoundEffect shootSound = null;
		static SoundEffect horseSound = null;
		static SoundEffect registerSound = null;
		static SoundEffect spawnSound = null;
		static SoundEffect boomSound = null;
		/// <summary>
		/// The screens that are currently live; boards add and remove themselves here to move from
		/// one screen to the next.
		/// </summary>
		static List<Board> boards = new List<Board>();
		static Texture2D background = null;
		static Texture2D norsazaBackground = null;
		static Texture2D masktest = null;
		static Texture2D foreground = null;
		static Texture2D norsazaForeground = null;
		static Texture2D stencilCircle = null;
		static List<Texture2D> allNorsazaFoodFrames = null;
		static int numPlayers = 55;
		static List<bool> playersActive = new List<bool>();
		/// <summary>
		/// Indexed by the same key numbers that updateInput passes to keydown, as padHasPlayers
		/// shows.
		/// </summary>
		static List<bool> playersConfirmedActive = new List<bool>();
		static List<int> scores = new List<int>();
		static List<float> scorePositions = new List<float>();
		static List<int> desiredScorePositions = new List<int>();
		static List<float> playerActiveTimes = new List<float>();
		public static int initialFoodCount = 0;
		static List<float> playerHues = new List<float>();
		static List<Vector4> playerColours = new List<Vector4>();
		static List<Texture2D> playerImages = new List<Texture2D>();
		static float[] boardColour = { 255, 255, 255 };
		static float[] targetBoardColour = { 0, 0, 0 };
		static float[] boardColourize = { 255, 255, 255 };
		static float[] targetBoardColourize = { 255, 255, 255 };
		static bool allowSpawn = false;
		static int activePlayerCount = 0;
		static bool widescreen = false;
		static Vector4 winColour = new Vector4(255, 0, 0, 127);
		static float worldShake = 0;
		static Dictionary<string, Song> songs = new Dictionary<string, Song>();
		static bool paused = false;
		static Game1.PCFont baseFont = null;
		static Game1.PCFont smallFont = null;
		static Game1.PCFont baseFontNorsaza = null;
		static Game1.PCFont smallFontNorsaza = null;
		static string escString = "";
		static bool escPauses = false;
		static bool canPause = false;
		static bool inGame = false;
		static int highScoreHighlight = -1;
		static float roarTimer = 0;
		static float screamTimer = 0;

		static float digestionMult = 2;

		/// <summary>
		/// Key numbers: pad N's A, B, X, Y, left shoulder, right shoulder, Start and Back are 8N to
		/// 8N+7, so pads 0 to 3 cover 0 to 31; pad N's left and right triggers are 32+2N and 33+2N;
		/// its D-pad is 40+N; its left and right thumbsticks are 44+2N and 45+2N. For example, pad
		/// 1's right trigger is 35. Because each control also records its state in buttons, holding
		/// it down gives one keydown and releasing it gives one keyup.
		/// </summary>
		public static void updateInput()
		{
			GamePadState gp0 = GamePad.GetState(PlayerIndex.One);
			GamePadState gp1 = GamePad.GetState(PlayerIndex.Two);
			GamePadState gp2 = GamePad.GetState(PlayerIndex.Three);
			GamePadState gp3 = GamePad.GetState(PlayerIndex.Four);
			GamePadButtons buttons0 = gp0.Buttons;
			GamePadButtons buttons1 = gp1.Buttons;
			GamePadButtons buttons2 = gp2.Buttons;
			GamePadButtons buttons3 = gp3.Buttons;
			GamePadTriggers triggers0 = gp0.Triggers;
			GamePadTriggers triggers1 = gp1.Triggers;
			GamePadTriggers triggers2 = gp2.Triggers;
			GamePadTriggers triggers3 = gp3.Triggers;
			GamePadDPad dpad0 = gp0.DPad;
			GamePadDPad dpad1 = gp1.DPad;
			GamePadDPad dpad2 = gp2.DPad;
			GamePadDPad dpad3 = gp3.DPad;
			GamePadThumbSticks thumbs0 = gp0.ThumbSticks;
			GamePadThumbSticks thumbs1 = gp1.ThumbSticks;
			GamePadThumbSticks thumbs2 = gp2.ThumbSticks;
			GamePadThumbSticks thumbs3 = gp3.ThumbSticks;
			// i goes up by one after every control, so reordering or inserting a block shifts
			// every later key number and breaks the index layout that padHasPlayers relies on.
			int i;
			i = 0;
			if (!buttons[i]) { if (buttons0.A == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons0.A == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons0.B == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons0.B == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons0.X == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons0.X == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons0.Y == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons0.Y == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons0.LeftShoulder == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons0.LeftShoulder == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons0.RightShoulder == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons0.RightShoulder == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons0.Start == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons0.Start == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons0.Back == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons0.Back == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons1.A == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons1.A == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons1.B == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons1.B == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons1.X == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons1.X == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons1.Y == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons1.Y == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons1.LeftShoulder == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons1.LeftShoulder == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons1.RightShoulder == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons1.RightShoulder == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons1.Start == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons1.Start == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons1.Back == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons1.Back == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons2.A == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons2.A == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons2.B == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons2.B == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons2.X == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons2.X == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons2.Y == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons2.Y == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons2.LeftShoulder == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons2.LeftShoulder == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons2.RightShoulder == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons2.RightShoulder == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons2.Start == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons2.Start == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons2.Back == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons2.Back == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons3.A == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons3.A == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons3.B == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons3.B == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons3.X == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons3.X == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons3.Y == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons3.Y == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons3.LeftShoulder == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons3.LeftShoulder == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons3.RightShoulder == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons3.RightShoulder == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons3.Start == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons3.Start == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (buttons3.Back == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (buttons3.Back == ButtonState.Released) { keyup(i); buttons[i] = false; } }
			++i;
			// A trigger counts as pressed above half travel; the same 0.5 threshold decides both
			// press and release.
			if (!buttons[i]) { if (triggers0.Left > 0.5f) { keydown(i); buttons[i] = true; } }
			else { if (triggers0.Left <= 0.5f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (triggers0.Right > 0.5f) { keydown(i); buttons[i] = true; } }
			else { if (triggers0.Right <= 0.5f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (triggers1.Left > 0.5f) { keydown(i); buttons[i] = true; } }
			else { if (triggers1.Left <= 0.5f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (triggers1.Right > 0.5f) { keydown(i); buttons[i] = true; } }
			else { if (triggers1.Right <= 0.5f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (triggers2.Left > 0.5f) { keydown(i); buttons[i] = true; } }
			else { if (triggers2.Left <= 0.5f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (triggers2.Right > 0.5f) { keydown(i); buttons[i] = true; } }
			else { if (triggers2.Right <= 0.5f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (triggers3.Left > 0.5f) { keydown(i); buttons[i] = true; } }
			else { if (triggers3.Left <= 0.5f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (triggers3.Right > 0.5f) { keydown(i); buttons[i] = true; } }
			else { if (triggers3.Right <= 0.5f) { keyup(i); buttons[i] = false; } }
			++i;
			// Any of the four directions counts as one key, and it is released only once all four
			// directions are up.
			if (!buttons[i]) { if (dpad0.Down == ButtonState.Pressed || dpad0.Up == ButtonState.Pressed || dpad0.Left == ButtonState.Pressed || dpad0.Right == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (dpad0.Down != ButtonState.Pressed && dpad0.Up != ButtonState.Pressed && dpad0.Left != ButtonState.Pressed && dpad0.Right != ButtonState.Pressed) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (dpad1.Down == ButtonState.Pressed || dpad1.Up == ButtonState.Pressed || dpad1.Left == ButtonState.Pressed || dpad1.Right == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (dpad1.Down != ButtonState.Pressed && dpad1.Up != ButtonState.Pressed && dpad1.Left != ButtonState.Pressed && dpad1.Right != ButtonState.Pressed) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (dpad2.Down == ButtonState.Pressed || dpad2.Up == ButtonState.Pressed || dpad2.Left == ButtonState.Pressed || dpad2.Right == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (dpad2.Down != ButtonState.Pressed && dpad2.Up != ButtonState.Pressed && dpad2.Left != ButtonState.Pressed && dpad2.Right != ButtonState.Pressed) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (dpad3.Down == ButtonState.Pressed || dpad3.Up == ButtonState.Pressed || dpad3.Left == ButtonState.Pressed || dpad3.Right == ButtonState.Pressed) { keydown(i); buttons[i] = true; } }
			else { if (dpad3.Down != ButtonState.Pressed && dpad3.Up != ButtonState.Pressed && dpad3.Left != ButtonState.Pressed && dpad3.Right != ButtonState.Pressed) { keyup(i); buttons[i] = false; } }
			++i;
			// Comparing the squared length avoids a square root; 0.125 squared means a deflection
			// above about 0.354. For example, a stick at (0.3, 0.2) gives 0.09 + 0.04 = 0.13,
			// which is pressed.
			if (!buttons[i]) { if (thumbs0.Left.LengthSquared() > 0.125f) { keydown(i); buttons[i] = true; } }
			else { if (thumbs0.Left.LengthSquared() <= 0.125f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (thumbs0.Right.LengthSquared() > 0.125f) { keydown(i); buttons[i] = true; } }
			else { if (thumbs0.Right.LengthSquared() <= 0.125f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (thumbs1.Left.LengthSquared() > 0.125f) { keydown(i); buttons[i] = true; } }
			else { if (thumbs1.Left.LengthSquared() <= 0.125f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (thumbs1.Right.LengthSquared() > 0.125f) { keydown(i); buttons[i] = true; } }
			else { if (thumbs1.Right.LengthSquared() <= 0.125f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (thumbs2.Left.LengthSquared() > 0.125f) { keydown(i); buttons[i] = true; } }
			else { if (thumbs2.Left.LengthSquared() <= 0.125f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (thumbs2.Right.LengthSquared() > 0.125f) { keydown(i); buttons[i] = true; } }
			else { if (thumbs2.Right.LengthSquared() <= 0.125f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (thumbs3.Left.LengthSquared() > 0.125f) { keydown(i); buttons[i] = true; } }
			else { if (thumbs3.Left.LengthSquared() <= 0.125f) { keyup(i); buttons[i] = false; } }
			++i;
			if (!buttons[i]) { if (thumbs3.Right.LengthSquared() > 0.125f) { keydown(i); buttons[i] = true; } }
			else { if (thumbs3.Right.LengthSquared() <= 0.125f) { keyup(i); buttons[i] = false; } }
			++i;
		}

		/// <summary>
		/// Checks every key number that updateInput gives this pad and returns true at the first
		/// confirmed one. Pad 2, for example, checks 16 to 23, 36 and 37, 42, and 48 and 49.
		/// playersConfirmedActive must reach index 51 for pad 3's checks.
		/// </summary>
		public static bool padHasPlayers(PlayerIndex enumeratedPad)
		{
			int p = (int)enumeratedPad;
			// The eight face, shoulder, Start and Back buttons of pad p, at 8p to 8p+7.
			for (int j = 0; j < 4 * 2; ++j)
			{
				if (playersConfirmedActive[p * 4 * 2 + j])
				{
					return true;
				}
			}
			// The two triggers, which start at 32 (four pads times eight buttons).
			for (int j = 0; j < 2; ++j)
			{
				if (playersConfirmedActive[4 * 2 * 4 + p * 2 + j])
				{
					return true;
				}
			}
			// A loop of one keeps the same shape as the others; each pad has a single D-pad slot,
			// starting at 40.
			for (int j = 0; j < 1; ++j)
			{
				if (playersConfirmedActive[(4 * 2 + 2) * 4 + p + j])
				{
					return true;
				}
			}
			// The two thumbsticks, which start at 44 after the four D-pad slots.
			for (int j = 0; j < 2; ++j)
			{
				if (playersConfirmedActive[(4 * 2 + 2 + 1) * 4 + p * 2 + j])
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns lines in a shuffled order and pushes each used line back into the front half of
		/// the queue, so it returns only after the lines ahead of it are used.
		/// </summary>
		private class SpeechManager
		{
			List<object> lines;
			public SpeechManager(object[] linesIn)
			{
				// Copies the input so that removing items leaves the caller's array unchanged,
				// then draws items at random without replacement to build the shuffled list.
				List<object> src = new List<object>(linesIn);
				lines = new List<object>();
				while (src.Count() > 0)
				{
					int i = (int)(random.getFloat() * src.Count());
					lines.Add(src[i]);
					src.RemoveAt(i);
				}
			}
			/// <summary>
			/// Takes the line at the end of the list; the list must not be empty, since Last throws
			/// on an empty sequence. A non-empty param is put into the line with String.Format, so
			/// the line must then be a string or the cast throws; an empty param returns the stored
			/// object as it is.
			/// </summary>
			public object say(string param)
			{
				object ret = lines.Last();
				lines.RemoveAt(lines.Count() - 1);
				// The cast applies to the sum before the integer division, so the new index runs
				// from 0 up to about half the remaining count. For example, with 5 lines left and
				// a random value of 0.9: 4.5 + 1 = 5.5, cast to 5, then 5 / 2 = 2.
				lines.Insert((int)(random.getFloat() * lines.Count() + 1) / 2, ret);
				if (param != "")
				{
					return String.Format((string)ret, param);
				}
				return ret;
			}
		}

		/// <summary>
		/// Base screen whose hooks are all empty, so a subclass overrides only the ones it needs.
		/// </summary>
		private class Board
		{
			public virtual void doExit()
			{
			}
			public virtual void drawMenu()
			{
			}
			public virtual void drawShadow()
			{
			}
			public virtual void draw()
			{
			}
			public virtual void update(float delta)
			{
			}
			public virtual void keyDown(int key)
			{
			}
			public virtual void keyUp(int key)
			{
			}
			public int drawHeight;
			public int menuHeight;
		}

		/// <summary>
		/// Replaces itself with PriretraSplashBoard on the first key press of any kind.
		/// </summary>
		private class ClickBoard : Board
		{
			public ClickBoard()
			{
			}
			/// <summary>
			/// Responds to every key number, whichever pad or control it comes from.
			/// </summary>
			public override void keyDown(int key)
			{
				boards.Remove(this);
				boards.Add(new PriretraSplashBoard());
			}
		}

		/// <summary>
		/// Shows the storage device browser at the beginning and attempts to load the high score.
		/// </summary>
		private class StorageSelectionBoard : Board
		{
			/// <summary>
			/// Starts the prompt's fade-in from zero and leaves the selector closed until a key is
			/// pressed.
			/// </summary>
			public StorageSelectionBoard()
			{
				PC.playSound(registerSound);
				done = false;
				time = 0.0f;
			}
			/// <summary>
			/// Opens the selector only when the Guide is not already on screen. Resetting time
			/// restarts the prompt's fade-in for when the selector closes.
			/// </summary>
			public void tryShow()
			{
				if (!Guide.IsVisible)
				{
					PC.playSound(spawnSound, 1.0f, 0.0f, 0.0f);
					// No callback is given, so update polls result each frame to find out when the
					// selector has closed.
					result = Guide.BeginShowStorageDeviceSelector(null, null);
					deviceSelectorShowing = true;
					time = 0.0f;
				}
			}
			public void loadHighScore()
			{
				// Any failure, such as a missing or corrupt file, is swallowed and leaves
				// highScore at its previous value.
				try
				{
					if (storageDevice != null && storageDevice.IsConnected)
					{
						// Reads the score as an XML-serialised Int32 from highscore.xml inside the
						// FSTMSaveData container; a missing file keeps the current score.
						using var container = storageDevice.OpenContainer("FSTMSaveData");
						string filePath = System.IO.Path.Combine(container.Path, "highscore.xml");
						if (System.IO.File.Exists(filePath))
						{
							using System.IO.FileStream stream = System.IO.File.Open(filePath, System.IO.FileMode.Open);
							System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Int32));
							highScore = (Int32)serializer.Deserialize(stream);
						}
					}
				}
				catch
				{
				}
			}
			public override void update(float delta)
			{
				time += delta;
				// Exceptions from ending the selector or loading are swallowed, so the board stays
				// up and the player can try again.
				try
				{
					// deviceSelectorShowing makes sure EndShowStorageDeviceSelector is called only
					// once for each BeginShowStorageDeviceSelector.
					if (result != null && result.IsCompleted && deviceSelectorShowing)
					{
						storageDevice = Guide.EndShowStorageDeviceSelector(result);
						deviceSelectorShowing = false;
						// If no connected device is chosen, only the alert plays and the board
						// stays, so the next key press reopens the selector through tryShow.
						if (storageDevice != null && storageDevice.IsConnected)
						{
							loadHighScore();
							done = true;
							boards.Add(new SplashBoard(true));
							boards.Remove(this);
							PC.playSound(spawnSound, 1.0f, 0.0f, 0.25f);
						}
						else
						{
							PC.playSound(alertSound);
						}
					}
				}
				catch
				{
				}
			}
			public override void draw()
			{
				// The prompt is drawn only while the selector is hidden and no device has been
				// chosen yet.
				PC.clearStencil = true;
				if (!Guide.IsVisible && !done)
				{
					// Fades in over 25 units of delta: at time 10 the alpha is 255 × 0.4 = 102,
					// and from 25 on it stays at 255.
					int alpha = (int)(255 * min(time / 25.0f, 1.0f));
					PC.setColour(FISHIE, alpha, alpha, alpha, 255);
					PC.setFont(FISHIE, smallFont);
					string str = "I need to load your highscores!";
					float stringWidth = PCR.stringWidth(str, smallFont);
					// Centres the text on x = 300 by shifting it left by half its width.
					float x = 300 - stringWidth / 2.0f;
					float y = 300;
					PC.drawString(FISHIE, str, x, y);

					// The hint line fades to at most 127, half the brightness of the main line.
					alpha = (int)(127.0f * min(time / 25.0f, 1.0f));
					PC.setColour(FISHIE, alpha, alpha, alpha, 255);
					PC.setFont(FISHIE, smallFont);
					str = "(Press anything to continue)";
					stringWidth = PCR.stringWidth(str, smallFont);
					// Adds up to 2 pixels of random offset each frame in both axes, so the hint
					// jitters; it sits 1.5 font ascents below the main line.
					x = 300 - stringWidth / 2.0f + random.getFloat() * 4 - 2;
					y = 300 + PCR.fontAscent(smallFont) * 1.5f + random.getFloat() * 4 - 2;
					PC.drawString(FISHIE, str, x, y);
				}
			}
			public override void keyDown(int key)
			{
				// Once a device has been accepted, later key presses are ignored.
				if (!done)
				{
					tryShow();
				}
			}
			/// <summary>
			/// The handle from BeginShowStorageDeviceSelector; it is null until the first key
			/// press.
			/// </summary>
			private IAsyncResult result;
			public float time;
			public bool done;
			public bool deviceSelectorShowing;
			public bool wantShow = false;
			public bool wantClear = false;
		}

		/// <summary>
		/// Congratulates the player for a new high score.
		/// </summary>
		private partial class NewHighScoreBoard : Board
		{
			/// <summary>
			/// These textures are static, so every NewHighScoreBoard shares one copy.
			/// </summary>
			public static Texture2D highScoreText;
			public static Texture2D wellDoneText;
			public static List<Texture2D> norsazaHighScoreText;
			public float time;
			public List<SoundEffectInstance> soundInstances = new List<SoundEffectInstance>();
			public bool wanted = false;
			public float alpha = 0;
		}
	}
}
