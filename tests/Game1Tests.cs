/*
 * Drives the real Game1 one frame at a time and checks its rules through reflection on its private
 * fields: steering and friction, wrap-around at the screen edges, scoring, and the ways the game
 * ends. Start seeds the random field and takes a first frame. Calm then parks the mice and dog and
 * centres the cat, so each test moves only the sprites it needs. Frame puts held keys into
 * Keyboard's static list and reports whether Exiting fired in that frame.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace gatto3.Tests
{
    // One class, so that xunit never runs two games at once. Needs a display (xvfb-run -a).
    public class Game1Tests
    {
        /// <summary>
        /// A misspelt field name makes GetField return null, so GetValue throws
        /// NullReferenceException rather than returning a default.
        /// </summary>
        static object Campo(Game1 game, string nome) =>
            typeof(Game1).GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);

        static oggetto Gatto(Game1 game) => (oggetto)Campo(game, "gatto");
        static oggetto Cane(Game1 game) => (oggetto)Campo(game, "cane");
        static oggetto[] Topi(Game1 game) => (oggetto[])Campo(game, "topi");
        static int Punti(Game1 game) => (int)Campo(game, "Punti");

        // Runs one Update and Draw with the given keys held; true when that frame ended the game.
        static bool Frame(Game1 game, params Keys[] keys)
        {
            bool finito = false;
            // The handler is attached only for this one frame and removed in the finally, so an
            // exit in one frame never leaks into the result of a later Frame call.
            EventHandler<EventArgs> fine = (s, e) => finito = true;
            game.Exiting += fine;
            // The platform hands its own list of held keys to Keyboard when the game starts.
            var tasti = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            tasti.Clear();
            tasti.AddRange(keys);
            try { game.RunOneFrame(); }
            finally { tasti.Clear(); game.Exiting -= fine; }
            return finito;
        }

        // The real game after its first frame, with a fixed layout of spawns.
        static Game1 Start()
        {
            var game = new Game1();
            // Replaced after construction but before the first frame, so the first frame's spawns
            // come from seed 3 on every run.
            typeof(Game1).GetField("random", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, new Random(3));
            // One Update a RunOneFrame, however long the test takes between frames.
            game.IsFixedTimeStep = false;
            // The first frame must not end the game, or every test would start from a finished
            // game.
            Assert.False(Frame(game));
            return game;
        }

        // Still mice in a corner and a still dog in another, the cat at rest in the middle.
        static Game1 Calm()
        {
            var game = Start();
            foreach (var topo in Topi(game)) { topo.posizione = new Vector2(1300, 100); topo.velocità = 0; }
            Cane(game).posizione = new Vector2(1300, 900);
            Cane(game).velocità = 0;
            var gatto = Gatto(game);
            gatto.posizione = new Vector2(700, 500);
            gatto.velocità = 0;
            gatto.direzione = 0;
            return game;
        }

        [Fact]
        public void StartLoadsContentAndDrawsTheFirstFrame()
        {
            using var game = Start();
            Assert.Equal(30, Array.FindAll(Topi(game), t => t.vivo).Length);
            Assert.Equal(0, Punti(game));
            Assert.Equal(new Rectangle(0, 0, 1400, 1050), game.GraphicsDevice.Viewport.Bounds);
        }

        [Fact]
        public void ArrowsSteerTheCatAndFrictionSlowsIt()
        {
            using var game = Calm();
            var gatto = Gatto(game);

            Frame(game, Keys.Up);
            // From rest, Up adds 0.5 to speed, the cat moves 0.5 along direction 0, that is along
            // X, and friction 0.97 is applied only after the move.
            Assert.Equal(700.5f, gatto.posizione.X, 3);
            Assert.Equal(0.5f * 0.97f, gatto.velocità, 4);

            gatto.velocità = 7;
            Frame(game, Keys.Up, Keys.Left, Keys.Right);
            // At speed 7, Up adds nothing here: only friction changes the speed.
            Assert.Equal(7 * 0.97f, gatto.velocità, 4);
            // With both arrows held, the expected turn is -3.5 degrees, half the speed before
            // friction, with Left's sign.
            Assert.Equal(-MathHelper.ToRadians(3.5f), gatto.direzione, 4);

            gatto.direzione = 0;
            Frame(game, Keys.Right);
            // Right alone is expected to turn by half the speed after friction: 7 × 0.97 / 2 ≈
            // 3.395 degrees.
            Assert.Equal(MathHelper.ToRadians(7 * 0.97f / 2), gatto.direzione, 4);

            gatto.velocità = 2;
            Frame(game, Keys.Down);
            // Down takes 0.1 off: 2 becomes 1.9, then friction.
            Assert.Equal(1.9f * 0.97f, gatto.velocità, 4);

            Frame(game);
            Assert.Equal(1.9f * 0.97f * 0.97f, gatto.velocità, 4);
        }

        [Fact]
        public void SpritesPastAnEdgeComeBackOnTheOppositeOne()
        {
            using var game = Calm();
            var topi = Topi(game);
            // Each tuple is (x, y, direction). Every mouse starts 2 pixels inside an edge and
            // moves outward at speed 5, so one frame carries it past that edge.
            var partenze = new[] { (1398f, 500f, 0f), (2f, 500f, MathHelper.Pi), (500f, 1048f, MathHelper.PiOver2), (500f, 2f, -MathHelper.PiOver2) };
            for (int i = 0; i < 4; i++)
            {
                topi[i].posizione = new Vector2(partenze[i].Item1, partenze[i].Item2);
                topi[i].direzione = partenze[i].Item3;
                topi[i].velocità = 5;
            }
            // The dog is still but already 3 pixels above the top, so the wrap alone moves it to
            // 1050.
            Cane(game).posizione = new Vector2(1300, -3);

            Assert.False(Frame(game));
            Assert.Equal(0, topi[0].posizione.X);
            Assert.Equal(1400, topi[1].posizione.X);
            Assert.Equal(0, topi[2].posizione.Y);
            Assert.Equal(1050, topi[3].posizione.Y);
            Assert.Equal(1050, Cane(game).posizione.Y);
        }

        [Fact]
        public void CatchingAMouseScoresOnceAndTurnsTheDog()
        {
            using var game = Calm();
            var topi = Topi(game);
            // Hits use half the texture widths as radii: 40 for the cat, 15 for a mouse.
            topi[0].posizione = new Vector2(754, 500);
            topi[0].direzione = 1.2f;
            topi[1].posizione = new Vector2(756, 500);

            Assert.False(Frame(game));
            Assert.False(topi[0].vivo);
            Assert.True(topi[1].vivo);
            Assert.Equal(1, Punti(game));
            // The dog takes the caught mouse's direction.
            Assert.Equal(1.2f, Cane(game).direzione);

            // The caught mouse is no longer alive, so staying in place scores nothing more.
            Frame(game);
            Assert.Equal(1, Punti(game));
        }

        [Fact]
        public void TouchingTheDogEndsTheGame()
        {
            using var game = Calm();
            // 80 pixels to the right of the cat, close enough for the hit check to end the game.
            Cane(game).posizione = new Vector2(780, 500);
            Assert.True(Frame(game));
        }

        [Fact]
        public void CatchingTheLastMouseEndsTheGame()
        {
            using var game = Calm();
            var topi = Topi(game);
            for (int i = 1; i < 30; i++) topi[i].vivo = false;
            // One mouse is still alive, so the game goes on.
            Assert.False(Frame(game));

            topi[0].posizione = Gatto(game).posizione;
            Assert.True(Frame(game));
            Assert.Equal(1, Punti(game));
        }

        [Fact]
        public void EscapeQuits()
        {
            using var game = Calm();
            Assert.True(Frame(game, Keys.Escape));
        }
    }
}
