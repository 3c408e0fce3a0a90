/*
 * Drives the moving enemy sprites, the short-lived visual effects and the static PC layer that
 * sets up graphics, music volume, beat counting and gamepad rumble. Movement providers advance
 * their own clock and position in update and pick animation frames from that clock. Every Particle
 * follows one contract: update adds delta to its age or time, done reports expiry, and draw,
 * drawShadow and drawFlare send images through Game1.PC to the FISHIE, NORSAZA or STENCIL target.
 * Each draw sets colourize, draw mode, colour and hue shift on its target before drawing, because
 * that state carries over between calls. PC.init builds the GraphicsDeviceManager, so it must run
 * before onLoadContent, which needs the game's GraphicsDevice; update then runs each frame ahead
 * of postUpdate.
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

namespace FishieVsNORSAZA
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /*------------------------------GAME CODE------------------------------*/
        private partial class PosCircle : Game1.MovementProvider
        {
            /// <summary>
            /// Frames advance one step every 20 time units, because time is scaled by 0.05 before
            /// truncation. For example, time 100, frameOffset 0.5, four food frames and six nasty
            /// frames give (int)(5 + 2) = 7, and 7 % 6 = 1.
            /// </summary>
            public override Texture2D getNorsazaFrameNasty()
            {
                // Frame index mixes elapsed time with a per-instance offset so instances animate
                // out of step; the offset is scaled by the food frame count but wrapped by the
                // nasty frame count.
                return Game1.CentredEllipsis.norsazaFramesNasty[(int)(this.time * 0.05f + this.frameOffset * CentredEllipsis.norsazaFramesFood.Count) % CentredEllipsis.norsazaFramesNasty.Count];
            }
        }

        /// <summary>
        /// Moves in a straight line at a constant speed and reflects off the four walls. Its frame
        /// getters share the per-instance phase scheme used by the other providers.
        /// </summary>
        private class Bouncer : Game1.MovementProvider
        {
            /// <summary>
            /// Centre of the body in board units, advanced by dx and dy each update.
            /// </summary>
            public float x;
            public float y;
            /// <summary>
            /// Velocity in board units per time unit. Only its sign changes at a wall; its size is
            /// kept.
            /// </summary>
            public float dx;
            public float dy;
            /// <summary>
            /// Radius that keeps the body's edge off the walls; it is added to the 15-unit margin
            /// in every wall test.
            /// </summary>
            public float r;
            /// <summary>
            /// Drawn once in the constructor so that bouncers created together do not show the same
            /// frame.
            /// </summary>
            public float frameOffset;
            /// <summary>
            /// Static lists shared by every Bouncer and assigned outside this class. The frame
            /// getters read them on each draw, so they must be set before the first draw.
            /// </summary>
            public static List<Texture2D> norsazaFramesFood;
            public static List<Texture2D> norsazaFramesNasty;
            /// <summary>
            /// Sum of all deltas passed to update. It drives frame choice only, not movement.
            /// </summary>
            public float time;

            /// <summary>
            /// The start position is not checked against the walls here; the first update clamps
            /// it.
            /// </summary>
            public Bouncer(float x, float y, float dx, float dy, float r)
            {
                this.x = x;
                this.y = y;
                this.dx = dx;
                this.dy = dy;
                this.r = r;
                this.time = 0f;
                this.frameOffset = Game1.random.getFloat();
            }

            /// <summary>
            /// Takes one Euler step and then clamps. For example, with x 20, r 10, dx -3 and delta
            /// 1, x becomes 17, which is at most 25, so x is set to 25 and dx to 3.
            /// </summary>
            public override Vector2 update(float delta)
            {
                this.time += delta;
                this.x += this.dx * delta;
                this.y += this.dy * delta;
                // Walls sit 15 units inside a 600x600 board; the position is clamped to the wall
                // and the velocity sign forced inward, so a body that overshoots is never pushed
                // further out on the next frame.
                if (this.x <= r + 15f)
                {
                    this.x = r + 15f;
                    this.dx = Game1.abs(this.dx);
                }
                // Each axis is tested against both of its walls on its own, so a corner hit
                // reflects both velocity parts in the same update.
                if (this.x >= PLAYFIELD_SIZE_X - this.r - 15f)
                {
                    this.x = PLAYFIELD_SIZE_X - this.r - 15f;
                    this.dx = -Game1.abs(this.dx);
                }
                if (this.y <= r + 15f)
                {
                    this.y = r + 15f;
                    this.dy = Game1.abs(this.dy);
                }
                if (this.y >= PLAYFIELD_SIZE_Y - this.r - 15f)
                {
                    this.y = PLAYFIELD_SIZE_Y - this.r - 15f;
                    this.dy = -Game1.abs(this.dy);
                }
                // Returns the clamped centre, so callers never see a position outside the walls.
                return new Vector2(this.x, this.y);
            }

            public override Texture2D getNorsazaFrameFood()
            {
                // Indexes Bouncer's frame list but wraps by CentredEllipsis's count, so Bouncer's
                // list must be at least as long as CentredEllipsis's to stay in range.
                return Game1.Bouncer.norsazaFramesFood[(int)(this.time * 0.05f + this.frameOffset * Game1.Bouncer.norsazaFramesFood.Count) % Game1.CentredEllipsis.norsazaFramesFood.Count];
            }

            public override Texture2D getNorsazaFrameNasty()
            {
                // Indexes Bouncer's nasty frames but wraps by CentredEllipsis's nasty count, so
                // both lists need matching lengths.
                return Game1.Bouncer.norsazaFramesNasty[(int)(this.time * 0.05f + this.frameOffset * Game1.Bouncer.norsazaFramesFood.Count) % Game1.CentredEllipsis.norsazaFramesNasty.Count];
            }

            /// <summary>
            /// Asks for the food sprite to be drawn rotated; nasty sprites keep the base answer.
            /// </summary>
            public override bool norsazaRotateFood()
            {
                return true;
            }
        }

        /// <summary>
        /// Stays at a fixed point and turns at a steady rate. It reports that angle through
        /// providesAngle and getAngle, and the angle also speeds up the food animation.
        /// </summary>
        private class SitAndSpin : Game1.MovementProvider
        {
            public float x;
            public float y;
            /// <summary>
            /// f is the turn rate added to the angle for each time unit; a is the current angle in
            /// radians.
            /// </summary>
            public float f;
            public float a;
            public float time;
            public static List<Texture2D> norsazaFramesFood;
            public static List<Texture2D> norsazaFramesNasty;

            public SitAndSpin(float x, float y, float f, float a)
            {
                this.x = x;
                this.y = y;
                this.f = f;
                this.a = a;
                this.time = 0f;
            }

            /// <summary>
            /// Position never changes; only the clock and the angle move. The fixed centre is
            /// returned every time.
            /// </summary>
            public override Vector2 update(float delta)
            {
                this.time += delta;
                this.a += this.f * delta;
                // Only negative angles are wrapped; positive spin lets the angle grow without
                // bound.
                while (this.a < 0f)
                {
                    // For example, an angle of -0.5 becomes 2π - 0.5, about 5.78. A large negative
                    // step is wrapped as many times as needed.
                    this.a += Game1.math.pi + Game1.math.pi;
                }
                return new Vector2(this.x, this.y);
            }

            /// <summary>
            /// Returning true tells the caller that getAngle gives this provider's heading.
            /// </summary>
            public override bool providesAngle()
            {
                return true;
            }

            public override float getAngle()
            {
                return this.a;
            }

            public override Texture2D getNorsazaFrameFood()
            {
                // The food frame advances with the current angle as well as time, so faster spin
                // cycles frames faster. A negative angle never reaches here because update wraps
                // it.
                return Game1.SitAndSpin.norsazaFramesFood[(int)(this.a + this.time * 0.05f) % Game1.SitAndSpin.norsazaFramesFood.Count];
            }

            /// <summary>
            /// The nasty frame depends on time alone, so spin speed does not change its rate.
            /// </summary>
            public override Texture2D getNorsazaFrameNasty()
            {
                return Game1.SitAndSpin.norsazaFramesNasty[(int)(this.time * 0.05f) % Game1.SitAndSpin.norsazaFramesNasty.Count];
            }

            public override bool norsazaRotateFood()
            {
                return true;
            }

            /// <summary>
            /// Both food and nasty sprites are rotated, by the angle from getAngle.
            /// </summary>
            public override bool norsazaRotateNasty()
            {
                return true;
            }
        }

        /// <summary>
        /// Base for all effects. The defaults draw nothing and report finished at once, so a
        /// subclass must override done or it expires immediately. The three draw passes are
        /// separate so that shadows, bodies and flares can each be drawn in their own pass.
        /// </summary>
        private class Particle
        {
            public virtual void update(float delta)
            {
            }

            /// <summary>
            /// Returns true, so a subclass that does not override this is always treated as
            /// finished.
            /// </summary>
            public virtual bool done()
            {
                return true;
            }

            public virtual void draw()
            {
            }

            public virtual void drawShadow()
            {
            }

            public virtual void drawFlare()
            {
            }
        }

        /// <summary>
        /// A single image that crosses the board centre along a random heading over 200 time units.
        /// It draws into the NORSAZA target only.
        /// </summary>
        private class BonusDonkey : Game1.Particle
        {
            /// <summary>
            /// Static texture shared by all instances. It is loaded outside this class and read for
            /// both size and drawing.
            /// </summary>
            public static Texture2D image;
            /// <summary>
            /// Random heading in radians, fixed at birth. It sets both the travel direction and the
            /// sprite's rotation.
            /// </summary>
            public float a;
            public float age;

            public BonusDonkey()
            {
                this.a = Game1.random.getFloat() * Game1.math.pi * 2f;
                this.age = 0f;
            }

            public override void update(float delta)
            {
                // Lives for 200 time units: age rises 0.005 per unit and the particle is done at
                // 1.
                this.age += 0.005f * delta;
            }

            public override bool done()
            {
                return this.age >= 1f;
            }

            /// <summary>
            /// Resets colourize and draw mode on both FISHIE and NORSAZA, so earlier effects cannot
            /// leave a tint or additive mode on this image.
            /// </summary>
            public override void draw()
            {
                // Skips drawing once age reaches 1, even if the caller has not removed the
                // particle yet.
                if (this.done())
                {
                    return;
                }
                Game1.PC.setColourize(FISHIE, 0);
                Game1.PC.setColourize(NORSAZA, 0);
                Game1.PC.drawmodeNormal(FISHIE);
                Game1.PC.drawmodeNormal(NORSAZA);
                // Moves along angle a across the board centre (300,300): age 0 puts it one image
                // width before centre, age 0.5 at centre, age 1 one width past. The half width and
                // half height are subtracted to centre the image.
                float drawX = 300f + (this.age * 2f - 1f) * Game1.math.sin(this.a) * Game1.PCR.imageWidth(Game1.BonusDonkey.image) * 1f - Game1.PCR.imageWidth(Game1.BonusDonkey.image) * 0.5f;
                // Travel along both axes is scaled by image width, so the path reaches one width
                // either side of centre whatever the image height is.
                float drawY = 300f + (this.age * 2f - 1f) * Game1.math.cos(this.a) * Game1.PCR.imageWidth(Game1.BonusDonkey.image) * 1f - Game1.PCR.imageHeight(Game1.BonusDonkey.image) * 0.5f;
                // The added quarter turn lines the sprite up with its direction of travel: heading
                // a moves along (sin a, cos a).
                Game1.PC.drawImageRotF(NORSAZA, Game1.BonusDonkey.image, drawX, drawY, this.a + Game1.math.pi * 0.5f);
            }
        }

        /// <summary>
        /// A burst of 30 additive pieces that fly out in a plus shape from the death point and fade
        /// out over 50 time units, because age rises by 0.02 per unit.
        /// </summary>
        private class NastyDeath : Game1.Particle
        {
            public static Texture2D image;
            public float age;
            public int r;
            public int g;
            public int b;
            public float x;
            public float y;
            /// <summary>
            /// One fixed fraction per piece, set at birth. Each piece sits at that fraction of the
            /// shared spread, so the arms stay ragged but steady instead of flickering.
            /// </summary>
            public List<float> subParticles;

            public NastyDeath(float xIn, float yIn)
            {
                this.x = xIn;
                this.y = yIn;
                this.r = 31;
                this.g = 31;
                this.b = 31;
                // Picks one of six saturated colours; other channels stay at 31 so the additive
                // glow is never fully black in them.
                switch ((int)(6 * Game1.random.getFloat()))
                {
                    case 0:
                        this.r = 255;
                        break;
                    case 1:
                        this.r = 255;
                        this.g = 255;
                        break;
                    case 2:
                        this.r = 255;
                        this.b = 255;
                        break;
                    case 3:
                        this.g = 255;
                        break;
                    case 4:
                        this.g = 255;
                        this.b = 255;
                        break;
                    case 5:
                        this.b = 255;
                        break;
                }
                this.age = 0f;
                this.subParticles = new List<float>();
                // Thirty pieces split by index: +x and +y get 8 each, -x and -y get 7 each.
                for (int i = 0; i < 30; i++)
                {
                    this.subParticles.Add(Game1.random.getFloat());
                }
            }

            public override void update(float delta)
            {
                this.age += delta * 0.02f;
            }

            public override bool done()
            {
                // Strict comparison: a particle whose age lands exactly on 1 stays for one more
                // update, with alpha 0 at that moment.
                return this.age > 1f;
            }

            public override void draw()
            {
                // Colourize and additive mode are left set on NORSAZA when this returns, so any
                // later NORSAZA draw must set its own mode and colour.
                Game1.PC.setColourize(NORSAZA, 1);
                Game1.PC.drawmodeAdd(NORSAZA);
                // Alpha is 255 at birth and falls linearly; at age 0.25 it is (int)191.25 = 191.
                Game1.PC.setColour(NORSAZA, this.r, this.g, this.b, (int)(255f * (1f - this.age)));
                for (int i = 0; i < this.subParticles.Count; i++)
                {
                    float px = this.x;
                    float py = this.y;
                    // Ease-out spread: radius 300*(1-(1-age)^2), reaching 225 at age 0.5 and 300
                    // at age 1.
                    float spread = (1f - Game1.pow(1f - this.age, 2f)) * 300f;
                    // Sub-particles are dealt round-robin into +x, +y, -x, -y by index, so the 30
                    // pieces form a cross.
                    if (i % 2 == 0)
                    {
                        if (i % 4 < 2)
                        {
                            px += this.subParticles[i] * spread;
                        }
                        else
                        {
                            px -= this.subParticles[i] * spread;
                        }
                    }
                    else if (i % 4 < 2)
                    {
                        py += this.subParticles[i] * spread;
                    }
                    else
                    {
                        py -= this.subParticles[i] * spread;
                    }
                    // Each piece is centred on its point by subtracting half the image width and
                    // height.
                    Game1.PC.drawImageF(NORSAZA, Game1.NastyDeath.image, px - Game1.PCR.imageWidth(Game1.NastyDeath.image) * 0.5f, py - Game1.PCR.imageHeight(Game1.NastyDeath.image) * 0.5f);
                }
            }

            /// <summary>
            /// No shadow or flare; these empty overrides keep the base behaviour.
            /// </summary>
            public override void drawShadow()
            {
            }

            public override void drawFlare()
            {
            }
        }
        /// <summary>
        /// A looping starburst of 100 pieces in eight directions. It is tinted from the player's
        /// colour, draws into both FISHIE and NORSAZA, and plays a sound as soon as it is created.
        /// </summary>
        private class PlayerDeath : Game1.Particle
        {
            public static SoundEffect sound;
            public float age;
            public int r;
            public int g;
            public int b;
            public float x;
            public float y;
            public List<float> subParticles;
            /// <summary>
            /// Number of times age has wrapped past 1. It decides when the effect ends.
            /// </summary>
            public int count;

            public PlayerDeath(float xIn, float yIn, Vector4 colour)
            {
                this.x = xIn;
                this.y = yIn;
                this.age = 0f;
                this.subParticles = new List<float>();
                // 100 pieces spread over eight directions by i % 8: directions 0 to 3 get 13
                // pieces each and 4 to 7 get 12.
                for (int i = 0; i < 100; i++)
                {
                    this.subParticles.Add(Game1.random.getFloat());
                }
                this.count = 0;
                // Channels are swapped and inverted from the player colour, then mapped into
                // 50..255; for example colour.Z 0 gives r 255 and colour.Z 1 gives r 50.
                this.r = (int)(205f * (1f - colour.Z) + 50f);
                this.g = (int)(205f * (1f - colour.Y) + 50f);
                this.b = (int)(205f * (1f - colour.X) + 50f);
                // Pan maps board x 0..600 to -1..1.
                Game1.PC.playSound(Game1.PlayerDeath.sound, 1f, (this.x - 300f) / 300f, 0f);
            }

            public override void update(float delta)
            {
                // One cycle is 50 time units, so the effect runs about 300 units before done turns
                // true.
                this.age += delta * 0.02f;
                // Age wraps instead of ending, so the ring animation repeats; done only after the
                // sixth full cycle.
                while (this.age > 1f)
                {
                    this.age -= 1f;
                    this.count++;
                }
            }

            public override bool done()
            {
                return this.count > 5;
            }

            public override void draw()
            {
                // Returns before any target state is touched, so a finished effect changes
                // nothing.
                if (this.done())
                {
                    return;
                }
                // NORSAZA gets an additive glow in the derived colour, while FISHIE draws in
                // normal mode in white. Both fade with the same alpha as the cycle goes on.
                Game1.PC.setColourize(NORSAZA, 1);
                Game1.PC.drawmodeAdd(NORSAZA);
                Game1.PC.setColour(NORSAZA, this.r, this.g, this.b, (int)(255f * (1f - this.age)));
                Game1.PC.setColourize(FISHIE, 1);
                Game1.PC.drawmodeNormal(FISHIE);
                Game1.PC.setColour(FISHIE, 255, 255, 255, (int)(255f * (1f - this.age)));
                for (int i = 0; i < this.subParticles.Count; i++)
                {
                    float px = this.x;
                    float py = this.y;
                    // Each piece starts at its own phase and its distance wraps at 300, giving a
                    // steady outward stream. Odd cases use 0.7 on both axes, about 1/sqrt(2), so
                    // diagonals travel the same distance as straight lines.
                    float dist = (this.subParticles[i] + this.age) % 1f * 300f;
                    switch (i % 8)
                    {
                        case 0:
                            px += dist;
                            break;
                        case 1:
                            px += dist * 0.7f;
                            py += dist * 0.7f;
                            break;
                        case 2:
                            py += dist;
                            break;
                        case 3:
                            px -= dist * 0.7f;
                            py += dist * 0.7f;
                            break;
                        case 4:
                            px -= dist;
                            break;
                        case 5:
                            px -= dist * 0.7f;
                            py -= dist * 0.7f;
                            break;
                        case 6:
                            py -= dist;
                            break;
                        default:
                            px += dist * 0.7f;
                            py -= dist * 0.7f;
                            break;
                    }
                    // Size is re-randomised every draw call, 20..40 radius, so the pieces flicker.
                    float size = 20f + Game1.random.getFloat() * 20f;
                    // The same square is drawn once per target, using NastyDeath's image and the
                    // board's splash image, so both of those statics must be loaded before this
                    // effect draws.
                    Game1.PC.drawImageScaled(NORSAZA, Game1.NastyDeath.image, px - size, py - size, size * 2f, size * 2f);
                    Game1.PC.drawImageScaled(FISHIE, Game1.GameBoard.splashImage, px - size, py - size, size * 2f, size * 2f);
                }
            }

            public override void drawShadow()
            {
            }

            public override void drawFlare()
            {
            }
        }
        /// <summary>
        /// An expanding, fading additive sprite that drifts, can shake, and can cast a shadow. The
        /// caller picks which draw target it uses.
        /// </summary>
        private class Exploder : Game1.Particle
        {
            public float x;
            public float y;
            public float startSize;
            public float endSize;
            public float lifeSpan;
            public Vector3 colour;
            /// <summary>
            /// Height handed to shadowPos, which sets how far the shadow is drawn from the body.
            /// </summary>
            public float height;
            /// <summary>
            /// Largest shake offset, applied at birth. Zero or less turns shake off, and shakex and
            /// shakey then stay 0.
            /// </summary>
            public float shake;
            public float shakex;
            public float shakey;
            public float dx;
            public float dy;
            public float time;
            /// <summary>
            /// Life fraction time / lifeSpan: 0 at birth and 1 at the end. It is not clamped, so it
            /// can pass 1 before the particle is removed.
            /// </summary>
            public float a;
            /// <summary>
            /// Draw target index passed to every PC call, so one class can draw into any of the
            /// targets.
            /// </summary>
            public int target;
            public Texture2D image;
            public Texture2D shadow;

            public Exploder(int target, Texture2D image, Texture2D shadow, float x, float y, float startSize, float endSize, float lifeSpan, Vector3 colour, float height, float shake, float dx, float dy)
            {
                this.target = target;
                this.image = image;
                this.shadow = shadow;
                this.x = x;
                this.y = y;
                this.dx = dx;
                this.dy = dy;
                this.startSize = startSize;
                this.endSize = endSize;
                this.lifeSpan = lifeSpan;
                this.height = height;
                this.colour = colour;
                this.shake = shake;
                this.shakex = 0f;
                this.shakey = 0f;
                this.a = 0f;
                this.time = 0f;
            }

            public override bool done()
            {
                return this.time > this.lifeSpan;
            }

            /// <summary>
            /// The shake offset is worked out from the new life fraction before the move, so it
            /// always matches this update's age.
            /// </summary>
            public override void update(float delta)
            {
                this.time += delta;
                this.a = this.time / this.lifeSpan;
                if (this.shake > 0f)
                {
                    float dir = Game1.random.getFloat() * Game1.math.pi * 2f;
                    // Shake amplitude shrinks linearly to zero over the life; the offset is
                    // recomputed each update and is not accumulated.
                    float amount = Game1.random.getFloat() * this.shake * (1f - this.a);
                    // The offset is a random direction of random length and is not added to x and
                    // y. The body jitters around its drifting path without wandering off it.
                    this.shakex = Game1.math.sin(dir) * amount;
                    this.shakey = Game1.math.cos(dir) * amount;
                }
                this.x += this.dx * delta;
                this.y += this.dy * delta;
            }

            public override void draw()
            {
                // Uses >= while done uses >, so at exactly lifeSpan nothing is drawn even though
                // the particle has not yet expired.
                if (this.time >= this.lifeSpan)
                {
                    return;
                }
                Game1.PC.setColourize(this.target, 1);
                Game1.PC.drawmodeAdd(this.target);
                // Alpha falls with the square of remaining life, so it is 64 at half life.
                Game1.PC.setColour(this.target, (int)this.colour.X, (int)this.colour.Y, (int)this.colour.Z, (int)((1f - this.a) * (1f - this.a) * 255f));
                // Size is interpolated linearly from startSize to endSize over the lifespan.
                float size = this.a * this.endSize + (1f - this.a) * this.startSize;
                // The shake offset is applied only to the drawn position, not to x and y.
                Game1.PC.drawImageScaled(this.target, this.image, this.x - size * 0.5f + this.shakex, this.y - size * 0.5f + this.shakey, size, size);
                // Puts the target back to normal mode with colourize off, so the next draw on this
                // target is not additive or tinted.
                Game1.PC.drawmodeNormal(this.target);
                Game1.PC.setColourize(this.target, 0);
            }

            public override void drawShadow()
            {
                // Nothing is drawn without a shadow texture. A live shadow uses white at the same
                // fading alpha, not the body colour.
                if (this.shadow == null || this.time >= this.lifeSpan)
                {
                    return;
                }
                Game1.PC.setColourize(this.target, 1);
                Game1.PC.setColour(this.target, 255, 255, 255, (int)((1f - this.a) * (1f - this.a) * 255f));
                float size = this.a * this.endSize + (1f - this.a) * this.startSize;
                // shadowPos is applied to each axis with the same height, so the shadow moves
                // diagonally from the body. It gets the same shake as the body.
                float sx = Game1.shadowPos(this.x, this.height);
                float sy = Game1.shadowPos(this.y, this.height);
                Game1.PC.drawImageScaled(this.target, this.shadow, sx - size * 0.5f + this.shakex, sy - size * 0.5f + this.shakey, size, size);
                Game1.PC.setColourize(this.target, 0);
            }
        }
        /// <summary>
        /// Cuts ragged, growing and shrinking holes into the STENCIL target along a short path. It
        /// lives 50 time units.
        /// </summary>
        private class StencilBoom : Game1.Particle
        {
            public float x;
            public float y;
            public float time;
            public float lifeSpan;
            public float a;
            public float maxRad;
            public float dx;
            public float dy;

            public StencilBoom(float x, float y, float ain)
            {
                this.x = x;
                this.y = y;
                // Speed is 5 units per time unit along ain; sine drives x and cosine drives y, so
                // an angle of 0 moves straight along +y.
                this.dx = Game1.math.sin(ain) * 5f;
                this.dy = Game1.math.cos(ain) * 5f;
                this.lifeSpan = 50f;
                this.time = 0f;
                this.a = 0f;
                // The peak radius is 50 plus up to ten times a random float, set once at birth.
                this.maxRad = Game1.random.getFloat() * 10f + 50f;
            }

            public override bool done()
            {
                return this.time > this.lifeSpan;
            }

            public override void update(float delta)
            {
                this.time += delta;
                this.a = this.time / this.lifeSpan;
                this.x += this.dx * delta;
                this.y += this.dy * delta;
            }

            public override void draw()
            {
                if (this.time >= this.lifeSpan)
                {
                    return;
                }
                // Five fresh random pairs each frame, so the edge shape changes every draw instead
                // of being stored.
                for (int i = 0; i < 5; i++)
                {
                    // Radius follows sin(sqrt(a)*pi), growing fast and closing back to 0 at end of
                    // life; each of five blobs is randomly scaled each frame to make a ragged
                    // stencil edge.
                    float outer = this.maxRad * Game1.math.sin(Game1.pow(this.a, 0.5f) * Game1.math.pi) * Game1.random.getFloat();
                    float offset = Game1.random.getFloat() * outer * 0.5f;
                    // The inner circle is moved by offset and shrunk by the same amount, so it
                    // stays inside the outer circle and touches its edge on one side.
                    float inner = outer - offset;
                    float dir = Game1.random.getFloat() * Game1.math.pi * 2f;
                    Game1.PC.drawImageScaled(STENCIL, Game1.stencilCircle, this.x + Game1.math.sin(dir) * offset - inner, this.y + Game1.math.cos(dir) * offset - inner, inner * 2f, inner * 2f);
                    // The outer circle is always centred on the particle; only the inner one
                    // moves.
                    Game1.PC.drawImageScaled(STENCIL, Game1.stencilCircle, this.x - outer, this.y - outer, outer * 2f, outer * 2f);
                }
            }
        }
        /// <summary>
        /// Fills the STENCIL target with three large random circles each frame for 200 time units,
        /// covering most of the board.
        /// </summary>
        private class StencilBonus : Game1.Particle
        {
            public float time;
            public float lifeSpan;

            public StencilBonus()
            {
                this.lifeSpan = 200f;
                this.time = 0f;
            }

            public override bool done()
            {
                return this.time > this.lifeSpan;
            }

            public override void update(float delta)
            {
                this.time += delta;
            }

            public override void draw()
            {
                if (this.time >= this.lifeSpan)
                {
                    return;
                }
                for (int i = 0; i < 3; i++)
                {
                    // Centres range over -200..800, beyond the 600 board, so large circles also
                    // cover the edges.
                    float x = Game1.random.getFloat() * 1000f - 200f;
                    float y = Game1.random.getFloat() * 1000f - 200f;
                    // The diameter is 400 plus up to 400 more, and the draw is centred on (x, y).
                    float size = 400f + Game1.random.getFloat() * 400f;
                    Game1.PC.drawImageScaled(STENCIL, Game1.stencilCircle, x - size * 0.5f, y - size * 0.5f, size, size);
                }
            }
        }
        /// <summary>
        /// A winning player's image that pops in, shakes, and then drops off the board over 100
        /// time units. It plays a sound and starts rumble when created.
        /// </summary>
        private class Winner : Game1.Particle
        {
            public static Texture2D leftImage;
            public static Texture2D rightImage;
            public static SoundEffect burpSound;
            /// <summary>
            /// Index into Game1.playerColours, read when drawing to tint the image.
            /// </summary>
            public int playerNum;
            public float x;
            public float y;
            public float time;
            public float a;
            public float lifeSpan;
            /// <summary>
            /// +1 faces right and -1 faces left. Only the choice of image in the constructor uses
            /// it.
            /// </summary>
            public int facing;
            public Texture2D image;

            public Winner(int playerNum, float x, float y)
            {
                this.playerNum = playerNum;
                this.x = x;
                this.y = y;
                this.time = 0f;
                this.a = 0f;
                this.lifeSpan = 100f;
                // Faces toward the board centre: left-half winners face right.
                this.facing = ((x < 300f) ? 1 : (-1));
                if (this.facing > 0)
                {
                    this.image = Game1.Winner.rightImage;
                }
                else
                {
                    this.image = Game1.Winner.leftImage;
                }
                Game1.PC.playSound(Game1.Winner.burpSound, 1f, 0f, -Game1.random.getFloat());
                Game1.PC.rumble(50f, 50f);
            }

            public override bool done()
            {
                return this.time > this.lifeSpan;
            }

            public override void update(float delta)
            {
                this.time += delta;
                // Clamped to 0..1, unlike the other particles, so every alphaSubset call gets an
                // in-range fraction even after time passes lifeSpan.
                this.a = Game1.min(Game1.max(this.time / this.lifeSpan, 0f), 1f);
            }

            public override void draw()
            {
                if (this.time >= this.lifeSpan)
                {
                    return;
                }
                // Sets normal mode, colourize and hue shift on FISHIE before tinting. Hue shift
                // and colourize are turned off again at the end.
                Game1.PC.drawmodeNormal(FISHIE);
                Game1.PC.setColourize(FISHIE, 1);
                Game1.PC.hueShift(FISHIE, 1);
                Vector4 colour = Game1.playerColours[this.playerNum];
                // Alpha is 255 minus the colour's W component.
                Game1.PC.setColour(FISHIE, (int)colour.X, (int)colour.Y, (int)colour.Z, (int)(255f - colour.W));
                float shake = 1f - Game1.alphaSubset(0f, 0.5f, this.a);
                // Adds jitter of up to 5 units either side on each axis, scaled by shake, which
                // comes from alphaSubset over the first half of life.
                float drawX = this.x + (Game1.random.getFloat() * 2f - 1f) * 5f * shake;
                // Drops after half its life: at a=0.5 the term is (-0.2)^2*650 = 26, at a=1 it is
                // 650 units down.
                float drawY = this.y + (Game1.random.getFloat() * 2f - 1f) * 5f * shake + Game1.pow(Game1.alphaSubset(0.5f, 1f, this.a) * 1.2f - 0.2f, 2f) * 650f;
                // Scales in over the first quarter of life with a cubic ease-out.
                float grow = 1f - Game1.pow(1f - Game1.alphaSubset(-0.25f, 0.25f, this.a), 3f);
                float width = Game1.PCR.imageWidth(this.image) * grow;
                float height = Game1.PCR.imageHeight(this.image) * grow;
                // The scaled image is centred on the jittered, falling point.
                Game1.PC.drawImageScaled(FISHIE, this.image, drawX - width * 0.5f, drawY - height * 0.5f, width, height);
                // Turns hue shift and colourize back off, so later FISHIE draws are not tinted
                // with this player's colour.
                Game1.PC.hueShift(FISHIE, 0);
                Game1.PC.setColourize(FISHIE, 0);
            }
        }
        /// <summary>
        /// A square of the given size drawn into FISHIE that drifts at a constant speed until its
        /// life ends.
        /// </summary>
        private class Burp : Game1.Particle
        {
            public float x;
            public float y;
            public float size;
            public float lifeSpan;
            public float dx;
            public float dy;
            public float time;
            public float a;

            public Burp(float x, float y, float size, float lifeSpan, float dx, float dy)
            {
                this.x = x;
                this.y = y;
                this.dx = dx;
                this.dy = dy;
                this.size = size;
                this.lifeSpan = lifeSpan;
                this.time = 0f;
                this.a = 0f;
            }

            public override bool done()
            {
                return this.time > this.lifeSpan;
            }

            public override void update(float delta)
            {
                this.time += delta;
                this.a = this.time / this.lifeSpan;
                this.x += this.dx * delta;
                this.y += this.dy * delta;
            }

            public override void draw()
            {
                if (this.time >= this.lifeSpan)
                {
                    return;
                }
                Game1.PC.setColourize(FISHIE, 0);
                Game1.PC.drawmodeNormal(FISHIE);
                // Passes no texture and draws in normal mode with colourize off, centred on (x,
                // y).
                Game1.PC.drawImageScaled(FISHIE, null, this.x - this.size * 0.5f, this.y - this.size * 0.5f, this.size, this.size);
            }
        }
        /// <summary>
        /// A rotating sprite that drifts and spins under a constant drag and fades in the last part
        /// of its life. Its shadow rises and falls while it lives.
        /// </summary>
        private class Spinner : Game1.Particle
        {
            public Texture2D image;
            public Texture2D shadow;
            public float x;
            public float y;
            public float dx;
            public float dy;
            public float a;
            public float spin;
            public float lifeSpan;
            public Vector3 colour;
            public float height;
            public float maxHeight;
            public float alpha;
            /// <summary>
            /// Opacity the body and shadow use, recomputed each update from the last fifth of the
            /// life fraction.
            /// </summary>
            public int drawAlpha;
            /// <summary>
            /// Factor applied to every step of movement and spin, so 0.5 halves both speeds for the
            /// whole life.
            /// </summary>
            public float drag;
            public float dragScale;
            public float radius;
            public float time;
            public bool doHue;

            public Spinner(Texture2D image, Texture2D shadow, float x, float y, float dx, float dy, float a, float spin, float lifeSpan, Vector3 colour, float height, float maxHeight, float drag, bool doHue)
            {
                this.image = image;
                this.shadow = shadow;
                this.x = x;
                this.y = y;
                this.dx = dx;
                this.dy = dy;
                this.a = a;
                this.spin = spin;
                this.lifeSpan = lifeSpan;
                this.colour = colour;
                this.height = height;
                this.maxHeight = maxHeight;
                this.alpha = 0f;
                this.drawAlpha = 255;
                this.drag = drag;
                this.dragScale = 1f;
                this.doHue = doHue;
                // Half the image width, used to offset both the body and the shadow so they rotate
                // about the particle's point.
                this.radius = Game1.PCR.imageWidth(image) * 0.5f;
                this.time = 0f;
            }

            public override bool done()
            {
                return this.time > this.lifeSpan;
            }

            public override void update(float delta)
            {
                this.time += delta;
                // Here alpha is the life fraction, not opacity; drawAlpha holds the opacity.
                this.alpha = this.time / this.lifeSpan;
                // Movement and spin use drag directly, not the accumulated dragScale.
                this.dragScale *= Game1.pow(this.drag, delta);
                this.x += this.dx * delta * this.drag;
                this.y += this.dy * delta * this.drag;
                this.a += this.spin * delta * this.drag;
                this.drawAlpha = (int)(255f * (1f - Game1.alphaSubset(0.8f, 1f, this.alpha)));
            }

            public override void draw()
            {
                if (this.time >= this.lifeSpan)
                {
                    return;
                }
                Game1.PC.setColourize(FISHIE, 1);
                if (this.doHue)
                {
                    Game1.PC.hueShift(FISHIE, 1);
                }
                // With hue shift on, the body stays fully opaque and does not fade; the shadow
                // still uses drawAlpha.
                Game1.PC.setColour(FISHIE, (int)this.colour.X, (int)this.colour.Y, (int)this.colour.Z, this.doHue ? 255 : this.drawAlpha);
                Game1.PC.drawImageRotF(FISHIE, this.image, this.x - this.radius, this.y - this.radius, this.a);
                if (this.doHue)
                {
                    Game1.PC.hueShift(FISHIE, 0);
                }
                Game1.PC.setColourize(FISHIE, 0);
            }

            public override void drawShadow()
            {
                if (this.shadow == null || this.time >= this.lifeSpan)
                {
                    return;
                }
                Game1.PC.setColourize(FISHIE, 1);
                Game1.PC.setColour(FISHIE, 255, 255, 255, this.drawAlpha);
                // A parabola in life fraction: 0 at start and end, 1 halfway, so the shadow's
                // height peaks at maxHeight mid-life.
                float lift = 1f - ((2f * this.alpha - 1f) * (2f * this.alpha - 1f));
                // For example, at alpha 0.25 lift is 1 - 0.25 = 0.75, so the shadow uses 0.25 ×
                // height + 0.75 × maxHeight.
                float sx = Game1.shadowPos(this.x, this.height * (1f - lift) + this.maxHeight * lift);
                float sy = Game1.shadowPos(this.y, this.height * (1f - lift) + this.maxHeight * lift);
                Game1.PC.drawImageRotF(FISHIE, this.shadow, sx - this.radius, sy - this.radius, this.a);
                Game1.PC.setColourize(FISHIE, 0);
            }
        }
        /// <summary>
        /// Like Spinner, but with gravity. It draws separate images into FISHIE and NORSAZA at the
        /// same point and angle, and has an optional flare pass.
        /// </summary>
        private class Vom : Game1.Particle
        {
            public Texture2D image;
            public Texture2D flareImage;
            public Texture2D norsazaImage;
            public float x;
            public float y;
            public float dx;
            public float dy;
            public float a;
            public float spin;
            public float lifeSpan;
            public Vector3 colour;
            public float height;
            public float maxHeight;
            public float alpha;
            public int drawAlpha;
            public float drag;
            public float dragScale;
            public float radius;
            public float flareRadius;
            public float norsazaRadius;
            public float time;
            public bool doHue;

            /// <summary>
            /// doHue defaults to false, and norsazaImage has no null check because its width is
            /// read right away.
            /// </summary>
            public Vom(Texture2D image, Texture2D flare, Texture2D norsazaImage, float x, float y, float dx, float dy, float a, float spin, float lifeSpan, Vector3 colour, float height, float maxHeight, float drag, bool doHue = false)
            {
                this.image = image;
                this.flareImage = flare;
                this.norsazaImage = norsazaImage;
                this.x = x;
                this.y = y;
                this.dx = dx;
                this.dy = dy;
                this.a = a;
                this.spin = spin;
                this.lifeSpan = lifeSpan;
                this.colour = colour;
                this.height = height;
                this.maxHeight = maxHeight;
                this.alpha = 0f;
                this.drawAlpha = 255;
                this.drag = drag;
                this.dragScale = 1f;
                this.doHue = doHue;
                this.radius = Game1.PCR.imageWidth(image) * 0.5f;
                // The flare image is optional; with none its radius is 0 and drawFlare returns
                // early.
                this.flareRadius = ((flareImage == null) ? 0f : (Game1.PCR.imageWidth(flareImage) * 0.5f));
                this.norsazaRadius = Game1.PCR.imageWidth(norsazaImage) * 0.5f;
                this.time = 0f;
            }

            public override bool done()
            {
                return this.time > this.lifeSpan;
            }

            public override void update(float delta)
            {
                this.time += delta;
                this.alpha = this.time / this.lifeSpan;
                // Gravity is added to dy before drag scales the move, so drag also slows the fall.
                this.dragScale *= Game1.pow(this.drag, delta);
                // Gravity adds 0.2 per time unit to dy, so the vomit arcs downward.
                this.dy += delta * 0.2f;
                this.x += this.dx * delta * this.drag;
                this.y += this.dy * delta * this.drag;
                this.a += this.spin * delta * this.drag;
                this.drawAlpha = (int)(255f * (1f - Game1.alphaSubset(0.8f, 1f, this.alpha)));
            }

            public override void draw()
            {
                if (this.time >= this.lifeSpan)
                {
                    return;
                }
                Game1.PC.setColourize(FISHIE, 1);
                Game1.PC.setColourize(NORSAZA, 1);
                if (this.doHue)
                {
                    Game1.PC.hueShift(FISHIE, 1);
                    Game1.PC.hueShift(NORSAZA, 1);
                }
                Game1.PC.setColour(FISHIE, (int)this.colour.X, (int)this.colour.Y, (int)this.colour.Z, this.drawAlpha);
                Game1.PC.setColour(NORSAZA, (int)this.colour.X, (int)this.colour.Y, (int)this.colour.Z, this.drawAlpha);
                // Both images share the centre and angle; each is offset by its own radius, so
                // they stay lined up when their sizes differ.
                Game1.PC.drawImageRotF(FISHIE, this.image, this.x - this.radius, this.y - this.radius, this.a);
                Game1.PC.drawImageRotF(NORSAZA, this.norsazaImage, this.x - this.norsazaRadius, this.y - this.norsazaRadius, this.a);
                if (this.doHue)
                {
                    Game1.PC.hueShift(FISHIE, 0);
                    Game1.PC.hueShift(NORSAZA, 0);
                }
                Game1.PC.setColourize(FISHIE, 0);
                Game1.PC.setColourize(NORSAZA, 0);
            }

            public override void drawFlare()
            {
                if (this.time >= this.lifeSpan || this.flareImage == null)
                {
                    return;
                }
                Game1.PC.setColourize(FISHIE, 1);
                if (this.doHue)
                {
                    Game1.PC.hueShift(FISHIE, 1);
                }
                // The flare is drawn at a quarter of the body's alpha.
                Game1.PC.setColour(FISHIE, (int)this.colour.X, (int)this.colour.Y, (int)this.colour.Z, this.drawAlpha / 4);
                Game1.PC.drawImageRotF(FISHIE, this.flareImage, this.x - this.flareRadius, this.y - this.flareRadius, this.a);
                if (this.doHue)
                {
                    Game1.PC.hueShift(FISHIE, 0);
                }
                Game1.PC.setColourize(FISHIE, 0);
            }
        }

        private partial class PC
        {
            /// <summary>
            /// Kept from init so that onLoadContent can reach the game's GraphicsDevice.
            /// </summary>
            private static Microsoft.Xna.Framework.Game game;
            public static GraphicsDeviceManager graphics;
            /// <summary>
            /// Created in onLoadContent and null before it.
            /// </summary>
            private static SpriteBatch spriteBatch;
            private static Matrix transformMatrix;
            /// <summary>
            /// Returns a reusable draw command for one of three lists: 0 fishie, 1 norsaza, 2
            /// stencil. Commands are reused in place while the counter is below the list size and
            /// appended only when it runs past, so the lists grow to the busiest frame and are not
            /// freed. Any other type returns null.
            /// </summary>
            private static Game1.PC.DrawCommand getNextCommand(int type)
            {
                Game1.PC.DrawCommand drawCommand = null;
                if (type != FISHIE)
                {
                    if (type != NORSAZA)
                    {
                        if (type == STENCIL)
                        {
                            // For example, with three stored commands and the counter at 3, a
                            // fourth command is added and the counter becomes 4; stored commands
                            // are reused only after the counter is set back below the count.
                            if (Game1.PC.stencilCommandCounter >= Game1.PC.stencilCommands.Count)
                            {
                                drawCommand = new Game1.PC.DrawCommand();
                                Game1.PC.stencilCommands.Add(drawCommand);
                                Game1.PC.stencilCommandCounter++;
                            }
                            else
                            {
                                drawCommand = Game1.PC.stencilCommands[Game1.PC.stencilCommandCounter];
                                Game1.PC.stencilCommandCounter++;
                            }
                        }
                    }
                    else if (Game1.PC.norsazaCommandCounter >= Game1.PC.norsazaCommands.Count)
                    {
                        drawCommand = new Game1.PC.DrawCommand();
                        Game1.PC.norsazaCommands.Add(drawCommand);
                        Game1.PC.norsazaCommandCounter++;
                    }
                    else
                    {
                        drawCommand = Game1.PC.norsazaCommands[Game1.PC.norsazaCommandCounter];
                        Game1.PC.norsazaCommandCounter++;
                    }
                }
                else if (Game1.PC.fishieCommandCounter >= Game1.PC.fishieCommands.Count)
                {
                    drawCommand = new Game1.PC.DrawCommand();
                    Game1.PC.fishieCommands.Add(drawCommand);
                    Game1.PC.fishieCommandCounter++;
                }
                else
                {
                    drawCommand = Game1.PC.fishieCommands[Game1.PC.fishieCommandCounter];
                    Game1.PC.fishieCommandCounter++;
                }
                return drawCommand;
            }
            /// <summary>
            /// Must run before the graphics device is created, since it builds the
            /// GraphicsDeviceManager and sets the buffer sizes and depth format it should use.
            /// </summary>
            public static void init(Microsoft.Xna.Framework.Game gameIn)
            {
                Game1.PC.game = gameIn;
                Game1.PC.graphics = new GraphicsDeviceManager(Game1.PC.game);
                // if the screen is 4:3, we use 960x720
                // otherwise we use 1280x720
                if (Game1.PC.graphics.PreferredBackBufferWidth * 3 / Game1.PC.graphics.PreferredBackBufferHeight == 4)
                {
                    Game1.PC.graphics.PreferredBackBufferWidth = 960;
                    Game1.PC.graphics.PreferredBackBufferHeight = 720;
                    Game1.widescreen = false;
                }
                else
                {
                    Game1.PC.graphics.PreferredBackBufferWidth = 1280;
                    Game1.PC.graphics.PreferredBackBufferHeight = 720;
                    Game1.widescreen = true;
                }
                // A stencil buffer is requested because the stencil command list (type 2) draws
                // into it.
                Game1.PC.graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
                MediaPlayer.Volume = 0.5f;
                // oldTuneVolume starts equal to tuneVolume, so postUpdate does not write
                // MediaPlayer.Volume until tuneVolume changes.
                Game1.PC.tuneVolume = 0.5f;
                Game1.PC.oldTuneVolume = 0.5f;
            }
            public static void update(float delta)
            {
                // Fills the existing visualizationData object in place with the current music
                // spectrum.
                MediaPlayer.GetVisualizationData(Game1.PC.visualizationData);
                // The previous frame's level is kept so this frame's level can be compared against
                // it to detect a rise.
                float lastVolume = Game1.PC.volume;
                Game1.PC.volume = 0f;
                // Guards the division below: with fewer than five bins the integer quotient is
                // zero, volume stays 0 and no beat can be counted.
                if (Game1.PC.visualizationData.Frequencies.Count / 5 > 0)
                {
                    // Sums only the top fifth of the frequency bins, then divides by the bin count
                    // of that fifth, so volume is the mean of the highest-frequency band. With 255
                    // bins, i runs 204..254 (51 bins) and the sum is divided by 255/5 = 51.
                    for (int i = Game1.PC.visualizationData.Frequencies.Count * 4 / 5; i < Game1.PC.visualizationData.Frequencies.Count; i++)
                    {
                        Game1.PC.volume += Game1.PC.visualizationData.Frequencies[i];
                    }
                    Game1.PC.volume /= (Game1.PC.visualizationData.Frequencies.Count / 5);
                }
                // A beat is counted only on the rising edge, the first frame the level goes up
                // after a frame where it did not, so a run of rising frames adds one beat, not
                // many.
                if (!Game1.PC.onBeat && Game1.PC.volume > lastVolume)
                {
                    // For example, levels 0.1, 0.2, 0.3, 0.2, 0.4 add beats at 0.2 and at 0.4; 0.3
                    // continues a rise and adds nothing.
                    Game1.PC.beatCount++;
                }
                Game1.PC.onBeat = (Game1.PC.volume > lastVolume);
                // Cooldowns count down by delta and are clamped at zero; the pads vibrate while
                // either cooldown is still positive.
                Game1.PC.leftRumbleCooldown = Game1.max(Game1.PC.leftRumbleCooldown - delta, 0f);
                Game1.PC.rightRumbleCooldown = Game1.max(Game1.PC.rightRumbleCooldown - delta, 0f);
                Game1.PC.applyRumble();
            }
            public static void postUpdate()
            {
                // MediaPlayer.Volume is written only when tuneVolume changes, and at half of it,
                // so tuneVolume 1 plays at 0.5.
                if (Game1.PC.tuneVolume != Game1.PC.oldTuneVolume)
                {
                    MediaPlayer.Volume = Game1.PC.tuneVolume * 0.5f;
                    Game1.PC.oldTuneVolume = Game1.PC.tuneVolume;
                }
            }
            public static void applyRumble()
            {
                // The left motor also runs while worldShake is above 0.5 and the right while it is
                // above 0.125, so a moderate shake drives only the right motor and a strong one
                // drives both. Motors are fully on or off, never partial.
                bool leftOn = Game1.PC.leftRumbleCooldown > 0f || Game1.worldShake > 0.5f;
                bool rightOn = Game1.PC.rightRumbleCooldown > 0f || Game1.worldShake > 0.125f;
                // Every pad with players gets the same motor values, so rumble is shared by all
                // players, not set per player.
                float left = leftOn ? 1f : 0f;
                float right = rightOn ? 1f : 0f;
                // Pads with no player are set to zero every frame, so a pad that loses its players
                // stops vibrating on the next update.
                if (Game1.padHasPlayers(PlayerIndex.One))
                {
                    GamePad.SetVibration(PlayerIndex.One, left, right);
                }
                else
                {
                    GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
                }
                if (Game1.padHasPlayers(PlayerIndex.Two))
                {
                    GamePad.SetVibration(PlayerIndex.Two, left, right);
                }
                else
                {
                    GamePad.SetVibration(PlayerIndex.Two, 0f, 0f);
                }
                if (Game1.padHasPlayers(PlayerIndex.Three))
                {
                    GamePad.SetVibration(PlayerIndex.Three, left, right);
                }
                else
                {
                    GamePad.SetVibration(PlayerIndex.Three, 0f, 0f);
                }
                if (Game1.padHasPlayers(PlayerIndex.Four))
                {
                    GamePad.SetVibration(PlayerIndex.Four, left, right);
                    return;
                }
                GamePad.SetVibration(PlayerIndex.Four, 0f, 0f);
            }
            /// <summary>
            /// Runs after init: builds the SpriteBatch on the game's device and loads the blank
            /// texture through PCR.loadImage.
            /// </summary>
            public static void onLoadContent()
            {
                Game1.PC.spriteBatch = new SpriteBatch(Game1.PC.game.GraphicsDevice);
                Game1.PC.blankTexture = Game1.PCR.loadImage("blank");
            }
            public static void initDraw()
            {
            }
        }
    }
}
