namespace MMO.Framework
{
    /// <summary>
    /// Per-frame service ticked by the launcher. Nothing in the game registers with it.
    /// </summary>
    public class GTUpdate : GTSingleton<GTUpdate>
    {
        public void Execute()
        {
        }

        public void ExecuteLateUpdate()
        {
        }
    }
}
