/*
 * Packs device settings into two integer words as bit fields. The main word carries edition, two
 * error auto-clear flags, RTS flow control, bit rate, stop bits and data bits, and the second word
 * carries one line-converter flag. Each property clears its own mask before OR-ing in the new
 * value, so setting one field never disturbs the others. Value and SetValue read and replace the
 * main word whole, which is how a configuration session sends it to the device or loads it from
 * the device. The file limit and identification code are kept beside the two words.
 */
namespace VelviTra
{
    public class ConfigurationData
    {
        private int m_value;
        private int m_value_30;

        public const int COMMAND_EDITION = 0x0001;
        public const int SCRIPT_EDITION = 0x0002;

        // 通信速度
        public const int RATE_300       = 0x0000;
        public const int RATE_1200      = 0x0100;
        public const int RATE_2400      = 0x0200;
        public const int RATE_4800      = 0x0300;
        public const int RATE_9600      = 0x0400;
        public const int RATE_19200     = 0x0500;
        public const int RATE_38400     = 0x0600;
        public const int RATE_57600     = 0x0700;
        public const int RATE_115200    = 0x0800;
        public const int RATE_230400    = 0x0900;

        // ストップビット
        public const int STOPBITS_1     = 0x0000;
        /// <summary>
        /// STOPBITS_2 sets bit 14 and DATABITS_7 sets bit 15, so with both bits clear the word
        /// means 1 stop bit and 8 data bits.
        /// </summary>
        public const int STOPBITS_2     = 0x4000;

        // データビット
        public const int DATABITS_8     = 0x0000;
        public const int DATABITS_7     = 0x8000;

        // 格納ファイル最大数
        public int LimitsFiles;

        /// <summary>
        /// Edition is the low nibble (mask 0x0f) and holds 0 to 15, so a larger value is cut to its
        /// low four bits; for example, 0x13 stores 3.
        /// </summary>
        public int Edition {
            get { return (m_value & 0x0f); }
            set {
                m_value &= ~0x0f;
                m_value |= (value & 0x0f);
            }
        }

        public bool CommErrorAutoClear {
            get { return ((m_value & 0x0010) != 0); }
            set {
                m_value &= ~0x0010;
                m_value |= value ? 0x0010 : 0x0000;
            }
        }

        public bool FileErrorAutoClear {
            get { return ((m_value & 0x0020) != 0); }
            set {
                m_value &= ~0x0020;
                m_value |= value ? 0x0020 : 0x0000;
            }
        }

        public bool RtsFlowControl {
            get { return ((m_value & 0x0080) != 0); }
            set {
                m_value &= ~0x0080;
                m_value |= value ? 0x0080 : 0x0000;
            }
        }

        /// <summary>
        /// Returns the code unshifted so it compares directly with the RATE_ constants, and bits
        /// outside 0x0f00 are dropped on set; for example, 0x1400 stores 0x0400.
        /// </summary>
        public int BitRate {
            get { return (m_value & 0x0f00); }
            set {
                m_value &= ~0x0f00;
                m_value |= (value & 0x0f00);
            }
        }

        public int StopBits {
            get { return (m_value & 0x4000); }
            set {
                m_value &= ~0x4000;
                m_value |= (value & 0x4000);
            }
        }

        public int DataBits {
            get { return (m_value & 0x8000); }
            set {
                m_value &= ~0x8000;
                m_value |= (value & 0x8000);
            }
        }

        public bool RtsLineConvControl {
            get { return ((m_value_30 & 0x0001) != 0); }
            set {
                m_value_30 &= ~0x0001;
                m_value_30 |= (value ? 0x0001 : 0x0000);
            }
        }


        /// <summary>
        /// The setter is protected, so outside code changes the code only through SetIdCode.
        /// </summary>
        public string IdCode { get; protected set; }

        /// <summary>
        /// Only BASIC and ADVANCED assign a code, and any other grade leaves the previous IdCode in
        /// place.
        /// </summary>
        public void SetIdCode(GRADE grade)
        {
            switch (grade) {
            case GRADE.BASIC:
                IdCode = "454D4330345800000000000000000000";
                break;
            case GRADE.ADVANCED:
                IdCode = "454D4330344100000000000000000000";
                break;
            }
        }

        public int Value {
            get { return m_value; }
        }

        public void SetValue(int value)
        {
            m_value = value;
        }

        public int Value_30 {
            get { return m_value_30; }
        }

        public void SetValue_30(int value)
        {
            m_value_30 = value;
        }

        /// <summary>
        /// These defaults give a main word of 0x0412 (edition 2, auto-clear bit 0x10, rate code
        /// 0x0400) and a second word of 0.
        /// </summary>
        public ConfigurationData()
        {
            IdCode = "454D4330345800000000000000000000";
            Edition = SCRIPT_EDITION;
            CommErrorAutoClear = true;
            FileErrorAutoClear = false;
            RtsFlowControl = false;
            BitRate = RATE_9600;
            StopBits = STOPBITS_1;
            DataBits = DATABITS_8;
            RtsLineConvControl = false;
        }
    }
}
