/*
 * Keeps the last 100 strings pushed into one shared instance. Datain shifts each entry down a
 * slot, dropping the one at index 99, and writes the newest at 0.
 */
namespace COM.CYVEVEX.COMP
{
    /// <summary>
    /// 实时状态：最近的查询，新的在前，整个应用共用一个
    /// </summary>
    public class zhuangtai
    {
        private static readonly zhuangtai instance = new zhuangtai();
        private readonly string[] data = new string[100];

        private zhuangtai()
        {
        }

        public static zhuangtai getInstance()
        {
            return instance;
        }

        public void Datain(string html)
        {
            lock (data)
            {
                System.Array.Copy(data, 0, data, 1, data.Length - 1);
                data[0] = html;
            }
        }

        public string Dataout(int i)
        {
            // i must lie in 0–99; a slot never written gives an empty string.
            return data[i] ?? "";
        }
    }
}
