/*
 * Reads a level text file into a Level holding the ball speed range and a grid of enemy ships, and
 * keeps it in CurrentLevel. The first two lines are the minimum and maximum ball speed; each later
 * line is one row of ships, with one character per column. LoadLevel returns false without
 * touching CurrentLevel when the file is missing. getCurrentLevel returns whatever was last
 * loaded, or null before any successful load.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Pong
{
    //load for the levels
    public static class LevelLoader
    {
        public class Level
        {
            protected int minBallSpeed;
            protected int maxBallSpeed;
            protected EnemyShip[,] enemyBlock;

            public Level(int minSpeed, int maxSpeed, EnemyShip[,] block)
            {
                minBallSpeed = minSpeed;
                maxBallSpeed = maxSpeed;
                enemyBlock = block;
            }

            public int MinBallSpeed
            {
                get
                {
                    return minBallSpeed;
                }
            }

            public int MaxBallSpeed
            {
                get
                {
                    return maxBallSpeed;
                }
            }

            public EnemyShip[,] getShips()
            {
                return enemyBlock;
            }
        }


        public static Level CurrentLevel = null;
        public static bool LoadLevel(MainGame game, int levelNumber)
        {
            // Level 4, for example, resolves to Levels/4.txt inside the Content folder under the
            // title location.
            string fileName = string.Format("Levels/{0}.txt", levelNumber);

            //make platform independent file path

            fileName = Path.Combine(StorageContainer.TitleLocation, "Content/" + fileName);

            if (!File.Exists(fileName))
                return false;

            int minBallSpeed = 0;
            int maxBallSpeed = 0;

            List<string> enemyLines = new List<string>();

            // Read the file
            using (StreamReader sr = new StreamReader(fileName))
            {
                string line = sr.ReadLine();
                // int.Parse throws on a malformed value, and also when the file has fewer than two
                // lines, since ReadLine then returns null.
                minBallSpeed = int.Parse(line);

                //2nd line is max ball speed
                line = sr.ReadLine();
                maxBallSpeed = int.Parse(line);
                //read enemy block
                line = sr.ReadLine();

                while (line != null)
                {
                    enemyLines.Add(line);
                    line = sr.ReadLine();
                }
            }

            //find the max widht of the file
            int maxWidth = 0;
            // The grid is sized as rows by the longest line, so positions past a shorter line's
            // end stay null.
            for (int y = 0; y < enemyLines.Count; y++)
            {
                if (enemyLines[y].Length > maxWidth)
                    maxWidth = enemyLines[y].Length;
            }

            //initialize the array to store the game tiles
            EnemyShip[,] enemyBlock = new EnemyShip[enemyLines.Count, maxWidth];

            //loop over every tile position
            Vector2 pos = new Vector2(100, MainState.ScreenVerticalBoundOffset + 10);
            // Rows begin at x 100. Each character, including '#' and unknown ones, advances x by
            // m_spacing plus EnemyWidth, so columns stay aligned, and each row moves y down by
            // m_spacing plus EnemyHeight. For example, in "^#*" the second ship sits two steps
            // right of the first.
            for (int y = 0; y <= enemyBlock.GetUpperBound(0); y++)
            {

                for (int x = 0; x < enemyLines[y].Length; x++)
                {
                    string str = enemyLines[y].Substring(x, 1);
                    // '#' and any unlisted character leave the cell null; '^', '$' and '*' build
                    // ships that differ only in the last constructor argument, 3, 2 and 1.
                    if (str.Equals("#"))
                    {
                        enemyBlock[y, x] = null;
                    }
                    else if (str.Equals("^"))
                    {

                        enemyBlock[y, x] = new EnemyShip(game, pos, new Rectangle(0, 0, EnemyShip.EnemyWidth, EnemyShip.EnemyHeight), 1,3);
                    }
                    else if (str.Equals("$"))
                    {
                        enemyBlock[y, x] = new EnemyShip(game, pos, new Rectangle(0, 0, EnemyShip.EnemyWidth, EnemyShip.EnemyHeight), 1,2);
                    }
                    else if (str.Equals("*"))
                    {
                        enemyBlock[y, x] = new EnemyShip(game, pos, new Rectangle(0, 0, EnemyShip.EnemyWidth, EnemyShip.EnemyHeight), 1,1);
                    }

                    pos = new Vector2(pos.X + EnemyLogicClass.EnemyBlock.m_spacing + EnemyShip.EnemyWidth, pos.Y);
                }
                pos = new Vector2(100, pos.Y + EnemyLogicClass.EnemyBlock.m_spacing + EnemyShip.EnemyHeight);
            }

            CurrentLevel =  new Level(minBallSpeed, maxBallSpeed, enemyBlock);

            return true;
        }

        public static Level getCurrentLevel()
        {
            return CurrentLevel;
        }
    }
}
