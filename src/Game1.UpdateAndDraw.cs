/*
 * Handles the per-frame input, update and draw logic for the game's shared static state. Key
 * events from keydown and keyup start players, toggle pause and pass the key on to every Board.
 * Update first runs a purchase-prompt chain for trial mode when the current level is gated.
 * Otherwise it advances the boards and eases the board colours toward their targets. Draw layers
 * two parallel render targets, FISHIE and NORSAZA, in this order: backgrounds, board shadows, an
 * additive colour wash, boards, foregrounds, and finally menus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace FishieVsNORSAZA
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// A key of -1 acts only as pause/unpause. A paused game is unpaused by any key, but a real
        /// key (0 or more) then carries on into spawning and board input. Pressing -1 while paused
        /// only unpauses, because the early return below fires.
        /// </summary>
        public static void keydown(int key)
        {
            if(paused)
            {
                paused=false;
            }
            else if(canPause && key==-1)
            {
                pause();
                return;
            }
            if(key==-1)
                return;

            if(!playersActive[key] && allowSpawn)
                spawnPlayer(key);
            if(!playersConfirmedActive[key])
                playersConfirmedActive[key]=true;

            // The loop runs over a copy of the list, so a Board handler that adds or removes
            // boards does not invalidate the foreach.
            List<Board> boards2=new List<Board>(boards);

            foreach(Board board in boards2)
            {
                board.keyDown(key);
            }
        }

        /// <summary>
        /// The player is counted before being marked active, so it gets the next free score slot.
        /// For example, with players 0 and 2 active, spawning player 1 gives it position 2.
        /// </summary>
        public static void spawnPlayer(int index)
        {
            int joinedIndex=0;
            for(int i=0;i<playersActive.Count;i++)
            {
                if(playersActive[i])
                    joinedIndex++;
            }

            scorePositions[index]=joinedIndex;
            desiredScorePositions[index]=joinedIndex;

            playersActive[index]=true;
            playerActiveTimes[index]=0;

            // The join sound plays only for indices below 52, with a random pitch offset between
            // -0.125 and 0.125.
            if(index<52)
                PC.playSound(letsGoNorsazaSound,1,1,random.getFloat()*0.25f-0.125f);
        }

        /// <summary>
        /// Deactivates every player that no keydown has confirmed since the flag was last cleared.
        /// </summary>
        public static void cullUnconfirmedPlayers()
        {
            for(int i=0;i<playersConfirmedActive.Count;i++)
            {
                if(!playersConfirmedActive[i])
                    playersActive[i]=false;
            }
        }

        public static void pause()
        {
            if(canPause)
            {
                paused=true;
                PC.markDirty();
            }
        }

        public static void keyup(int key)
        {
            if(!paused)
            {
                List<Board> boards2=new List<Board>(boards);

                foreach(Board board in boards2)
                {
                    board.keyUp(key);
                }
            }
        }

		protected override void UnloadContent()
        {
        }

		/// <summary>
		/// A result of 0 is the first button, so purchase is requested and showMarketplace runs on
		/// a later frame. A result of 2 only plays a sound. Any other result exits the game,
		/// including the second button or a null result from a dismissed box.
		/// </summary>
		public void upsellCallback(IAsyncResult result)
		{
			int? returnValue=Guide.EndShowMessageBox(result);
			if(returnValue==0)
			{
				wantMarketplace=true;
				PC.playSound(registerSound,0.5f);
			}
			else if(returnValue==2)
			{
				PC.playSound(Winner.burpSound,1,0,-random.getFloat());
			}
			else
			{
				Exit();
			}
		}

		public void showUpsell()
		{
			if(wantTrialAlert)
			{
				PC.playSound(alertSound);
				wantTrialAlert=false;
			}
			string[] buttons={"Buy Now!","Buy Later!","Burp!"};
			Guide.BeginShowMessageBox("OH NOES!","You need to purchase the game to go any further. Luckily for you it's extremely cheap! Want to buy it now?",buttons,0,MessageBoxIcon.Error,upsellCallback,0);
		}

		/// <summary>
		/// Choosing Okay queues the sign-in screen, and wantMarketplace stays set so the store is
		/// retried after it. Dismissing the box drops the purchase attempt and returns to the
		/// upsell, with its alert sound.
		/// </summary>
		public void signInNotificationCallback(IAsyncResult result)
		{
			int? returnValue=Guide.EndShowMessageBox(result);
			if(returnValue==0)
			{
				wantSignIn=true;
			}
			else
			{
				wantTrialAlert=true;
				wantMarketplace=false;
			}
			wantSignInNotification=false;
		}

		public void showSignInNotification()
		{
			PC.playSound(alertSound);
			string[] buttons={"Okay"};
			Guide.BeginShowMessageBox("OH NOES!","Either you're not signed in, or you're signed in to a profile that isn't allowed to make purchases. Please sign in to a profile that is allowed to make purchases.",buttons,0,MessageBoxIcon.Error,signInNotificationCallback,0);
		}

		public void showSignIn()
		{
			wantSignIn=false;
			Guide.ShowSignIn(1,true);
		}

		/// <summary>
		/// Tries pads One to Four in turn and opens the store for the first one that is connected,
		/// signed in and allowed to purchase. If none qualifies, both flags are set so the next
		/// gated frame shows the sign-in notice and then retries the store.
		/// </summary>
		public void showMarketplace()
		{
			wantMarketplace=false;
			GamePadCapabilities capabilities=GamePad.GetCapabilities(PlayerIndex.One);
			if(capabilities.IsConnected && Gamer.SignedInGamers[PlayerIndex.One]!=null && Gamer.SignedInGamers[PlayerIndex.One].Privileges.AllowPurchaseContent)
				Guide.ShowMarketplace(PlayerIndex.One);
			else
			{
				capabilities=GamePad.GetCapabilities(PlayerIndex.Two);
				if(capabilities.IsConnected && Gamer.SignedInGamers[PlayerIndex.Two]!=null && Gamer.SignedInGamers[PlayerIndex.Two].Privileges.AllowPurchaseContent)
					Guide.ShowMarketplace(PlayerIndex.Two);
				else
				{
					capabilities=GamePad.GetCapabilities(PlayerIndex.Three);
					if(capabilities.IsConnected && Gamer.SignedInGamers[PlayerIndex.Three]!=null && Gamer.SignedInGamers[PlayerIndex.Three].Privileges.AllowPurchaseContent)
						Guide.ShowMarketplace(PlayerIndex.Three);
					else
					{
						capabilities=GamePad.GetCapabilities(PlayerIndex.Four);
						if(capabilities.IsConnected && Gamer.SignedInGamers[PlayerIndex.Four]!=null && Gamer.SignedInGamers[PlayerIndex.Four].Privileges.AllowPurchaseContent)
							Guide.ShowMarketplace(PlayerIndex.Four);
						else
						{
							wantSignInNotification=true;
							wantMarketplace=true;
						}
					}
				}
			}
			// The next upsell after any store attempt plays the alert sound again.
			wantTrialAlert=true;
		}

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
			base.Update(gameTime);

			// While the Guide overlay is up or the window is inactive, the music is muted and no
			// game logic runs.
			if(Guide.IsVisible || !base.IsActive)
			{
				PC.setTuneVolume(0);
			}
			else
			{
				GC.Collect();	//This is probably A Very Bad Idea, but I don't have time to track down all garbage-generating code.

				PC.setTuneVolume(1);

				//trial!
				if(
						levels.currentSet==4
						&& levels.currentLevel==0
						&& levels.board!=null
						&& !levels.board.demo
						&& Guide.IsTrialMode
						&& !Guide.IsVisible
					)
				{
					// Only one dialog is shown per frame, chosen in priority order. The return
					// below skips input, board updates and PC.postUpdate for as long as the gated
					// level is showing.
					if(wantSignInNotification)
					{
						showSignInNotification();
					}
					else if(wantSignIn)
					{
						showSignIn();
					}
					else if(wantMarketplace)
					{
						showMarketplace();
					}
					else
					{
						showUpsell();
					}
					PC.setTuneVolume(0);
					return;
				}

				if(doAppExit)
				{
					Exit();
					return;
				}

				// dt is measured in hundredths of a second, so a 1/60 s frame gives dt of about
				// 1.67.
				float dt=(float)(gameTime.ElapsedGameTime.TotalSeconds*100);
				updateInput();
				PC.update(dt);
				if(!paused)
				{
					// activePlayerCount is recounted each unpaused frame before the boards update.
					activePlayerCount=0;
					for(int i=0;i<numPlayers;i++)
					{
						if(playersActive[i])
							activePlayerCount++;
					}

					List<Board> boards2=new List<Board>(boards);

					foreach(Board board in boards2)
					{
						board.update(dt);
					}
				}
				{
					// Each channel moves toward its target by at most step and lands exactly on it
					// once close enough. For example, at dt 1.67 the step is 5, so a colour of 100
					// with a target of 120 becomes 105.
					float step=dt*3;
					boardColour[0]+=min(step,max(-step,targetBoardColour[0]-boardColour[0]));
					boardColour[1]+=min(step,max(-step,targetBoardColour[1]-boardColour[1]));
					boardColour[2]+=min(step,max(-step,targetBoardColour[2]-boardColour[2]));
					boardColourize[0]+=min(step,max(-step,targetBoardColourize[0]-boardColourize[0]));
					boardColourize[1]+=min(step,max(-step,targetBoardColourize[1]-boardColourize[1]));
					boardColourize[2]+=min(step,max(-step,targetBoardColourize[2]-boardColourize[2]));
				}
			}
			PC.postUpdate();
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
			base.Draw(gameTime);

			PC.initDraw();

            // worldShake halves every 0.1 s. At 60 fps the factor is 0.5^(1/6), which is about
            // 0.89 per frame.
            worldShake=max(0,worldShake*pow(0.5f,(float)gameTime.ElapsedGameTime.TotalSeconds*10));

            PC.drawmodeNormal(FISHIE);
            PC.setColourize(FISHIE,1);
			PC.setColour(FISHIE,(int)boardColourize[0],(int)boardColourize[1],(int)boardColourize[2],255);
            PC.drawImageF(FISHIE,background,0,0);
            PC.setColourize(FISHIE,0);

            PC.drawmodeNormal(NORSAZA);
            PC.setColourize(NORSAZA,1);
			PC.setColour(NORSAZA,(int)boardColourize[0],(int)boardColourize[1],(int)boardColourize[2],255);
            PC.drawImageF(NORSAZA,norsazaBackground,0,0);
            PC.setColourize(NORSAZA,0);

            // This is a selection sort that draws shadows in ascending drawHeight order. Because
            // the comparison is strict, ties keep their list order. The cost is quadratic in the
            // number of boards.
            List<Board> boards2=new List<Board>(boards);

            while(boards2.Count()>0)
            {
                Board sel=null;
                int selHeight=0;
                foreach(Board board in boards2)
                {
                    if(sel==null || selHeight>board.drawHeight)
                    {
                        sel=board;
                        selHeight=sel.drawHeight;
                    }
                }
                sel.drawShadow();
                boards2.Remove(sel);
            }

			// draw the additive background effect.
			{
				// The boardColour wash is added over the shadows but under the boards themselves.
				PC.drawmodeAdd(FISHIE);
				PC.setColourize(FISHIE,1);
				PC.setColour(FISHIE,(int)boardColour[0],(int)boardColour[1],(int)boardColour[2],255);
				PC.fillRect(FISHIE,0,0,PLAYFIELD_SIZE_X,PLAYFIELD_SIZE_Y);
				PC.setColourize(FISHIE,0);
				PC.drawmodeNormal(FISHIE);

				PC.drawmodeAdd(NORSAZA);
				PC.setColourize(NORSAZA,1);
				PC.setColour(NORSAZA,(int)boardColour[0],(int)boardColour[1],(int)boardColour[2],255);
				PC.fillRect(NORSAZA,0,0,PLAYFIELD_SIZE_X,PLAYFIELD_SIZE_Y);
				PC.setColourize(NORSAZA,0);
				PC.drawmodeNormal(NORSAZA);
			}

			// Boards are drawn in the same drawHeight order as their shadows.
			boards2=new List<Board>(boards);

			while(boards2.Count()>0)
			{
				Board sel=null;
				int selHeight=0;
				foreach(Board board in boards2)
				{
					if(sel==null || selHeight>board.drawHeight)
					{
						sel=board;
						selHeight=sel.drawHeight;
					}
				}
				sel.draw();
				boards2.Remove(sel);
			}

            PC.setColourize(FISHIE,1);
			PC.setColour(FISHIE,(int)boardColourize[0],(int)boardColourize[1],(int)boardColourize[2],255);
            PC.drawmodeNormal(FISHIE);
            // The foreground is centred on an 800x600 screen. norsazaForeground below is placed
            // using foreground's size, so both images line up only if they are the same size.
            PC.drawImageF(FISHIE,foreground,(800-PCR.imageWidth(foreground))/2,(600-PCR.imageHeight(foreground))/2);
            PC.setColourize(NORSAZA,0);

            PC.drawmodeNormal(NORSAZA);
            PC.drawImageF(NORSAZA,norsazaForeground,(800-PCR.imageWidth(foreground))/2,(600-PCR.imageHeight(foreground))/2);

            // draw the colourized additive foreground effect.
            {
				// Assuming a volume from 0 to 1, alpha runs from 127 at silence to 255 at full
				// volume. For example, a volume of 0.25 gives 255*(0.5+0.5*0.5), which truncates
				// to 191.
				int alph=(int)(255*(0.5f+pow(PC.getVolume(),0.5f)*0.5f));
                // FISHIE colourize is still on from the earlier setColourize call and is turned
                // off after this pass. The tint is the inverse of boardColourize.
                PC.setColour(FISHIE,255-(int)boardColourize[0],255-(int)boardColourize[1],255-(int)boardColourize[2],alph);

                PC.drawmodeAdd(FISHIE);
                PC.drawImageF(FISHIE,foreground,(800-PCR.imageWidth(foreground))/2,(600-PCR.imageHeight(foreground))/2);
                PC.setColourize(FISHIE,0);
                PC.drawmodeNormal(FISHIE);
            }

            // Menus are ordered by menuHeight rather than drawHeight and are drawn last, above
            // everything else.
            boards2=new List<Board>(boards);

            while(boards2.Count()>0)
            {
                Board sel=null;
                int selHeight=0;
                foreach(Board board in boards2)
                {
                    if(sel==null || selHeight>board.menuHeight)
                    {
                        sel=board;
                        selHeight=sel.menuHeight;
                    }
                }
                sel.drawMenu();
                boards2.Remove(sel);
            }

			PC.finiDraw();
        }

		public static float max(float a,float b)
		{
			return Math.Max(a,b);
		}

		public static int max(int a,int b)
		{
			return Math.Max(a,b);
		}

		public static float min(float a,float b)
		{
			return Math.Min(a,b);
		}

		public static int min(int a,int b)
		{
			return Math.Min(a,b);
		}

		public static float pow(float a,float b)
		{
			// Computes in double and truncates to float.
			return (float)Math.Pow(a,b);
		}

		public static float abs(float a)
		{
			return Math.Abs(a);
		}

		/// <summary>
		/// Returns 0 through a-1 in order. For a of zero or less, it returns an empty list.
		/// </summary>
		public static List<int> range(int a)
		{
			List<int> list=new List<int>();
			for(int q=0;q<a;q++)
				list.Add(q);
			return list;
		}
	}
}
