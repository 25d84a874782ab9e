/*
 * Base for screen states that hold the shared MainGame; its methods are empty and non-virtual, so
 * subclasses hide them rather than override them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Pong
{
    public class GameState
    {
        protected  MainGame game;

        public GameState(MainGame game)
        {
            this.game = game;
        }

        public void update()
        {
        }

        public void init() {}

        public void LoadContent()
        {
        }


        public void Draw()
        {

        }

    }
}
