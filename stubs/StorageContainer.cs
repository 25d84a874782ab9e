// Stand-in for the one member of XNA 3.1's Microsoft.Xna.Framework.Storage that the game uses,
// which MonoGame does not have: the folder the game runs from.
using System;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageContainer
    {
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory; }
        }
    }
}
