using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace gatto3
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont Fontana;
        oggetto gatto = new oggetto();
        oggetto sfondo = new oggetto();
        oggetto[] topi = new oggetto[30];
        oggetto cane = new oggetto();
        Random random = new Random();
        KeyboardState tastiera = new KeyboardState();
        KeyboardState tastieraPrecedente = new KeyboardState();
        int Punti = 0;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The preferred size also bounds spawn positions and the wrap-around in inSchermo,
            // which read these values rather than the actual viewport.
            graphics.PreferredBackBufferWidth = 1400;
            graphics.PreferredBackBufferHeight = 1050;
            graphics.IsFullScreen = false;
            graphics.ApplyChanges();

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            Fontana = Content.Load<SpriteFont>("Fontana");
            sfondo.texture = Content.Load<Texture2D>("Tappeto");
            sfondo.posizione = Vector2.Zero;
            gatto.texture = Content.Load<Texture2D>("Gatto");
            gatto.posizione = new Vector2(100, 500);
            // Centre of the texture, where integer division drops half a pixel on odd sizes.
            // collisione also uses origine.X as the hit radius.
            gatto.origine = new Vector2(gatto.texture.Width / 2, gatto.texture.Height / 2);
            gatto.colore = Color.White;

            for (int i = 0; i < topi.Length; i++)
            {
                topi[i] = new oggetto();
                topi[i].texture = Content.Load<Texture2D>("Topo");
                topi[i].origine = new Vector2(topi[i].texture.Width / 2, topi[i].texture.Height / 2);
                topi[i].colore = Color.White;
                // Mice can spawn anywhere on screen, including on the cat's start; a mouse placed
                // there is caught on the first update.
                topi[i].posizione = new Vector2((float)(random.NextDouble() * graphics.PreferredBackBufferWidth),
                                                (float)(random.NextDouble() * graphics.PreferredBackBufferHeight));
                topi[i].vivo = true;
                // Heading in radians from 0 to 2π. Mice never change direction after this.
                topi[i].direzione = (float)(random.NextDouble() * 2 * Math.PI);
                topi[i].velocità = 5.0f;


            }

            cane = new oggetto();
            cane.texture = Content.Load<Texture2D>("Cane");
            cane.origine = new Vector2(cane.texture.Width / 2, cane.texture.Height / 2);
            cane.colore = Color.White;
            cane.posizione = new Vector2((float)(random.NextDouble() * graphics.PreferredBackBufferWidth),
                                            (float)(random.NextDouble() * graphics.PreferredBackBufferHeight));
            cane.vivo = true;
            cane.direzione = (float)(random.NextDouble() * 2 * Math.PI);
            cane.velocità = 7;

        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        public void disegnatore(oggetto forma)
        {
            // The rectangle is the texture's own size, so there is no scaling. With origine at the
            // centre, posizione becomes the sprite's centre and the pivot for rotation.
            Rectangle rect = new Rectangle((int)forma.posizione.X, (int)forma.posizione.Y, forma.texture.Width, forma.texture.Height);

            spriteBatch.Draw(forma.texture, rect, null, forma.colore, forma.direzione, forma.origine, SpriteEffects.None, 1f);

        }

        public bool inSchermo(oggetto forma)
        {
            bool fuoriSchermo = false;
            // Wraps to the opposite edge. The result reports whether a wrap happened, and callers
            // ignore it.
            if (forma.posizione.X < 0) { forma.posizione.X = graphics.PreferredBackBufferWidth; fuoriSchermo = true; }
            if (forma.posizione.X > graphics.PreferredBackBufferWidth) { forma.posizione.X = 0; fuoriSchermo = true; }
            if (forma.posizione.Y < 0) { forma.posizione.Y = graphics.PreferredBackBufferHeight; fuoriSchermo = true; }
            if (forma.posizione.Y > graphics.PreferredBackBufferHeight) { forma.posizione.Y = 0; fuoriSchermo = true; }

            return fuoriSchermo;
        }

        /// <summary>
        /// Circles use half the texture width as radius, so the texture height plays no part in
        /// hits.
        /// </summary>
        public bool collisione(oggetto forma1, oggetto forma2)
        {
            //Si crea una sfera che rappresenta la prima forma
            BoundingSphere f1 = new BoundingSphere(new Vector3(forma1.posizione.X, forma1.posizione.Y, 0), forma1.origine.X);

            //Si crea una sfera che rappresenta la seconda forma
            BoundingSphere f2 = new BoundingSphere(new Vector3(forma2.posizione.X, forma2.posizione.Y, 0), forma2.origine.X);

            //Controllo se le due forme si intersecano
            return f1.Intersects(f2);

        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            //Assegna i comandi alla tastiera
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
                this.Exit();

            //Assegna al tasto keyboard-freccia in su l'accelerazione del gatto
            tastiera = Keyboard.GetState();

            // Accelerates by 0.5 only while below 7, so speed can reach just under 7.5 before
            // friction.
            if (tastiera.IsKeyDown(Keys.Up))
            { if (gatto.velocità < 7.0) gatto.velocità += 0.5f; }

            //Assegna al tasto keyboard-freccia in giù la decelerazione del gatto
            if (tastiera.IsKeyDown(Keys.Down))
            { if (gatto.velocità > 0) gatto.velocità -= 0.1f; }

            //Assegna al tasto keyboard-freccia sx la rotazione a sinistra
            if (tastiera.IsKeyDown(Keys.Left))
            {
                // Turn rate scales with speed: at 7 the cat turns 3.5 degrees per frame, and a
                // stopped cat cannot turn. Left wins when both arrows are held.
                gatto.direzione -= MathHelper.ToRadians(gatto.velocità / 2);

            }


            //Assegna al tasto keyboard-freccia dx la rotazione a destra
            else
                if (tastiera.IsKeyDown(Keys.Right))
                {
                    gatto.direzione += MathHelper.ToRadians(gatto.velocità / 2);
                }

            // Wrapping is checked before moving, so the cat can sit one step past the edge for a
            // frame.
            inSchermo(gatto);
            gatto.posizione.X += (float)(Math.Cos(gatto.direzione) * gatto.velocità);
            gatto.posizione.Y += (float)(Math.Sin(gatto.direzione) * gatto.velocità);
            // Friction of 3% per frame: from 7, speed falls to 6.79, then about 6.59.
            gatto.velocità *= 0.97f;
            // Caught mice keep their last position, so the vivo test is what stops a second point
            // from the same mouse.
            for(int i=0;i<topi.Length;i++)
            {
            //Tramite la funzione collisione e se le due forme si toccano il topo viene distrutto e si ottiene un punto
                if((collisione(topi[i],gatto))&&(topi[i].vivo))
                {
                    topi[i].vivo = false;
                    Punti++;
                    // The dog takes on the heading of the mouse just caught.
                    cane.direzione = topi[i].direzione;
                }

            }

            //Se il gatto tocca il cane esce dal gioco
            if (collisione(gatto, cane)) Exit();
            // Stays true only when no mouse is alive, and then the game ends after this update.
            bool tutti_presi = true;
            //Se il topo è vivo lo fa spostare nello schermo, facendolo ricomparire dal lato opposto quando raggiunge i bordi
            for (int i = 0; i < topi.Length; i++)
                if (topi[i].vivo)
                {
                    topi[i].posizione.X += (float)(Math.Cos(topi[i].direzione) * topi[i].velocità);
                    topi[i].posizione.Y += (float)(Math.Sin(topi[i].direzione) * topi[i].velocità);
                    inSchermo(topi[i]);
                    tutti_presi = false;
                }
            //Permette al cane di spostarsi nello schermo
            cane.posizione.X += (float)(Math.Cos(cane.direzione) * cane.velocità);
            cane.posizione.Y += (float)(Math.Sin(cane.direzione) * cane.velocità);
           
            inSchermo(cane);



            if (tutti_presi) Exit();

            tastieraPrecedente = tastiera;

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.BlueViolet);
            // Default Begin draws in call order, so the 1f depth from disegnatore has no effect.
            // The carpet comes first and the cat ends on top.
            spriteBatch.Begin();
            disegnatore(sfondo);
            spriteBatch.DrawString(Fontana, "Punteggio: " + Punti.ToString(), new Vector2(50, 70), Color.White);
            for (int i = 0; i < topi.Length; i++)
                if (topi[i].vivo)
                {
                    disegnatore(topi[i]);
                }

            disegnatore(cane);

            disegnatore(gatto);
            spriteBatch.End();



            base.Draw(gameTime);
        }
    }
        
}
