/*
 * Collects received bytes in one growing array. AddBytes appends the first count bytes of each
 * read, and RemoveBytes drops a consumed prefix so that the unconsumed tail is kept for the next
 * append. Null stands for an empty buffer, both at the start, after Dispose, and when RemoveBytes
 * consumes everything.
 */
namespace Communication.Common
{
    /// <summary>
    /// 提供格式化调用函数传递数据
    /// </summary>
    public class SplitBytes
    {
        /// <summary>
        /// 全部接受的字节
        /// </summary>
        private byte[] receiveAllByte;

        public SplitBytes()
        {
            receiveAllByte = null;
        }

        /// <summary>
        /// 接受的字节主体
        /// </summary>
        public byte[] ReceiveAllByte
        {
            get
            {
                return receiveAllByte;
            }
        }

        public void Dispose()
        {
            receiveAllByte = null;
        }

        /// <summary>
        /// 移除开头已处理的字节，其余的留待与下次接受的字节合并
        /// </summary>
        public void RemoveBytes(int count)
        {
            // Requires a non-null buffer and count from 0 to its length: with 150 bytes and count
            // 130 the new array holds the last 20 bytes, and with count 150 the buffer becomes
            // null.
            byte[] tempByte = new byte[receiveAllByte.Length - count];
            System.Array.Copy(receiveAllByte, count, tempByte, 0, tempByte.Length);
            receiveAllByte = tempByte.Length > 0 ? tempByte : null;
        }

        /// <summary>
        /// 添加字节
        /// </summary>
        public void AddBytes(byte[] recByte, int count)
        {
            //判断接受的消息是否为空
            if (receiveAllByte != null)
            {
                //不是空，开辟一个大小为receiveAllByte的大小加count的空间
                byte[] tempByte = new byte[receiveAllByte.Length + count];

                for (int i = 0; i < receiveAllByte.Length; i++)
                {
                    tempByte[i] = receiveAllByte[i];
                }

                // Only the first count bytes of recByte are copied, so a reused receive array with
                // stale data beyond count is fine; count must not exceed recByte.Length.
                for (int i = 0; i < count; i++)
                {
                    tempByte[i + receiveAllByte.Length] = recByte[i];
                }

                receiveAllByte = tempByte;
            }
            else
            {
                // The bytes are copied into a new array, so later reuse of recByte does not change
                // what is stored.
                byte[] tempByte = new byte[count];

                for (int i = 0; i < count; i++)
                {
                    tempByte[i] = recByte[i];
                }

                receiveAllByte = tempByte;
            }
        }
    }

}
