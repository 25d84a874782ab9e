/*
 * Keeps a five-entry high-score table in static fields, so every instance and the static methods
 * share one list. tryHighScore inserts a score in rank order and passes the table to
 * StorageHandler to save. Draw prints the table over the story background, and update returns to
 * the GUI state on an action press.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Pong
{
    //updates the state of highscore
    public class HighscoreState : GameState
    {
        protected static string highscoreStr = "";
        protected static int[] scores = new int[5];

        protected Texture2D m_backgroundTexture;
        protected SpriteFont font;

        public HighscoreState(MainGame game)
            : base(game)
        {
            // The table is static, so building a new instance zeroes it for everyone, including
            // any scores set earlier.
            scores[0] = 0;
            scores[1] = 0;
            scores[2] = 0;
            scores[3] = 0;
            scores[4] = 0;

            highscoreStr = "1. " + scores[0] + "\n2. " + scores[1] + "\n3. " + scores[2] + "\n4. " + scores[3] + "\n5. " + scores[4];
        }

        public void init()
        {
        }

        public void LoadContent()
        {
            m_backgroundTexture = game.Content.Load<Texture2D>("Backgrounds/Background_story");

            font = game.Content.Load<SpriteFont>("Fonts/neuropoliticalSmall");
        }

        //load the highscores from storage
        public void LoadScores()
        {
            StorageHandler.LoadHighScores(game);
        }

        //set the scores from the file
        public static void setScores(int[] score)
        {
            // The passed array itself becomes the table, so it needs at least five entries for the
            // fixed indices used here.
            scores = score;
        }

        //sets the high score if it's within the rank
        public static void tryHighScore(int score, MainGame game)
        {
            // Worked example: with {50,40,30,20,10} and a score of 35, i reaches 2, the entries
            // shift down to {50,40,30,30,20}, and 35 lands at index 2, giving {50,40,35,30,20}. A
            // score equal to an entry goes below it, and a score equal to the last never enters.
            if (score > scores[4])
            {
                for (int i = 0; i < scores.Length; i++)
                {
                    if (score > scores[i])
                    {
                        for (int j = scores.Length - 1; j > i; j--)
                            scores[j] = scores[j - 1];
                        scores[i] = score;
                        GUIState.setReportString("New High Score! " + score);
                        break;
                    }
                }
            }

            // Saving happens on every call, whether or not the table changed.
            StorageHandler.SaveHighScores(scores, game);
        }

        //draw the high score screen
        public void Draw()
        {
            //draw the background - high score screen.
            game.spriteBatch.Draw(m_backgroundTexture, Vector2.Zero, Color.White);

            // Vector4 channels run from 0 to 1, so the byte values are divided by 255.
            Color color = new Color(new Vector4(90 / 255f, 101 / 255f, 117 / 255f, 0.7f));
            game.spriteBatch.DrawString(font, "HIGHSCORES" +
            "\n\n\n 1. " + scores[0] +
            "\n\n2. " + scores[1] +
            "\n\n3. " + scores[2] +
            "\n\n4. " + scores[3] +
            "\n\n5. " + scores[4],
            new Vector2(150, 140), color);
        }


        //high score screen state udpate
        public void update()
        {
            if (InputEngine.isInputActionPressedDown())
            {
                StateManager.CurrentState = StateManager.GameStates.GUISTATE;
            }
        }

    }
}
