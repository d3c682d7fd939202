/*
 * Entry point that creates the SyriVo game, runs it, and disposes it once Run returns or throws.
 */
namespace SyriVo
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        static void Main(string[] args)
        {
            using (SyriVo game = new SyriVo())
            {
                game.Run();
            }
        }
    }
}
