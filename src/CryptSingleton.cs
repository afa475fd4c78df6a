namespace WebSockets.Common
{
    public class CryptSingleton
    {
        private readonly int _seed;

        private CryptSingleton(int seed)
        {
            _seed = seed;
        }

        /// <summary>
        /// Create a new crypt client that keeps the seed of the key exchange
        /// </summary>
        /// <param name="seed"></param>
        /// <returns></returns>
        public static CryptSingleton getNewParameteredInstance(int seed)
        {
            return new CryptSingleton(seed);
        }
    }
}
