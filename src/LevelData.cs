namespace Pong
{
    /// <summary>
    /// This class contains the level information such as the values of the pong panelss speed, ball speed and all the information about the individual levels. It simply contains the information but the main game reads the information and uses it accordingly.
    /// </summary>
   public class LevelData
    {
       public int PongBallSpeed;
       public string EnemyBlockLayout;
    }
}
