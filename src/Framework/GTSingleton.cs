namespace MMO.Framework
{
    /// <summary>
    /// One shared instance per type, made on first use.
    /// </summary>
    public class GTSingleton<T> where T : class, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }

        public virtual void Init()
        {
        }
    }
}
