/*
 * Byte queue used to encode and decode values. Push methods append at _end and pop methods consume
 * from _begin, so the unread bytes are always _buf[_begin.._end). Integers are written as zigzag
 * varints and floats as 4 little-endian bytes, and each sequence of pops must mirror the order of
 * the pushes. Reserve keeps writes in bounds by first compacting the unread bytes to the front,
 * and only then growing the array.
 */
using System;

namespace Assets.Scripts.NetMsg.Share
{
    /**
     * @brief 字节缓冲：尾部写入(push)，头部读出(pop)
     * 整数按 zigzag 变长编码，浮点按 4 字节小端
     */
    public class Octets
    {
        /// <summary>
        /// Backing store. Slots before _begin have already been read, and Reserve can reclaim them.
        /// </summary>
        private byte[] _buf;
        /// <summary>
        /// Read position. Pops advance it, and Reserve resets it to 0.
        /// </summary>
        private int _begin;
        /// <summary>
        /// Write position, one past the last written byte.
        /// </summary>
        private int _end;

        public Octets() : this(64)
        {
        }

        public Octets(int capacity)
        {
            // Capacity is at least 16, so Octets(4) still allocates 16 bytes.
            _buf = new byte[Math.Max(capacity, 16)];
        }

        /// <summary>
        /// Copies data into a new buffer sized to its length, so the caller's array is not shared.
        /// A null array throws at data.Length.
        /// </summary>
        public Octets(byte[] data) : this(data.Length)
        {
            push(data, 0, data.Length);
        }

        /// <summary> 未读字节数 </summary>
        public int Count
        {
            get { return _end - _begin; }
        }

        /// <summary> 读第 i 个未读字节（不移动） </summary>
        public byte this[int i]
        {
            // i counts from the read position, and callers keep it within 0..Count-1.
            get { return _buf[_begin + i]; }
        }

        public Octets push(byte[] data, int offset, int count)
        {
            Reserve(count);
            Buffer.BlockCopy(data, offset, _buf, _end, count);
            _end += count;
            return this;
        }

        public Octets push(long v)
        {
            // Zigzag maps signed values to unsigned ones so small magnitudes stay short: 0→0,
            // -1→1, 1→2, -2→3. The loop then emits 7 bits per byte, low bits first, and sets 0x80
            // on every byte but the last. For example, 150 becomes 300 and is written as 0xAC
            // 0x02.
            ulong u = (ulong)((v << 1) ^ (v >> 63));
            // A 64-bit value needs at most 10 groups of 7 bits.
            Reserve(10);
            while (u >= 0x80)
            {
                _buf[_end++] = (byte)(u | 0x80);
                u >>= 7;
            }
            _buf[_end++] = (byte)u;
            return this;
        }

        public Octets push(float v)
        {
            byte[] b = BitConverter.GetBytes(v);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(b);
            }
            return push(b, 0, 4);
        }

        public long pop_long()
        {
            // Reassembles 7-bit groups until it reads a byte below 0x80, then undoes the zigzag.
            // For example, 0xAC 0x02 gives 300, and (300>>1) ^ -0 = 150, while a lone 0x01 gives
            // -1. If the data runs out mid-value, pop_byte throws, and the earlier bytes stay
            // consumed.
            ulong u = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = pop_byte();
                u |= (ulong)(b & 0x7f) << shift;
                if (b < 0x80)
                {
                    break;
                }
            }
            return (long)(u >> 1) ^ -(long)(u & 1);
        }

        public int pop_int()
        {
            // Keeps only the low 32 bits of the decoded long, so values pushed from an int come
            // back unchanged.
            return (int)pop_long();
        }

        public float pop_float()
        {
            // Throws before consuming anything when fewer than 4 bytes remain.
            byte[] b = pop_bytes(4);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(b);
            }
            return BitConverter.ToSingle(b, 0);
        }

        public byte pop_byte()
        {
            if (_begin >= _end)
            {
                throw new InvalidOperationException("Octets: no more data");
            }
            return _buf[_begin++];
        }

        public byte[] pop_bytes(int count)
        {
            // Checks first, so a failed pop leaves the read position untouched; a count of 0
            // returns an empty array.
            if (count > Count)
            {
                throw new InvalidOperationException("Octets: no more data");
            }
            byte[] b = new byte[count];
            Buffer.BlockCopy(_buf, _begin, b, 0, count);
            _begin += count;
            return b;
        }

        /// <summary> 取出全部未读字节 </summary>
        public byte[] pop_bytes()
        {
            return pop_bytes(Count);
        }

        private void Reserve(int count)
        {
            if (_end + count <= _buf.Length)
            {
                return;
            }
            // 先把已读部分挪掉，不够再扩容
            int len = Count;
            // Reuses the same array when the unread bytes plus the new ones fit, and otherwise at
            // least doubles it. For example, with length 16 and 12 bytes unread, pushing 10 needs
            // 22, so a 32-byte array is made.
            byte[] dst = len + count <= _buf.Length ? _buf : new byte[Math.Max(_buf.Length * 2, len + count)];
            Buffer.BlockCopy(_buf, _begin, dst, 0, len);
            _buf = dst;
            _begin = 0;
            _end = len;
        }
    }
}
