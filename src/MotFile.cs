/*
 * Parses a text stream of S-record lines into an UpdateData image. Read passes each line to
 * ParseLine. ParseLine checks the leading 'S', picks the address width from the type digit, turns
 * the hex pairs into bytes with decode, checks the checksum and count, then dispatches by type.
 * Only data records change state: OnSRecodeData writes into the shared m_data, while the header
 * and end handlers do nothing. A malformed line throws out of Read, so the caller gets no partly
 * filled image.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;

namespace VelviTra
{
    class MotFile
    {
        private UpdateData m_data = new UpdateData();

        /// <summary>
        /// Lines are read as ASCII until end of stream. Disposing the StreamReader at the end also
        /// closes the caller's stream.
        /// </summary>
        public static UpdateData Read(Stream file)
        {
            var result = new MotFile();
            string str;
            using (StreamReader st = new StreamReader(file, System.Text.Encoding.ASCII))
            {
                while ((str = st.ReadLine()) != null)
                {
                    result.ParseLine(str);
                }
            }
            return result.m_data;
        }

        protected void ParseLine(string str_src)
        {
            int c = 0;
            int length = 0;
            int adlen = 0;
            long addr = 0;
            using (StringReader s = new StringReader(str_src))
            {
                // Every line must begin with 'S'. An empty line reads -1 and also fails here.
                if (s.Read() != 0x53)
                {
                    throw new Exception("Header Error");
                }
                // Types '0', '1' and '9' carry a 2-byte address, '2' and '8' a 3-byte one, and '3'
                // and '7' a 4-byte one. Any other type character throws.
                c = s.Read();
                switch (c)
                {
                    case 0x30:
                    case 0x31:
                    case 0x39:
                        adlen = 2;
                        break;
                    case 0x32:
                    case 0x38:
                        adlen = 3;
                        break;
                    case 0x33:
                    case 0x37:
                        adlen = 4;
                        break;
                    default:
                        throw new Exception("Type Error");
                }
                // After the two header characters the line is hex pairs: count byte, address,
                // data, checksum. The checksum is checked on its own reader, so p below starts
                // again at the count byte.
                var d = decode(s);
                if (!sumcheck(new BinaryReader(new MemoryStream(d))))
                {
                    throw new Exception("Checksum Error");
                }
                var p = new BinaryReader(new MemoryStream(d));

                // The count covers every byte after itself. Example: bytes 05 00 10 AA BB 85 give
                // length 5 = 6 - 1, a 2-byte address 0x0010, 5 - 2 - 1 = 2 data bytes, and
                // checksum 0x85, because the first five bytes sum to 0x17A.
                length = getint(p, 1);
                if (length != (d.Length - 1))
                {
                    throw new Exception("Length Error");
                }
                addr = getlong(p, adlen);
                switch (c)
                {
                    case 0x30:  //header
                        OnSRecodeHeader(p, length - 2);
                        break;
                    case 0x31:  //data
                    case 0x32:
                    case 0x33:
                        OnSRecodeData(addr, p, length - adlen - 1);
                        break;
                    case 0x37:  //end
                    case 0x38:
                    case 0x39:
                        OnSRecodeEnd(addr);
                        break;
                }
            }
        }

        protected byte[] decode(StringReader s)
        {
            // Reads two characters per byte until the line runs out. An odd number of characters
            // makes the second Read return -1, so hexdecimal fails and decode throws.
            var ans = new BinaryWriter(new MemoryStream());
            while (s.Peek() > 0)
            {
                int d;
                if (!hexdecimal(s, out d))
                {
                    throw new Exception("Decord Error");
                }
                ans.Write((byte)d);
            }
            return ((MemoryStream)ans.BaseStream).ToArray();
        }
        /// <summary>
        /// Builds one byte from two hex digits, most significant first, in either letter case. It
        /// returns false at the first other character, leaving ans partly built.
        /// </summary>
        protected bool hexdecimal(StringReader s, out int ans)
        {
            ans = 0;
            for (var i = 2; i > 0; i--)
            {
                var c = s.Read();
                ans *= 16;
                if (c >= '0' && c <= '9') {
                    ans += (c - 0x30);
                } else if (c >= 'A' && c <= 'F') {
                    ans += (c - 0x41 + 10);
                } else if (c >= 'a' && c <= 'f') {
                    ans += (c - 0x61 + 10);
                } else {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sums every byte except the last, then compares the low eight bits of the sum's one's
        /// complement with that last byte.
        /// </summary>
        protected bool sumcheck(BinaryReader data)
        {
            int i;
            int sum = 0;
            for (i = 0; i < (data.BaseStream.Length - 1); i++)
            {
                sum += data.ReadByte();
            }
            return ((0xff & ~sum) == (int)data.ReadByte());
        }

        /// <summary>
        /// Reads length bytes big-endian, so bytes 00 10 give 0x0010.
        /// </summary>
        protected long getlong(BinaryReader p, int length)
        {
            long ans = 0;
            for (; length > 0; length--)
            {
                ans *= 0x100;
                ans += p.ReadByte();
            }
            return ans;
        }
        protected int getint(BinaryReader p, int length)
        {
            return (int)getlong(p, length);
        }

        //header
        protected void OnSRecodeHeader(BinaryReader p, int length)
        {
        }

        //data
        protected void OnSRecodeData(long address, BinaryReader p, int length)
        {
            for (; length > 0; length--)
            {
                // Addresses below 32 fill the attribute area. Addresses inside the 128 KiB window
                // starting at the offset fill the data area. Any other address is skipped, but its
                // byte is still read, so the bytes after it keep their own addresses.
                var value = p.ReadByte();
                if ((0x0000000000 <= address) && (address < ((uint)m_data.Attribute.Length)))
                {
                    m_data.Attribute[address] = value;
                }
                else
                {
                    // The window is recomputed for each byte from the attribute bytes as they are
                    // at that moment. A data record is therefore placed by whatever offset earlier
                    // records set. Until then the attribute area is all 0xFF and the window starts
                    // at 0xFFFFFFFF.
                    var pd_low = m_data.GetOffset();
                    var pd_high = pd_low + m_data.Data.Length;
                    if ((pd_low <= address) && (address < pd_high))
                    {
                        m_data.Data[address - pd_low] = value;
                    }
                }
                address++;
            }
        }

        //end
        protected void OnSRecodeEnd(long address)
        {
        }
    }
}
